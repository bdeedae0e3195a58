/*
 * Loads the home screen's data and reports each load to listeners as a sequence of page states.
 * GetData initialises the shared base model, fetches the client, optionally refreshes the shop
 * link, builds a MainPageData from the salon's core data and raises Success, or raises SelectSalon
 * or Error from its catch. Loads are triggered by the first OnAppearing, the refresh command,
 * salon and client change events, and the end of every Rebook. SelectingSalon carries the outcome
 * of one load into the next, and Rebook fills the basket from a past booking before reloading.
 */
using MiriVan.Models;
using MiriVan.Services;
using MiriVan.Services.SiQAPIService;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MiriVan.ViewModels
{
    /// <summary>
    /// Drives the home screen: gathers salon, client and catalogue data and reports each load
    /// through StateChanged as Loading or Refreshing, then Success, SelectSalon or Error.
    /// </summary>
    public class MainPageViewModel : BaseViewModel
    {
        public EventHandler<MainPageStateChangedArgs> StateChanged;
        /// <summary>
        /// Raised only after a successful load and only for two specific account codes, in addition
        /// to StateChanged; errors never reach it.
        /// </summary>
        public EventHandler<MainPageStateChangedArgs> GieStateChanged;
        public ICommand RefreshCommand { get; private set; }
        public CreditCardViewModel Card { get; set; }

        private bool FirstAppearing = true;
        private int temp;

        public MainPageViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
            // The command parameter becomes fromRefresh and the refresh is forced, so a non-empty
            // parameter gives the Refreshing state and an empty one gives Loading.
            RefreshCommand = new Command<string>(async (e) => await GetData(e, true));

            // A salon change forces a refresh but passes an empty fromRefresh, so listeners see
            // Loading rather than Refreshing.
            Base.SalonChanged += async (s, e) => await GetData("", true);
        }
        /// <summary>
        /// True after a load ended with the "selectsalon" message; reset to false by every
        /// successful load.
        /// </summary>
        private bool SelectingSalon = false;

        public async Task OnAppearing()
        {
            if (FirstAppearing)
            {
                await GetData("", false);
                FirstAppearing = false;
                // Subscribed inside the first-appearance branch so the client-change handler is
                // attached once, and only after the first load has run.
                Base.ClientChanged += async (s, e) => await GetData("", false);
            }
        }

        public async Task<BoolPlusString> Rebook()
        {
            try
            {
                // Raised with a null sender, unlike the state events from GetData.
                StateChanged?.Invoke(null, new MainPageStateChangedArgs() { State = PageStateType.Loading });
                // Uses the first entry of PastBookings; an empty list throws here and comes back
                // as a failed result through the catch.
                var data = await RensanorAPIService.API_GetRebookServices(Base.ClientBookings.PastBookings[0].BookingID);
                if (!string.IsNullOrEmpty(data.Error))
                {
                    throw new Exception(data.Error);
                }
                var list = new List<Basket_AppoointmentItem>();
                foreach (var s in data.Services)
                {
                    list.Add(new Basket_AppoointmentItem()
                    {
                        ServiceID = s.ServiceID,
                        TeamMemberID = s.TeamMemberID
                    });
                }
                // Each rebook item carries only a service and team member ID; prices are not set
                // here.
                Base.Basket.Rebook(list);

                return new BoolPlusString() { Success = true };
            }
            catch (Exception e)
            {
                return new BoolPlusString() { Success = false, Message = e.Message };
            }
            finally
            {
                // Awaited in finally, so the reload runs after success or failure and finishes
                // before the result reaches the caller; the last state listeners see comes from
                // GetData.
                await GetData("", false);
            }           
        }

        public async Task GetData(string fromRefresh = "", bool forceRefresh = false)
        {
            try
            {
                // For example ("pull", true) gives Refreshing, while ("", true) and ("pull",
                // false) both give Loading.
                var pageState = (!string.IsNullOrEmpty(fromRefresh) && forceRefresh) ? PageStateType.Refreshing : PageStateType.Loading;
                StateChanged?.Invoke(this, new MainPageStateChangedArgs() { State = pageState });

                if (SelectingSalon)
                {
                    // While a salon is still being chosen, the flag stays true only if no salon ID
                    // has been stored yet.
                    SelectingSalon = string.IsNullOrEmpty(LocalStorageService.SelectedSalonIDStorage.Get());
                }

                var init = await Base.Init(forceRefresh);
                if (!init.Success)
                {
                    // An Init message of "selectsalon" is mapped to the SelectSalon state in the catch
                    // below rather than to Error.
                    throw new Exception(init.Message);
                }

                var client = await Base.GetClient(forceRefresh);

                string bookingMessage = CoreDataService.FormatBookingMessage(Base.CoreData.HomeSalon.Salon.OnlineBookingsBookingScreenMessage);
                bool hasNewMessage = CoreDataService.IsNewBookingMessage(bookingMessage);

                // The shop link is fetched only for logged-in clients, and the stored link is
                // replaced only when the call succeeds with a non-empty value, so a failed call
                // keeps the previous link.
                if (client.IsLoggedIn)
                {
                    var shopLinkResult = await ClientDataAPIService.API_GetShopLinkForClient(client.Cid);
                    if (shopLinkResult.Success && !string.IsNullOrEmpty(shopLinkResult.Message))
                    {
                        Base.CoreData.Settings.ShopLink = shopLinkResult.Message;
                    }
                }

                // Built after the shop-link update so OnlineShopLink reflects any newly fetched
                // value.
                MainPageData data = new MainPageData()
                {
                    Name = Base.CoreData.HomeSalon.Salon.Name,
                    BookingMessage = hasNewMessage ? bookingMessage : "",
                    Client = client,
                    ServiceCategories = Base.CoreData.HomeSalon.CategorisedServices,
                    TeamMembers = Base.CoreData.HomeSalon.Salon.Team,
                    HasOnlineShop = Base.CoreData.Settings.SellProductsOnline,
                    OnlineShopLink = Base.CoreData.Settings.ShopLink,
                    SalonGiftCards = Base.CoreData.GiftCards,
                    Courses_Data = Base.CoreData.HomeSalon.Courses,
                };

                if (Base.CoreData.Settings.IsSundriesEnabled)
                {
                    // Left at MainPageData's default when sundries are disabled.
                    data.Sundries = Base.CoreData.HomeSalon.Sundries;
                }

                if (App.IsJALMETRAApp)
                {
                    var tokenID = await BSGAPIService.API_GetSalonTokenID(Base.CoreData.HomeSalon.Salon.SalonID);
                    // Every successful load in this app variant appends a visited-salon entry
                    // stamped with the current local time and the fetched token.
                    LocalStorageService.JALMETRA_SalonHistory_Storage.Add(new JALMETRA_VisitedSalon()
                    {
                        ImageLink = Base.CoreData.HomeSalon.Salon.ImageLink,
                        HasImage = Base.CoreData.HomeSalon.Salon.HasImage,
                        SalonID = Base.CoreData.HomeSalon.Salon.SalonID,
                        AccountCode = App.AccountCode,
                        LastVisited = DateTime.Now,
                        Name = data.Name,
                        TokenIDObj = tokenID
                    });
                }

                StateChanged?.Invoke(this, new MainPageStateChangedArgs() { State = PageStateType.Success, Data = data });

                if (App.AccountCode == "gie001" || App.AccountCode == "wkb001")
                {
                    GieStateChanged?.Invoke(this, new MainPageStateChangedArgs() { State = PageStateType.Success, Data = data });
                }

                SelectingSalon = false;
            }
            catch (Exception e)
            {
                // Exceptions whose message is exactly "selectsalon" become the SelectSalon state;
                // anything else, including failures from GetClient or the API calls, becomes Error
                // with the message attached.
                var state = (e.Message == "selectsalon") ? PageStateType.SelectSalon : PageStateType.Error;
                StateChanged?.Invoke(this, new MainPageStateChangedArgs() { State = state, Error = e.Message });
                SelectingSalon = e.Message == "selectsalon";
            }
        }
    }
}
