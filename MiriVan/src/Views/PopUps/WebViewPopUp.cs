/*
 * Shows a web page inside a titled popup card and, when a redirect prefix is given, watches
 * navigation so the flow ends once that prefix is reached. On a match the navigation is cancelled,
 * Completed is raised with the full redirect URL, and the popup is popped. With an empty prefix
 * the page is a plain viewer that the back button closes as usual.
 */
using System;
using MiriVan.Controls;
using static MiriVan.Services.Constants;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MiriVan.Views.PopUps
{
    public class WebViewPopUp : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Kept after construction only for OnBackButtonPressed.
        /// </summary>
        private readonly string CardAuthRedirect;

        public EventHandler<string> Completed;

        public WebViewPopUp(string url, string title, string cardAuthRedirect ="")
        {
            BackgroundInputTransparent = false;
            this.Animation = new Rg.Plugins.Popup.Animations.FadeAnimation
            {
                DurationIn = 200,
                DurationOut = 150,
                HasBackgroundAnimation = true,
                EasingIn = Easing.Linear,
                EasingOut = Easing.Linear
            };

            CardAuthRedirect = cardAuthRedirect;

            var webView = new CustomWebView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = new UrlWebViewSource
                {
                    Url = url
                }
            };

            // Navigation is intercepted only when a prefix is supplied; otherwise every page loads
            // freely and Completed is never raised.
            if (!string.IsNullOrEmpty(cardAuthRedirect))
            {
                webView.Navigating += async (s, e) => {
                    // StartsWith is a prefix match, so a redirect URL with extra path or query
                    // text still matches and is passed whole to Completed.
                    if (e.Url.StartsWith(cardAuthRedirect))
                    {
                        // Cancelling keeps the web view from loading the redirect target itself.
                        e.Cancel = true;
                        Completed?.Invoke(null, e.Url);
                        await PopupNavigation.Instance.PopAsync();
                    }
                };
            }

            // Thickness(20, 50) leaves 20 units on each side and 50 above and below the card.
            this.Content = new PancakeView
            {
                Margin = new Thickness(20, 50),
                BackgroundColor = AppConstants.GetColors().Background,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 20,
                CornerRadius = 5,
                Content = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 20,
                    Children = {
                            new PancakeView{
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Padding = 5,
                                CornerRadius = 5,
                                BackgroundColor = AppConstants.GetColors().Primary,
                                Content = new Label
                                {
                                    Text = title,
                                    HorizontalTextAlignment =  TextAlignment.Center,
                                    FontFamily = AppConstants.GetFonts().Bold,
                                    TextColor = AppConstants.GetColors().TextOnPrimary,
                                    FontSize = AppConstants.GetLabelFontSizes().Medium
                                }
                            },
                            webView
                        }
                }
            };
        }

        /// <summary>
        /// Returning true consumes the back press, so a popup waiting for the redirect cannot be
        /// dismissed with the back button; without a prefix, the base behaviour applies.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (!string.IsNullOrEmpty(CardAuthRedirect))
            {
                return true;
            }

            return base.OnBackButtonPressed();
        }
    }
}
