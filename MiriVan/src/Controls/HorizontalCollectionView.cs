/*
 * Shows a titled row of tiles that scrolls sideways, with small arrow buttons at each edge for
 * stepping through it. Tiles go through AddView into CollectionGrid, which sits inside a
 * horizontal scroll view. That scroll view shares one grid cell with two translucent edge strips
 * and two arrow buttons. The Scrolled handler shows the left pair once the row has left its start,
 * and the right pair while content remains past the right edge. Each arrow tap scrolls 100 units,
 * clamped to the ends.
 */
using System;
using System.Threading.Tasks;
using static MiriVan.Services.Constants;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MiriVan.Controls
{
    public class HorizontalCollectionView : PancakeView
    {
        private readonly SafeScrollView CollectionScroll;
        private readonly PancakeView LeftArrowBg;
        private readonly PancakeView LeftArrowView;
        private readonly PancakeView RightArrowBg;
        private readonly PancakeView RightArrowView;

        /// <summary>
        /// Filled by AddView, which adds one column per tile, so placing children here by other
        /// means would shift the column indexes AddView computes.
        /// </summary>
        public Grid CollectionGrid;
        public Grid CollectionFrameGrid;

        public HorizontalCollectionView(string title)
        {
            // Row 0 sizes to the title label; row 1 is fixed at 100 to match the tiles' height.
            Grid rootGrid = new Grid()
            {
                Margin = new Thickness(10),
                VerticalOptions = LayoutOptions.StartAndExpand,
                RowSpacing = 10,
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 100 }
                }
            };

            rootGrid.Children.Add(new Label
            {
                TextColor = AppConstants.GetColors().TextOnBackground,
                Text = title,
                FontSize = AppConstants.GetLabelFontSizes().Medium,
                FontFamily = AppConstants.GetFonts().Bold,
                Margin = new Thickness(3)
            }, 0, 0);

            // Anchor 0,0 here and on the scroll view makes the scale methods shrink toward the
            // top-left corner rather than the centre.
            CollectionGrid = new Grid
            {
                AnchorY = 0,
                AnchorX = 0,
                HeightRequest = 100,
                ColumnSpacing = 10
            };

            CollectionScroll = new SafeScrollView()
            {
                AnchorX = 0,
                AnchorY = 0,
                HeightRequest = 100,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Orientation = ScrollOrientation.Horizontal,

                Content = CollectionGrid
            };

            // The handler reads the arrow fields, which are assigned further down; it runs only
            // when a scroll happens, after the constructor has finished. Example: view width 300
            // and four tiles giving 4×150 + 3×10 = 630 of content; at ScrollX 330, 330 + 300 is
            // not below 630, so the right arrow hides.
            CollectionScroll.Scrolled += (s, e) =>
            {
                LeftArrowBg.IsVisible = e.ScrollX > 0;
                LeftArrowView.IsVisible = e.ScrollX > 0;

                RightArrowBg.IsVisible = e.ScrollX + CollectionScroll.Width < CollectionScroll.ContentSize.Width;
                RightArrowView.IsVisible = e.ScrollX + CollectionScroll.Width < CollectionScroll.ContentSize.Width;
            };

            CollectionFrameGrid = new Grid
            {
                HeightRequest = 100
            };

            TapGestureRecognizer leftArrowTapRecognizer = new TapGestureRecognizer();
            leftArrowTapRecognizer.Tapped += async (object sender, EventArgs e) =>
            {
                // Steps back 100, clamped at the start: from ScrollX 60, 60 − 100 is below 0, so
                // it scrolls to 0 instead of −40.
                if (CollectionScroll.ScrollX - 100 < 0)
                {
                    await CollectionScroll.ScrollToAsync(0, 0, true);
                }
                else
                {
                    await CollectionScroll.ScrollToAsync(CollectionScroll.ScrollX - 100, 0, true);
                }
            };
            // A 15-wide strip of the background colour at 80% alpha that dims tiles under the
            // arrow. It starts hidden because the row begins at ScrollX 0.
            LeftArrowBg = new PancakeView
            {
                IsVisible = false,

                HorizontalOptions = LayoutOptions.Start,

                WidthRequest = 15,
                HeightRequest = 100,

                BackgroundColor = AppConstants.GetColors().Background.MultiplyAlpha(0.8)
            };
            LeftArrowView = new PancakeView
            {
                IsVisible = false,
                GestureRecognizers = { leftArrowTapRecognizer },
                HeightRequest = 20,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5, 0, 0, 0),

                BackgroundColor = AppConstants.GetColors().Primary,
                CornerRadius = new CornerRadius(10),
                Content = new TintedImage
                {
                    Source = "back_alt",
                    Colour = AppConstants.GetColors().TextOnPrimary,
                    HeightRequest = 10,
                    WidthRequest = 10,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                }
            };

            TapGestureRecognizer rightArrowTapRecognizer = new TapGestureRecognizer();
            rightArrowTapRecognizer.Tapped += async (object sender, EventArgs e) =>
            {
                // Steps forward 100, clamped at the end: with width 300 and content 630, from
                // ScrollX 250 the step would reach 650, past 630, so it scrolls to 630 − 300 = 330
                // instead.
                if (CollectionScroll.ScrollX + CollectionScroll.Width + 100 > CollectionScroll.Content.Width)
                {
                    await CollectionScroll.ScrollToAsync(CollectionScroll.Content.Width - CollectionScroll.Width, 0, true);
                }
                else
                {
                    await CollectionScroll.ScrollToAsync(CollectionScroll.ScrollX + 100, 0, true);
                }
            };
            // The right-side pair sets no IsVisible, so it shows from the start and only a
            // Scrolled event hides it.
            RightArrowBg = new PancakeView
            {
                HorizontalOptions = LayoutOptions.End,

                WidthRequest = 15,
                HeightRequest = 100,

                BackgroundColor = AppConstants.GetColors().Background.MultiplyAlpha(0.8)
            };
            // Same button as on the left, but the back_alt image is turned 180 degrees to point
            // right and the margin sits on the right side.
            RightArrowView = new PancakeView
            {
                GestureRecognizers = { rightArrowTapRecognizer },
                HeightRequest = 20,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 5, 0),

                BackgroundColor = AppConstants.GetColors().Primary,
                CornerRadius = new CornerRadius(10),
                Content = new TintedImage
                {
                    Source = "back_alt",
                    Rotation = 180,
                    Colour = AppConstants.GetColors().TextOnPrimary,
                    HeightRequest = 10,
                    WidthRequest = 10,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                }
            };

            // All five share cell 0,0, and later children draw above earlier ones. This order puts
            // the scroll view at the bottom, the strips over it and the arrow buttons on top,
            // where they receive taps.
            CollectionFrameGrid.Children.Add(CollectionScroll, 0, 0);
            CollectionFrameGrid.Children.Add(LeftArrowBg, 0, 0);
            CollectionFrameGrid.Children.Add(LeftArrowView, 0, 0);
            CollectionFrameGrid.Children.Add(RightArrowBg, 0, 0);
            CollectionFrameGrid.Children.Add(RightArrowView, 0, 0);

            rootGrid.Children.Add(CollectionFrameGrid, 0, 1);

            BackgroundColor = AppConstants.GetColors().Background;

            CornerRadius = new CornerRadius(5);
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.StartAndExpand;
            Content = rootGrid;
        }

        /// <summary>
        /// Each call adds a 150-wide column and puts the tile at the column index equal to the
        /// child count before the add, so the first tile lands in column 0, the next in 1, and so
        /// on. The 10 ms delay makes each awaited call take at least that long.
        /// </summary>
        public async Task AddView(HorizontalCollectionItemView view)
        {
            CollectionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 150 });
            CollectionGrid.Children.Add(view, CollectionGrid.Children.Count, 0);
            await Task.Delay(10);
        }

        /// <summary>
        /// Sets both axes at once with no animation; with the anchor at 0,0 the row shrinks or
        /// grows from its top-left corner.
        /// </summary>
        public void ScaleScroller(double scaleTo)
        {
            CollectionScroll.ScaleX = scaleTo;
            CollectionScroll.ScaleY = scaleTo;
        }

        /// <summary>
        /// Runs the X and Y scale animations at the same time, each over lenght milliseconds (500
        /// by default). It completes when both have finished, and their bool results are discarded.
        /// </summary>
        public async Task ScaleScrollerTo(double scaleTo, uint lenght = 500)
        {
            await Task.WhenAll(
                Task.Run(async () =>
                {
                    var result = await CollectionScroll.ScaleXTo(scaleTo, lenght);
                    return result;
                }),
                Task.Run(async () =>
                {
                    var result = await CollectionScroll.ScaleYTo(scaleTo, lenght);
                    return result;
                })
            );
        }
    }
}
