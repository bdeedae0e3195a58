/*
 * Builds a popup that lists the home salon's social media links as one button each, and each tap
 * opens its link through the platform launcher. The constructor first collects entries from the
 * view model's settings flags. Account-code and salon-name checks override the link, label or icon
 * for particular accounts. Promo builds and one account code force some entries in even when the
 * setting flag is off. The buttons are then laid out in a single-column grid, and the card's
 * margin is reset on every size allocation so narrow screens leave more room for the buttons.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.PancakeView;
using System.Collections.Generic;
using MiriVan.Models;
using Xamarin.Essentials;
using static MiriVan.Services.Constants;
using MiriVan.Controls;
using MiriVan.ViewModels;

namespace MiriVan.Views.PopUps
{
    public class SocialPopUp : PopupPage
    {
        public EventHandler Confirmed;
        public EventHandler Cancelled;

        public SocialPopUp(EXAppViewModel ViewModel)
        {
            // The order of the Add calls below sets the order of the buttons: Facebook, Instagram,
            // the Twitter slot, the Pinterest slot, then the extra TikTok entry.
            var links = new List<HomeSalonSocialMediaView>();
            if (ViewModel.CoreData.Settings.HasFacebookLink)
            {
                string newLink1;
                // The salon name is matched by lower-casing it and searching for a substring, so
                // any name containing the word qualifies whatever its case.
                if (App.AccountCode == "sar001" && ViewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("lounge"))
                {
                    newLink1 = "http://www.facebook.com/ExampleBusinessPage";
                }
                else if (App.AccountCode == "elb001" && ViewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("bookham"))
                {
                    // The result is the configured link with the suffix joined directly onto it;
                    // no separator is added.
                    newLink1 = $"{ViewModel.CoreData.Settings.FacebookLink}bookham";
                }
                else
                {
                    newLink1 = ViewModel.CoreData.Settings.FacebookLink;
                }
                // One account code uses a different icon set; the URL is whichever link the
                // branches above chose.
                links.Add(new HomeSalonSocialMediaView{DisplayName = "Facebook", ImgSource = App.AccountCode == "hgl001" ? "FACEBOOK_CRC" : "facebook_sq", URL = newLink1 });
            }
            // The Instagram entry is added for promo builds and for one account code even when the
            // setting flag is off.
            if (ViewModel.CoreData.Settings.HasInstagramLink || App.IsPromoApp || App.AccountCode == "dem001")
            {
                string newLink2;
                if (App.AccountCode == "sar001" && ViewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("lounge"))
                {
                    newLink2 = "http://www.instagram.com/example_business_page";
                }
                else if (App.AccountCode == "dem001")
                {
                    newLink2 = "https://www.instagram.com/example_vendor/";
                }
                else
                {
                    newLink2 = ViewModel.CoreData.Settings.InstagramLink;
                }
                links.Add(new HomeSalonSocialMediaView { DisplayName = "Instagram", ImgSource = App.AccountCode == "hgl001" ? "INSTAGRAM_CRC" : "instagram_sq", URL = newLink2});
            }
            if (ViewModel.CoreData.Settings.HasTwitterLink || App.IsPromoApp || App.AccountCode == "dem001")
            {
                string newLink2;
                if (App.AccountCode == "dem001")
                {
                    newLink2 = "https://twitter.com/examplevendor";
                }
                else
                {
                    newLink2 = ViewModel.CoreData.Settings.TwitterLink;
                }
                // This slot always uses the Twitter link setting, but it is labelled and iconed as
                // Youtube for account codes starting with "hob" and for one other code. For
                // example, code "hob003" gets a Youtube button that opens TwitterLink.
                links.Add(new HomeSalonSocialMediaView { DisplayName = App.AccountCode.StartsWith("hob") || App.AccountCode == "leh001" ? "Youtube" : "Twitter", ImgSource = App.AccountCode.StartsWith("hob") || App.AccountCode == "leh001" ? "youtube_sq" : "twitter_sq", URL = newLink2 });           
            }
            if (ViewModel.CoreData.Settings.HasPinterestLink || App.IsPromoApp)
            {
                // The Pinterest link setting is shown as YouTube or TikTok for two account codes,
                // chosen by nested conditionals that are checked in order.
                links.Add(new HomeSalonSocialMediaView { DisplayName = App.AccountCode == "zap001" ? "YouTube" : App.AccountCode == "gtb002" ? "TikTok" : "Pinterest", ImgSource = App.AccountCode == "zap001" ? "youtube_sq" : App.AccountCode == "gtb002" ? "tiktok_sq" : "pinterest_sq", URL = ViewModel.CoreData.Settings.PinterestLink });
            }
            // This entry is added regardless of any settings flag, so this account gets a TikTok
            // button in addition to the ones above.
            if (App.AccountCode == "hob003")
            {
                links.Add(new HomeSalonSocialMediaView { DisplayName = "Tiktok", ImgSource = "tiktok_sq", URL = "https://www.tiktok.com/@examplegroup"});
            }

            BackgroundInputTransparent = false;

            var fadeAnimation = new FadeAnimation
            {
                DurationIn = 200,
                DurationOut = 150,
                HasBackgroundAnimation = true,
                EasingIn = Easing.Linear,
                EasingOut = Easing.Linear
            };

            Animation = fadeAnimation;
            // grid
            var grid = new Grid { RowSpacing = 20};
            grid.VerticalOptions = LayoutOptions.CenterAndExpand;
            foreach (var view in links)
            {
                // Each link gets its own auto-sized row, so the row's height follows the button's
                // content.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                var btn = new PancakeButton { BackgroundColor = AppConstants.GetColors().Button, Text = view.DisplayName, ContentColor = AppConstants.GetColors().TextOnButton, CornerRadius = new CornerRadius(5), Padding = new Thickness(7) };
                btn.Clicked += async (sender, e) =>
                {
                    // Each iteration captures its own view, so each button opens its own URL; the
                    // popup stays open after the launch.
                    await Launcher.OpenAsync(view.URL);
                };
                // The row index is the child count before this add, so the buttons land in rows 0,
                // 1 and 2 in list order. With three links, the third button goes in row 2, which
                // matches the third RowDefinition.
                grid.Children.Add(btn, 0, grid.Children.Count);

            }

            Content = new PancakeView
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(20),
                Margin = new Thickness(100),
                BackgroundColor = AppConstants.GetColors().Background,
                CornerRadius = new CornerRadius(5),
                Content = grid
            };
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // This replaces the constructor's margin on every layout pass. Widths above 400 keep
            // 100 on each side, and anything up to 400 gets 70. On a 360-wide screen this leaves
            // 220 for the card instead of 160.
            if (width > 400)
                Content.Margin = new Thickness(100);
            else
                Content.Margin = new Thickness(70);
        }

        private async Task Close()
        {
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
