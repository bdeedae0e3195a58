using System;
using System.Drawing;
using System.Linq;
using static MiriVan.Controls.MainPageTile;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MiriVan.Views.PopUps;
using Rg.Plugins.Popup.Pages;

namespace MiriVan.Views
{
    public partial class MainPage2 : BasePage
    {
#if false // another version: its MainPageTileData has Icon and Tapped; nothing calls it
        /// <summary>
        /// Assigning Tapped replaces any earlier handler rather than adding to it.
        /// </summary>
        private void ConfigureTile(MainPageTileData tileData, string tileIcon, string tileTitle, EventHandler tileTapped)
        {
            tileData.Icon = tileIcon;
            tileData.Title = tileTitle;
            tileData.Tapped = tileTapped;
        }
#endif
        private async void LoyaltyTapped(object s, EventArgs e, bool isCll)
        {
            // Order matters: the app-wide check and isCll are tested before any account code, so
            // those builds never reach the per-account branches.
            if (App.IsJALMETRAApp)
            {
                if (ViewModel.Base.Client.IsLoggedIn)
                {
                    await Navigation.PushAsync(new LoyaltyPage(ViewModel.Base, LoyaltyPageType.LOYALTY));
                }
                else
                {
                    var popup = new ConfirmPopUp("You need to be logged in to see our loyalty perks. Would you like to login now?", "Login", "Cancel");
                    // The login page is pushed only if the user confirms; cancelling leaves the
                    // page as it is.
                    popup.Confirmed += async (object sender, EventArgs e1) =>
                    {
                        await Navigation.PushAsync(new LoginPage(ViewModel.Base));
                    };
                    await PopupNavigation.Instance.PushAsync(popup);
                }
            }
            else if (isCll)
            {
                await Navigation.PushAsync(new CLLTheSalonPage(ViewModel.Base));
            }
            else if (App.AccountCode == "iwb001")
            {
                await Launcher.OpenAsync("https://booking-portal.example/#/sample-clinic/savings");
            }
            else if (App.AccountCode == "tay002" || App.AccountCode == "hcb001")
            {
                // These two accounts show a notice whatever the login state.
                await PopupNavigation.Instance.PushAsync(new AlertPopup("Coming soon", "Ok"));
            }
            else if (App.AccountCode == "spo002")
            {
                await Launcher.OpenAsync("https://rewards-portal.example/sample-salon.html");
            }
            else if (App.AccountCode == "hab002")
            {
                // This account goes straight to points, with no login check.
                await Navigation.PushAsync(new LoyaltyPage(ViewModel.Base, LoyaltyPageType.POINTS));
            }
            else if (App.AccountCode == "hus002")
            {
                await Launcher.OpenAsync("https://links-portal.example/sample-salon");
            }
            else
            {
                if (ViewModel.Base.Client.IsLoggedIn)
                {
                    await Navigation.PushAsync(new LoyaltyPage(ViewModel.Base, LoyaltyPageType.LOYALTY));
                }
                else
                {
                    var popup = new ConfirmPopUp("You need to be logged in to see our loyalty perks. Would you like to login now?", "Login", "Cancel");
                    popup.Confirmed += async (object sender, EventArgs e1) =>
                    {
                        await Navigation.PushAsync(new LoginPage(ViewModel.Base));
                    };
                    await PopupNavigation.Instance.PushAsync(popup);
                }
            }
        }

        /// <summary>
        /// The handler reads tileData.Title when tapped, not when created, so a title set later to
        /// "COMING SOON" still turns the tile into a notice.
        /// </summary>
        private EventHandler CreatePointsTileTapped(MainPageTileData tileData)
        {
            return async (object s, EventArgs e) =>
            {
                // The match is exact and case-sensitive; any other spelling falls through to the
                // login check.
                if (tileData.Title == "COMING SOON")
                {
                    var alert = new AlertPopup("Coming soon, please check back later", "Ok");
                    await PopupNavigation.Instance.PushAsync(alert);
                }
                else if (ViewModel.Base.Client.IsLoggedIn)
                {
                    await Navigation.PushAsync(new LoyaltyPage(ViewModel.Base, LoyaltyPageType.POINTS));
                }
                else
                {
                    var popup = new ConfirmPopUp("You need to be logged in to see our loyalty perks. Would you like to login now?", "Login", "Cancel");
                    popup.Confirmed += async (object sender, EventArgs e1) =>
                    {
                        await Navigation.PushAsync(new LoginPage(ViewModel.Base));
                    };
                    await PopupNavigation.Instance.PushAsync(popup);
                }
            };
        }

        private async void InteractionsTapped(object s, EventArgs e)
        {
            // The sender is passed as null, so listeners must not rely on it.
            ViewModel.Base.SalonChanged?.Invoke(null, e);
        }


        private async void ShopTapped(object s, EventArgs e, string shoplink, bool isHob)
        {
            if (App.IsJALMETRAApp)
            {
                await Navigation.PushAsync(new BrowseGCPage(ViewModel.Base));
            }
            else if ((App.AccountCode == "gie001" || App.AccountCode == "hus002" || App.AccountCode == "zen004" || App.AccountCode == "tsy001") && !string.IsNullOrEmpty(shoplink))
            {
                await Launcher.OpenAsync(shoplink);
            }
            else if (isHob)
            {
                // A shop link takes priority here; without one the built-in gift-card browser is
                // used.
                if (!string.IsNullOrEmpty(shoplink))
                {
                    await Launcher.OpenAsync(shoplink);
                }
                else
                {
                    await Navigation.PushAsync(new BrowseGCPage(ViewModel.Base));
                }
            }
            else if (App.AccountCode == "hcb001")
            { }
            else
            {
                // Either no gift-card type (0) or an empty denomination list means there is
                // nothing to sell, so a notice is shown instead of an empty shop.
                if (ViewModel.Base.CoreData.Settings.GiftCardType == 0 || ViewModel.Base.CoreData.GiftCards.Denomination.Count < 1)
                {
                    await PopupNavigation.Instance.PushAsync(new AlertPopup("Coming soon", "Ok"));
                }
                else
                {
                    await Navigation.PushAsync(new BrowseGCPage(ViewModel.Base));
                }
            }
        }

        private void InteractionTapped(object s, EventArgs e)
        {
            ViewModel.Base.SalonChanged?.Invoke(null, e);
        }

        private async void BookTapped(object s, EventArgs e)
        {
            // Guests are sent straight to login here, with no confirmation popup.
            if (ViewModel.Base.Client.IsLoggedIn)
            {
                await Navigation.PushAsync(new MyBookingsPage(ViewModel.Base));
            }
            else
            {
                await Navigation.PushAsync(new LoginPage(ViewModel.Base));
            }
        }
    }
}
