/*
 * Shows a modal confirmation popup with a message, a confirm button and a cancel button, each of
 * which raises its own event and then closes the popup. Subscribers attach to Confirmed or
 * Cancelled after construction and before a click. Both events are raised with a null sender and
 * null arguments, so handlers must not rely on either. Colours and fonts come from AppConstants,
 * with an outlined, pill-shaped button style when App.AccountCode is "leo001".
 */
using System;
using Xamarin.Forms;
using static MiriVan.Services.Constants;
using MiriVan.Controls;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.PancakeView;
using System.Threading.Tasks;

namespace MiriVan.Views.PopUps
{
    public class ConfirmPopUp : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Raised when the confirm button is clicked, before the popup is popped.
        /// </summary>
        public EventHandler Confirmed;

        public EventHandler Cancelled;

        public ConfirmPopUp(string message, string confirm, string cancel)
        {
            // Keeps taps on the dimmed background from reaching the page underneath while the
            // popup is open.
            BackgroundInputTransparent = false;
            this.Animation = new Rg.Plugins.Popup.Animations.FadeAnimation
            {
                DurationIn = 200,
                DurationOut = 150,
                HasBackgroundAnimation = true,
                EasingIn = Easing.Linear,
                EasingOut = Easing.Linear
            };
            var confirmBtn = new PancakeButton
            {
                BackgroundColor = AppConstants.GetColors().Button,
				Text = confirm,
				ContentColor = AppConstants.GetColors().TextOnButton,
                CornerRadius = new CornerRadius(5),
                Padding = 7
            };
            // The event fires first, so handlers run while the popup is still on the stack;
            // closing follows.
            confirmBtn.Clicked += async (s, e) =>
            {
                Confirmed?.Invoke(null, null);
                await Close();
            };

            var cancelBtn = new PancakeButton
            {
                BackgroundColor = AppConstants.GetColors().Button,
                Text = cancel,
                ContentColor = AppConstants.GetColors().TextOnButton,
                CornerRadius = new CornerRadius(5),
                Padding = 7
            };
            if (App.AccountCode == "leo001")
            {
                // Setting the radius to half the measured height gives fully rounded ends. It is
                // re-applied on each size change because Height is only known after layout; for
                // example, a 40-unit tall button gets radius 20.
                confirmBtn.SizeChanged += (s, e) => confirmBtn.CornerRadius = new CornerRadius(confirmBtn.Height / 2);
                cancelBtn.SizeChanged += (s, e) => cancelBtn.CornerRadius = new CornerRadius(cancelBtn.Height / 2);
                // For this account, a transparent fill with a 1-unit inside border in the text
                // colour replaces the solid button look.
                confirmBtn.BackgroundColor = Color.Transparent;
                cancelBtn.BackgroundColor = Color.Transparent;
                confirmBtn.ContentColor = AppConstants.GetColors().TextOnButton;
                cancelBtn.ContentColor = AppConstants.GetColors().TextOnButton;
                confirmBtn.Border = new Border { Color = AppConstants.GetColors().TextOnButton, DrawingStyle = BorderDrawingStyle.Inside, Thickness = 1 };
                cancelBtn.Border = new Border { Color = AppConstants.GetColors().TextOnButton, DrawingStyle = BorderDrawingStyle.Inside, Thickness = 1 };
            }
            cancelBtn.Clicked += async (s, e) =>
            {
                Cancelled?.Invoke(null, null);
                await Close();
            };

            // The message label has no row set, so it sits in row 0; the confirm and cancel
            // buttons take rows 1 and 2 below it, each auto-sized.
            var gr = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                RowSpacing = 20,
                RowDefinitions = new RowDefinitionCollection{
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },

                Children = {
					new Label {HorizontalTextAlignment = TextAlignment.Center,
								Text = message,
                                TextColor = AppConstants.GetColors().TextOnBackground,
                                FontFamily = AppConstants.GetFonts().Bold
							}
                }
            };
            gr.Children.Add(confirmBtn, 0, 1);
            gr.Children.Add(cancelBtn, 0, 2);

            this.Content = new PancakeView
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(25),
                Padding = 20,
                BackgroundColor = AppConstants.GetColors().Background,
                CornerRadius = 5,
                Content = gr
            };
        }

        /// <summary>
        /// Pops the top popup from the popup stack, which is this page as long as nothing else was
        /// pushed after it.
        /// </summary>
        async Task Close()
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
