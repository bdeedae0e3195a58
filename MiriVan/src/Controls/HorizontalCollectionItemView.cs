/*
 * Builds one 150 by 100 rounded tile for a horizontal strip: a picture on top and a title bar
 * below, both over the primary colour. The constructor picks which picture control to use from the
 * image string. While Active is true, a tap plays a short press animation and then raises Clicked
 * with the title. HorizontalCollectionView.AddView gives each tile its own 150-wide column when
 * placing it in a strip.
 */
using System;
using static MiriVan.Services.Constants;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MiriVan.Controls
{
    public class HorizontalCollectionItemView : PancakeView
    {
        /// <summary>
        /// Read at tap time, so setting it to false after construction stops both the animation and
        /// the Clicked call.
        /// </summary>
        public bool Active;
        /// <summary>
        /// A public delegate field rather than an event. It is raised with a null sender and the
        /// untrimmed title, and the null-conditional call means having no subscriber does nothing.
        /// </summary>
        public EventHandler<string> Clicked;

        public HorizontalCollectionItemView(string title, string image)
        {
            Active = true;

            HeightRequest = 100;
            WidthRequest = 150;
            CornerRadius = 5;
            Padding = 0;

            BackgroundColor = AppConstants.GetColors().Primary;

            // && binds tighter than ||, so the picture is chosen three ways. An empty image shows
            // the app's Logo resource with ShouldTint false. A non-empty value that neither starts
            // with http nor equals GIFTCARD becomes a TintedImage with that source. A value
            // starting with http, or exactly GIFTCARD, goes to a CachedImage that fills 150 by 75
            // with AspectFill, leaving 25 for the title bar to make the tile's 100.
            StackLayout rootLayout = new StackLayout()
            {
                Padding = 0,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    string.IsNullOrEmpty(image) || !image.StartsWith("http") && image != "GIFTCARD" ?
                        string.IsNullOrEmpty(image) ?
                            new TintedImage
                            {
                                VerticalOptions = LayoutOptions.Center,
                                HeightRequest = 65,
                                Source = Application.Current.Resources["Logo"] as string,
                                Aspect = Aspect.AspectFit,
                                Margin = new Thickness(10, 10, 10, 0),
                                Colour = AppConstants.GetColors().TextOnPrimary,
                                ShouldTint = false,
                            }
                            :
                            new TintedImage
                            {
                                VerticalOptions = LayoutOptions.Center,
                                HeightRequest = 65,
                                Source = image,
                                Aspect = Aspect.AspectFit,
                                Margin = new Thickness(10, 10, 10, 0),
                                Colour = AppConstants.GetColors().TextOnPrimary
                            }
                    :
                    new CachedImage
                    {
                        HeightRequest = 75,
                        WidthRequest = 150,
                        Source = image,
                        Aspect = Aspect.AspectFill
                    },

                    new StackLayout
                    {
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        HeightRequest = 25,
                        BackgroundColor = AppConstants.GetColors().Primary,

                        Children =
                        {
                            new Label
                            {
                                // title must be non-null, since Trim is called on it while the
                                // tile is built.
                                Text = title.Trim(),
                                Margin = new Thickness(10, 3, 0, 0),
                                VerticalOptions = LayoutOptions.Center,
                                VerticalTextAlignment = TextAlignment.Center,
                                TextColor = AppConstants.GetColors().TextOnPrimary
                            }
                        }
                    }
                }
            };


            Content = rootLayout;

            TapGestureRecognizer rootTapRecognizer = new TapGestureRecognizer();
            // The two 65 ms scale steps are awaited in order, giving a 130 ms shrink to 0.96 and
            // back before Clicked fires, so handlers run after the animation ends.
            rootTapRecognizer.Tapped += async (s, e) =>
            {
                if (Active)
                {
                    await this.ScaleTo(0.96, 65, Easing.CubicInOut);
                    await this.ScaleTo(1, 65, Easing.CubicInOut);
                    Clicked?.Invoke(null, title);
                }
            };

            GestureRecognizers.Add(rootTapRecognizer);
        }
    }
}
