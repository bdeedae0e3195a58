/*
 * Shows a message with a Create an account button and a second dismiss button, and raises the
 * Register delegate only for the first. Both buttons go through Close, whose flag decides whether
 * Register fires before the popup is popped. The message, the account button and the dismiss
 * button fill rows 0, 1 and 2 of an auto-sized Grid inside a rounded card.
 */
using MiriVan.Controls;
using static MiriVan.Services.Constants;
using Rg.Plugins.Popup.Animations;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MiriVan.Views.PopUps
{
    public class ZalriroAlertPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Public delegate field invoked with a null sender and null args, and only from
        /// Close(true).
        /// </summary>
        public EventHandler Register;

        public ZalriroAlertPopup(string message, string button = "Ok")
        {
            // Touches outside the card pass through to the page beneath.
            this.BackgroundInputTransparent = true;
            this.Animation = new FadeAnimation()
            {
                DurationIn = 200,
                DurationOut = 150,
                HasBackgroundAnimation = true,
                EasingIn = Easing.Linear,
                EasingOut = Easing.Linear,
            };

            var confirmBtn = new PancakeButton
            {
                BackgroundColor = AppConstants.GetColors().Button,
                Text = "Create an account",
                ContentColor = AppConstants.GetColors().TextOnButton,
                CornerRadius = new CornerRadius(5),
                Padding = new Thickness(7)
            };

            confirmBtn.Clicked += async (s, e) =>
            {
                await Close(true);
            };

            // The caption comes from the button parameter, "Ok" by default, while the account
            // button's caption is fixed.
            var closeBtn = new PancakeButton
            {
                BackgroundColor = AppConstants.GetColors().Button,
                Text = button,
                ContentColor = AppConstants.GetColors().TextOnButton,
                CornerRadius = new CornerRadius(5),
                Padding = new Thickness(7)
            };

            // Uses the default flag, so dismissing never raises Register.
            closeBtn.Clicked += async (s, e) =>
            {
                await Close();
            };

            var stackOut = new Grid()
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                RowSpacing = 20,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                },
                Children =
                {
                    new Label
                    {
                        // The label sets no row, so it takes row 0 above both buttons.
                        HorizontalTextAlignment = TextAlignment.Center,
                        Text = message,
                        TextColor = AppConstants.GetColors().TextOnBackground,
                        FontFamily = AppConstants.GetFonts().Bold,
                    }
                }
            };
            stackOut.Children.Add(confirmBtn, 0, 1);
            stackOut.Children.Add(closeBtn, 0, 2);

            var layout = new PancakeView
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(25),
                Padding = new Thickness(20),
                BackgroundColor = AppConstants.GetColors().Background,
                CornerRadius = new CornerRadius(5),
                Content = stackOut
            };

            this.Content = layout;
        }

        /// <summary>
        /// With register true, Register runs synchronously before the pop starts; the default false
        /// only pops the top popup, with animation.
        /// </summary>
        async Task Close(bool register = false)
        {
            if (register)
            {
                this.Register?.Invoke(null, null);
            }
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }
    }
}
