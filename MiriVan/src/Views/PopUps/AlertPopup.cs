/*
 * Shows a message card with a single button that dismisses it, and reports the dismissal through
 * the Accepted delegate. The constructor builds the whole view tree: a Grid holds the message and
 * the button, wrapped in a rounded PancakeView. Clicking the button only pops the popup, and
 * Accepted is raised later from OnDisappearing. Two account codes change the look: leo001 gets an
 * outlined pill button, and bts002 gets the regular font instead of bold.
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
    public class AlertPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Public delegate field rather than an event, invoked with a null sender and null args.
        /// </summary>
        public EventHandler Accepted;

        public AlertPopup(string message, string button = "Ok")
        {
            // Touches on the dimmed area outside the card pass through to the page beneath instead
            // of being captured by the popup.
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
                Text = button,
                ContentColor = AppConstants.GetColors().TextOnButton,
                CornerRadius = new CornerRadius(5),
                Padding = new Thickness(7)
            };

            confirmBtn.Clicked += async (s, e) =>
            {
                await Close();
            };

            if (App.AccountCode == "leo001")
            {
                // The height is unknown until layout, so the radius is recomputed on every size
                // change to keep a pill shape, e.g. a 40-high button gets radius 20.
                confirmBtn.SizeChanged += (s, e) =>
                {
                    confirmBtn.CornerRadius = new CornerRadius(confirmBtn.Height / 2);
                };


                // A transparent fill with a 1-unit border drawn inside the edge gives an outlined
                // button, with border and text both in the text-on-button colour.
                confirmBtn.BackgroundColor = Color.Transparent;
                confirmBtn.ContentColor = AppConstants.GetColors().TextOnButton;
                confirmBtn.Border = new Border
                {
                    Color = AppConstants.GetColors().TextOnButton,
                    DrawingStyle = BorderDrawingStyle.Inside,
                    Thickness = 1,
                };
            }

            var stackOut = new Grid()
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                RowSpacing = 20,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                },
                Children =
                {
                    new Label
                    {
                        HorizontalTextAlignment = TextAlignment.Center,
                        Text = message,
                        TextColor = AppConstants.GetColors().TextOnBackground,
                        FontFamily = App.AccountCode == "bts002" ? AppConstants.GetFonts().Regular: AppConstants.GetFonts().Bold,
                    }
                }
            };
            // Row 1 places the button under the message, which sets no row and so defaults to row
            // 0.
            stackOut.Children.Add(confirmBtn, 0, 1);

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

        async Task Close()
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        protected override void OnDisappearing()
        {
            // Raised for any disappearance, including a pop started elsewhere, so subscribers
            // cannot tell a button press from another dismissal.
            this.Accepted?.Invoke(null, null);

            base.OnDisappearing();
        }
    }
}
