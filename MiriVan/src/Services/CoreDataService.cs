/*
 * Loads the salon's core booking data, caches it in local storage, and applies each account's
 * theme to the global Xamarin.Forms resource dictionary. Get is the entry point. It uses
 * HasAPIRefreshed to decide whether to rebuild from the LocalStorageService caches or to call the
 * CoreDataAPIService chain (settings, salon list, team, services, courses, sundries, gift cards)
 * in that order. It then applies per-account overrides, reports every failure through
 * CoreDataModel.Error instead of throwing, and clears the stored refresh time after a failed
 * fetch. GetAppSettings, GetServiceCategories and GetSundries turn raw API data into app models,
 * and SetAppColor writes colours into Application.Current.Resources, so the application must exist
 * before Get or ResetColors runs.
 */
using MiriVan.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Color = Xamarin.Forms.Color;

namespace MiriVan.Services
{
    /// <summary>
    /// Holds no fields of its own. Everything that persists between calls lives in
    /// LocalStorageService or in Application.Current.Resources, so every caller sees the same cache
    /// and theme.
    /// </summary>
    public static class CoreDataService
    {
        /// <summary>
        /// The returned model is never null. On failure, Error holds the message and any part
        /// filled before the failure stays, for example Settings set but HomeSalon missing. Passing
        /// forced=true skips the refresh check and goes straight to the API, exactly as the two
        /// hard-coded accounts do.
        /// </summary>
        public static async Task<CoreDataModel> Get(bool forced = false)
        {
            // These two account codes always refetch from the API and never check the last-updated
            // date or read the local cache.
            bool hasAPIRefreshed = App.AccountCode == "gie001" || App.AccountCode == "wkb001" ? true : forced;
            // Starts true and only flips to false when storage holds no salon ID. It is read only
            // in the multi-salon check further down.
            bool hasStoredSalonID = true;
            // A fresh model is created up front so that an exception before any assignment still
            // returns an object that carries just the Error text.
            CoreDataModel coreData = new CoreDataModel();

            // One try covers fetching, caching and every per-account override, so a failure in any
            // of them ends in the single catch at the bottom.
            try
            {
                // This is read before any API call. For a single-salon account the ID is
                // overwritten during the fetch, so the value read here only matters when the
                // account has several salons.
                string storedSalonID = LocalStorageService.SelectedSalonIDStorage.Get();
                if(string.IsNullOrEmpty(storedSalonID))
                {
                    // An empty string counts as no stored salon, the same as null.
                    hasStoredSalonID = false;
                }

                //Check if API has refreshed
                if (!hasAPIRefreshed)
                {
                    // Only awaited when neither forced nor a special account code has already
                    // decided a refresh is needed.
                    BoolPlusString result = await HasAPIRefreshed();
                    if (!result.Success)
                    {
                        // hasAPIRefreshed is still false here, so the catch reports this message
                        // but leaves the stored refresh time in place.
                        throw new Exception(result.Message);
                    }
                    // HasAPIRefreshed returns its answer as the text "True" or "False" in Message,
                    // so it has to be parsed back into a bool here.
                    bool s = bool.TryParse(result.Message, out bool res);
                    // bool.TryParse ignores case and surrounding white space, so only a Message
                    // that is not a boolean word at all reaches the throw below.
                    if (!s)
                    {
                        // A fixed message replaces the unparseable text, so the caller sees this
                        // wording rather than what HasAPIRefreshed returned.
                        throw new Exception("API Refresh date cannot be retrieved");
                    }
                    // From here the same flag picks between the cache branch and the API branch.
                    // The cache branch can still set it to true as a fallback.
                    hasAPIRefreshed = res;
                }

                //API has not refreshed
                if (!hasAPIRefreshed)
                {
                    try
                    {
                        // The cached model replaces the empty one entirely, so HomeSalon,
                        // GiftCards and the rest come from the last fully successful fetch.
                        CoreDataModel rawCoreData = LocalStorageService.CoreDataStorage.Get();
                        // A bare exception carries the default .NET message. The catch below uses
                        // that message to mean "the cache is unusable, fetch from the API
                        // instead".
                        if (!string.IsNullOrEmpty(rawCoreData.Error)) { throw new Exception(); }
                        // Settings inside the cached model are not trusted. They are rebuilt from
                        // the stored API settings two lines down.
                        coreData = rawCoreData;

                        // The raw API settings were cached separately on the last fetch, so this
                        // read can succeed even when the cached core data is older than them.
                        APISettings rawSettings = LocalStorageService.APISettingsData.Get();
                        if (!string.IsNullOrEmpty(rawSettings.Error)) { throw new Exception(); }
                        // Rebuilding through GetAppSettings is what sets Currency and the theme
                        // colours on a cached launch. Reusing the cached Settings object would
                        // leave the resource dictionary untouched.
                        coreData.Settings = GetAppSettings(rawSettings);
                    }
                    catch (Exception ex)
                    {
                        // This string is the default Message of a parameterless System.Exception.
                        // Any other failure, such as one thrown inside a storage Get, is rethrown
                        // with only its message and ends up in coreData.Error.
                        if(ex.Message == "Exception of type 'System.Exception' was thrown.") { hasAPIRefreshed = true; }
                        else { throw new Exception(ex.Message); }
                    }
                }

                //Get raw data from API
                if (hasAPIRefreshed)
                {
                    //Get Settings
                    APISettings rawSettings = await MiriVan.Services.SiQAPIService.CoreDataAPIService.API_GetSettings();
                    // Any settings error ends the load before anything is saved, and because
                    // hasAPIRefreshed is true the catch also clears the stored refresh time.
                    if (!string.IsNullOrEmpty(rawSettings.Error)) { throw new Exception(rawSettings.Error); }
                    // Settings are cached as soon as they arrive. If a later step fails, the
                    // stored settings are newer than the stored core data, because CoreDataStorage
                    // is only written at the end.
                    LocalStorageService.APISettingsData.Save(rawSettings);
                    // Settings are converted now because the sundries and gift-card steps below
                    // read their flags from coreData.Settings.
                    coreData.Settings = GetAppSettings(rawSettings);
                    

                    //Get Salon ID
                    HomeSalon currentSalon = new HomeSalon();
                    // The lite list returns every salon on the account and is used here only to
                    // count them and to pick the single salon's ID.
                    APISalonLiteList rawSalonID = await MiriVan.Services.SiQAPIService.CoreDataAPIService.API_GetSalonListLite();
                    // An error in the salon list stops the load before the list is cached.
                    if (!string.IsNullOrEmpty(rawSalonID.Error)) { throw new Exception(rawSalonID.Error); }
                    // The list is stored before the count check, so it is saved even when the call
                    // then ends with "selectsalon".
                    LocalStorageService.APISalonsLiteData.Save(rawSalonID);
                    // With more than one salon the user must already have picked one. Without a
                    // stored ID the call ends with the error text "selectsalon" in coreData.Error.
                    if (rawSalonID.Salons.Count > 1)
                    {
                        // IsMultiSite is recorded on the salon so that other code can offer salon
                        // switching; it is set before the possible throw, but that model is
                        // discarded in that case.
                        currentSalon.IsMultiSite = true;
                        if (!hasStoredSalonID)
                        {
                            // hasAPIRefreshed is true at this point, so the catch also clears the
                            // stored refresh time, and the next Get after the user picks a salon
                            // fetches fresh data.
                            throw new Exception("selectsalon");
                        }
                        
                    }
                    else
                    {
                        // Both a single salon and an empty list land here and are treated as
                        // single-site.
                        currentSalon.IsMultiSite = false;
                        // With a single salon its ID is stored automatically. An empty salon list
                        // makes Salons[0] throw, and that comes back as coreData.Error.
                        LocalStorageService.SelectedSalonIDStorage.Save(rawSalonID.Salons[0].SalonID);
                    }

                    //Get Salon TM
                    APISalonList rawSalonTM = await MiriVan.Services.SiQAPIService.CoreDataAPIService.API_GetSalonTeam(LocalStorageService.SelectedSalonIDStorage.Get());
                    // The team call must return exactly one salon for the selected ID. Any other
                    // shape ends the load here.
                    if (!string.IsNullOrEmpty(rawSalonTM.Error) || rawSalonTM.Salons == null || rawSalonTM.Salons.Count > 1) { throw new Exception(rawSalonTM.Error); }
                    // This only logs the team as JSON for debugging. The [0] index is also what
                    // turns an empty Salons list from the team call into an error.
                    Constants.DEBUG.WriteLine(new DebugMessage { Type = DebugMessageType.Object, Location = "TM - BEFORE", Message = Newtonsoft.Json.JsonConvert.SerializeObject(rawSalonTM.Salons[0].Team) });
                    // This account gets a fixed team order by first-name match. Each of the four
                    // matches gets rank 1 to 4, and everyone else gets 999, so they follow in the
                    // order the API sent them, because OrderBy is stable.
                    if (App.AccountCode == "pch001")
                    {
                        // Each team member gets a rank before the sort. The match is a lower-cased
                        // substring test, so a first name that merely contains one of the four
                        // strings also matches.
                        foreach(TeamMember tm in rawSalonTM.Salons[0].Team)
                        {
                            // ToLower on the first name makes the match case-insensitive, for
                            // example a capitalised or fully upper-case first name still matches.
                            if (tm.FirstName.ToLower().Contains("harriet"))
                            {
                                tm.PchOrder = 1;
                            }
                            else if (tm.FirstName.ToLower().Contains("imogen"))
                            {
                                tm.PchOrder = 2;
                            }
                            else if (tm.FirstName.ToLower().Contains("juliet"))
                            {
                                tm.PchOrder = 3;
                            }
                            else if (tm.FirstName.ToLower().Contains("kerry"))
                            {
                                tm.PchOrder = 4;
                            }
                            else
                            {
                                // 999 puts every unmatched member after the four ranked ones.
                                tm.PchOrder = 999;
                            }
                        }
                        // OrderBy returns a new list that replaces Team. Two members sharing a
                        // rank, for example two 999s, keep the order the API sent them.
                        rawSalonTM.Salons[0].Team = rawSalonTM.Salons[0].Team.OrderBy(x => x.PchOrder).ToList();
                    }
                    else
                    {
                        // All other accounts use the appointment book order from the back end.
                        rawSalonTM.Salons[0].Team = rawSalonTM.Salons[0].Team.OrderBy(x => x.AppointmentBookOrder).ToList();
                    }
                    // The second log shows the team after sorting, so the two entries can be
                    // compared.
                    Constants.DEBUG.WriteLine(new DebugMessage { Type = DebugMessageType.Object, Location = "TM - AFTER", Message = Newtonsoft.Json.JsonConvert.SerializeObject(rawSalonTM.Salons[0].Team) });
                    // The salon model comes from the team call, not the lite list, so AboutUs,
                    // SocialLinks and PhoneNumber used later are those of this response.
                    currentSalon.Salon = rawSalonTM.Salons[0];

                    //Get Salon Services
                    API_GetServices_Data rawSalonServices = await MiriVan.Services.SiQAPIService.CoreDataAPIService.API_GetServices(currentSalon.Salon.SalonID);
                    // The services call uses the salon ID from the team response, so it always
                    // matches the salon just loaded.
                    if (!string.IsNullOrEmpty(rawSalonServices.Error)) { throw new Exception(rawSalonServices.Error); }
                    // GetServiceCategories is called without the team-member flag, so services are
                    // first sorted by SubCategorySequence.
                    List<ServiceCategory> catServices = GetServiceCategories(rawSalonServices.Services);
                    // GetServiceCategories never throws. It reports failure as a single category
                    // with ID "error" and the exception message in CategoryName.
                    if (catServices[0].CategoryID == "error") { throw new Exception(catServices[0].CategoryName); }
                    // Questions is always non-null afterwards, so callers can enumerate it without
                    // a null check.
                    if (rawSalonServices.Questions != null && rawSalonServices.Questions.Count > 0) { currentSalon.Questions = rawSalonServices.Questions; }
                    else { currentSalon.Questions = new List<APIQuestion>(); }
                    // Categorised services are stored only after the error category check, so a
                    // failed grouping never reaches the salon model.
                    currentSalon.CategorisedServices = catServices;
                    // Courses are fetched for the same salon right after services, and an error
                    // there also ends the load.
                    API_GetCourses_Data rawSalonCourses = await MiriVan.Services.SiQAPIService.CoreDataAPIService.API_GetCourses(currentSalon.Salon.SalonID);
                    if (!string.IsNullOrEmpty(rawSalonCourses.Error)) { throw new Exception(rawSalonCourses.Error); }
                    // Courses are shown cheapest first.
                    rawSalonCourses.Courses = rawSalonCourses.Courses.OrderBy(x => x.DefaultPrice).ToList();
                    // The whole response object is kept, not just the sorted list.
                    currentSalon.Courses = rawSalonCourses;

                    //Get Salon Sundries
                    if (coreData.Settings.IsSundriesEnabled)
                    {
                        // Sundries are fetched only when settings enable them. Otherwise Sundries
                        // on the salon is left unset by this method.
                        API_GetSundries_Data rawSundries = await MiriVan.Services.SiQAPIService.CoreDataAPIService.API_GetSundries(currentSalon.Salon.SalonID);
                        // These bare throws lose the API error text. coreData.Error gets the
                        // default exception message instead.
                        if (!string.IsNullOrEmpty(rawSundries.Error)) { throw new Exception(); }
                        // The category list is fetched without a salon ID, and GetSundries matches
                        // sundries to it by category ID.
                        API_GetSundriesCategories_Data rawSundriesCategories = await MiriVan.Services.SiQAPIService.CoreDataAPIService.API_GetSundriesCategories();
                        if (!string.IsNullOrEmpty(rawSundriesCategories.Error)) { throw new Exception(); }
                        // GetSundries groups sundries by category and reports failure through its
                        // Error field instead of throwing.
                        Sundries catSundries = GetSundries(rawSundries, rawSundriesCategories);
                        if (!string.IsNullOrEmpty(catSundries.Error)) { throw new Exception(); }
                        // Sundries are attached only after every sundry step has succeeded.
                        currentSalon.Sundries = catSundries;
                    }

                    // HomeSalon is set before the gift card step, so it is in place whatever that
                    // step does.
                    coreData.HomeSalon = currentSalon;

                    //Get Gift Cards
                    if (coreData.Settings.GiftCardType != GiftCardType.DISABLED)
                    {
                        // This step runs only when GetGiftCardType mapped OnlineGCSaleType to 1 or
                        // 2. With DISABLED, GiftCards keeps whatever the new model holds.
                        API_GetGiftCards_Data rawGC = await MiriVan.Services.SiQAPIService.CoreDataAPIService.API_GetGiftCards();
                        // This account lists gift card denominations by value. All others follow
                        // the back end's Sequence.
                        if(App.AccountCode == "iwb001")
                        {
                            // Sorting by ActualValue lists the cards from lowest to highest value,
                            // for example values 50, 10 and 25 come out as 10, 25, 50.
                            rawGC.Denomination = rawGC.Denomination.OrderBy(x => x.ActualValue).ToList();
                        }
                        else
                        {
                            // Sequence is the order set on the back end, and OrderBy keeps the API
                            // order for equal Sequence values.
                            rawGC.Denomination = rawGC.Denomination.OrderBy(x => x.Sequence).ToList();
                        }
                        // The sorted response is stored as is, and it is cached with the rest of
                        // the model just below.
                        coreData.GiftCards = rawGC;
                    }

                    // The cache is written only after every step above has succeeded, so a partial
                    // load is never stored as core data.
                    LocalStorageService.CoreDataStorage.Save(coreData);
                }

                //not api refreshed or refreshed

                if (App.AccountCode == "noc001")
                {
                    // This block runs on both the cached and the fresh path. Settings were rebuilt
                    // by GetAppSettings in either case, so the override has to be applied again
                    // each time.
                    if (!string.IsNullOrEmpty(coreData.HomeSalon.Salon.AboutUs))
                    {
                        // Split("\n") breaks only on line feeds, so text with "\r\n" line ends
                        // keeps a trailing "\r" on every part but the last. The override runs
                        // after the cache is saved, so the stored AboutUs stays unchanged.
                        List<string> x = coreData.HomeSalon.Salon.AboutUs.Split("\n").ToList();
                        // String.Split always returns at least one element, so x[0] exists
                        // whenever AboutUs is non-empty.
                        if (x != null && x.Count > 0)
                        {
                            // The first line of AboutUs becomes the points title, for example
                            // "Earn points\nSpend them" sets the title to "Earn points".
                            coreData.Settings.NocPointTitle = x[0];
                            if (x.Count > 1)
                            {
                                // Each later line overwrites NocPointMessage, so only the last
                                // line of AboutUs is kept. For "Title\nA\nB" the title is "Title"
                                // and the message is "B".
                                for (int i = 1; i < x.Count; i++)
                                {
                                    // With exactly two lines, the message is the second line. With
                                    // one line, NocPointMessage keeps the value GetAppSettings
                                    // left.
                                    coreData.Settings.NocPointMessage = x[i];
                                }
                            }
                        }
                    }
                }

                // The salon's own comma-separated SocialLinks take priority over the links in the
                // API settings.
                if(!string.IsNullOrEmpty(coreData.HomeSalon.Salon.SocialLinks))
                {
                    // For every account except this one, links from settings are cleared first, so
                    // only the salon's links show. This account keeps a settings link unless the
                    // salon list supplies a replacement.
                    if(App.AccountCode != "hlg001")
                    {
                        // These four links are emptied so that a link the salon no longer lists
                        // cannot linger from the API settings.
                        coreData.Settings.FacebookLink = "";
                        coreData.Settings.InstagramLink = "";
                        coreData.Settings.TwitterLink = "";
                        coreData.Settings.PinterestLink = "";
                    }
                    // Split(',') does not trim, so an entry written after ", " keeps its leading
                    // space in the stored link.
                    List<string> s = coreData.HomeSalon.Salon.SocialLinks.Split(',').ToList();
                    // Split never returns null and always gives at least one entry, so the loop
                    // runs for any non-empty SocialLinks.
                    if(s != null && s.Count > 0)
                    {
                        foreach(string x in s)
                        {
                            // The checks run in this order, so a URL is classed by the first
                            // keyword it contains. An entry matching none of them becomes the
                            // website link, and the last such entry wins.
                            if(x.ToLower().Contains("facebook"))
                            {
                                // A later entry that also contains "facebook" overwrites this one,
                                // so the last Facebook URL in the list wins.
                                coreData.Settings.FacebookLink = x;
                            }
                            else if (x.ToLower().Contains("insta"))
                            {
                                // Any URL containing "insta" counts, so shortened or alternative
                                // Instagram domains also match.
                                coreData.Settings.InstagramLink = x;
                            }
                            else if (x.ToLower().Contains("twitter"))
                            {
                                // Twitter links are matched by the word "twitter" only, so an
                                // entry using another domain falls through to the website case.
                                coreData.Settings.TwitterLink = x;
                            }
                            else if (x.ToLower().Contains("pinterest"))
                            {
                                // Pinterest links are matched by substring in the same way as the
                                // others.
                                coreData.Settings.PinterestLink = x;
                            }
                            else if(x != coreData.Settings.WebsiteLink)
                            {
                                // The label changes only when the link actually changes. An entry
                                // equal to the current WebsiteLink keeps the share message from
                                // settings.
                                coreData.Settings.WebsiteMessage = "Home page";
                                // Because this runs after the cache save, the cached settings keep
                                // the API website link and the override is applied again on each
                                // load.
                                coreData.Settings.WebsiteLink = x;
                            }
                        }
                    }
                }

                // This runs after the cache is saved, so the stored salon keeps the API phone
                // number and the replacement is applied again on every load, cached or fresh.
                if(App.AccountCode == "ajh001")
                {
                    // Replaces the salon's phone number with a fixed value for this account only.
                    coreData.HomeSalon.Salon.PhoneNumber = "+441632960123";
                }
            }
            catch (Exception ex)
            {
                // Only the message survives. The stack trace and inner exceptions are dropped, and
                // callers compare this text, for example to "selectsalon".
                coreData.Error = ex.Message;
                // A failed load clears the stored refresh time so the next call fetches again.
                if (hasAPIRefreshed)
                {
                    // The inner catch ignores a storage failure so that the original error message
                    // is the one returned. Clearing happens only after a fetch was attempted,
                    // including the cache fallback.
                    try { LocalStorageService.APIRefreshedOnStorage.Save(string.Empty); } catch { }
                }
            }
            // Callers must check Error, because the model is returned in both the success and
            // failure cases.
            return coreData;
        }

        /// <summary>
        /// This returns true when nothing is stored yet, and otherwise true only if the text
        /// differs from the stored message. It does not save the new message.
        /// </summary>
        public static bool IsNewBookingMessage(string message)
        {
            // Reads the message saved by other code. This method only reads it.
            string previousMessage = LocalStorageService.BookingMessage.Get();
            if(string.IsNullOrEmpty(previousMessage)) { return true; }
            // String inequality is ordinal and case-sensitive, so a change in case or white space
            // alone counts as a new message.
            return previousMessage != message;
        }

        /// <summary>
        /// This restores the default logo keys and colours. PlaceholderColor is not reset, so an
        /// account-specific placeholder stays in Resources.
        /// </summary>
        public static void ResetColors()
        {
            // These are resource keys holding image names, not colours. GetSundries also uses
            // "LOGO" as its fallback image name.
            Xamarin.Forms.Application.Current.Resources["Logo"] = "LOGO";
            Xamarin.Forms.Application.Current.Resources["LogoSq"] = "LOGO_SQ";
            // Every value here starts with '#', so each one goes through the hex path of
            // SetAppColor.
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#0fa249");
            SetAppColor("TextOnButton", "#ffffff");
            // The default badge is #dd1111 with #FCB4BF text, the same pair the bce001 theme sets.
            SetAppColor("Badge", "#dd1111");
            SetAppColor("TextOnBadge", "#FCB4BF");
            SetAppColor("Title", "#000000");
        }

        /// <summary>
        /// This has side effects on the global resource dictionary: it sets Currency and, for known
        /// accounts, the theme colours. An account not listed keeps whatever colours Resources
        /// already hold.
        /// </summary>
        private static APPSettings GetAppSettings(APISettings apiSettings)
        {
            // Currency is written before the theme branches, so every account gets it, including
            // accounts with no colour branch and the cached path.
            Xamarin.Forms.Application.Current.Resources["Currency"] = apiSettings.Currency;

            // The JALMETRA flag is checked before any account code, so it wins even if the account code
            // also has a branch below.
            if (App.IsJALMETRAApp)
            {
                // Button and Badge share #f85c70 with white text, and Title matches Primary. This
                // branch sets no PlaceholderColor, so the placeholder keeps whatever Resources
                // already held.
                SetAppColor("Primary", "#535456");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#f85c70");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#f85c70");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#535456");
            }
            else if (App.AccountCode == "sak003")
            {
                // Account branches match AccountCode exactly and case-sensitively, and the first
                // match wins. Here Primary and Title share #FCB4BF, Badge shows the same colour as
                // text on white, and Button has its own #D1CCBD with #473729 text.
                SetAppColor("Primary", "#FCB4BF");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#505050");
                SetAppColor("Button", "#D1CCBD");
                SetAppColor("TextOnButton", "#473729");
                SetAppColor("Badge", "#ffffff");
                SetAppColor("TextOnBadge", "#FCB4BF");
                SetAppColor("Title", "#FCB4BF");
                // The placeholder is the text colour at half opacity. Color.MultiplyAlpha(0.5)
                // turns alpha 1.0 into 0.5, and ToHex writes it back with the alpha channel
                // included.
                SetAppColor("PlaceholderColor", Color.FromHex("#505050").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "ech002")
            {
                // Button and Badge reverse Primary's pair: #252324 as the fill with #35bdb2 as the
                // text. The placeholder comes from the #252324 text colour.
                SetAppColor("Primary", "#35bdb2");
                SetAppColor("TextOnPrimary", "#252324");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#252324");
                SetAppColor("Button", "#252324");
                SetAppColor("TextOnButton", "#35bdb2");
                SetAppColor("Badge", "#252324");
                SetAppColor("TextOnBadge", "#35bdb2");
                SetAppColor("Title", "#35bdb2");
                SetAppColor("PlaceholderColor", Color.FromHex("#252324").MultiplyAlpha(0.5).ToHex());
            }
            else if(App.AccountCode == "rhb003")
            {
                // Primary, Background and Title all use #26211d with #d0d0d0 text, giving a dark
                // theme. Button and Badge share #272727, and the placeholder is based on #1D1919
                // rather than the text colour.
                SetAppColor("Primary", "#26211d");
                SetAppColor("TextOnPrimary", "#d0d0d0");
                SetAppColor("Background", "#26211d");
                SetAppColor("TextOnBackground", "#d0d0d0");
                SetAppColor("Button", "#272727");
                SetAppColor("TextOnButton", "#d0d0d0");
                SetAppColor("Badge", "#272727");
                SetAppColor("TextOnBadge", "#d0d0d0");
                SetAppColor("Title", "#26211d");
                SetAppColor("PlaceholderColor", Color.FromHex("#1D1919").MultiplyAlpha(0.5).ToHex());
            }
            else if(App.AccountCode == "olo001")
            {
                // Primary, Background and Title are white with #1E1A18 text. Button and Badge
                // share #74a285 with white text.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#1E1A18");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#1E1A18");
                SetAppColor("Button", "#74a285");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#74a285");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#1E1A18").MultiplyAlpha(0.5).ToHex());
            }
            else if(App.AccountCode == "bts002")
            {
                // The text on Primary (#107c76) differs from the text on Background (#3c3c3b), and
                // the placeholder follows the latter. Button and Badge share #2e0d36.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#107c76");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#3c3c3b");
                SetAppColor("Button", "#2e0d36");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#2e0d36");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#3c3c3b").MultiplyAlpha(0.5).ToHex());
            }
            else if(App.AccountCode == "lps002")
            {
                // Primary, Button and Title use #0e4230 on #f4ebe1. Badge swaps those two, and
                // Background is #f4ebe1 with black text.
                SetAppColor("Primary", "#0e4230");
                SetAppColor("TextOnPrimary", "#f4ebe1");
                SetAppColor("Background", "#f4ebe1");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#0e4230");
                SetAppColor("TextOnButton", "#f4ebe1");
                SetAppColor("Badge", "#f4ebe1");
                SetAppColor("TextOnBadge", "#0e4230");
                SetAppColor("Title", "#0e4230");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if(App.AccountCode == "cam002")
            {
                // White surfaces with #707070 text. Button and Badge share #5196AD with white
                // text.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#707070");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#707070");
                SetAppColor("Button", "#5196AD");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#5196AD");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#707070").MultiplyAlpha(0.5).ToHex());
            }
            else if(App.AccountCode == "shb001")
            {
                // Primary, Button and Title use #8d907c with #dbdad8 text, Background is #dbdad8,
                // and Badge reverses that pair.
                SetAppColor("Primary", "#8d907c");
                SetAppColor("TextOnPrimary", "#dbdad8");
                SetAppColor("Background", "#dbdad8");
                SetAppColor("TextOnBackground", "#4c4c4b");
                SetAppColor("Button", "#8d907c");
                SetAppColor("TextOnButton", "#dbdad8");
                SetAppColor("Badge", "#dbdad8");
                SetAppColor("TextOnBadge", "#8d907c");
                SetAppColor("Title", "#8d907c");
                SetAppColor("PlaceholderColor", Color.FromHex("#4c4c4b").MultiplyAlpha(0.5).ToHex());
            }
            else if(App.AccountCode == "iwb001")
            {
                // Primary, Button and Title use #cfada1 with #ebdaa2 text, and Badge reverses
                // them. Get also sorts this account's gift cards by value.
                SetAppColor("Primary", "#cfada1");
                SetAppColor("TextOnPrimary", "#ebdaa2");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#1b1b1b");
                SetAppColor("Button", "#cfada1");
                SetAppColor("TextOnButton", "#ebdaa2");
                SetAppColor("Badge", "#ebdaa2");
                SetAppColor("TextOnBadge", "#cfada1");
                SetAppColor("Title", "#cfada1");
                SetAppColor("PlaceholderColor", Color.FromHex("#1b1b1b").MultiplyAlpha(0.5).ToHex());
            }
            else if(App.AccountCode == "grm001")
            {
                // Primary, Background and Title are black with white text. Button and Badge are
                // white, with #212121 and #000000 text respectively, and the placeholder is
                // half-opaque white so it shows on black.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#000000");
                SetAppColor("TextOnBackground", "#ffffff");
                SetAppColor("Button", "#ffffff");
                SetAppColor("TextOnButton", "#212121");
                SetAppColor("Badge", "#ffffff");
                SetAppColor("TextOnBadge", "#000000");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#ffffff").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "arq001")
            {
                // Black Primary and Title on a white background. Button and Badge share #102430.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#102430");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#102430");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "dav002")
            {
                // Primary, Button and Title share #618ba0 with white text, and Badge is white with
                // #618ba0 text.
                SetAppColor("Primary", "#618ba0");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#618ba0");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#ffffff");
                SetAppColor("TextOnBadge", "#618ba0");
                SetAppColor("Title", "#618ba0");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "gtb002")
            {
                // Primary and Title use #ef7f8a. Button, Badge and the background text share
                // #535252, and the placeholder comes from it.
                SetAppColor("Primary", "#ef7f8a");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#535252");
                SetAppColor("Button", "#535252");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#535252");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ef7f8a");
                SetAppColor("PlaceholderColor", Color.FromHex("#535252").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "luk002")
            {
                // Primary, Button and Title are black with white text, and Badge is the reverse.
                // bdb001 sets exactly the same values.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#000000");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#ffffff");
                SetAppColor("TextOnBadge", "#000000");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "fdh001")
            {
                // Primary, Background and Title are black with white text. Button and Badge share
                // #F31D90, and the placeholder is half-opaque white.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#000000");
                SetAppColor("TextOnBackground", "#ffffff");
                SetAppColor("Button", "#F31D90");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#F31D90");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#ffffff").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "tri003")
            {
                // Black surfaces with white text. Button and Badge share #C5B358 with black text.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#000000");
                SetAppColor("TextOnBackground", "#ffffff");
                SetAppColor("Button", "#C5B358");
                SetAppColor("TextOnButton", "#000000");
                SetAppColor("Badge", "#C5B358");
                SetAppColor("TextOnBadge", "#000000");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#ffffff").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "jac002")
            {
                // Primary, Button and Title are #FAC803 with black text. Background and Badge are
                // black with #FAC803 text, and the placeholder comes from #FAC803.
                SetAppColor("Primary", "#FAC803");
                SetAppColor("TextOnPrimary", "#000000");
                SetAppColor("Background", "#000000");
                SetAppColor("TextOnBackground", "#FAC803");
                SetAppColor("Button", "#FAC803");
                SetAppColor("TextOnButton", "#000000");
                SetAppColor("Badge", "#000000");
                SetAppColor("TextOnBadge", "#FAC803");
                SetAppColor("Title", "#FAC803");
                SetAppColor("PlaceholderColor", Color.FromHex("#FAC803").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "udh001")
            {
                // Primary, Background and Title use #f4f4f4. Button uses the background text
                // colour #282626, and Badge uses #967e71, the text-on-primary colour.
                SetAppColor("Primary", "#f4f4f4");
                SetAppColor("TextOnPrimary", "#967e71");
                SetAppColor("Background", "#f4f4f4");
                SetAppColor("TextOnBackground", "#282626");
                SetAppColor("Button", "#282626");
                SetAppColor("TextOnButton", "#f4f4f4");
                SetAppColor("Badge", "#967e71");
                SetAppColor("TextOnBadge", "#f4f4f4");
                SetAppColor("Title", "#f4f4f4");
                SetAppColor("PlaceholderColor", Color.FromHex("#282626").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "mlh002")
            {
                // Primary, Background and Title are #14201e with white text. Button and Badge
                // share #A4B6B4, with #1B222F and #14201e text respectively.
                SetAppColor("Primary", "#14201e");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#14201e");
                SetAppColor("TextOnBackground", "#ffffff");
                SetAppColor("Button", "#A4B6B4");
                SetAppColor("TextOnButton", "#1B222F");
                SetAppColor("Badge", "#A4B6B4");
                SetAppColor("TextOnBadge", "#14201e");
                SetAppColor("Title", "#14201e");
                SetAppColor("PlaceholderColor", Color.FromHex("#ffffff").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "fow001")
            {
                // White surfaces with #272626 text. Button and Badge share #004225.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#272626");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#272626");
                SetAppColor("Button", "#004225");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#004225");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#272626").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "kao001")
            {
                // White surfaces with #0a0a0a text. Button and Badge share #4F4F4F.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#0a0a0a");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#0a0a0a");
                SetAppColor("Button", "#4F4F4F");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#4F4F4F");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#0a0a0a").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "dgh002")
            {
                // Primary and Title use #EDEDED with black text. Button and Badge share #B59668.
                SetAppColor("Primary", "#EDEDED");
                SetAppColor("TextOnPrimary", "#000000");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#B59668");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#B59668");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#EDEDED");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "noc001")
            {
                // Primary, Background and Title use #e6d8cd with #393939 text, and Button and
                // Badge share #024249. Get also overwrites the points title and message for this
                // account.
                SetAppColor("Primary", "#e6d8cd");
                SetAppColor("TextOnPrimary", "#393939");
                SetAppColor("Background", "#e6d8cd");
                SetAppColor("TextOnBackground", "#393939");
                SetAppColor("Button", "#024249");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#024249");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#e6d8cd");
                SetAppColor("PlaceholderColor", Color.FromHex("#393939").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "sal008")
            {
                // Primary and Title use #404a53. Background and Badge are #fefefe, the badge with
                // #404a53 text, and Button is #717372.
                SetAppColor("Primary", "#404a53");
                SetAppColor("TextOnPrimary", "#fefefe");
                SetAppColor("Background", "#fefefe");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#717372");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#fefefe");
                SetAppColor("TextOnBadge", "#404a53");
                SetAppColor("Title", "#404a53");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "hlg001")
            {
                // Primary and Title use #484840 and Button is #D90005. Badge is white with the
                // #282820 background text. Get keeps settings social links for this account.
                SetAppColor("Primary", "#484840");
                SetAppColor("TextOnPrimary", "#FFFFFF");
                SetAppColor("Background", "#FFFFFF");
                SetAppColor("TextOnBackground", "#282820");
                SetAppColor("Button", "#D90005");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#FFFFFF");
                SetAppColor("TextOnBadge", "#282820");
                SetAppColor("Title", "#484840");
                SetAppColor("PlaceholderColor", Color.FromHex("#282820").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "thh001")
            {
                // Primary and Title are black with #977C4F text, Background is #E1E1E1, and Button
                // and Badge share #977C4F with white text.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#977C4F");
                SetAppColor("Background", "#E1E1E1");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#977C4F");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#977C4F");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "hus002")
            {
                // Background uses #977C4F, the same as the text on the black Primary. Button and
                // Badge are white with black text.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#977C4F");
                SetAppColor("Background", "#977C4F");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#ffffff");
                SetAppColor("TextOnButton", "#000000");
                SetAppColor("Badge", "#ffffff");
                SetAppColor("TextOnBadge", "#000000");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "psw001")
            {
                // Primary, Title and the background text share #151413. Button and Badge share
                // #457333.
                SetAppColor("Primary", "#151413");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#151413");
                SetAppColor("Button", "#457333");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#457333");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#151413");
                SetAppColor("PlaceholderColor", Color.FromHex("#151413").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "mci001")
            {
                // Black Primary and Title on white. Button and Badge share #7A9C58.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#7A9C58");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#7A9C58");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "ygh001")
            {
                // Primary and Title are black with #a58944 text. Button and Badge use #a58944 with
                // black text.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#a58944");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#a58944");
                SetAppColor("TextOnButton", "#000000");
                SetAppColor("Badge", "#a58944");
                SetAppColor("TextOnBadge", "#000000");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "tbe002")
            {
                // Button and Badge swap #893ecf and #f2c200 as fill and text. The text on the
                // white Primary is #893ecf too.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#893ecf");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#111111");
                SetAppColor("Button", "#893ecf");
                SetAppColor("TextOnButton", "#f2c200");
                SetAppColor("Badge", "#f2c200");
                SetAppColor("TextOnBadge", "#893ecf");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#111111").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "ski003")
            {
                // White surfaces with #231f20 text. Button and Badge share #0060af.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#231f20");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#231f20");
                SetAppColor("Button", "#0060af");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#0060af");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#231f20").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "spi005")
            {
                // White surfaces with #050518 text. Button and Badge share #20917f.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#050518");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#050518");
                SetAppColor("Button", "#20917f");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#20917f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#050518").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "ftf001")
            {
                // #8B0000 is the text on Primary and the fill of Button and Badge. The background
                // text is black.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#8B0000");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#8B0000");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#8B0000");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "tsy001")
            {
                // Primary and Title use #4D4D4D on a #8E8E8E background with white text. Button
                // and Badge share #DCB95B, and the placeholder is half-opaque white.
                SetAppColor("Primary", "#4D4D4D");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#8E8E8E");
                SetAppColor("TextOnBackground", "#ffffff");
                SetAppColor("Button", "#DCB95B");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#DCB95B");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#4D4D4D");
                SetAppColor("PlaceholderColor", Color.FromHex("#ffffff").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "gie001")
            {
                // #C1A459 is the text on Primary and the fill of Button and Badge. Get always
                // refetches for this account.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#C1A459");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#2A2A2A");
                SetAppColor("Button", "#C1A459");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#C1A459");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#2A2A2A").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "gry001")
            {
                // Primary, Button and Title share #7B7B7B, and Badge is white with #7B7B7B text.
                SetAppColor("Primary", "#7B7B7B");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#222222");
                SetAppColor("Button", "#7B7B7B");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#ffffff");
                SetAppColor("TextOnBadge", "#7B7B7B");
                SetAppColor("Title", "#7B7B7B");
                SetAppColor("PlaceholderColor", Color.FromHex("#222222").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "mod003")
            {
                // Primary, Title and the background text share #3A4B57. Button and Badge share
                // #DCAA50.
                SetAppColor("Primary", "#3A4B57");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#3A4B57");
                SetAppColor("Button", "#DCAA50");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#DCAA50");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#3A4B57");
                SetAppColor("PlaceholderColor", Color.FromHex("#3A4B57").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "zen004")
            {
                // Primary, Button and Title use #392D77 with #F9F9F9 text. Background is #F9F9F9,
                // and Badge reverses the pair.
                SetAppColor("Primary", "#392D77");
                SetAppColor("TextOnPrimary", "#F9F9F9");
                SetAppColor("Background", "#F9F9F9");
                SetAppColor("TextOnBackground", "#373635");
                SetAppColor("Button", "#392D77");
                SetAppColor("TextOnButton", "#F9F9F9");
                SetAppColor("Badge", "#F9F9F9");
                SetAppColor("TextOnBadge", "#392D77");
                SetAppColor("Title", "#392D77");
                SetAppColor("PlaceholderColor", Color.FromHex("#373635").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "leo001")
            {
                // Only two colours swap roles here, #52586e and #b2a88e. The slp001 badge reuses
                // this pair.
                SetAppColor("Primary", "#52586e");
                SetAppColor("TextOnPrimary", "#b2a88e");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#52586e");
                SetAppColor("Button", "#52586e");
                SetAppColor("TextOnButton", "#b2a88e");
                SetAppColor("Badge", "#b2a88e");
                SetAppColor("TextOnBadge", "#52586e");
                SetAppColor("Title", "#52586e");
                SetAppColor("PlaceholderColor", Color.FromHex("#52586e").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "his001")
            {
                // Black Primary and Title on white. Button and Badge share #bd862d.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#bd862d");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#bd862d");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "chd003")
            {
                // Primary, Button and Badge are black with white text, while Title is white.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#000000");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#000000");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "hob003")
            {
                // Black Primary and Title on white. Button and Badge share #69221c.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#69221c");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#69221c");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "woo001")
            {
                // Black Primary and Title on white. Button and Badge share #4BDAB0.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#4BDAB0");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#4BDAB0");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "hmb001")
            {
                // Primary, Button and Title share #d1b889, and Badge is white with #d1b889 text.
                SetAppColor("Primary", "#d1b889");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#d1b889");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#ffffff");
                SetAppColor("TextOnBadge", "#d1b889");
                SetAppColor("Title", "#d1b889");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "slp001")
            {
                // Primary, Button and Title use #3E3C3B on a #606060 background with white text.
                // The badge reuses the leo001 pair, and the placeholder comes from #3E3C3B.
                SetAppColor("Primary", "#3E3C3B");
                SetAppColor("TextOnPrimary", "#FDFBFC");
                SetAppColor("Background", "#606060");
                SetAppColor("TextOnBackground", "#ffffff");
                SetAppColor("Button", "#3E3C3B");
                SetAppColor("TextOnButton", "#FDFBFC");
                SetAppColor("Badge", "#b2a88e");
                SetAppColor("TextOnBadge", "#52586e");
                SetAppColor("Title", "#3E3C3B");
                SetAppColor("PlaceholderColor", Color.FromHex("#3E3C3B").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "sbr002")
            {
                // White surfaces with #646466 text. Button and Badge share #dac09a.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#646466");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#646466");
                SetAppColor("Button", "#dac09a");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#dac09a");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#646466").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "paz001")
            {
                // Primary, Background and Title use #fefefe with #404040 text. Button and Badge
                // share #5C115D with #fefefe text.
                SetAppColor("Primary", "#fefefe");
                SetAppColor("TextOnPrimary", "#404040");
                SetAppColor("Background", "#fefefe");
                SetAppColor("TextOnBackground", "#404040");
                SetAppColor("Button", "#5C115D");
                SetAppColor("TextOnButton", "#fefefe");
                SetAppColor("Badge", "#5C115D");
                SetAppColor("TextOnBadge", "#fefefe");
                SetAppColor("Title", "#fefefe");
                SetAppColor("PlaceholderColor", Color.FromHex("#404040").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "bes001")
            {
                // White surfaces with black text. Button and Badge share #DC145F.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#000000");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#DC145F");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#DC145F");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "ggh001")
            {
                // Primary and Title use #444444, and the background text is #303030. Button and
                // Badge share #1B1B1B.
                SetAppColor("Primary", "#444444");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#303030");
                SetAppColor("Button", "#1B1B1B");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#1B1B1B");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#444444");
                SetAppColor("PlaceholderColor", Color.FromHex("#303030").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "coc001")
            {
                // Text on Primary is black, but text on Background is #231f20, and the placeholder
                // follows the latter. Button and Badge share #71593A.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#000000");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#231f20");
                SetAppColor("Button", "#71593A");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#71593A");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#231f20").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "bru001")
            {
                // White surfaces with black text. Button and Badge share #57B7AF.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#000000");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#57B7AF");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#57B7AF");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "ajh001")
            {
                // White surfaces with black text, and Button and Badge share #3D0F49. Get also
                // fixes this account's phone number.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#000000");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#3D0F49");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#3D0F49");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "hab002")
            {
                // White surfaces with black text, and Button and Badge share #5D7380.
                // GetServiceCategories sorts this account's categories alphabetically.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#000000");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#5D7380");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#5D7380");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "bro001")
            {
                // Primary, Background and Title use #E4E4E4 with #999795 text. Button is #EFB373
                // and Badge #999795.
                SetAppColor("Primary", "#E4E4E4");
                SetAppColor("TextOnPrimary", "#999795");
                SetAppColor("Background", "#E4E4E4");
                SetAppColor("TextOnBackground", "#999795");
                SetAppColor("Button", "#EFB373");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#999795");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#E4E4E4");
                SetAppColor("PlaceholderColor", Color.FromHex("#999795").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "esx001")
            {
                // #116bb2 is the text on Primary and the fill of Button and Badge.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#116bb2");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#116bb2");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#116bb2");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "kli001")
            {
                // Primary, Button and Title share #34132a, and Badge uses #242323, the background
                // text colour.
                SetAppColor("Primary", "#34132a");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#242323");
                SetAppColor("Button", "#34132a");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#242323");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#34132a");
                SetAppColor("PlaceholderColor", Color.FromHex("#242323").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "ihb001")
            {
                // Primary, Button and Title use #a0817e on a #BBA19D background with white text.
                // Badge reverses that, and the placeholder is half-opaque white.
                SetAppColor("Primary", "#a0817e");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#BBA19D");
                SetAppColor("TextOnBackground", "#ffffff");
                SetAppColor("Button", "#a0817e");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#ffffff");
                SetAppColor("TextOnBadge", "#a0817e");
                SetAppColor("Title", "#a0817e");
                SetAppColor("PlaceholderColor", Color.FromHex("#ffffff").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "agh001")
            {
                // Primary, Button and Title share #c4b8a7, and Badge is white with #c4b8a7 text.
                SetAppColor("Primary", "#c4b8a7");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#c4b8a7");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#ffffff");
                SetAppColor("TextOnBadge", "#c4b8a7");
                SetAppColor("Title", "#c4b8a7");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "vgl001")
            {
                // Title is written as "#d8d8d8" and Primary as "#D8D8D8". Color.FromHex reads both
                // as the same colour. Button is white with black text, and Badge is #b1953a.
                SetAppColor("Primary", "#D8D8D8");
                SetAppColor("TextOnPrimary", "#000000");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#ffffff");
                SetAppColor("TextOnButton", "#000000");
                SetAppColor("Badge", "#b1953a");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#d8d8d8");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "dhs002")
            {
                // Black Primary and Title. Button is #2C2C2C, and Badge is white with black text.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#2C2C2C");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#ffffff");
                SetAppColor("TextOnBadge", "#000000");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "tva001")
            {
                // Primary, Background and Title are black. #CEAD01 is the background text and the
                // fill of Button and Badge, and the placeholder is half-opaque white.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#000000");
                SetAppColor("TextOnBackground", "#CEAD01");
                SetAppColor("Button", "#CEAD01");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#CEAD01");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#ffffff").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "rdz001")
            {
                // Black Primary and Title on white. Button and Badge share #B5B5B5.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#B5B5B5");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#B5B5B5");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "nva001")
            {
                // Primary, Background and Title use #3f3f42 with white text. Button and Badge are
                // white with #3f3f42 text.
                SetAppColor("Primary", "#3f3f42");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#3f3f42");
                SetAppColor("TextOnBackground", "#ffffff");
                SetAppColor("Button", "#ffffff");
                SetAppColor("TextOnButton", "#3f3f42");
                SetAppColor("Badge", "#ffffff");
                SetAppColor("TextOnBadge", "#3f3f42");
                SetAppColor("Title", "#3f3f42");
                SetAppColor("PlaceholderColor", Color.FromHex("#ffffff").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "leh001")
            {
                // Primary and Title use #181617. Background and Badge share #C58F31, and Button is
                // white, all with #181617 text.
                SetAppColor("Primary", "#181617");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#C58F31");
                SetAppColor("TextOnBackground", "#181617");
                SetAppColor("Button", "#ffffff");
                SetAppColor("TextOnButton", "#181617");
                SetAppColor("Badge", "#C58F31");
                SetAppColor("TextOnBadge", "#181617");
                SetAppColor("Title", "#181617");
                SetAppColor("PlaceholderColor", Color.FromHex("#181617").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "hrt001")
            {
                // Only two colours swap roles here, #2a3853 and #f5ede5, over a white background.
                SetAppColor("Primary", "#2a3853");
                SetAppColor("TextOnPrimary", "#f5ede5");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#2a3853");
                SetAppColor("Button", "#2a3853");
                SetAppColor("TextOnButton", "#f5ede5");
                SetAppColor("Badge", "#f5ede5");
                SetAppColor("TextOnBadge", "#2a3853");
                SetAppColor("Title", "#2a3853");
                SetAppColor("PlaceholderColor", Color.FromHex("#2a3853").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "sjo001")
            {
                // Primary, Button and Title share #5a5552, and Badge keeps the default #dd1111.
                SetAppColor("Primary", "#5a5552");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#5a5552");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#dd1111");
                SetAppColor("TextOnBadge", "#FFFFFF");
                SetAppColor("Title", "#5a5552");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "bce001")
            {
                // The badge pair is the same as the ResetColors default. Button is #D6D6D6 with
                // black text.
                SetAppColor("Primary", "#9e9e9e");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#D6D6D6");
                SetAppColor("TextOnButton", "#000000");
                SetAppColor("Badge", "#dd1111");
                SetAppColor("TextOnBadge", "#FCB4BF");
                SetAppColor("Title", "#9e9e9e");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "dhs001")
            {
                // Primary, Title and the background text share #222222. Button is #F05F7B with
                // black text, and Badge is #dd1111.
                SetAppColor("Primary", "#222222");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#222222");
                SetAppColor("Button", "#F05F7B");
                SetAppColor("TextOnButton", "#000000");
                SetAppColor("Badge", "#dd1111");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#222222");
                SetAppColor("PlaceholderColor", Color.FromHex("#222222").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "tay002")
            {
                // Text is #0D0D0D throughout, including on Button and Badge, which share #A27E40.
                // The placeholder's lower-case "#0d0d0d" is the same colour.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#0D0D0D");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#0D0D0D");
                SetAppColor("Button", "#A27E40");
                SetAppColor("TextOnButton", "#0D0D0D");
                SetAppColor("Badge", "#A27E40");
                SetAppColor("TextOnBadge", "#0D0D0D");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#0d0d0d").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "cre001")
            {
                // Primary, Button and Title share #AB004F, and Badge reverses it. The placeholder
                // comes from #AB004F, not the #222222 text.
                SetAppColor("Primary", "#AB004F");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#222222");
                SetAppColor("Button", "#AB004F");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#ffffff");
                SetAppColor("TextOnBadge", "#AB004F");
                SetAppColor("Title", "#AB004F");
                SetAppColor("PlaceholderColor", Color.FromHex("#AB004F").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "nex001")
            {
                // #7189a1 serves as Primary, Button, Title and the text colour, and Badge is white
                // with #7189a1 text.
                SetAppColor("Primary", "#7189a1");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#7189a1");
                SetAppColor("Button", "#7189a1");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#ffffff");
                SetAppColor("TextOnBadge", "#7189a1");
                SetAppColor("Title", "#7189a1");
                SetAppColor("PlaceholderColor", Color.FromHex("#7189a1").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "arc002")
            {
                // Primary, Title and the background text share #2F2E2E. Button and Badge use
                // #F7BD75 with #2F2E2E text.
                SetAppColor("Primary", "#2F2E2E");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#2F2E2E");
                SetAppColor("Button", "#F7BD75");
                SetAppColor("TextOnButton", "#2F2E2E");
                SetAppColor("Badge", "#F7BD75");
                SetAppColor("TextOnBadge", "#2F2E2E");
                SetAppColor("Title", "#2F2E2E");
                SetAppColor("PlaceholderColor", Color.FromHex("#2F2E2E").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "bla003")
            {
                // Primary and Title use #d3dbff, and Button and Badge share #8a84d1. The
                // placeholder is based on #242929, not the #030303 text.
                SetAppColor("Primary", "#d3dbff");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#030303");
                SetAppColor("Button", "#8a84d1");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#8a84d1");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#d3dbff");
                SetAppColor("PlaceholderColor", Color.FromHex("#242929").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "ble001")
            {
                // Primary, Button and Title share #B6AB9C, and Badge reverses it. The placeholder
                // uses #242929, as in bla003.
                SetAppColor("Primary", "#B6AB9C");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#030303");
                SetAppColor("Button", "#B6AB9C");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#ffffff");
                SetAppColor("TextOnBadge", "#B6AB9C");
                SetAppColor("Title", "#B6AB9C");
                SetAppColor("PlaceholderColor", Color.FromHex("#242929").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "fam001")
            {
                // Primary, Button and Title share #6d6e73, and Badge reverses it. The text is
                // #242527.
                SetAppColor("Primary", "#6d6e73");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#242527");
                SetAppColor("Button", "#6d6e73");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#ffffff");
                SetAppColor("TextOnBadge", "#6d6e73");
                SetAppColor("Title", "#6d6e73");
                SetAppColor("PlaceholderColor", Color.FromHex("#242527").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "gol001")
            {
                // Primary and Title use #8A6668 on a #b69a99 background. #4C4D4F is the background
                // text and the fill of Button and Badge.
                SetAppColor("Primary", "#8A6668");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#b69a99");
                SetAppColor("TextOnBackground", "#4C4D4F");
                SetAppColor("Button", "#4C4D4F");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#4C4D4F");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#8A6668");
                SetAppColor("PlaceholderColor", Color.FromHex("#4C4D4F").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "bdb001")
            {
                // Sets the same values as the luk002 branch.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#000000");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#ffffff");
                SetAppColor("TextOnBadge", "#000000");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "buz001")
            {
                // Primary and Title are white. Button and Badge are black with white text.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#000000");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#000000");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#000000");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "dku001")
            {
                // White surfaces with #333333 text. Button and Badge share #5bff00 with white
                // text.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#333333");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#333333");
                SetAppColor("Button", "#5bff00");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#5bff00");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#333333").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "tom002")
            {
                // Primary and Title use #232939 on a #384055 background with white text. Button
                // and Badge share #b60000, and the placeholder is half-opaque white.
                SetAppColor("Primary", "#232939");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#384055");
                SetAppColor("TextOnBackground", "#ffffff");
                SetAppColor("Button", "#b60000");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#b60000");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#232939");
                SetAppColor("PlaceholderColor", Color.FromHex("#ffffff").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "rua001")
            {
                // White surfaces with #313131 text. Button is #707F6C, and Badge reuses #313131.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#313131");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#313131");
                SetAppColor("Button", "#707F6C");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#313131");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#313131").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "mbb001")
            {
                // White surfaces with black text. Button and Badge share #f0027e.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#000000");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#f0027e");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#f0027e");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "bnd001")
            {
                // White surfaces with black text. Button is #0d0d0d, and Badge is pure black.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#000000");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#0d0d0d");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#000000");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "gol003")
            {
                // White surfaces with #5E5E5E text. Button is black, and Badge reuses #5E5E5E.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#5E5E5E");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#5E5E5E");
                SetAppColor("Button", "#000000");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#5E5E5E");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#5E5E5E").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "spa001")
            {
                // Primary and Title use #C18AAA on a #F7EDF3 background. Button is #F2DFE9 with
                // black text, and Badge is white with #C18AAA text.
                SetAppColor("Primary", "#C18AAA");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#F7EDF3");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#F2DFE9");
                SetAppColor("TextOnButton", "#000000");
                SetAppColor("Badge", "#ffffff");
                SetAppColor("TextOnBadge", "#C18AAA");
                SetAppColor("Title", "#C18AAA");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "bec001")
            {
                // Primary and Title use #181816. Button and Badge share #BE9359.
                SetAppColor("Primary", "#181816");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#BE9359");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#BE9359");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#181816");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "smh003")
            {
                // Black Primary and Title, Button #474747 and Badge #c60f0f. fun001 differs only
                // in its text and placeholder colour.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#474747");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "ani001")
            {
                // Primary, Title and the text share #0d0d0b. Button and Badge share #C1268C.
                SetAppColor("Primary", "#0d0d0b");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#0d0d0b");
                SetAppColor("Button", "#C1268C");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#C1268C");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#0d0d0b");
                SetAppColor("PlaceholderColor", Color.FromHex("#0d0d0b").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "dud001")
            {
                // Primary, Button and Title share #1F2441, and Badge is #c60f0f. The placeholder
                // comes from #1F2441, not the black text.
                SetAppColor("Primary", "#1F2441");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#1F2441");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#1F2441");
                SetAppColor("PlaceholderColor", Color.FromHex("#1F2441").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "ths003")
            {
                // Primary, Button and Title share #6f6f71, and Badge reverses it.
                SetAppColor("Primary", "#6f6f71");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#6f6f71");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#ffffff");
                SetAppColor("TextOnBadge", "#6f6f71");
                SetAppColor("Title", "#6f6f71");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "dic001")
            {
                // #36657f serves as Primary, Button, Title and the text colour, and Badge is white
                // with #36657f text.
                SetAppColor("Primary", "#36657f");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#36657f");
                SetAppColor("Button", "#36657f");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#ffffff");
                SetAppColor("TextOnBadge", "#36657f");
                SetAppColor("Title", "#36657f");
                SetAppColor("PlaceholderColor", Color.FromHex("#36657f").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "elb001")
            {
                // Primary, Button and Title share #ce1719, and Badge reverses it. The text is
                // #212529.
                SetAppColor("Primary", "#ce1719");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#212529");
                SetAppColor("Button", "#ce1719");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#ffffff");
                SetAppColor("TextOnBadge", "#ce1719");
                SetAppColor("Title", "#ce1719");
                SetAppColor("PlaceholderColor", Color.FromHex("#212529").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "uqe001")
            {
                // #6a513f is the text on Primary and the fill of Button and Badge. The text is
                // #212529.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#6a513f");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#212529");
                SetAppColor("Button", "#6a513f");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#6a513f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#212529").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "fun001")
            {
                // The same as smh003 except that the background text and the placeholder use
                // #4f4f52.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#4f4f52");
                SetAppColor("Button", "#474747");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#4f4f52").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "asa001")
            {
                // White surfaces with black text. Button and Badge share #db002a.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#000000");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#db002a");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#db002a");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "geo001")
            {
                // White Primary and Title, a #E6E6E6 background and #343434 text. Button and Badge
                // share #40264E.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#343434");
                SetAppColor("Background", "#E6E6E6");
                SetAppColor("TextOnBackground", "#343434");
                SetAppColor("Button", "#40264E");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#40264E");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#343434").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "hai003")
            {
                // Primary, Title and the text share #58585A. Button and Badge use #E7CE6A with
                // #58585A text.
                SetAppColor("Primary", "#58585A");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#58585A");
                SetAppColor("Button", "#E7CE6A");
                SetAppColor("TextOnButton", "#58585A");
                SetAppColor("Badge", "#E7CE6A");
                SetAppColor("TextOnBadge", "#58585A");
                SetAppColor("Title", "#58585A");
                SetAppColor("PlaceholderColor", Color.FromHex("#58585A").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "bar001")
            {
                // Black Primary and Title. Button is #aaaaaa, and Badge is #c60f0f.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#aaaaaa");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "con001")
            {
                // Primary, Background and Title use #B7B7B7 with #0d0d0d text. Button is #0d0d0d
                // with white text.
                SetAppColor("Primary", "#B7B7B7");
                SetAppColor("TextOnPrimary", "#0d0d0d");
                SetAppColor("Background", "#B7B7B7");
                SetAppColor("TextOnBackground", "#0d0d0d");
                SetAppColor("Button", "#0d0d0d");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#B7B7B7");
                SetAppColor("PlaceholderColor", Color.FromHex("#0d0d0d").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "pch001")
            {
                // Primary, Title and the text share #0F1E2B. Badge uses #F3F2EE, the same as the
                // text on Button. Get also reorders this account's team.
                SetAppColor("Primary", "#0F1E2B");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#0F1E2B");
                SetAppColor("Button", "#213950");
                SetAppColor("TextOnButton", "#F3F2EE");
                SetAppColor("Badge", "#F3F2EE");
                SetAppColor("TextOnBadge", "#0f1e2b");
                SetAppColor("Title", "#0F1E2B");
                SetAppColor("PlaceholderColor", Color.FromHex("#0f1e2b").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "sar001")
            {
                // Primary and Title use #666666. Button is black, and Badge is #c60f0f.
                SetAppColor("Primary", "#666666");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#000000");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#666666");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "dem001")
            {
                // This account has two themes, chosen by whether the app runs as the promo build.
                if (App.IsPromoApp)
                {
                    // The promo theme uses #212529 for Primary, Button, Title and the text, on
                    // white.
                    SetAppColor("Primary", "#212529");
                    SetAppColor("TextOnPrimary", "#ffffff");
                    SetAppColor("Background", "#ffffff");
                    SetAppColor("TextOnBackground", "#212529");
                    SetAppColor("Button", "#212529");
                    SetAppColor("TextOnButton", "#ffffff");
                    SetAppColor("Badge", "#c60f0f");
                    SetAppColor("TextOnBadge", "#ffffff");
                    SetAppColor("Title", "#212529");
                    SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
                }
                else
                {
                    // The non-promo theme is black with #d9b155 accents on Button and Badge, and a
                    // half-opaque white placeholder.
                    SetAppColor("Primary", "#000000");
                    SetAppColor("TextOnPrimary", "#d9b155");
                    SetAppColor("Background", "#000000");
                    SetAppColor("TextOnBackground", "#ffffff");
                    SetAppColor("Button", "#d9b155");
                    SetAppColor("TextOnButton", "#000000");
                    SetAppColor("Badge", "#d9b155");
                    SetAppColor("TextOnBadge", "#000000");
                    SetAppColor("Title", "#000000");
                    SetAppColor("PlaceholderColor", Color.FromHex("#ffffff").MultiplyAlpha(0.5).ToHex());
                }
            }
            else if (App.AccountCode == "gmb001")
            {
                // White surfaces with #575655 text. Button is #847258, and the placeholder comes
                // from black rather than the text colour.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#575655");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#575655");
                SetAppColor("Button", "#847258");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "kkh001")
            {
                // Primary, Title, the text and the text on Button share #363D3D. Button is
                // #FDCE02.
                SetAppColor("Primary", "#363D3D");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#363D3D");
                SetAppColor("Button", "#FDCE02");
                SetAppColor("TextOnButton", "#363D3D");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#363D3D");
                SetAppColor("PlaceholderColor", Color.FromHex("#ffffff").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "zap001")
            {
                // Primary, Button and Title use #8c55a6. Background and the text on Primary are
                // #d0c3e0, and the text and placeholder use #8801C7.
                SetAppColor("Primary", "#8c55a6");
                SetAppColor("TextOnPrimary", "#d0c3e0");
                SetAppColor("Background", "#d0c3e0");
                SetAppColor("TextOnBackground", "#8801C7");
                SetAppColor("Button", "#8c55a6");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#8c55a6");
                SetAppColor("PlaceholderColor", Color.FromHex("#8801C7").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "mdh002")
            {
                // Black Primary and Title. Button is #373740, and Badge is #c60f0f.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#373740");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "ico001")
            {
                // Primary, Background and Title are black with white text. Button is white with
                // black text.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#000000");
                SetAppColor("TextOnBackground", "#ffffff");
                SetAppColor("Button", "#ffffff");
                SetAppColor("TextOnButton", "#000000");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#ffffff").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "fgs002")
            {
                // Primary, Background and Title are black with white text. Button and Badge share
                // #494949.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#000000");
                SetAppColor("TextOnBackground", "#ffffff");
                SetAppColor("Button", "#494949");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#494949");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "fgs001")
            {
                // Primary, Title and the text share #565831. Button and Badge share #E35811.
                SetAppColor("Primary", "#565831");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#565831");
                SetAppColor("Button", "#E35811");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#E35811");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#565831");
                SetAppColor("PlaceholderColor", Color.FromHex("#565831").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "clo001")
            {
                // Primary, Button and Title are black with white text, and Badge is #c60f0f.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#000000");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#ffffff").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "thg001")
            {
                // White Primary and Title with black text. Button is #a4a4a4 with black text.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#000000");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#a4a4a4");
                SetAppColor("TextOnButton", "#000000");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "zig001")
            {
                // White surfaces with #222222 text, and Button is #E6A91B. GetServiceCategories
                // re-sorts this account's categories by CategoryOrder.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#222222");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#222222");
                SetAppColor("Button", "#E6A91B");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#222222").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "phs002")
            {
                // #898E84 is the text on Primary and the Button fill. The text is #111111.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#898E84");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#111111");
                SetAppColor("Button", "#898E84");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#111111").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "hcb001")
            {
                // Primary, Background and Title use #27262b with white text. Button and Badge
                // share #8b0000, and the placeholder is half-opaque white.
                SetAppColor("Primary", "#27262b");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#27262b");
                SetAppColor("TextOnBackground", "#ffffff");
                SetAppColor("Button", "#8b0000");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#8b0000");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#27262b");
                SetAppColor("PlaceholderColor", Color.FromHex("#ffffff").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "hvb001")
            {
                // White surfaces. #363636 is the text colour and the Button fill.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#363636");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#363636");
                SetAppColor("Button", "#363636");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#363636").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "spo002")
            {
                // Primary, Button and Title share #393E3C. The text is #333333, while the
                // placeholder comes from #111111.
                SetAppColor("Primary", "#393E3C");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#333333");
                SetAppColor("Button", "#393E3C");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#393E3C");
                SetAppColor("PlaceholderColor", Color.FromHex("#111111").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "dac001")
            {
                // Primary, Title and the text share #1A1A1A on a #998679 background. Button is
                // black.
                SetAppColor("Primary", "#1A1A1A");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#998679");
                SetAppColor("TextOnBackground", "#1A1A1A");
                SetAppColor("Button", "#000000");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#1A1A1A");
                SetAppColor("PlaceholderColor", Color.FromHex("#1A1A1A").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "sbk001")
            {
                // Primary, Background and Title use #f1f1f1. The text on Primary is #3b5d45, and
                // Button is #CFAE02.
                SetAppColor("Primary", "#f1f1f1");
                SetAppColor("TextOnPrimary", "#3b5d45");
                SetAppColor("Background", "#f1f1f1");
                SetAppColor("TextOnBackground", "#111111");
                SetAppColor("Button", "#CFAE02");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#f1f1f1");
                SetAppColor("PlaceholderColor", Color.FromHex("#111111").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "jbr002")
            {
                // Primary, Button and Title share #57705A, and Badge reverses it. The text is
                // #221E1F.
                SetAppColor("Primary", "#57705A");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#221E1F");
                SetAppColor("Button", "#57705A");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#ffffff");
                SetAppColor("TextOnBadge", "#57705A");
                SetAppColor("Title", "#57705A");
                SetAppColor("PlaceholderColor", Color.FromHex("#221E1F").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "bam001")
            {
                // Black Primary and Title on a #444444 background with white text. Button and
                // Badge share #B7564C.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#444444");
                SetAppColor("TextOnBackground", "#ffffff");
                SetAppColor("Button", "#B7564C");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#B7564C");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#111111").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "gri001")
            {
                // Primary and the text use #111111, while Title is white. Button is #D39C6E.
                SetAppColor("Primary", "#111111");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#111111");
                SetAppColor("Button", "#D39C6E");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "tbr001")
            {
                // White surfaces with black text. Button is #B86E77.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#000000");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#B86E77");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "thb002")
            {
                // Primary, Button and Title share #19284f, and Badge is #c60f0f.
                SetAppColor("Primary", "#19284f");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#19284f");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#19284f");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "eob001")
            {
                // #339B95 is the text on Primary and the fill of Button and Badge.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#339B95");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#339B95");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#339B95");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "hgl001")
            {
                // White surfaces with #7f807f text, and Button is #4f5050. The placeholder comes
                // from black.
                SetAppColor("Primary", "#ffffff");
                SetAppColor("TextOnPrimary", "#7f807f");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#7f807f");
                SetAppColor("Button", "#4f5050");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#ffffff");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "dol001")
            {
                // Primary and Button share #D5331E, while Title is black.
                SetAppColor("Primary", "#D5331E");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#D5331E");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "cbr002")
            {
                // Primary, Button and Title share #12606A.
                SetAppColor("Primary", "#12606A");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#12606A");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#12606A");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "koo001")
            {
                // #646464 serves as Primary, Button, Title and the text colour.
                SetAppColor("Primary", "#646464");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#646464");
                SetAppColor("Button", "#646464");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#646464");
                SetAppColor("PlaceholderColor", Color.FromHex("#646464").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "jus001")
            {
                // Black Primary and Title. Button and Badge share #808080.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#808080");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#808080");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "wkb001")
            {
                // Primary and Title use #5A6770, and Button and Badge share #E6B8B6. Get always
                // refetches for this account.
                SetAppColor("Primary", "#5A6770");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#333333");
                SetAppColor("Button", "#E6B8B6");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#E6B8B6");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#5A6770");
                SetAppColor("PlaceholderColor", Color.FromHex("#333333").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "bhh001")
            {
                // Primary, Button and Title share #313639, and Badge reverses it.
                SetAppColor("Primary", "#313639");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#313639");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#ffffff");
                SetAppColor("TextOnBadge", "#313639");
                SetAppColor("Title", "#313639");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "msa001")
            {
                // Black Primary and Title. Button is #FF85D8, and Badge is #c60f0f.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#000000");
                SetAppColor("Button", "#FF85D8");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "uff001")
            {
                // Primary, Button and Title share #574A15. The text is #242424, while the
                // placeholder comes from black.
                SetAppColor("Primary", "#574A15");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#242424");
                SetAppColor("Button", "#574A15");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#574A15");
                SetAppColor("PlaceholderColor", Color.FromHex("#000000").MultiplyAlpha(0.5).ToHex());
            }
            else if (App.AccountCode == "jah001")
            {
                // Primary, Background and Title are black with white text. Button is white with
                // #4c6021 text.
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#000000");
                SetAppColor("TextOnBackground", "#ffffff");
                SetAppColor("Button", "#ffffff");
                SetAppColor("TextOnButton", "#4c6021");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", Color.FromHex("#ffffff").MultiplyAlpha(0.5).ToHex());
            }

            // Any colour already set stays in Resources. Only the non-visual settings below are
            // returned.
            APPSettings appSettings = new APPSettings
            {
                BackgroundImageLink = apiSettings.BackgroundImage,
                FacebookLink = apiSettings.FacebookLink,
                GiftCardType = GetGiftCardType(apiSettings.OnlineGCSaleType),
                GiftCardSalonID = apiSettings.GCSalonID,
                GiftCardImageLink = apiSettings.GiftcardImage,
                InstagramLink = apiSettings.InstaLink,
                IsAppUptoDate = true,
                PlayStoreAPPLink = apiSettings.BA_AndroidAPPLink,
                AppStoreAPPLink = apiSettings.BA_IOSAPPLink,
                IsPointsEnabled = apiSettings.IsPointsEnabled,
                IsPostcodeLookupEnabled = apiSettings.EnablePostcodeLookup,
                IsSundriesEnabled = apiSettings.EnableSundries,
                LogoImageLink = apiSettings.LogoImage,
                PinterestLink = apiSettings.PrintestLink,
                PrivacyPolicyLink = string.IsNullOrEmpty(apiSettings.PrivacyLink) || apiSettings.PrivacyLink.StartsWith("Link") ? "https://vendor.example/privacy-policy/" : apiSettings.PrivacyLink,
                SellProductsOnline = apiSettings.SellProductsOnLine,
                ShopLink = apiSettings.ShopLink,
                StripePublishableKey = apiSettings.StripePublishableKey,
                TermsAndConditionsLink = string.IsNullOrEmpty(apiSettings.TermsLink) || apiSettings.TermsLink.StartsWith("Link") ? "https://vendor.example/terms-conditions" : apiSettings.TermsLink,
                TwitterLink = apiSettings.TwitterLink,
                WebsiteLink = apiSettings.WebsiteLink,
                WebsiteMessage = apiSettings.BA_ShareMessage,
                FromPriceEnabledOnline = apiSettings.FromPriceEnabledOnline
            };
            // The privacy and terms links fall back to fixed vendor pages when the API value is
            // empty or starts with "Link", so a TermsLink of "Link here" gives the fallback.
            // IsAppUptoDate is always true in the object built here.
            return appSettings;
        }

        /// <summary>
        /// 1 maps to eGiftCard and 2 to Postal. 0, negative or larger values all give DISABLED, so
        /// gift cards are hidden and never fetched.
        /// </summary>
        private static GiftCardType GetGiftCardType(int value)
        {
            // Throwing is used to route every value other than 1 or 2 to the single catch.
            try
            {
                // For example -1 and 3 are both rejected here before the switch.
                if (value < 0 || value > 2)
                {
                    throw new Exception();
                }
                switch (value)
                {
                    // Zero is the explicit "off" value and ends in DISABLED like any out-of-range
                    // value.
                    case 0:
                        throw new Exception();
                    case 1:
                        // 1 gives eGiftCard, which Get treats as enabled and fetches cards for.
                        return GiftCardType.eGiftCard;
                    case 2:
                        // 2 gives Postal, which is also enabled.
                        return GiftCardType.Postal;
                    default:
                        throw new Exception();
                }
            }
            catch
            {
                // Every exception thrown above lands here.
                return GiftCardType.DISABLED;
            }
        }

        /// <summary>
        /// This accepts "#RRGGBB"-style hex or an "rgba(r,g,b,a)" string. Any value it cannot read
        /// leaves the resource unchanged, with no error.
        /// </summary>
        private static void SetAppColor(string resource, string apicolor)
        {
            // A null or empty colour leaves the resource as it was, so a branch can skip a key
            // without clearing it.
            if (!string.IsNullOrEmpty(apicolor))
            {
                // Every hard-coded colour in this class, including the "#AARRGGBB" strings from
                // MultiplyAlpha and ToHex, takes this path.
                if (apicolor.StartsWith('#'))
                {
                    try
                    {
                        // Color.FromHex failures are swallowed, so a bad hex keeps the previous
                        // colour.
                        Xamarin.Forms.Application.Current.Resources[resource] = Color.FromHex(apicolor);
                    }
                    catch { }
                }
                else
                {
                    // Anything not starting with '#' is assumed to be an rgba string.
                    try
                    {
                        // Substring(5) drops the five characters of "rgba(". A shorter "rgb("
                        // prefix would cut off the first digit.
                        string rgba = apicolor.Substring(5);
                        // Every ")" is removed, so "255,128,0,0.5)" becomes "255,128,0,0.5".
                        rgba = rgba.Replace(")", string.Empty);
                        // Splitting on commas gives one section per channel, with the alpha last.
                        string[] sections = rgba.Split(',');
                        List<double> values = new List<double>();
                        foreach (string section in sections)
                        {
                            // Parts that do not parse are dropped silently, so only input that
                            // yields exactly four numbers is applied.
                            bool t = double.TryParse(section, out double v);
                            if (t)
                            {
                                // Only sections that parse are kept, so the count check below
                                // decides whether anything is applied.
                                values.Add(v);
                            }
                        }
                        // Example: "rgba(255,128,0,0.5)" gives the numbers 255, 128, 0 and 0.5,
                        // which become "#FF8000" with alpha multiplied by 0.5. Fractional channels
                        // are truncated by the int cast.
                        if (values.Count == 4)
                        {
                            // "X2" writes each channel as at least two upper-case hex digits, so
                            // 255 gives "FF", 128 gives "80" and 0 gives "00".
                            List<string> hexs = new List<string>
                            {
                                ((int)values[0]).ToString("X2"),
                                ((int)values[1]).ToString("X2"),
                                ((int)values[2]).ToString("X2")
                            };
                            // The fourth number is used as a 0 to 1 opacity factor.
                            double alpha = values[3];
                            // The channel strings are joined in red, green, blue order.
                            string hex = string.Empty;
                            foreach (string h in hexs)
                            {
                                hex += h;
                            }
                            // The "#" prefix lets Color.FromHex read the six-digit string as an
                            // opaque colour.
                            hex = "#" + hex;
                            // MultiplyAlpha scales the opaque alpha of 1.0, so the result's alpha
                            // is exactly the fourth value, for example 0.5.
                            Color color = (Color.FromHex(hex)).MultiplyAlpha(alpha);
                            // The resource is replaced only after the whole conversion has
                            // succeeded.
                            Xamarin.Forms.Application.Current.Resources[resource] = color;
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// This groups services into categories. A new group starts whenever the key changes from
        /// the previous service, so the list must be sorted by that key first or a category will be
        /// split into several groups.
        /// </summary>
        private static List<ServiceCategory> GetServiceCategories(List<APIService> rawServices, bool forTeamMember = false)
        {
            // Any exception, including a null list or a null name, is turned into the single error
            // category at the end.
            try
            {
                // The result is filled in sorted order, and the grouping loops only ever look at
                // its last entry.
                List<ServiceCategory> categorisedServices = new List<ServiceCategory>();
                // Get calls this without the flag, so its services are sorted by
                // SubCategorySequence.
                if (!forTeamMember)
                {
                    // OrderBy is stable, so services with the same sequence keep the API order.
                    rawServices = rawServices.OrderBy(x => x.SubCategorySequence).ToList();
                }
                else
                {
                    // The team-member path sorts by sub-category name instead, which also brings
                    // equal names together for the grouping below.
                    rawServices = rawServices.OrderBy(x => x.SubCategory).ToList();
                }

                // For this account the sort above is followed by a stable sort on CategoryID, so
                // services within one CategoryID keep their earlier order.
                if (App.AccountCode == "cll001")
                {
                    // This account groups by the top-level Category, sorted by CategoryID.
                    // Services sharing a name but not adjacent by ID would form two groups.
                    rawServices = rawServices.OrderBy(x => x.CategoryID).ToList();
                    // Each service either starts a new category group or joins the last one, as in
                    // the default branch but keyed on Category.
                    for (int i = 0; i < rawServices.Count; i++)
                    {
                        APIService service = rawServices[i];
                        // The group name is compared with the top-level Category, not SubCategory.
                        if (categorisedServices.Count == 0 || categorisedServices.Last().CategoryName != service.Category)
                        {
                            // The first service's CategoryImage becomes the group image.
                            categorisedServices.Add(new ServiceCategory()
                            {
                                CategoryName = service.Category,
                                Image = service.CategoryImage,
                                Services = new List<APIService>()
                                {
                                    service
                                }
                            });
                        }
                        else
                        {
                            // Consecutive services with the same Category join the last group.
                            categorisedServices.Last().Services.Add(service);
                        }
                    }
                    // After grouping, each category's services are re-sorted by SubCategory name
                    // and given a rank.
                    foreach (ServiceCategory sc in categorisedServices)
                    {
                        // Sorting by sub-category name keeps the services of one sub-category
                        // together inside the category.
                        sc.Services = sc.Services.OrderBy(x => x.SubCategory).ToList();
                        // Names are compared exactly and case-sensitively, so for example "colour"
                        // would get rank 9.
                        if(sc.CategoryName == "Colour")
                        {
                            sc.CllCategoryOrder = 1;
                        }
                        else if(sc.CategoryName == "Ladies Cutting")
                        {
                            sc.CllCategoryOrder = 2;
                        }
                        else if(sc.CategoryName == "Styling")
                        {
                            sc.CllCategoryOrder = 3;
                        }
                        else if(sc.CategoryName == "Gentlemen")
                        {
                            sc.CllCategoryOrder = 4;
                        }
                        else if(sc.CategoryName == "Treatments")
                        {
                            sc.CllCategoryOrder = 5;
                        }
                        else if(sc.CategoryName == "Children")
                        {
                            sc.CllCategoryOrder = 6;
                        }
                        else
                        {
                            // Categories not in the fixed list get rank 9 and stay after the named
                            // ones, in their ID order.
                            sc.CllCategoryOrder = 9;
                        }
                    }
                    // A stable sort by rank gives, for example, ID-ordered groups Styling, Extras,
                    // Colour (ranks 3, 9, 1) the order Colour, Styling, Extras.
                    categorisedServices = categorisedServices.OrderBy(x => x.CllCategoryOrder).ToList();
                }
                else
                {
                    // The default grouping keys on SubCategory. Sorted services A(Cuts), B(Cuts),
                    // C(Colour) give Cuts[A, B] then Colour[C].
                    for (int i = 0; i < rawServices.Count; i++)
                    {
                        APIService service = rawServices[i];
                        // Only a change from the previous service starts a group, so the sort
                        // above decides how many groups there are.
                        if (categorisedServices.Count == 0 || categorisedServices.Last().CategoryName != service.SubCategory)
                        {
                            // The first service's SubCategoryImage becomes the group image.
                            categorisedServices.Add(new ServiceCategory()
                            {
                                CategoryName = service.SubCategory,
                                Image = service.SubCategoryImage,
                                Services = new List<APIService>()
                                {
                                    service
                                }
                            });
                        }
                        else
                        {
                            // Consecutive services with the same SubCategory join the last group.
                            categorisedServices.Last().Services.Add(service);
                        }
                    }
                }

                // This sort runs after grouping and is stable, so categories with equal
                // CategoryOrder keep their sequence order.
                if(App.AccountCode == "zig001")
                {
                    // This account's categories are re-sorted by CategoryOrder after grouping.
                    categorisedServices = categorisedServices.OrderBy(x => x.CategoryOrder).ToList();
                }

                // This account gets copied categories with services sorted by Service name, then
                // categories sorted alphabetically.
                if(App.AccountCode == "hab002")
                {
                    // A new list is built so that the sorted copies replace the originals.
                    List<ServiceCategory> temp = new List<ServiceCategory>();
                    foreach(ServiceCategory sc in categorisedServices)
                    {
                        // Copies are made here, so CllCategoryOrder and any other ServiceCategory
                        // fields not listed are lost. Services are sorted by name within each
                        // category and categories alphabetically.
                        temp.Add(new ServiceCategory { CategoryID = sc.CategoryID, Image = sc.Image, CategoryName = sc.CategoryName, Services = sc.Services.OrderBy(x => x.Service).ToList() });
                    }
                    // String ordering here uses the default culture-aware comparer.
                    categorisedServices = temp.OrderBy(x => x.CategoryName).ToList();
                }

                // If no category name contains "favourite", favIndex stays 0 and the first
                // category is treated as the favourites. With no categories at all, the index
                // throws and the error category is returned.
                int favIndex = 0;
                // The search takes the first match only, so a second category with "favourite" in
                // its name is not used as the source.
                for (int i = 0; i < categorisedServices.Count; i++)
                {
                    // The match is a case-insensitive substring test on the British spelling, so
                    // "Favourites" and "My favourite" match but "Favorites" does not.
                    if (categorisedServices[i].CategoryName.ToLower().Contains("favourite"))
                    {
                        // The index of the first matching category is recorded for the loop below.
                        favIndex = i;
                        break;
                    }
                }
                // Each service in the chosen category is looked up in the other categories by
                // ServiceId.
                foreach (APIService service in categorisedServices[favIndex].Services)
                {
                    // Categories are searched in their final order, so the first non-favourite
                    // match supplies the mandatory services.
                    foreach (ServiceCategory serCat in categorisedServices)
                    {
                        // A service that already has MandatoryServices is left as it is. This
                        // check also stops the search once a copy has been made.
                        if (service.MandatoryServices != null)
                        {
                            break;
                        }
                        // Favourite-named categories are skipped, so a service can only take its
                        // data from a regular category.
                        if (!serCat.CategoryName.ToLower().Contains("favourite"))
                        {
                            foreach (APIService orgService in serCat.Services)
                            {
                                // Favourite entries are separate objects from the originals, so
                                // their mandatory services are copied across from the matching
                                // ServiceId in a non-favourite category.
                                if (orgService.ServiceId == service.ServiceId)
                                {
                                    // The list reference is shared, not copied, so the favourite
                                    // and the original hold the same MandatoryServices list.
                                    service.MandatoryServices = orgService.MandatoryServices;
                                    // The first match in a category ends that category's scan. The
                                    // null check above then stops the outer search.
                                    break;
                                }
                            }
                        }
                    }
                }
                // On success the first category is never the "error" marker, so the check in Get
                // passes.
                return categorisedServices;
            }
            catch (Exception ex)
            {
                // Errors come back as a one-element list rather than an exception, and Get turns
                // CategoryName back into an exception message.
                List<ServiceCategory> temp = new List<ServiceCategory>
                {
                    new ServiceCategory()
                    {
                        // "error" is the marker value Get tests for in catServices[0].
                        CategoryID = "error",
                        CategoryName = ex.Message
                    }
                };
                // Callers must check the first category's ID, because the return type is the same
                // in both cases.
                return temp;
            }
        }

        /// <summary>
        /// Sundries are grouped the same way as services, by consecutive runs. Sorting by category
        /// ID (descending) puts equal IDs next to each other so each category appears once.
        /// </summary>
        public static Sundries GetSundries(API_GetSundries_Data rawSundries, API_GetSundriesCategories_Data rawSundriesCategories)
        {
            // Any exception, including null input lists, is returned as Error.
            try
            {
                // Sorting by ID brings every sundry of one category together, so each category
                // forms a single run.
                List<API_Sundry> rs = rawSundries.Sundries.OrderByDescending(x => x.SundriesCategoryID).ToList();
                // The category list is sorted the same way but is only searched by ID, so its
                // order affects nothing except which duplicate matches first.
                List<API_SundriesCategory> rsc = rawSundriesCategories.SundriesCategories.OrderByDescending(x => x.SundriesCategoryID).ToList();
                // The result starts with an empty category list, so the "Count < 1" test below is
                // true for the first sundry.
                Sundries categorisedSundries = new Sundries()
                {
                    SundriesCategories = new List<SundriesCategory>()
                };
                // Each sundry either starts a new category or joins the last one created.
                foreach (API_Sundry s in rs)
                {
                    // A new group starts whenever the ID differs from the last group's, for
                    // example IDs b, b, a give two groups: b with two sundries and a with one.
                    if (categorisedSundries.SundriesCategories.Count < 1 || categorisedSundries.SundriesCategories.Last().SundriesCategoryID != s.SundriesCategoryID)
                    {
                        // Sundries with this fixed category ID go into an "Other" group with no
                        // image and are never matched against the category list.
                        if (s.SundriesCategoryID == "00000000-0000-0000-0000-000000000000")
                        {
                            categorisedSundries.SundriesCategories.Add(new SundriesCategory { Image = "", SundriesCategoryID = s.SundriesCategoryID, Title = "Other", Sundries = new List<API_Sundry>() });
                        }
                        else
                        {
                            // The empty placeholder keeps a null or empty SundriesCategoryID
                            // unless a match is found, which the check below relies on.
                            SundriesCategory categoryToAdd = new SundriesCategory();
                            // The category list is scanned for an exact, case-sensitive ID match.
                            foreach (API_SundriesCategory sc in rsc)
                            {
                                if (s.SundriesCategoryID == sc.SundriesCategoryID)
                                {
                                    // A category without its own image falls back to the "LOGO"
                                    // resource key.
                                    categoryToAdd = new SundriesCategory { Image = !string.IsNullOrEmpty(sc.Image) ? sc.Image : "LOGO", SundriesCategoryID = sc.SundriesCategoryID, Title = sc.Title, Sundries = new List<API_Sundry>() };
                                    // The first matching category is used, and the scan stops.
                                    break;
                                }
                            }
                            // A sundry whose category ID is missing from the category list still
                            // gets its own "Other" group, one per unknown ID.
                            if (string.IsNullOrEmpty(categoryToAdd.SundriesCategoryID))
                            {
                                categorisedSundries.SundriesCategories.Add(new SundriesCategory { Image = "", SundriesCategoryID = s.SundriesCategoryID, Title = "Other", Sundries = new List<API_Sundry>() });
                            }
                            else
                            {
                                // A matched category is added with its own title and image.
                                categorisedSundries.SundriesCategories.Add(categoryToAdd);
                            }
                        }
                    }
                    // A group always exists here, because one was either just added or already had
                    // this ID.
                    categorisedSundries.SundriesCategories.Last().Sundries.Add(s);
                }
                // On success Error is left unset, which is what Get checks.
                return categorisedSundries;
            }
            catch (Exception ex)
            {
                // Failures are returned in Error rather than thrown, and Get checks for that.
                return new Sundries { Error = ex.Message };
            }
        }

        /// <summary>
        /// This removes every opening "&lt;a ...&gt;" tag but keeps the link text and the closing
        /// tag. For example, "Hi &lt;a href=x&gt;go&lt;/a&gt;!" becomes "Hi go&lt;/a&gt;!".
        /// rawMessage must not be null.
        /// </summary>
        public static string FormatBookingMessage(string rawMessage)
        {
            // read is true while characters are being skipped inside an opening "<a " tag.
            bool read = false;
            // The output is built one character at a time by string concatenation.
            string formattedMessage = "";
            // Each character is examined once. Its fate depends on read, as updated in the same
            // iteration.
            for (int i = 0; i < rawMessage.Length; i++)
            {
                // While skipping, the only check is whether the previous character closed the tag.
                if (read)
                {
                    // The guard keeps rawMessage[i - 1] in range, and since read can only be true
                    // from the second iteration on, it always passes.
                    if (i > 0)
                    {
                        // Reading resumes on the character after '>', so the '>' itself is also
                        // dropped.
                        if (rawMessage[i - 1] == '>')
                        {
                            // Setting read to false here lets the character at i be appended in
                            // the same iteration.
                            read = false;
                        }
                    }
                }
                else
                {
                    // A trailing space is required, so "<abbr" and "</a>" are never matched.
                    if (i + 2 < rawMessage.Length && rawMessage[i] == '<' && rawMessage[i + 1] == 'a' && rawMessage[i + 2] == ' ')
                    {
                        // The '<' that starts the tag is already skipped, because read is set
                        // before the append check below.
                        read = true;
                    }
                }
                // Characters are kept only while not inside an opening tag. For "x<a href=y>z",
                // the output is "xz".
                if (!read)
                {
                    // Each kept character is appended in its original order.
                    formattedMessage += rawMessage[i];
                }
            }
            // Text with no opening "<a " tag comes back as an equal string.
            return formattedMessage;
        }

        /// <summary>
        /// This compares the server's last-updated time with the one stored from the previous
        /// check. Success=false carries an error text, and otherwise Message holds "True" or
        /// "False".
        /// </summary>
        internal static async Task<BoolPlusString> HasAPIRefreshed()
        {
            // Every failure, including one thrown by the API call, is returned as Success=false
            // with the exception message.
            try
            {
                // The invariant culture makes both parses and the stored format independent of the
                // device's regional settings.
                var dateFormat = CultureInfo.InvariantCulture;
                // No styles are applied, so leading or trailing white space makes the exact parse
                // fail.
                var dateFormatStyle = DateTimeStyles.None;

                // The server returns its last-updated time as plain text.
                string apidate = await MiriVan.Services.SiQAPIService.CoreDataAPIService.API_GetLastUpdatedDate();
                // The server sends "yyyy/MM/dd HH:mm:ss", but the value is stored as "dd/MM/yyyy
                // HH:mm:ss". The two formats must stay paired with the parse of the stored value below.
                bool o = DateTime.TryParseExact(apidate, "yyyy/MM/dd HH:mm:ss", dateFormat, dateFormatStyle, out DateTime cDate);
                // Anything not in the exact server format fails here.
                if (!o)
                {
                    // Unparseable server text becomes the error message, so it is shown to the
                    // caller as is.
                    throw new Exception(apidate);
                }

                // Get clears this value after a failed load, which makes the next check count as
                // refreshed.
                string storedString = LocalStorageService.APIRefreshedOnStorage.Get();
                // The first run, with nothing stored, always counts as refreshed and records the
                // server time.
                if (string.IsNullOrEmpty(storedString))
                {
                    // The server time is written in the local day-first format that the
                    // stored-value parse below expects.
                    LocalStorageService.APIRefreshedOnStorage.Save(cDate.ToString("dd/MM/yyyy HH:mm:ss"));
                    // Success with "True" tells Get to fetch from the API.
                    return new BoolPlusString { Success = true, Message = true.ToString() };
                }
                // If the stored value cannot be parsed, pDate is DateTime.MinValue, which never
                // equals the server time, so that also counts as refreshed.
                DateTime.TryParseExact(storedString, "dd/MM/yyyy HH:mm:ss", dateFormat, dateFormatStyle, out DateTime pDate);
                // DateTime equality compares ticks, and both values come from second-precision
                // formats with the same unspecified Kind.
                bool b = pDate != cDate;
                // The stored time is only updated when it differs. Comparison is to the second,
                // because neither format carries fractions.
                if (b)
                {
                    // Saving the new time means the next check returns "False" until the server
                    // time changes again.
                    LocalStorageService.APIRefreshedOnStorage.Save(cDate.ToString("dd/MM/yyyy HH:mm:ss"));
                    return new BoolPlusString { Success = true, Message = true.ToString() };
                }
                // An unchanged server time tells Get to use the local cache.
                return new BoolPlusString { Success = true, Message = false.ToString() };
            }
            catch (Exception ex)
            {
                // The message may be the raw server text thrown above, and Get passes it on as its
                // Error.
                return new BoolPlusString { Success = false, Message = ex.Message };
            }
        }

    }
}
