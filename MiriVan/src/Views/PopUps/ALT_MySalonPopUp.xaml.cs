/*
 * Builds the contents of a contact popup at runtime from ViewModel.CoreData: a row of social-media
 * icons, tappable call, email and address rows, and an opening-times table. The constructor runs
 * InitializeComponent and then stores the view model. OnAppearing then calls ProcessData, which
 * appends every generated view to ContactStk in display order. Each row or icon is an
 * AltPopUpView, a nested Grid subclass. Taps hand a tel:, mailto: or web URI to Xamarin.Essentials
 * Launcher, and CloseClicked pops the top popup from the Rg.Plugins.Popup navigation stack.
 */
using MiriVan.Models;
using static MiriVan.Services.Constants;
using MiriVan.ViewModels;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiriVan.Views.PopUps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ALT_MySalonPopUp : Rg.Plugins.Popup.Pages.PopupPage
    {

        /// <summary>
        /// Source of the settings, salon details and safe-area values the popup reads; set once in
        /// the constructor.
        /// </summary>
        readonly EXAppViewModel ViewModel;

        /// <summary>
        /// InitializeComponent runs before the view model is stored, and no content is built here;
        /// that waits until the popup appears, when ViewModel is already set.
        /// </summary>
        public ALT_MySalonPopUp(EXAppViewModel viewModel)
        {
            InitializeComponent();

            ViewModel = viewModel;
        }

        /// <summary>
        /// ProcessData is called on each appearance, after the base popup has run its own appearing
        /// logic.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            var DefaultMarginSize = Device.RuntimePlatform == "Android" ? ViewModel.SafeAreaTop + 25 : ViewModel.SafeAreaTop;

            ProcessData();
        }



        /// <summary>
        /// Builds the social icons, the contact rows and the opening-times table in that order,
        /// appending each to ContactStk, so the order of the blocks below is the on-screen order.
        /// </summary>
        private void ProcessData()
        {
            List<HomeSalonSocialMediaView> smedia = new List<HomeSalonSocialMediaView>();
            // The result of this account-code check picks alternate icon names, the extra WhatsApp
            // row, untinted icons in AltPopUpView and the map image at the end.
            bool isGALDARO = App.AccountCode == "galdaro001";

            // The website entry depends on the link text being non-empty, while the other networks
            // depend on their Has…Link flags.
            if (!string.IsNullOrEmpty(ViewModel.CoreData.Settings.WebsiteLink))
            {
                smedia.Add(new HomeSalonSocialMediaView() { DisplayName = "Website", ImgSource = isGALDARO ? "GALDARO_WEBSITE" : "LOGO", URL = ViewModel.CoreData.Settings.WebsiteLink });
            }

            if (ViewModel.CoreData.Settings.HasFacebookLink)
            {
                smedia.Add(new HomeSalonSocialMediaView() { DisplayName = "Facebook", ImgSource = isGALDARO ? "GALDARO_FACEBOOK" : "facebook_sq", URL = ViewModel.CoreData.Settings.FacebookLink });
            }

            if (ViewModel.CoreData.Settings.HasInstagramLink)
            {
                smedia.Add(new HomeSalonSocialMediaView() { DisplayName = "Instagram", ImgSource = isGALDARO ? "GALDARO_INSTAGRAM" : "instagram_sq", URL = ViewModel.CoreData.Settings.InstagramLink });
            }

            if (ViewModel.CoreData.Settings.HasTwitterLink)
            {
                smedia.Add(new HomeSalonSocialMediaView() { DisplayName = "Twitter", ImgSource = isGALDARO ? "GALDARO_TWITTER" : "twitter_sq", URL = ViewModel.CoreData.Settings.TwitterLink });
            }

            if (ViewModel.CoreData.Settings.HasPinterestLink)
            {
                smedia.Add(new HomeSalonSocialMediaView() { DisplayName = "Pinterest", ImgSource = isGALDARO ? "GALDARO_TIKTOK" : "pinterest_sq", URL = ViewModel.CoreData.Settings.PinterestLink });
            }
           

            // The heading and icon row are added only when at least one link exists; otherwise the
            // section is skipped entirely.
            if (smedia.Count>0)
            {
                Grid SMedia = new Grid();

                // A single icon has no Star spacer columns, so the grid is centred instead to keep
                // the icon mid-screen.
                if (smedia.Count==1)
                {
                    SMedia.HorizontalOptions = LayoutOptions.Center;
                }

                foreach (var social in smedia)
                {
                    // Icons sit in Auto columns with a Star spacer between neighbours; for three
                    // icons the columns are Auto, Star, Auto, Star, Auto and the icons land in
                    // columns 0, 2 and 4.
                    SMedia.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });

                    var tap = new TapGestureRecognizer();
                    // The foreach variable is captured per iteration, so each icon's handler opens
                    // its own URL.
                    tap.Tapped += async (s, e) =>
                    {
                        await Launcher.OpenAsync(social.URL);
                    };

                    var smedialogo = new AltPopUpView(false, "", "", social.ImgSource);
                    smedialogo.GestureRecognizers.Add(tap);

                    // The icon goes into the column just added, which is always the last one at
                    // this point.
                    SMedia.Children.Add(smedialogo, SMedia.ColumnDefinitions.Count - 1, 0);

                    // No spacer follows the final icon, so the row ends flush with the last logo.
                    if (social!= smedia.Last())
                    {
                        SMedia.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
                    }
                }

                ContactStk.Children.Add(new Label() { Text= "FOLLOW US", TextColor=AppConstants.GetColors().Primary, FontSize=AppConstants.GetLabelFontSizes().Medium, HorizontalOptions= LayoutOptions.Center,  Margin= new Thickness(0,0,0,10) });

                ContactStk.Children.Add(SMedia);
            }


            // Thin divider between the social section and the contact rows, drawn with the primary
            // colour at 10% alpha.
            ContactStk.Children.Add(new BoxView() {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 1,
                Margin= new Thickness(0,10,0,0),
                BackgroundColor = AppConstants.GetColors().Primary.MultiplyAlpha(0.1)
            });


            // The braces that follow are a plain block scoping the tap handler for this row.
            var phoneview = new AltPopUpView(true, "CALL US", ViewModel.CoreData.HomeSalon.Salon.PhoneNumber, "CALL_ALT");
            {
                var tap = new TapGestureRecognizer();

                tap.Tapped += async (s, e) =>
                {
                    // Spaces are stripped so the tel: URI is one unbroken number, for example
                    // "0123 456" becomes "tel:0123456".
                    await Launcher.OpenAsync("tel:" + ViewModel.CoreData.HomeSalon.Salon.PhoneNumber.Replace(" ", ""));
                };

                phoneview.GestureRecognizers.Add(tap);
                ContactStk.Children.Add(phoneview);
            }

            // An extra WhatsApp row is added only for the account code checked above, between the
            // call and email rows.
            if (isGALDARO)
            {
                var wview = new AltPopUpView(true, "WHATSAPP US", "0700 000 0000", "WHAT");
                {
                    var tap = new TapGestureRecognizer();

                    tap.Tapped += async (sender, e) =>
                    {
                        await Launcher.OpenAsync("https://wa.link/example");
                    };

                    wview.GestureRecognizers.Add(tap);
                    ContactStk.Children.Add(wview);
                }
            }


            var emailview = new AltPopUpView(true, "EMAIL US", ViewModel.CoreData.HomeSalon.Salon.EmailAddress, "EMAIL_ALT");

            {
                var tap = new TapGestureRecognizer();

                tap.Tapped += async (s, e) =>
                {
                    await Launcher.OpenAsync("mailto:" + ViewModel.CoreData.HomeSalon.Salon.EmailAddress);
                };

                emailview.GestureRecognizers.Add(tap);
            }

            ContactStk.Children.Add(emailview);

            // Display address: Address1 followed by each non-empty later part and the post code,
            // joined with ", " so blank parts leave no stray commas.
            string spaddr = ViewModel.CoreData.HomeSalon.Salon.Address1 +
                           (string.IsNullOrEmpty(ViewModel.CoreData.HomeSalon.Salon.Address2) ? string.Empty : ", " + ViewModel.CoreData.HomeSalon.Salon.Address2) +
                           (string.IsNullOrEmpty(ViewModel.CoreData.HomeSalon.Salon.Address3) ? string.Empty : ", " + ViewModel.CoreData.HomeSalon.Salon.Address3) +
                           (string.IsNullOrEmpty(ViewModel.CoreData.HomeSalon.Salon.Address4) ? string.Empty : ", " + ViewModel.CoreData.HomeSalon.Salon.Address4) +
                           (string.IsNullOrEmpty(ViewModel.CoreData.HomeSalon.Salon.PostCode) ? string.Empty : ", " + ViewModel.CoreData.HomeSalon.Salon.PostCode);

            var addressview = new AltPopUpView(true, "VISIT US", spaddr, "home_alt");
            {
                var tap = new TapGestureRecognizer();

                tap.Tapped += async (s, e) =>
                {
                    // The map destination puts the salon name first and joins the parts with a
                    // bare comma, skipping empty parts as the display text does.
                    string addr = ViewModel.CoreData.HomeSalon.Salon.Name + "," + ViewModel.CoreData.HomeSalon.Salon.Address1 +
                          (string.IsNullOrEmpty(ViewModel.CoreData.HomeSalon.Salon.Address2) ? string.Empty : "," + ViewModel.CoreData.HomeSalon.Salon.Address2) +
                          (string.IsNullOrEmpty(ViewModel.CoreData.HomeSalon.Salon.Address3) ? string.Empty : "," + ViewModel.CoreData.HomeSalon.Salon.Address3) +
                          (string.IsNullOrEmpty(ViewModel.CoreData.HomeSalon.Salon.Address4) ? string.Empty : "," + ViewModel.CoreData.HomeSalon.Salon.Address4) +
                          (string.IsNullOrEmpty(ViewModel.CoreData.HomeSalon.Salon.PostCode) ? string.Empty : "," + ViewModel.CoreData.HomeSalon.Salon.PostCode);

                    // The replacements run in this order because the string is placed raw into a
                    // query string: "&" would end the destination parameter, commas become %2C and
                    // spaces become "+". For example "Salon A,1 High St" becomes
                    // "Salon+A%2C1+High+St".
                    addr = addr.Replace("&", "and");
                    addr = addr.Replace(",", "%2C");
                    addr = addr.Replace(" ", "+");

                    // Google Maps directions URL asking for driving directions from the user's
                    // current location to the salon.
                    string url = "https://www.google.com/maps/dir/?api=1&origin=your+location&destination=" + addr + "&travelmode=driving";

                    await Launcher.OpenAsync(url);
                };

                addressview.GestureRecognizers.Add(tap);
                ContactStk.Children.Add(addressview);
            }


            // Holds one parsed entry per comma-separated day in SalonOpeningTime.
            List<HomeSalonOpeningTime> openingtimes = new List<HomeSalonOpeningTime>();

            try
            {
                // Everything in this block is inside the try, so a null string or any malformed
                // entry throws and the catch below drops every day, not only the bad one.
                var Slinesplit = ViewModel.CoreData.HomeSalon.Salon.SalonOpeningTime.Split(',');

                foreach (var item in Slinesplit)
                {
                    var model = new HomeSalonOpeningTime();

                    // Only the first colon separates the day from the hours, so colons inside
                    // times such as "09:00" stay intact; an entry with no colon gives -1 and
                    // Substring throws.
                    var first = item.IndexOf(":");

                    // The first colon is swapped for "$" so that Split can cut there, leaving the
                    // day in split[0] and the hours in split[1].
                    string daym = item.Substring(0, first) + "$" + item.Substring(first + 1);

                    var split = daym.Split('$');

                    model.DayName = split[0].Trim();

                    // Empty hours or any text containing "close", in any letter case, show as
                    // "Closed".
                    if (string.IsNullOrEmpty(split[1]) || split[1].ToLower().Contains("close"))
                    {
                        model.OpeningTimeString = "Closed";
                    }
                    else
                    {
                        // Hours must be "start-end"; with no hyphen lsp2raw[1] throws and the
                        // whole list is discarded.
                        var lsp2raw = split[1].Split('-');
                        var lsp2one = lsp2raw[0].Trim();

                        // One leading zero is removed and the text is lowercased, so " 09:00AM -
                        // 05:30PM" is shown as "9:00am - 5:30pm".
                        if (lsp2one.StartsWith('0'))
                        {
                            lsp2one = lsp2one.Substring(1);
                        }

                        model.OpeningTimeString = lsp2one.ToLower();

                        var lsp2two = lsp2raw[1].Trim();
                        if (lsp2two.StartsWith('0'))
                        {
                            lsp2two = lsp2two.Substring(1);
                        }

                        model.OpeningTimeString += " - " + lsp2two.ToLower();
                    }

                    openingtimes.Add(model);
                }


            }
            catch
            {
                // On any parse failure the list is reset to empty, which suppresses the
                // opening-times heading and table.
                openingtimes = new List<HomeSalonOpeningTime>();
            }

            // The heading, table and map image appear only when at least one day parsed.
            if (openingtimes.Count > 0)
            {
                ContactStk.Children.Add(new Label()
                {
                    Text = "OPENING TIMES",
                    TextColor = AppConstants.GetColors().Primary, 
                    FontSize = AppConstants.GetLabelFontSizes().Medium, 
                    HorizontalOptions= LayoutOptions.Center,
                    Margin= new Thickness(0,10)
                });

                Grid grd = new Grid() { RowSpacing=2 };

                // Rows are written in the order 1, 2, …, Count-1 and then 0, so the first parsed
                // entry is shown last; with seven entries the order is 1 to 6 and then 0, and a
                // single entry shows just index 0.
                for (int i = 1; i <= openingtimes.Count; i++)
                {
                    var idx = i != openingtimes.Count ? i : 0;

                    // Each child goes in the row numbered by the current child count, so every day
                    // row and divider gets its own Auto row in sequence.
                    grd.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                    grd.Children.Add(new StackLayout()
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            new Label()
                            {
                                Text = openingtimes[idx].DayName,
                                HorizontalOptions= LayoutOptions.StartAndExpand,
                                HorizontalTextAlignment = TextAlignment.Start,
                                FontSize= AppConstants.GetLabelFontSizes().Medium - 1,
                                TextColor = AppConstants.GetColors().Primary,
                            },
                            new Label()
                            {
                                Text = openingtimes[idx].OpeningTimeString,
                                HorizontalOptions= LayoutOptions.EndAndExpand,
                                HorizontalTextAlignment = TextAlignment.End,
                                FontSize= AppConstants.GetLabelFontSizes().Medium - 1,
                                TextColor = AppConstants.GetColors().Primary,
                            }
                        }
                    }, 0, grd.Children.Count);

                    // A divider follows every day except index 0, which is always written last, so
                    // no line appears under the final row.
                    if (idx > 0)
                    {
                        grd.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                        grd.Children.Add(new BoxView()
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            HeightRequest = 1,
                            BackgroundColor = AppConstants.GetColors().TextOnPrimary.MultiplyAlpha(0.2)
                        }, 0, grd.Children.Count);
                    }
                }

                ContactStk.Children.Add(grd);

                // The map image uses negative side and bottom margins so that it runs past the
                // container padding to the popup edges.
                if (isGALDARO)
                {
                    ContactStk.Children.Add(new FFImageLoading.Forms.CachedImage()
                    {
                        Margin = new Thickness(-20, 10, -20, -20),
                        HeightRequest = 100,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Aspect = Aspect.AspectFill,
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        Source = "KKHMAP"
                    });
                }
            }
    }

        /// <summary>
        /// Grid used for two layouts: a full row with a 40-unit icon column, a bold title, a data
        /// line and a divider, or a compact 40×40 icon alone for the social row.
        /// </summary>
        public class AltPopUpView : Grid
        {
            private readonly int ImgBoxSize;

            /// <summary>
            /// isFullView picks the layout; title and data are only used by the full layout, so the
            /// social row passes empty strings.
            /// </summary>
            public AltPopUpView(bool isFullView, string title, string data, string imgsource)
            {
                if (isFullView)
                {
                    ImgBoxSize = 40;

                    this.Margin = new Thickness(0, 5, 0, 0);
                    this.RowSpacing = 0;
                    this.VerticalOptions = LayoutOptions.StartAndExpand;

                    // The first column is fixed at ImgBoxSize so icons line up across rows, and
                    // text fills the rest.
                    this.ColumnDefinitions = new ColumnDefinitionCollection()
                    {
                        new ColumnDefinition() { Width = ImgBoxSize },
                        new ColumnDefinition() { Width = GridLength.Star },

                    };

                    // Rows hold the title, the data line and a fixed 6-unit strip for the divider.
                    this.RowDefinitions = new RowDefinitionCollection()
                    {
                        new RowDefinition() { Height = GridLength.Auto },
                        new RowDefinition() { Height = GridLength.Auto },
                        new RowDefinition() { Height =  6 }
                    };

                    // The image is 20 units square with 10-unit side margins, so it fills the
                    // 40-unit column exactly.
                    var Img = new MiriVan.Controls.TintedImage()
                    {
                        Margin = new Thickness(10, 0, 10, 0),
                        HeightRequest = ImgBoxSize - 20,
                        WidthRequest = ImgBoxSize - 20,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        ShouldTint = true,
                        Colour = AppConstants.GetColors().Primary,
                        Source = imgsource,
                        Aspect = Aspect.AspectFit,
                    };

                    this.Children.Add(Img, 0, 0);
                    // The icon spans the title and data rows so it sits beside both lines.
                    Grid.SetRowSpan(Img, 2);

                    var mediaview = new Label { Text = title, TextColor = AppConstants.GetColors().Primary, FontFamily = AppConstants.GetFonts().Bold, FontSize = AppConstants.GetLabelFontSizes().Medium - 2 };

                    this.Children.Add(mediaview, 1, 0);

                    var datalabel = new Label { Text = data, TextColor = AppConstants.GetColors().Primary, FontFamily = AppConstants.GetFonts().Regular, FontSize = AppConstants.GetLabelFontSizes().Medium - 2 };

                    this.Children.Add(datalabel, 1, 1);
                    BoxView bx;

                    this.Children.Add(bx = new BoxView()
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        HeightRequest = 1,
                        Margin = new Thickness(0, 5, 0, 0),
                        BackgroundColor = AppConstants.GetColors().Primary.MultiplyAlpha(0.1)
                    }, 0, 2);

                    // The divider spans both columns so it runs under the icon as well as the
                    // text.
                    Grid.SetColumnSpan(bx, 2);
                }
                else
                {
                    // In the compact layout the image takes the full 40 units, with no margins and
                    // no labels.
                    ImgBoxSize = 40;

                    var Img = new MiriVan.Controls.TintedImage()
                    {
                        Margin = new Thickness(0, 0, 0, 0),
                        HeightRequest = ImgBoxSize,
                        WidthRequest = ImgBoxSize,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        Source = imgsource,
                        ShouldTint = true,
                        Colour = AppConstants.GetColors().Primary,
                        Aspect = Aspect.AspectFit,
                    };

                    // For this account code the social icons keep their own colours instead of
                    // being tinted with the primary colour.
                    if (App.AccountCode == "galdaro001")
                    {
                        Img.ShouldTint = false;
                    }

                    this.Children.Add(Img, 0, 0);
                }
            }
        }

        /// <summary>
        /// The pop is not awaited, so the handler returns before the close animation finishes.
        /// </summary>
        private void CloseClicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync(true);
        }
       
    }
}
