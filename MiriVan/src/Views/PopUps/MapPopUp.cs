/*
 * Shows a modal popup with two buttons that let the user choose between Google Maps and Apple
 * Maps. Each button raises its matching public event and then pops the topmost popup from the
 * popup navigation stack. The caller subscribes to the events and does the actual map launching
 * itself. The page fades in and out and stops touches from reaching the page behind it.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.PancakeView;
using Xamarin.Essentials;
using static MiriVan.Services.Constants;
using MiriVan.Controls;

namespace MiriVan.Views.PopUps
{
    public class MapPopUp : PopupPage
    {
        /// <summary>
        /// Raised with a null sender and null arguments when the Apple Maps button is tapped, just
        /// before the popup closes.
        /// </summary>
        public EventHandler AppleMapsClicked;
        public EventHandler GoogleMapsClicked;

        public MapPopUp()
        {
            // Touches on the dimmed background are caught by the popup instead of passing through
            // to the page underneath.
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

            var googleMapsButton = new PancakeButton { BackgroundColor = AppConstants.GetColors().Button, Text = "Google Maps", ContentColor = AppConstants.GetColors().TextOnButton, CornerRadius = new CornerRadius(5), Padding = new Thickness(7) };
            // The event is raised before the close, so the handler runs while this popup is still
            // on the stack; a handler that throws stops the close from running.
            googleMapsButton.Clicked += new EventHandler(async (s, e) => {
                GoogleMapsClicked?.Invoke(null, null);
                await Close();
            });
            var appleMapsButton = new PancakeButton { BackgroundColor = AppConstants.GetColors().Button, Text = "Apple Maps", ContentColor = AppConstants.GetColors().TextOnButton, CornerRadius = new CornerRadius(5), Padding = new Thickness(7) };
            appleMapsButton.Clicked += new EventHandler(async (s, e) => {
                AppleMapsClicked?.Invoke(null, null);
                await Close();
            });

            // A margin of 100 on every side plus padding of 20 keeps the card well inside the
            // screen, centred vertically and filling the remaining width.
            Content = new PancakeView
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(20),
                Margin = new Thickness(100),
                BackgroundColor = AppConstants.GetColors().Background,
                CornerRadius = new CornerRadius(5),
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 20,
                    Padding = 0,
                    Margin = 0,
                    Children =
                    {
                        googleMapsButton,
                        appleMapsButton
                    }
                }
            };
        }
        /// <summary>
        /// Pops, with animation, whichever popup is on top of the stack, which is this page when it
        /// was the last one pushed.
        /// </summary>
        private async Task Close()
        {
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
