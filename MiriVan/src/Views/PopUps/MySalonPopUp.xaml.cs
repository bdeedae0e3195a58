/*
 * Builds a popup page that shows the home salon's contact details, social links and opening hours,
 * with many layout and colour variations chosen by App.AccountCode. The constructor applies
 * account-specific styling once and arranges the row holding the directions button. OnAppearing
 * sets the top padding from the view model's safe area and calls ProcessData. ProcessData fills
 * the salon name, social tiles and hours rows from ViewModel.CoreData, wires the call, email,
 * directions, location-picker and WhatsApp buttons, and only at the end hides Acty and shows
 * ContentGrid. Data comes from the EXAppViewModel passed to the constructor, App flags and fixed
 * values written into the code.
 */
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using FFImageLoading.Forms;

using MiriVan.Controls;
using MiriVan.Views.PopUps;
using static MiriVan.Services.Constants;
using System.Collections.Generic;
using MiriVan.ViewModels;
using MiriVan.Models;

namespace MiriVan.Views.PopUps
{
    public partial class MySalonPopUp : PopupPage
    {
        /// <summary>
        /// Set once in the constructor. OnAppearing, ProcessData and the button handlers all
        /// dereference it, so it must hold a view model with CoreData loaded before the popup
        /// appears.
        /// </summary>
        readonly EXAppViewModel ViewModel;
        
        /// <summary>
        /// Applies the appearance that does not depend on later data: panel colours, logo source
        /// and size, row order, button styling and the WhatsApp/directions row. For leo001 and
        /// ftf001 outside the JALMETRA app it returns early, so a step added after that block will
        /// not run for those two accounts.
        /// </summary>
        public MySalonPopUp(EXAppViewModel viewModel)
        {
            // Must come first, because it creates the named XAML elements (TitleImg, ContentGrid,
            // the buttons and grids) that the rest of the constructor reads and changes.
            InitializeComponent();
            ViewModel = viewModel;      
            
            // For tay002 outside the JALMETRA app the hours panel shows the page background
            // through it. Every other case uses the primary colour at 80% alpha.
            OpeningView.BackgroundColor = (App.AccountCode == "tay002" && !App.IsJALMETRAApp) ? Color.Transparent : AppConstants.GetColors().Primary.MultiplyAlpha(0.8);

            // When true, the outlined contact buttons below take the theme Button colour for text
            // and border. When false, the same ternaries use TextOnPrimary for hgl001 and
            // TextOnButton for any other account. The flag feeds only those colour choices and
            // changes no layout.
            var area004 = App.AccountCode == "mlh002" ||
                App.AccountCode == "bts002" ||
                App.AccountCode == "mci001" ||
                App.AccountCode == "dgh002" ||
                App.AccountCode == "tri003" ||
                App.AccountCode == "udh001" ||
                App.AccountCode == "olo001" ||
                App.AccountCode == "tbr002" ||
                App.AccountCode == "ech002" ||
                App.AccountCode == "ygh001" ||
                App.AccountCode == "grm001" ||
                App.AccountCode == "eob001" ||
                App.AccountCode == "ftf001" ||
                App.AccountCode == "kao001" ||
                App.AccountCode == "fow001" ||
                App.AccountCode == "dku001" ||
                App.AccountCode == "paz001" ||
                App.AccountCode == "sbr002" ||
                App.AccountCode == "bes001" ||
                App.AccountCode == "hus002" ||
                App.AccountCode == "noc001" ||
                App.AccountCode == "bru001" ||
                App.AccountCode == "ajh001" ||
                App.AccountCode == "hab002" ||
                App.AccountCode == "cam002" ||
                App.AccountCode == "leh001" ||
                App.AccountCode == "dem001" ||
                App.AccountCode == "coc001" ||
                App.AccountCode == "esx001" ||
                App.AccountCode == "nva001" ||
                App.AccountCode == "uqe001" ||
                App.AccountCode == "hvb001" ||
                App.AccountCode == "rua001" ||
                App.AccountCode == "gie001" ||
                App.AccountCode == "arc002" ||
                App.AccountCode == "geo001" ||
                App.AccountCode == "mbb001" ||
                App.AccountCode == "bnd001" ||
                App.AccountCode == "gol003" ||
                App.AccountCode == "buz001" ||
                App.AccountCode == "dhs001" ||
                App.AccountCode == "bce001" ||
                App.AccountCode == "tay002" ||
                App.AccountCode == "ara001" ||
                App.AccountCode == "zig001" ||
                App.AccountCode == "bro001" || 
                App.AccountCode == "spa001"|| 
                App.AccountCode == "asa001"|| 
                App.AccountCode == "kkh001"|| 
                App.AccountCode == "tbr001"|| 
                App.AccountCode == "ico001"|| 
                App.AccountCode == "gmb001"|| 
                App.AccountCode == "phs002"|| 
                App.AccountCode == "sbk001"|| 
                App.AccountCode == "hgl001"|| 
                App.AccountCode == "sak003"; 

            // Only sak003 hides the title logo. Other accounts keep it visible and may change its
            // source, size or tint in the branches below.
            TitleImg.IsVisible = App.AccountCode != "sak003";

            // The per-account layout tweaks below apply only to the client-branded app, never to
            // the JALMETRA app.
            if (!App.IsJALMETRAApp)
            {
                // fgs001 reorders the bottom of ContentGrid. The four blocks are removed and then
                // added again in column 0, so rows 3 to 6 hold XtraStk, WhatsappGrid, OpeningView
                // and SocialMainGrid in that order. Removing each block first is what lets it be
                // placed again at a new row.
                if (App.AccountCode == "fgs001")
                {
                    ContentGrid.Children.Remove(SocialMainGrid);
                    ContentGrid.Children.Remove(XtraStk);
                    ContentGrid.Children.Remove(WhatsappGrid);
                    ContentGrid.Children.Remove(OpeningView);
                    ContentGrid.Children.Add(XtraStk, 0, 3);
                    ContentGrid.Children.Add(WhatsappGrid, 0, 4);
                    ContentGrid.Children.Add(OpeningView, 0, 5);
                    ContentGrid.Children.Add(SocialMainGrid, 0, 6);
                }
                // hgl001 turns on tinting for the title logo and sets TextOnPrimary as the tint
                // colour.
                if (App.AccountCode == "hgl001")
                {
                    TitleImg.Colour = AppConstants.GetColors().TextOnPrimary;
                    TitleImg.ShouldTint = true;
                }
                // zap001 paints the element named ContentView with TextOnBackground.
                if(App.AccountCode == "zap001")
                {
                    ContentView.BackgroundColor = AppConstants.GetColors().TextOnBackground;
                }
                // tom002 only enlarges the logo. spi005 below uses the same height and also tints
                // the logo and the website text white.
                if (App.AccountCode == "tom002")
                {
                    TitleImg.HeightRequest = 70;
                }
                if(App.AccountCode =="spi005")
                {
                    TitleImg.HeightRequest = 70;
                    TitleImg.ShouldTint = true;
                    TitleImg.Colour = Color.White;
                    WebSite.TextColor = Color.White;
                }
                // tay002 shrinks the logo, prefixes the hours heading with the salon name and " |
                // " ahead of the existing label text, and moves the social block into a newly
                // added Auto row. The row index is the child count after the removal plus two, and
                // it is evaluated before the block is added back.
                if(App.AccountCode == "tay002")
                {
                    TitleImg.HeightRequest = 30;
                    HoursTitleLbl.Text = ViewModel.CoreData.HomeSalon.Salon.Name + " | " + HoursTitleLbl.Text;
                    ContentGrid.Children.Remove(SocialMainGrid);
                    ContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    ContentGrid.Children.Add(SocialMainGrid, 0, ContentGrid.Children.Count + 2);
                    
                }
                // jac002 swaps in the square logo asset and turns tinting off so the image keeps
                // its own colours.
                if(App.AccountCode == "jac002")
                {
                    TitleImg.Source = "LOGO_SQ";
                    TitleImg.ShouldTint = false;
                }
                // cll001 sets solid call, email and map buttons: a TextOnPrimary background with
                // TextOnButton content.
                if(App.AccountCode == "cll001")
                {
                    CallBtn.BackgroundColor = AppConstants.GetColors().TextOnPrimary;
                    CallBtn.ContentColor = AppConstants.GetColors().TextOnButton;
                    EmailBtn.BackgroundColor = AppConstants.GetColors().TextOnPrimary;
                    EmailBtn.ContentColor = AppConstants.GetColors().TextOnButton;
                    MapBtn.BackgroundColor = AppConstants.GetColors().TextOnPrimary;
                    MapBtn.ContentColor = AppConstants.GetColors().TextOnButton;
                }
                // Only one branch of this chain runs. The final else covers every account other
                // than tbe002, sar001 and bts002, including accounts styled individually above,
                // and it assigns button background, content colour and border. Any earlier value
                // for those properties is replaced there.
                if (App.AccountCode == "tbe002")
                {
                    // tbe002 drops the social block, the full contact row, the hours heading and
                    // the hours grid, shows the call-only row instead, and fills OuterOpeningGrid
                    // with a photo.
                    SocialMainGrid.IsVisible = false;
                    ContactBtnGrid.IsVisible = false;
                    CallOnlyBtnGrid.IsVisible = true;
                    TitleImg.HeightRequest = 80;
                    OpeningView.Margin = new Thickness(0);
                    HoursTitleLbl.IsVisible = false;
                    OpeningGrid.IsVisible = false;
                    CachedImage image = new CachedImage { Source = "BIO", Aspect = Aspect.AspectFill, Margin = 5, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                    // Keeps the photo square. Each time layout changes its size, the height
                    // request is set to the current width, so a width of 300 gives HeightRequest
                    // 300.
                    image.SizeChanged += (s, e) =>
                    {
                        image.HeightRequest = image.Width;
                    };
                    OuterOpeningGrid.Children.Add(image, 0, 0);
                    // The photo sits in row 0 of OuterOpeningGrid and spans two rows, filling the
                    // space left by the hidden hours content.
                    Grid.SetRowSpan(image, 2);
                }
                else if (App.AccountCode == "sar001")
                {
                    // sar001 uses the call-only row. Call2Btn and MapBtn get the same transparent,
                    // outlined style as the default branch. EmailBtn is left unstyled because its
                    // row is hidden.
                    ContactBtnGrid.IsVisible = false;
                    CallOnlyBtnGrid.IsVisible = true;
                    Call2Btn.BackgroundColor = Color.Transparent;
                    Call2Btn.ContentColor = area004 ? AppConstants.GetColors().Button : App.AccountCode == "hgl001" ? AppConstants.GetColors().TextOnPrimary : AppConstants.GetColors().TextOnButton;
                    Call2Btn.Border = new Border { Color = area004 ? AppConstants.GetColors().Button : App.AccountCode == "hgl001" ? AppConstants.GetColors().TextOnPrimary : AppConstants.GetColors().TextOnButton, DrawingStyle = BorderDrawingStyle.Inside, Thickness = 1 };

                    // The salon name is lower-cased before the check, so "Lounge" in any case
                    // selects the second logo.
                    if (ViewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("lounge"))
                    {
                        TitleImg.Source = "LOGO2";
                    }

                    MapBtn.BackgroundColor = Color.Transparent;
                    MapBtn.ContentColor = area004 ? AppConstants.GetColors().Button : App.AccountCode == "hgl001" ? AppConstants.GetColors().TextOnPrimary : AppConstants.GetColors().TextOnButton;
                    MapBtn.Border = new Border { Color = area004 ? AppConstants.GetColors().Button : App.AccountCode == "hgl001" ? AppConstants.GetColors().TextOnPrimary : AppConstants.GetColors().TextOnButton, DrawingStyle = BorderDrawingStyle.Inside, Thickness = 1 };
                }
                else if (App.AccountCode == "bts002")
                {
                    // bts002 uses solid Button-coloured backgrounds with TextOnButton content
                    // instead of outlines.
                    CallBtn.BackgroundColor = AppConstants.GetColors().Button;
                    CallBtn.ContentColor = AppConstants.GetColors().TextOnButton;
                    EmailBtn.BackgroundColor = AppConstants.GetColors().Button;
                    EmailBtn.ContentColor = AppConstants.GetColors().TextOnButton;
                    MapBtn.BackgroundColor = AppConstants.GetColors().Button;
                    MapBtn.ContentColor = AppConstants.GetColors().TextOnButton;
                }
                else
                {
                    // Some multi-site accounts switch to the second logo when the home salon's
                    // lower-cased name contains a branch word. The wkb001 test reads the
                    // constructor parameter viewModel, which by now is the same reference stored
                    // in ViewModel.
                    if(App.AccountCode == "ggh001"  && ViewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("london"))
                    {
                        TitleImg.Source = "LOGO2";
                    }
                    else if(App.AccountCode == "wkb001" && viewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("original"))
                    {
                        TitleImg.Source = "LOGO2";
                    }

                    // This is the default outlined style: a transparent background, and a one-unit
                    // inside border in the same colour as the content. For example, mlh002 is in
                    // the area004 set and gets the Button colour, while an account outside the set
                    // other than hgl001 gets TextOnButton.
                    CallBtn.BackgroundColor = Color.Transparent;
                    CallBtn.ContentColor = area004 ? AppConstants.GetColors().Button : App.AccountCode == "hgl001" ? AppConstants.GetColors().TextOnPrimary: AppConstants.GetColors().TextOnButton;
                    CallBtn.Border = new Border { Color = area004 ? AppConstants.GetColors().Button : App.AccountCode == "hgl001" ? AppConstants.GetColors().TextOnPrimary : AppConstants.GetColors().TextOnButton, DrawingStyle = BorderDrawingStyle.Inside, Thickness = 1 };
                    

                    EmailBtn.BackgroundColor = Color.Transparent;
                    EmailBtn.ContentColor = area004 ? AppConstants.GetColors().Button : App.AccountCode == "hgl001" ? AppConstants.GetColors().TextOnPrimary : AppConstants.GetColors().TextOnButton;
                    EmailBtn.Border = new Border { Color = area004 ? AppConstants.GetColors().Button : App.AccountCode == "hgl001" ? AppConstants.GetColors().TextOnPrimary : AppConstants.GetColors().TextOnButton, DrawingStyle = BorderDrawingStyle.Inside, Thickness = 1 };

                    MapBtn.BackgroundColor = Color.Transparent;
                    MapBtn.ContentColor = area004 ? AppConstants.GetColors().Button : App.AccountCode == "hgl001" ? AppConstants.GetColors().TextOnPrimary : AppConstants.GetColors().TextOnButton;
                    MapBtn.Border = new Border { Color = area004 ? AppConstants.GetColors().Button : App.AccountCode == "hgl001" ? AppConstants.GetColors().TextOnPrimary : AppConstants.GetColors().TextOnButton, DrawingStyle = BorderDrawingStyle.Inside, Thickness = 1 };

                }
                // This runs after the chain above, so vgl001 gets its own 75 by 75 logo whatever
                // branch it went through.
                if(App.AccountCode == "vgl001")
                {
                    TitleImg.Source = "SS_VGL001";
                    TitleImg.WidthRequest = 75;
                    TitleImg.HeightRequest = 75;
                }   
            }
            // leo001 and ftf001 get a WhatsApp button, but only outside the JALMETRA app. Inside
            // that app they fall through to the default single-column row below.
            if(App.AccountCode == "leo001" || App.AccountCode == "ftf001")
            {
                if (!App.IsJALMETRAApp)
                {
                    // leo001 starts with its own link. ftf001 starts from the empty string and
                    // replaces it on the next lines. The chosen string is captured by the click
                    // handler.
                    var link = App.AccountCode == "leo001" ? "https://wa.link/example/" : "";
                    if (App.AccountCode == "ftf001")
                    {
                        link = "https://wa.me/447000000003";
                    }

                    TitleImg.HeightRequest = 20;
                    // Two equal star columns replace the row's column definitions, and MapBtn is
                    // placed in the second column.
                    WhatsappGrid.ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition{ Width = GridLength.Star },
                        new ColumnDefinition{ Width = GridLength.Star }
                    };
                    WhatsappBtn.IsVisible = true;
                    WhatsappGrid.Children.Add(MapBtn, 1, 0);
                    WhatsappBtn.BackgroundColor = Color.Transparent;
                    WhatsappBtn.ContentColor = area004 ? AppConstants.GetColors().Button : App.AccountCode == "hgl001" ? AppConstants.GetColors().TextOnPrimary : AppConstants.GetColors().TextOnButton;
                    WhatsappBtn.Border = new Border { Color = area004 ? AppConstants.GetColors().Button : App.AccountCode == "hgl001" ? AppConstants.GetColors().TextOnPrimary : AppConstants.GetColors().TextOnButton, DrawingStyle = BorderDrawingStyle.Inside, Thickness = 1 };
                    // The handler opens the captured link when tapped. The task from OpenAsync is
                    // not awaited.
                    WhatsappBtn.Clicked += (s, e) => Launcher.OpenAsync(link);
                    // Leaving here skips the default layout below, which would otherwise reset
                    // WhatsappGrid to one column and move MapBtn back to column 0.
                    return;
                }
            }

            // This is the default path, including the JALMETRA app: a single auto column with the
            // directions button alone. The WhatsApp button stays hidden.
            WhatsappGrid.ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition{ Width = GridLength.Auto },
                    };
            
            // MapBtn goes in column 0 with a column span of 2, the only placement for accounts
            // that do not take the early return.
            WhatsappGrid.Children.Add(MapBtn, 0, 0);
            Grid.SetColumnSpan(MapBtn, 2); 

        }

        /// <summary>
        /// Runs each time the popup appears. On Android, 25 is added to SafeAreaTop, so a
        /// SafeAreaTop of 24 gives a top padding of 49. Other platforms use the value unchanged,
        /// and the sides and bottom are fixed at 20. ProcessData then adds rows, columns, children
        /// and click handlers to the existing views.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            var spacetop = Device.RuntimePlatform == "Android" ? ViewModel.SafeAreaTop + 25 : ViewModel.SafeAreaTop;
            ContentGrid.Padding = new Thickness(20, spacetop, 20, 20);
            ProcessData();
        }

        /// <summary>
        /// Fills everything that depends on CoreData in a fixed order: salon name, social tiles,
        /// opening hours, contact handlers, directions, location picker, website text, the extra
        /// WhatsApp button and the hab002 Wi-Fi block. Only the hours parsing catches exceptions,
        /// and Acty and ContentGrid are switched only at the very end, so a throw earlier leaves
        /// them as they were.
        /// </summary>
        void ProcessData()
        {
            // The name shows only for multi-site, non-promo accounts other than tay002. Outside
            // the JALMETRA app, the tay002 constructor branch puts the name into the hours heading
            // instead.
            if (ViewModel.CoreData.HomeSalon.IsMultiSite && !App.IsPromoApp && App.AccountCode != "tay002")
            {
                if(App.AccountCode == "gol001" && !App.IsJALMETRAApp)
                {
                    // Drops the first six characters, so the name needs at least six; a
                    // ten-character name keeps its last four. Inside the JALMETRA app, gol001
                    // shows the full name.
                    SalonName.Text = ViewModel.CoreData.HomeSalon.Salon.Name.Remove(0, 6);
                }
                else
                {
                    SalonName.Text = ViewModel.CoreData.HomeSalon.Salon.Name;
                }
                SalonName.IsVisible = true;
                // sak003 upper-cases whichever text was chosen above.
                if (App.AccountCode == "sak003")
                    SalonName.Text = SalonName.Text.ToUpper();
            }
            else
            {
                SalonName.Text = "";
                SalonName.IsVisible = false;
            }


            #region SocialMedia
            // ara001 outside the JALMETRA app gets a fixed set of four tiles: two Facebook and two
            // Instagram, labelled Ladies or Gents. Each tile is an icon tinted with Button above a
            // small label. Both are wrapped in a tappable StackLayout inside a transparent
            // PancakeView.
            if (App.AccountCode == "ara001" && !App.IsJALMETRAApp)
            {
                List<HomeSalonSocialMediaView> SocialMediaBtnList = new List<HomeSalonSocialMediaView>
                {
                    new HomeSalonSocialMediaView{ DisplayName="Ladies", ImgSource="facebook_sq", URL="https://www.facebook.com/ExampleStudioWomen/"},
                    new HomeSalonSocialMediaView{ DisplayName="Gents", ImgSource="facebook_sq", URL="https://www.facebook.com/ExampleStudioMen/"},
                    new HomeSalonSocialMediaView{ DisplayName="Ladies", ImgSource="instagram_sq", URL="https://www.instagram.com/examplestudiowomen/"},
                    new HomeSalonSocialMediaView{ DisplayName="Gents", ImgSource="instagram_sq", URL="https://www.instagram.com/examplestudiomen/"}
                };

                // This is a second name for the same list object, not a copy.
                List<HomeSalonSocialMediaView> SocMed = SocialMediaBtnList;
                SocialTitle.Text = "FOLLOW US";

                // Each tile adds one Auto column. The tile is placed at the column equal to the
                // child count before the add, so each one lands one column to the right of the
                // previous.
                foreach (HomeSalonSocialMediaView social in SocMed)
                {
                    SocialGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                    StackLayout stk = new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Orientation = StackOrientation.Vertical,
                        Spacing = 3,
                        Children =
                            {
                                new TintedImage
                                {
                                    Source=social.ImgSource,
                                    HeightRequest=40,
                                    WidthRequest=40,
                                    Aspect=Aspect.AspectFit,
                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    Colour=AppConstants.GetColors().Button,
                                },
                                new Label
                                {
                                    Text=social.DisplayName,
                                    TextColor=AppConstants.GetColors().TextOnPrimary,
                                    HorizontalTextAlignment = TextAlignment.Center,
                                    FontSize = AppConstants.GetLabelFontSizes().Small
                                }
                            }
                    };

                    // Tapping anywhere on the stack (icon or label) opens that entry's URL. This
                    // launch has no try/catch around it, unlike the general branch below.
                    stk.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(async (s) =>
                        {
                            await Launcher.OpenAsync(social.URL);
                        })
                    });

                    SocialGrid.Children.Add(new Xamarin.Forms.PancakeView.PancakeView
                    {
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        WidthRequest = 40,
                        Padding = 0,
                        CornerRadius = 5,
                        BackgroundColor = Color.Transparent,
                        Content = stk
                    }, SocialGrid.Children.Count, 0);
                }
            }
            else
            {
                // Slots are added in a fixed order: Facebook, Instagram, the Twitter slot, the
                // Pinterest slot, then a fixed TikTok entry for hob003 or ftf001. This order
                // becomes the left-to-right column order.
                List<HomeSalonSocialMediaView> SocialMediaBtnList = new List<HomeSalonSocialMediaView>();
                if (ViewModel.CoreData.Settings.HasFacebookLink)
                {
                    // hgl001 and rdz001 use the circular icon set. The URL is the settings
                    // FacebookLink unless sar001's lounge salon uses a fixed page, or elb001's
                    // bookham salon appends "bookham" to the settings link (a link ending in "/"
                    // becomes ".../bookham").
                    SocialMediaBtnList.Add(new HomeSalonSocialMediaView { DisplayName = "Facebook", ImgSource = (App.AccountCode == "hgl001" || App.AccountCode == "rdz001") ? "FACEBOOK_CRC" : "facebook_sq",  URL = (App.AccountCode == "sar001" && ViewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("lounge")) ? "http://www.facebook.com/ExampleHairRoom" : (App.AccountCode == "elb001" && ViewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("bookham")) ? $"{ViewModel.CoreData.Settings.FacebookLink}bookham" : ViewModel.CoreData.Settings.FacebookLink });
                }

                // Promo builds and dem001 always show Instagram. The URL is chosen by the first
                // match among sar001 lounge, dem001 and ggh001 london, and otherwise comes from
                // InstagramLink.
                if (ViewModel.CoreData.Settings.HasInstagramLink || App.IsPromoApp || App.AccountCode == "dem001")
                {
                    SocialMediaBtnList.Add(new HomeSalonSocialMediaView { DisplayName = "Instagram",ImgSource = (App.AccountCode == "hgl001" || App.AccountCode == "rdz001") ? "INSTAGRAM_CRC" : "instagram_sq",    URL = (App.AccountCode == "sar001" && ViewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("lounge")) ? "http://www.instagram.com/example_hair_room" : App.AccountCode == "dem001" ? "https://www.instagram.com/example_vendor/" : (App.AccountCode == "ggh001" && ViewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("london")) ? "https://www.instagram.com/example_branch2" : ViewModel.CoreData.Settings.InstagramLink });
                }

                // The Twitter slot is relabelled for some accounts. Accounts starting with "hob",
                // plus leh001, noc001 and ski003, show YouTube; hmb001 and fdh001 show TikTok; the
                // rest show Twitter. The link still comes from TwitterLink, except for dem001's
                // fixed page.
                if (ViewModel.CoreData.Settings.HasTwitterLink || App.IsPromoApp || App.AccountCode == "dem001")
                {
                    SocialMediaBtnList.Add(new HomeSalonSocialMediaView { DisplayName = App.AccountCode.StartsWith("hob") || App.AccountCode == "leh001" || App.AccountCode == "noc001" || App.AccountCode == "ski003" ? "Youtube" : (App.AccountCode == "hmb001" || App.AccountCode == "fdh001") ? "TikTok" : "Twitter",ImgSource = (App.AccountCode.StartsWith("hob") || App.AccountCode == "leh001" || App.AccountCode == "noc001" || App.AccountCode == "ski003") ? "youtube_sq" : (App.AccountCode == "hmb001" || App.AccountCode == "fdh001") ? "tiktok_sq" : "twitter_sq", URL = App.AccountCode == "dem001" ? "https://twitter.com/example_vendor" : ViewModel.CoreData.Settings.TwitterLink });
                }

                // The Pinterest slot is relabelled the same way: zap001 and hab002 show YouTube,
                // hmb001 shows Whatsapp, the long group shows TikTok, and others show Pinterest.
                // The URL is always PinterestLink, so hmb001 can show both its Twitter-slot TikTok
                // tile and this Whatsapp tile.
                if (ViewModel.CoreData.Settings.HasPinterestLink || App.IsPromoApp)
                {
                    SocialMediaBtnList.Add(new HomeSalonSocialMediaView { DisplayName = (App.AccountCode == "zap001" || App.AccountCode == "hab002") ? "YouTube" : App.AccountCode == "hmb001"? "Whatsapp" : (App.AccountCode == "ajh001" || App.AccountCode == "dku001" || App.AccountCode == "thh001" ||App.AccountCode == "hlg001" ||App.AccountCode == "sal008" ||App.AccountCode == "ech002" || App.AccountCode == "olo001" || App.AccountCode == "mlh002" || App.AccountCode == "gtb002" || App.AccountCode == "luk002" || App.AccountCode == "bts002" || App.AccountCode == "ski003") ? "TikTok" : "Pinterest", ImgSource = (App.AccountCode == "zap001" || App.AccountCode == "hab002") ? "youtube_sq" : App.AccountCode == "hmb001"? "whatsapp_sq" : (App.AccountCode == "ajh001" || App.AccountCode == "dku001" || App.AccountCode == "thh001" ||App.AccountCode == "hlg001" ||App.AccountCode == "sal008" ||App.AccountCode == "ech002" || App.AccountCode == "olo001" || App.AccountCode == "mlh002" || App.AccountCode == "gtb002" || App.AccountCode == "bts002" || App.AccountCode == "luk002" || App.AccountCode == "ski003") ? "tiktok_sq" : "pinterest_sq",   URL = ViewModel.CoreData.Settings.PinterestLink });
                }

                if(App.AccountCode == "hob003")
                    SocialMediaBtnList.Add(new HomeSalonSocialMediaView { DisplayName = "Tiktok", ImgSource = "tiktok_sq", URL = "https://www.tiktok.com/@example_group" });

                if(App.AccountCode == "ftf001")
                    SocialMediaBtnList.Add(new HomeSalonSocialMediaView { DisplayName = "TikTok", ImgSource = "tiktok_sq",  URL = "https://www.tiktok.com/@example_studio" });

                // With no links at all, both the title and the grid are hidden rather than left as
                // an empty row.
                if (SocialMediaBtnList.Count < 1)
                {
                    SocialTitle.IsVisible = false;
                    SocialGrid.IsVisible = false;
                }
                else
                {
                    SocialTitle.Text = "FOLLOW US";
                    foreach (HomeSalonSocialMediaView social in SocialMediaBtnList)
                    {
                        SocialGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                        // Icons are 30 units for tay002 and 40 for other accounts. Tinting is off
                        // for hgl001 and rdz001, whose circular icons keep their own colours. The
                        // tint colour comes from the first matching group: Primary, TextOnButton,
                        // a fixed hex for tom002, TextOnBackground for dem001, and Button
                        // otherwise.
                        TintedImage img = new TintedImage
                        {
                            Source = social.ImgSource,
                            HeightRequest = App.AccountCode == "tay002" ? 30 : 40,
                            WidthRequest = App.AccountCode == "tay002" ? 30 : 40,
                            Aspect = Aspect.AspectFit,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            ShouldTint = App.AccountCode != "hgl001" && App.AccountCode != "rdz001",
                            Colour = (App.AccountCode == "buz001" || App.AccountCode == "leo001" || App.AccountCode == "phs002" || App.AccountCode == "sbk001" || App.AccountCode == "gol003" || App.AccountCode == "hvb001" || App.AccountCode == "jbr002" || App.AccountCode == "dgh002") ? AppConstants.GetColors().Primary : (App.AccountCode == "jac002" || App.AccountCode == "jah001" || App.AccountCode == "fam001" || App.AccountCode == "bhh001" || App.AccountCode == "hmb001" || App.AccountCode == "elb001" || App.AccountCode == "luk002" || App.AccountCode == "lps002") ? AppConstants.GetColors().TextOnButton : (App.AccountCode == "tom002") ? Color.FromHex("#A50104") : (App.AccountCode == "dem001") ? AppConstants.GetColors().TextOnBackground : AppConstants.GetColors().Button
                        };

                        TapGestureRecognizer tap = new TapGestureRecognizer();
                        // zen004 ignores social.URL. A label containing "facebook" opens its fixed
                        // Facebook page, and any other label opens its fixed Instagram page. The
                        // empty catch swallows any launch failure, so a bad link simply does
                        // nothing.
                        tap.Tapped += async (s, e) =>
                        {
                            try
                            { 
                                if (App.AccountCode == "zen004")
                                {
                                    var url = social.DisplayName.ToLower().Contains("facebook") ? "https://www.facebook.com/ExampleSpa" : "https://www.instagram.com/example_spa/";
                                    await Launcher.OpenAsync(url);
                                    return;
                                }
                                await Launcher.OpenAsync(social.URL);
                            }
                            catch
                            {
                            }
                        };
                        img.GestureRecognizers.Add(tap);

                        // Only the icon carries the tap, and it is wrapped in a tile the same size
                        // as the icon. The tile background comes from the first group the account
                        // matches: White, TextOnBackground, TextOnButton, Transparent or Primary,
                        // with TextOnPrimary when no group matches.
                        SocialGrid.Children.Add(new Xamarin.Forms.PancakeView.PancakeView
                        {
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HeightRequest = App.AccountCode == "tay002" ? 30 : 40,
                            WidthRequest = App.AccountCode == "tay002" ? 30 : 40,
                            Padding = 0,
                            CornerRadius = 5,
                            BackgroundColor = (App.AccountCode == "tom002" || App.AccountCode == "rua001" || App.AccountCode == "jbr002" || App.AccountCode == "esx001" || App.AccountCode == "coc001") ? Color.White : (App.AccountCode == "cll001" || App.AccountCode == "leh001" || App.AccountCode == "thh001") ? AppConstants.GetColors().TextOnBackground : (App.AccountCode == "leo001" || App.AccountCode == "ico001" || App.AccountCode == "hgl001" || App.AccountCode == "con001" || App.AccountCode == "bnd001" || App.AccountCode == "nva001" || App.AccountCode == "noc001" || App.AccountCode == "cam002" || App.AccountCode == "hab002" || App.AccountCode == "chd003" || App.AccountCode == "ftf001" || App.AccountCode == "eob001" || App.AccountCode == "ygh001" || App.AccountCode == "ech002" || App.AccountCode == "tbe002") ? AppConstants.GetColors().TextOnButton : (App.AccountCode == "tay002" || App.AccountCode == "gie001" || App.AccountCode == "geo001"  || App.AccountCode == "rdz001") ? Color.Transparent : (App.AccountCode == "jac002" || App.AccountCode == "fam001" || App.AccountCode == "uqe001" || App.AccountCode == "bhh001" || App.AccountCode == "hmb001" || App.AccountCode == "elb001" || App.AccountCode == "ajh001" || App.AccountCode == "bru001" || App.AccountCode == "paz001" || App.AccountCode== "fow001" || App.AccountCode == "grm001" || App.AccountCode == "olo001" || App.AccountCode == "lps002" || App.AccountCode == "bts002"|| App.AccountCode == "luk002") ? AppConstants.GetColors().Primary : AppConstants.GetColors().TextOnPrimary,
                            Content = img
                        }, SocialGrid.Children.Count, 0);

                    }
                }
            }
            #endregion

            #region Opening Hours


            // Entries are expected in Sunday-first order, because the display loop below moves
            // index 0 to the end.
            List<HomeSalonOpeningTime> OpeningTimes = new List<HomeSalonOpeningTime>();

            try
            {
                // cre001 and pch001 head the same chain as kao001, so their fixed hours are not
                // followed by entries parsed from SalonOpeningTime in the final else.
                if (App.AccountCode == "cre001")
                {
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Sunday", OpeningTimeString = "Closed" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Monday", OpeningTimeString = "09:00am - 05:15pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Tuesday", OpeningTimeString = "08:30am - 08:00pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Wednesday", OpeningTimeString = "08:45am - 05:15pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Thursday", OpeningTimeString = "08:30am - 08:00pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Friday", OpeningTimeString = "09:00am - 05:15pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Saturday", OpeningTimeString = "08:00am - 05:00pm" });
                }

                else if (App.AccountCode == "pch001")
                {
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Sunday", OpeningTimeString = "Closed" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Monday", OpeningTimeString = "09:00am - 02:00pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Tuesday", OpeningTimeString = "09:00am - 07:00pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Wednesday", OpeningTimeString = "09:00am - 07:00pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Thursday", OpeningTimeString = "09:00am - 02:00pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Friday", OpeningTimeString = "Closed" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Saturday", OpeningTimeString = "08:20am - 04:00pm" });
                }


                else if (App.AccountCode == "kao001")
                {
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Sunday", OpeningTimeString = "10:00am - 04:00pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Monday", OpeningTimeString = "09:30am - 05:00pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Tuesday", OpeningTimeString = "09:30am - 06:00pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Wednesday", OpeningTimeString = "09:30am - 06:00pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Thursday", OpeningTimeString = "09:30am - 09:00pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Friday", OpeningTimeString = "09:30am - 06:00pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Saturday", OpeningTimeString = "08:30am - 05:30pm" });
                }
                else if(App.AccountCode == "gie001" && ViewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("george"))
                {
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Sunday", OpeningTimeString = "10:00am - 05:00pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Monday", OpeningTimeString = "09:00am - 06:00pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Tuesday", OpeningTimeString = "09:00am - 06:00pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Wednesday", OpeningTimeString = "09:00am - 06:00pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Thursday", OpeningTimeString = "09:00am - 08:00pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Friday", OpeningTimeString = "09:00am - 06:00pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Saturday", OpeningTimeString = "09:00am - 06:00pm" });
                }
                else if (App.AccountCode == "gie001" && ViewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("city"))
                {
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Sunday", OpeningTimeString = "Closed" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Monday", OpeningTimeString = "Closed" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Tuesday", OpeningTimeString = "09:00am - 06:00pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Wednesday", OpeningTimeString = "09:00am - 06:00pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Thursday", OpeningTimeString = "09:00am - 06:00pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Friday", OpeningTimeString = "09:00am - 06:00pm" });
                    OpeningTimes.Add(new HomeSalonOpeningTime { DayName = "Saturday", OpeningTimeString = "09:00am - 06:00pm" });
                }
                else
                {
                    // SalonOpeningTime is read as comma-separated "Day:open-close" entries. A null
                    // value throws here, and the catch below then leaves the list empty.
                    string[] otsArray = ViewModel.CoreData.HomeSalon.Salon.SalonOpeningTime.Split(',');

                    foreach (var item in otsArray)
                    {
                        //Splive at first occurence of ':'
                        HomeSalonOpeningTime ot = new HomeSalonOpeningTime();
                        // The entry is split only at its first colon so the times keep their own
                        // colons. For "Monday: 09:00AM - 05:30PM" this gives "Monday" and "
                        // 09:00AM - 05:30PM". An entry with no colon gives -1, Substring throws,
                        // and the whole list is emptied by the catch.
                        int index = item.IndexOf(':');
                        var otNew = item.Substring(0, index) + "$" + item.Substring(index + 1);
                        var otsArraySplit = otNew.Split('$');

                        ot.DayName = otsArraySplit[0].Trim();

                        // An empty time part, or one containing "close" in any case, becomes
                        // "Closed", so "Sunday:closed" gives a Sunday row reading Closed. The
                        // emptiness test runs before trimming, so a part that is only spaces goes
                        // on to the range split.
                        if (string.IsNullOrEmpty(otsArraySplit[1]) || otsArraySplit[1].ToLower().Contains("close"))
                        {
                            ot.OpeningTimeString = "Closed";
                        }
                        else
                        {
                            // The range is split on '-', and each side is trimmed, stripped of one
                            // leading zero and lower-cased. " 09:00AM - 05:30PM" becomes "9:00am -
                            // 5:30pm". A part without '-' has no second element, and the resulting
                            // exception empties the list.
                            var openingTimeSplit = otsArraySplit[1].Split('-');
                            var lower = openingTimeSplit[0].Trim();
                            if (lower.StartsWith('0'))
                                lower = lower.Substring(1);
                            ot.OpeningTimeString = lower.ToLower();
                            var upper = openingTimeSplit[1].Trim();

                            if (upper.StartsWith('0'))
                                upper = upper.Substring(1);
                            ot.OpeningTimeString += " - " + upper.ToLower();
                        }
                        // For ggh001, the london salon's Monday shows "Training Academy" instead
                        // of its hours, and the allandale salon's Sunday gets " (Alternate)"
                        // appended to its parsed hours.
                        if (App.AccountCode == "ggh001")
                        {
                            if(ViewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("london") && ot.DayName.ToLower().Contains("monday"))
                            {
                                ot.OpeningTimeString = "Training Academy";
                            }
                            else if(ViewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("allandale") && ot.DayName.ToLower().Contains("sunday"))
                            {
                                ot.OpeningTimeString = $"{ot.OpeningTimeString} (Alternate)";
                            }
                        }

                        // The day name is compared exactly after trimming, so only an entry named
                        // "Saturday" with that casing gets the fixed his001 hours.
                        if(App.AccountCode == "his001" && ot.DayName == "Saturday")
                        {
                            ot.OpeningTimeString = "8:30am - 4:00pm";
                        }
                        // Every parsed entry is kept except Sunday for ihb001. Seven entries for
                        // ihb001 therefore leave six in the list.
                        if(!(App.AccountCode == "ihb001") || !(ot.DayName == "Sunday"))
                            OpeningTimes.Add(ot);
                    }
                }
            }
            catch
            {
                // Any exception in the block above, from either the fixed lists or the parsing,
                // leaves an empty list, so the panel is hidden below instead of showing partial
                // rows.
                OpeningTimes = new List<HomeSalonOpeningTime>();
            }

            // gol001 never shows hours, even when entries exist.
            if (OpeningTimes.Count < 1 || App.AccountCode == "gol001")
            {
                OpeningView.IsVisible = false;
            }
            else if (App.AccountCode =="lps002")
            {
                // lps002 hides the rows and puts a fixed by-appointment sentence in the heading.
                OpeningGrid.IsVisible = false;
                HoursTitleLbl.Text = "Opening times - by appointment only, working days are Monday, Tuesday, Wednesday, Friday and alternate Saturdays.";
            }
            else
            {
                // The display index rotates the list so entry 0 comes last. With seven entries, i
                // runs 1 to 7 and day runs 1 to 6 and then 0, showing Monday to Saturday followed
                // by Sunday. With a single entry, i equals Count at once and day is 0. For ihb001,
                // day is i - 1, so rows follow list order from index 0.
                for (int i = 1; i <= OpeningTimes.Count; i++)
                {
                    int day = i;
                    if (i == OpeningTimes.Count)
                        day = 0;

                    if (App.AccountCode == "ihb001")
                        day = i - 1;
                    // Each child gets its own Auto row first and is placed at the current child
                    // count, so row definitions and children stay in step.
                    OpeningGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    OpeningGrid.Children.Add(new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            new Label
                            {
                                Text = OpeningTimes[day].DayName,
                                HorizontalTextAlignment = TextAlignment.Start,
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                FontSize = App.AccountCode == "bts002" ? AppConstants.GetLabelFontSizes().Medium - 2 : AppConstants.GetLabelFontSizes().Medium,
                                TextColor = AppConstants.GetColors().TextOnPrimary
                            },
                            new Label
                            {
                                Text = OpeningTimes[day].OpeningTimeString,
                                HorizontalTextAlignment = TextAlignment.End,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                FontSize = App.AccountCode == "bts002" ? AppConstants.GetLabelFontSizes().Medium - 2 : AppConstants.GetLabelFontSizes().Medium,
                                TextColor = AppConstants.GetColors().TextOnPrimary
                            }
                        }
                    }, 0, OpeningGrid.Children.Count);
                    // A thin separator follows each row whose display index is above 0. In the
                    // rotated order the last row (index 0) has none; for ihb001 the first row has
                    // none.
                    if (day > 0)
                    {
                        OpeningGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                        OpeningGrid.Children.Add(new BoxView
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            HeightRequest = 1,
                            BackgroundColor = AppConstants.GetColors().TextOnPrimary.MultiplyAlpha(.2)
                        }, 0, OpeningGrid.Children.Count);
                    }
                }
                // ihb001 adds a fixed block after its weekly rows: two 10-unit transparent
                // spacers, a bold by-appointment heading, a separator, a Monday row, another
                // separator and a Sunday row. Each piece adds its Auto row before the child,
                // keeping the index alignment used above.
                if (App.AccountCode == "ihb001")
                {
                    OpeningGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    OpeningGrid.Children.Add(new BoxView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HeightRequest = 10,
                        BackgroundColor = Color.Transparent
                    }, 0, OpeningGrid.Children.Count);
                    OpeningGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    OpeningGrid.Children.Add(new BoxView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HeightRequest = 10,
                        BackgroundColor = Color.Transparent
                    }, 0, OpeningGrid.Children.Count);
                    OpeningGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    OpeningGrid.Children.Add(new Label
                    {
                        Text = "Wigs and hair loss - by appointment only",
                        HorizontalTextAlignment = TextAlignment.Start,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        FontSize = AppConstants.GetLabelFontSizes().Medium,
                        FontFamily = AppConstants.GetFonts().Bold,
                        TextColor = AppConstants.GetColors().TextOnPrimary
                    }, 0, OpeningGrid.Children.Count);

                    OpeningGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    OpeningGrid.Children.Add(new BoxView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HeightRequest = 1,
                        BackgroundColor = AppConstants.GetColors().TextOnPrimary.MultiplyAlpha(.2)
                    }, 0, OpeningGrid.Children.Count);
                    OpeningGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    OpeningGrid.Children.Add(new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            new Label
                            {
                                Text = "Monday",
                                HorizontalTextAlignment = TextAlignment.Start,
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                FontSize = AppConstants.GetLabelFontSizes().Medium,
                                TextColor = AppConstants.GetColors().TextOnPrimary
                            },
                            new Label
                            {
                                Text = "5:00pm – 7:00pm",
                                HorizontalTextAlignment = TextAlignment.End,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                FontSize = AppConstants.GetLabelFontSizes().Medium,
                                TextColor = AppConstants.GetColors().TextOnPrimary
                            }
                        }
                    }, 0, OpeningGrid.Children.Count);

                    OpeningGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    OpeningGrid.Children.Add(new BoxView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HeightRequest = 1,
                        BackgroundColor = AppConstants.GetColors().TextOnPrimary.MultiplyAlpha(.2)
                    }, 0, OpeningGrid.Children.Count);

                    OpeningGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    OpeningGrid.Children.Add(new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            new Label
                            {
                                Text = "Sunday",
                                HorizontalTextAlignment = TextAlignment.Start,
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                FontSize = AppConstants.GetLabelFontSizes().Medium,
                                TextColor = AppConstants.GetColors().TextOnPrimary
                            },
                            new Label
                            {
                                Text = "10:00am – 12:00am",
                                HorizontalTextAlignment = TextAlignment.End,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                FontSize = AppConstants.GetLabelFontSizes().Medium,
                                TextColor = AppConstants.GetColors().TextOnPrimary
                            }
                        }
                    }, 0, OpeningGrid.Children.Count);

                }
            }
            #endregion

            // ara001 turns the call and email buttons into two call buttons with fixed numbers and
            // new captions, so it has no email action.
            if (App.AccountCode == "ara001")
            {
                CallBtn.Text = "Call ladies";
                CallBtn.Clicked += async (s, e) => await Launcher.OpenAsync(string.Format("tel:{0}", "01632960001"));
                EmailBtn.Text = "Call gents";
                EmailBtn.Clicked += async (s, e) => await Launcher.OpenAsync(string.Format("tel:{0}", "01632960002"));
            }
            else if (App.AccountCode == "sar001")
            {
                // sar001 wires only Call2Btn, the one visible call button in its layout. Spaces
                // are removed, so "12 34 56" dials "tel:123456".
                Call2Btn.Clicked += async (s, e) => await Launcher.OpenAsync(string.Format("tel:{0}", ViewModel.CoreData.HomeSalon.Salon.PhoneNumber.Replace(" ", "")));
            }
            else
            {
                // The phone number is read from CoreData when tapped, not when the handler is
                // added, so it reflects the home salon current at that moment.
                CallBtn.Clicked += async (s, e) => 
                {
                    var url = string.Format("tel:{0}", ViewModel.CoreData.HomeSalon.Salon.PhoneNumber.Replace(" ", ""));
                    await Launcher.OpenAsync(url);
                };
                   
                // The address is read when tapped. reg001 always uses a fixed address instead of
                // the salon's EmailAddress.
                EmailBtn.Clicked += async (s, e) => await Launcher.OpenAsync(App.AccountCode == "reg001" ? "mailto:contact@brand.example" :"mailto:" + ViewModel.CoreData.HomeSalon.Salon.EmailAddress);
            }

            MapBtn.Clicked += async (s, e) =>
            {
                // The destination is the name, then Address1, then whichever of Address2 to
                // Address4 and PostCode are non-empty, joined by commas. Name "A & B", Address1
                // "High St" and PostCode "X1 2Y" give "A & B,High St,X1 2Y".
                string url = ViewModel.CoreData.HomeSalon.Salon.Name + "," + ViewModel.CoreData.HomeSalon.Salon.Address1 + (String.IsNullOrEmpty(ViewModel.CoreData.HomeSalon.Salon.Address2) ? string.Empty : "," + ViewModel.CoreData.HomeSalon.Salon.Address2) + (String.IsNullOrEmpty(ViewModel.CoreData.HomeSalon.Salon.Address3) ? string.Empty : "," + ViewModel.CoreData.HomeSalon.Salon.Address3) + (String.IsNullOrEmpty(ViewModel.CoreData.HomeSalon.Salon.Address4) ? string.Empty : "," + ViewModel.CoreData.HomeSalon.Salon.Address4) + (String.IsNullOrEmpty(ViewModel.CoreData.HomeSalon.Salon.PostCode) ? string.Empty : "," + ViewModel.CoreData.HomeSalon.Salon.PostCode);
                // The replacements must stay in this order. The example becomes "A and B,High
                // St,X1 2Y", then "A and B%2CHigh St%2CX1 2Y", then "A+and+B%2CHigh+St%2CX1+2Y".
                url = url.Replace("&", "and");
                url = url.Replace(",", "%2C");
                url = url.Replace(" ", "+");
                // iwb001 replaces the built string with a fixed destination, which goes into the
                // map URL without the replacements above.
                if (App.AccountCode == "iwb001")
                    url = "Example House, 1 Sample Street, Sampletown";
                // On iOS a MapPopUp lets the user choose a map app. Each choice builds its
                // driving-directions URL from the same url, and the chooser is pushed on top of
                // this popup.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    MapPopUp map = new MapPopUp();
                    map.GoogleMapsClicked += async (sen, ear) =>
                    {
                        var googleMapsUrl = $"https://www.google.com/maps/dir/?api=1&origin=your+location&destination={url}&travelmode=driving";
                        await Launcher.OpenAsync(googleMapsUrl);
                    };
                    map.AppleMapsClicked += async (sen, ear) =>
                    {
                        var mapsUrl = $"http://maps.apple.com/?daddr={url}&dirflg=d&t=k";
                        await Launcher.OpenAsync(mapsUrl);
                    };
                    await PopupNavigation.Instance.PushAsync(map);
                }
                else
                {
                    // Other platforms skip the chooser and open Google Maps driving directions
                    // from the user's location.
                    var googleMapsUrl = $"https://www.google.com/maps/dir/?api=1&origin=your+location&destination={url}&travelmode=driving";
                    await Launcher.OpenAsync(googleMapsUrl);
                }

            };

            // In the JALMETRA app, multi-site groups get a button to pick another location.
            // SalonChanged is raised when that page completes.
            if (App.IsJALMETRAApp)
            {
                if (ViewModel.CoreData.HomeSalon.IsMultiSite)
                {
                    JALMETRASalonBtn.IsVisible = true;
                    JALMETRASalonBtn.Clicked += async (s, e) =>
                    {
                        // A new picker page is built on each tap. When it reports Completed,
                        // SalonChanged is raised with a null sender and arguments if anything
                        // subscribed. The page is pushed on the normal navigation stack, and then
                        // every popup, including this one, is closed.
                        var page = new SelectSalonPage(ViewModel);
                        page.Completed += (se, ea) =>
                        {
                            ViewModel.SalonChanged?.Invoke(null, null);
                        };
                        await Navigation.PushAsync(page);
                        await PopupNavigation.Instance.PopAllAsync();
                    };
                }
            }

            // The website text is chosen by the first match: promo builds, sar001's lounge salon,
            // dem001, lps002 (empty text), and otherwise the settings WebsiteMessage.
            // WebsiteClicked chooses the link separately.
            WebSite.Text = App.IsPromoApp ? "www.promo.example" :
                App.AccountCode == "sar001" && ViewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("lounge") ? "www.hairroom.example" : App.AccountCode == "dem001" ? "www.vendor.example" : App.AccountCode == "lps002" ? "" : ViewModel.CoreData.Settings.WebsiteMessage;

            if (App.AccountCode == "cll001" || App.AccountCode == "lps002")
            {
                // cll001 and lps002 get an extra "message us" button in XtraStk. Its wa.me link is
                // completed with an account-specific number when tapped.
                PancakeButton button = new PancakeButton
                {
                    Margin = new Thickness(10,0),
                    Text="message us",
                    CornerRadius = 5,
                    BackgroundColor = AppConstants.GetColors().TextOnPrimary,
                    ContentColor = Color.FromHex("#25D366"),
                    Padding = 7,
                    ImgSource = "WHAT",
                    ImageSize = 15,
                    Spacing = 15
                };
                button.Clicked += async (sender, e) => 
                {
                    var whatsApp = "https://wa.me/";
                    if(App.AccountCode == "cll001")
                    {
                        whatsApp += "447000000001";
                    }
                    else
                    {
                        whatsApp += "447000000002";
                    }
                    await Launcher.OpenAsync(whatsApp);        
                };
                XtraStk.Children.Add(button);
            }

            if (App.AccountCode == "hab002")
            {
                // hab002 stacks HabStk vertically and adds two centred rows, each an icon beside a
                // bold label. The label texts depend on whether the lower-cased salon name
                // contains "esher".
                HabStk.Orientation = StackOrientation.Vertical;
                StackLayout wifi = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Children =
                    {
                        new CachedImage { HeightRequest = 25,WidthRequest = 25,Source = "WIFI", Aspect = Aspect.AspectFit },
                        new Label
                        {
                            TextColor = AppConstants.GetColors().TextOnBackground,
                            FontSize = AppConstants.GetLabelFontSizes().Medium,
                            FontFamily = AppConstants.GetFonts().Bold,
                            VerticalTextAlignment = TextAlignment.Center,
                            Text = ViewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("esher") ? "STUDIO GUEST" : "STUDIO WIFI"
                        }
                    }
                };
                
                StackLayout pass = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Children =
                    {
                        new CachedImage { HeightRequest = 25,WidthRequest = 25,Source = "PASS", Aspect = Aspect.AspectFit },
                        new Label
                        {
                            TextColor = AppConstants.GetColors().TextOnBackground,
                            FontSize = AppConstants.GetLabelFontSizes().Medium,
                            FontFamily = AppConstants.GetFonts().Bold,
                            VerticalTextAlignment = TextAlignment.Center,
                            Text = ViewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("esher") ? "<WIFI_PASSWORD_BRANCH>" : "<WIFI_PASSWORD>"
                        }
                    }
                };

                HabStk.Children.Add(wifi);
                HabStk.Children.Add(pass);
            }

            // Acty is hidden and ContentGrid shown only after every section is built, and this
            // runs on every appearance.
            Acty.IsVisible = false;
            ContentGrid.IsVisible = true;
        }

        /// <summary>
        /// Opens the settings WebsiteLink, or a fixed site for sar001's lounge salon. The task from
        /// OpenAsync is not awaited.
        /// </summary>
        void WebsiteClicked(object sender, EventArgs e)
        {
            Launcher.OpenAsync(App.AccountCode == "sar001" && ViewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("lounge") ? "https://www.hairroom.example" : ViewModel.CoreData.Settings.WebsiteLink);
        }

        /// <summary>
        /// Pops the topmost popup, with animation because the argument is true.
        /// </summary>
        void CloseClicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync(true);
        }
    }
}
