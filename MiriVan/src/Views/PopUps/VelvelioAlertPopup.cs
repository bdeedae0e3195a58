/*
 * Shows a rewards offer with a Book now button and a Close button, and reports a booking request
 * through the BookNow delegate. The constructor picks one of two message texts by hasPastBooking;
 * both quote a deadline 42 days after lastAppointmentDate. It then stacks an image, that message,
 * a fixed list of services and the two buttons in a rounded card. Book now raises BookNow before
 * popping, while Close only pops.
 */
using MiriVan.Controls;
using static MiriVan.Services.Constants;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Animations;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MiriVan.Views.PopUps
{
    public class VelvelioAlertPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Public delegate field invoked with a null sender and null args; the Close button never
        /// raises it.
        /// </summary>
        public EventHandler BookNow;

        public VelvelioAlertPopup(bool hasPastBooking, DateTime lastAppointmentDate)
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
                Text = "Book now",
                ContentColor = AppConstants.GetColors().TextOnButton,
                CornerRadius = new CornerRadius(5),
                Padding = new Thickness(7)
            };

            confirmBtn.Clicked += async (s, e) =>
            {
                // Raised synchronously before the pop starts, so subscribers run while this popup
                // is still showing.
                BookNow?.Invoke(null, null);
                await Close();
            };

            // Colours are inverted from Book now: a background-coloured button with
            // button-coloured text.
            var closeBtn = new PancakeButton
            {
                BackgroundColor = AppConstants.GetColors().Background,
                Text = "Close",
                ContentColor = AppConstants.GetColors().Button,
                CornerRadius = new CornerRadius(5),
                Padding = new Thickness(7)
            };

            closeBtn.Clicked += async (s, e) =>
            {
                await Close();
            };

            // The deadline is the last appointment date plus 42 days, formatted "d MMMM" in the
            // current culture with no year; e.g. 1 March becomes "12 April".
            string reason = $"Book your next Velvelio Rewards Service before {lastAppointmentDate.AddDays(42).ToString("d MMMM")} to receive 10% off.";

            // Without a past booking the longer wording replaces the default, and its deadline is
            // computed the same way.
            if (!hasPastBooking)
            {
                reason = $"Book a Velvelio Rewards Service today and if you book your next Velvelio Rewards Service before {lastAppointmentDate.AddDays(42).ToString("d MMMM")} you will receive 10% off.";
            }


            var stackOut = new StackLayout()
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 15,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    new CachedImage
                    {
                        HorizontalOptions = LayoutOptions.Center,
                        Source = "REWARD_CRC",
                        HeightRequest = 150,
                        WidthRequest = 150,
                    },
                    new Label
                    {
                        HorizontalTextAlignment = TextAlignment.Center,
                        Text = reason,
                        TextColor = AppConstants.GetColors().TextOnBackground,
                        FontFamily = AppConstants.GetFonts().Bold,
                    },
                    new Label
                    {
                        HorizontalTextAlignment = TextAlignment.Start,
                        Text = $"Velvelio Rewards services include:{Environment.NewLine}- Cut and blow dry{Environment.NewLine}- Root tint{Environment.NewLine}- Colour refresh and blow dry (Includes toner or face framing highlights){Environment.NewLine}- Highlights, ombre or balayage",
                        TextColor = AppConstants.GetColors().TextOnBackground,
                        FontSize = AppConstants.GetLabelFontSizes().Small,
                    }
                }
            };
            // Appended after the image and the two labels, so the buttons are the fourth and fifth
            // items, with Book now above Close.
            stackOut.Children.Add(confirmBtn);
            stackOut.Children.Add(closeBtn);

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
            // Pops the top entry of the plugin's popup stack, with animation.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }
    }
}
