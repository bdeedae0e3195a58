/*
 * Routes order taps, handles the image-button tap and animates star tiles on the main page.
 * Order_Clicked checks in a fixed order: the tip flags open the shop link, then the app-wide flag,
 * then the leo flag or a set of account codes, and anything else falls through to
 * BrowseServicesPage. Each navigating branch ends the method. AnimateStarClicked restores a tile
 * to full size and zero rotation.
 */
using MiriVan.Models;
using MiriVan.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace MiriVan.Views
{
    public partial class MainPage2 : BasePage
    {
        private async void Order_Clicked(object sender, EventArgs e, string shoplink, bool isLeo, bool isCllTips, bool isWooTips)
        {


            // The shop link opens only for accounts with tips that are not the JALMETRA app; every JALMETRA
            // account goes to BrowseServicesPage at the next check, whatever its tip flags.
            if((isCllTips || isWooTips) && !App.IsJALMETRAApp)
            {
                await Launcher.OpenAsync(shoplink);
                return;
            }

            if(App.IsJALMETRAApp)
            {
                await Navigation.PushAsync(new BrowseServicesPage(ViewModel.Base));
                return;
            }
            // Both the leo flag and these listed account codes open ServicesPage with a result
            // whose Success is false. Every other account reaches BrowseServicesPage.
            if (isLeo || App.AccountCode == "vgl001"
                ||  App.AccountCode == "rhb003"
                || App.AccountCode == "fgs002"
                || App.AccountCode == "jah001"
                || App.AccountCode == "sak003"
                || App.AccountCode == "uff001"
                || App.AccountCode == "thb002"
                || App.AccountCode == "tbr001"
                || App.AccountCode == "thg001"
                || App.AccountCode == "ico001"
                || App.AccountCode == "rua001")
            {
                await Navigation.PushAsync(new ServicesPage(ViewModel.Base, new BoolPlusString() { Success = false } ));
            }
            else
            {
                await Navigation.PushAsync(new BrowseServicesPage(ViewModel.Base));
            }


        }
        /// <summary>
        /// The cast throws if the sender is not a PancakeButton. The button stays hidden after
        /// either branch, since nothing here shows it again.
        /// </summary>
        private async void ImageButton_Clicked(object buttonAsSender, EventArgs args)
        {
            var button = (Controls.PancakeButton)buttonAsSender;
            button.IsVisible = false;
            if (App.IsJALMETRAApp) await this.Navigation.PopToRootAsync();
            else await this.ViewModel.GetData("", true);
        }

        async Task AnimateStarClicked(View tile)
        {
            if (App.AccountCode == "hab002")
            {
                // These are set at once, without animation, so only the vertical scale animates.
                // AnchorY of 0 makes the tile grow downward from its top edge.
                tile.RotationY = 0;
                tile.ScaleX = 1;
                tile.AnchorY = 0;
                await Task.WhenAll(
                    Task.Run(async () => await tile.ScaleYTo(1,
                         750,
                         Easing.CubicOut))
                    );
            }
            else
            {

                // All three animations start together. WhenAll finishes once the last of them
                // ends, about 750 ms later.
                await Task.WhenAll(
                    Task.Run(async () => await tile.ScaleXTo(1,
                        750,
                        Easing.BounceOut)),
                    Task.Run(async () => await tile.ScaleYTo(1,
                        750,
                        Easing.BounceOut)),
                    Task.Run(async () => await tile.RotateYTo(0,
                        750,
                        Easing.Linear))
                    );
            }
        }
    }
}
