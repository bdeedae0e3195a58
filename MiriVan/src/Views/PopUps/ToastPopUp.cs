/*
 * Shows a short, semi-transparent message near the bottom of the screen that slides in and out and
 * closes itself after a delay. ToastPopUpService allows one toast at a time through a static
 * IsActive flag. It starts a one-shot timer after the popup is pushed. The flag is cleared either
 * when the timer closes the popup or when the popup disappears for any other reason.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Services;
using System.Timers;
using Xamarin.Forms.PancakeView;
using static MiriVan.Services.Constants;

namespace MiriVan.Views.PopUps
{
    public class ToastPopUp : PopupPage
    {
        public EventHandler Dissapeared;

        public ToastPopUp(string message)
        {
            this.Animation = new MoveAnimation
            {
                DurationIn = 200,
                DurationOut = 150,
                HasBackgroundAnimation = true,
                EasingIn = Easing.Linear,
                EasingOut = Easing.Linear,
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Bottom
            };

            // Touches pass through the transparent background to the page below, and
            // OnBackgroundClicked returning false keeps such taps from dismissing the toast.
            BackgroundInputTransparent = true;
            BackgroundColor = Color.Transparent;

            this.Content = new PancakeView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(30,0,30,30),
                Padding = 10,
                BackgroundColor = AppConstants.GetColors().Primary,
                CornerRadius = 10,
                Opacity = 0.7,
                Content = new Label
                {
                    Text = message,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = AppConstants.GetColors().TextOnPrimary,
                    FontFamily = AppConstants.GetFonts().Regular
                }
            };
        }

        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Lets the service stop its timer and reset IsActive however the toast was closed.
            Dissapeared?.Invoke(null, null);
        }
    }

    public static class ToastPopUpService
    {
        static bool IsActive;

        public static async Task Toast(string message, double interval = 5000)
        {
            var popup = new ToastPopUp(message);

            // While a toast is showing, further calls return without displaying their message.
            if (!IsActive)
            {
                IsActive = true;

                await PopupNavigation.Instance.PushAsync(popup);

                // Because AutoReset is false, the timer fires once, interval milliseconds after
                // the push completes; the default of 5000 means five seconds.
                var Timer = new Timer(interval)
                {
                    Enabled = true,
                    AutoReset = false
                };

                ElapsedEventHandler onElapsed = async (s, e) =>
                {
                    await Close();
                };
                Timer.Elapsed += onElapsed;

                // Unsubscribing and stopping here keeps a later Elapsed from popping another popup
                // after this toast is already gone.
                popup.Dissapeared += (sender, ea) => { Timer.Elapsed -= onElapsed; Timer.Stop(); IsActive = false; };
            }
        }

        static async Task Close()
        {
            // Pops only when the popup stack is non-empty, so a toast already removed elsewhere
            // does not lead to PopAsync on an empty stack.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAsync();
            }
            IsActive = false;
        }
    }
}
