/*
 * Builds two stacked, horizontally scrolling tile strips, each under its own title and split by a
 * 3-unit line. The constructor lays out a five-row frame with empty inner grids. AddViews fills
 * both strips from view models, packs tiles two per column, and reveals them one after another by
 * growing their width scale from zero. Views keeps every tile in the order it was added, and that
 * order drives the reveal. Each tile is a nested item view whose tap pulses and then forwards its
 * title.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static MiriVan.Services.Constants;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;


using static Xamarin.Forms.PancakeView.PancakeView;

namespace MiriVan.Controls
{
    public class HorizontalSeparatedDoubleListView : Grid
    {
        /// <summary>
        /// These are the inner grids of the two scroll areas; AddViews appends columns to them, so
        /// the strips grow to the right.
        /// </summary>
        public Grid TopGrid, BottomGrid;
        public Label TopTitle, BottomTitle;
        /// <summary>
        /// Holds every tile AddViews adds, with the top tile before the bottom tile for each index.
        /// Nothing here clears it, so later calls append to it.
        /// </summary>
        private List<View> Views;

        public HorizontalSeparatedDoubleListView()
        {
            Views = new List<View>();

            Margin = new Thickness(15, 0);

            RowSpacing = 15;
            ColumnSpacing = 6;

            // The rows are: 0 for the top title, 1 for the top strip, 2 for the 3-unit separator,
            // 3 for the bottom title and 4 for the bottom strip. The two strips split the
            // remaining height equally.
            RowDefinitions = new RowDefinitionCollection()
            {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = 3 },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },

            };

            TopTitle = new Label()
            {
                FontSize = AppConstants.GetLabelFontSizes().Medium,
                TextColor = AppConstants.GetColors().TextOnBackground,
                HorizontalTextAlignment = TextAlignment.Center,
            };
            BottomTitle = new Label()
            {
                FontSize = AppConstants.GetLabelFontSizes().Medium,
                TextColor = AppConstants.GetColors().TextOnBackground,
                HorizontalTextAlignment = TextAlignment.Center,
            };

            Children.Add(TopTitle, 0, 0);
            Children.Add(BottomTitle, 0, 3);

            Children.Add(new SafeScrollView
            {
                Content = TopGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    RowSpacing = 15,
                    ColumnSpacing = 15,
                    RowDefinitions = new RowDefinitionCollection()
                    {
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = GridLength.Star },
                    }
                },
                Orientation = ScrollOrientation.Horizontal
            }, 0, 1);

            Children.Add(new SafeScrollView
            {
                Content = BottomGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    RowSpacing = 15,
                    ColumnSpacing = 15,
                    RowDefinitions = new RowDefinitionCollection()
                    {
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = GridLength.Star },
                    }
                },
                Orientation = ScrollOrientation.Horizontal
            }, 0, 4);

            // The separator fills row 2; for the account code tay002 it is drawn fainter, at alpha
            // 0.1 instead of 0.5.
            Children.Add(new BoxView()
            {
                HeightRequest = 3,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = AppConstants.GetColors().TextOnBackground.MultiplyAlpha((App.AccountCode == "tay002") ? 0.1 : 0.5)
            }, 0, 2);
        }

        public async Task AddViews(double PageHeight, string topTitle, List<DoubleListItemViewModel> topItems, string bottomTitle, List<DoubleListItemViewModel> bottomItems)
        {
            // Nothing is built unless both lists have items and the height is positive. The reveal
            // loop below still runs on whatever Views already holds.
            if (topItems != null && topItems.Count > 0 &&
                bottomItems != null && bottomItems.Count > 0 &&
                PageHeight > 0)
            {
                TopTitle.Text = topTitle;
                BottomTitle.Text = bottomTitle;

                // Example: a PageHeight of 600 gives tiles 100 high, and through the item view and
                // the column width, 200 wide.
                double ItemHeight = (PageHeight) / 6;

                // Looping to the longer count lets one strip run out while the other keeps adding
                // tiles.
                int maxItems = topItems.Count >= bottomItems.Count ? topItems.Count : bottomItems.Count;

                for (int i = 0; i < maxItems; i++)
                {
                    if (i < topItems.Count)
                    {
  
                        HorizontalSeparatedDoubleListItemView item = new HorizontalSeparatedDoubleListItemView(topItems[i], ItemHeight);
                        // A new column opens on every even index, so items 0 and 1 share column 0
                        // (rows 0 and 1) and items 2 and 3 share column 1. An odd total leaves the
                        // last column's lower row empty.
                        if (i % 2 == 0)
                        {
                            TopGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = ItemHeight * 2 });
                        }
                        // ColumnDefinitions.Count - 1 is the column just opened, or for an odd
                        // index the one opened on the previous pass.
                        TopGrid.Children.Add(item, TopGrid.ColumnDefinitions.Count - 1, i % 2);

                        Views.Add(item);

                    }
                    if (i < bottomItems.Count)
                    {
                        HorizontalSeparatedDoubleListItemView item = new HorizontalSeparatedDoubleListItemView(bottomItems[i], ItemHeight);

                        if (i % 2 == 0)
                        {
                            BottomGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = ItemHeight * 2 });
                        }
                        BottomGrid.Children.Add(item, BottomGrid.ColumnDefinitions.Count - 1, i % 2);
                        Views.Add(item);
                    }
                }
            }



            // Views cannot be null here, because the constructor creates it.
            if (Views != null && Views.Count > 0)
            {
                foreach (View item in Views)
                {
                        // Each pass waits for whichever finishes first: the tile's 500 ms scale
                        // animation or a 200 ms delay. Tiles therefore start about 200 ms apart
                        // and grow in overlapping waves.
                        await Task.WhenAny(
                            Task.Run(async () =>
                            {
                                bool test = await item.ScaleXTo(1, 500, Easing.CubicInOut);
                                return test;
                            }),
                            Task.Run(async () => { await Task.Delay(200); }));
                }
            }
        }

        /// <summary>
        /// One tile: an image area above a caption strip, sized height by twice the height. It is
        /// collapsed horizontally from its left edge until its container animates ScaleX to 1.
        /// </summary>
        public class HorizontalSeparatedDoubleListItemView : PancakeView
        {
            /// <summary>
            /// When false, taps are ignored, with no pulse and no callbacks; the constructor sets
            /// it to true.
            /// </summary>
            public bool Active;
            public EventHandler<string> Clicked;
            public HorizontalSeparatedDoubleListItemView(DoubleListItemViewModel item, double height)
            {
                Active = true;

                HeightRequest = height;
                WidthRequest = height * 2;
                CornerRadius = 0;
                Padding = 0;

                AnchorX = 0;
                ScaleX = 0;

                BackgroundColor = AppConstants.GetColors().Background;

                Content = new StackLayout()
                {
                    Padding = 0,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HeightRequest = height,
                    WidthRequest = height * 2,
                    Orientation = StackOrientation.Vertical,
                    Children =
                    {
                            (!string.IsNullOrEmpty(item.Image) && (item.Image != "LOGO_SQ"))
                            ? new CachedImage
                            {
                                HeightRequest = height - 25,
                                WidthRequest = height * 2,
                                Source = item.Image,
                                Aspect = Aspect.AspectFill,
                            } :
                            ((string.IsNullOrEmpty(item.Image) || !item.Image.Contains("LOGO_SQ")) ?
                            new TintedImage
                            {
                                VerticalOptions = LayoutOptions.Center,
                                HeightRequest= height - 45,
                                Source = (string)Application.Current.Resources["Logo"],
                                Aspect = Aspect.AspectFit,
                                Margin = new Thickness(10, 10, 10, 0),
                                Colour = AppConstants.GetColors().TextOnPrimary,
                                ShouldTint = false
				            } : new TintedImage
                            {
                                VerticalOptions = LayoutOptions.Center,
                                HeightRequest= height - 45,
                                Source = item.Image,
                                Aspect = Aspect.AspectFit,
                                Margin = new Thickness(10, 10, 10, 0)
				            }),
                        new StackLayout()
                        {
                            BackgroundColor = AppConstants.GetColors().TextOnBackground,
                            VerticalOptions = LayoutOptions.EndAndExpand,
                            Children = {
                                    new Label
                                    {
                                        // The caption shows the trimmed title, so Title must be
                                        // non-null.
                                        Text = item.Title.Trim(),
                                        Margin = new Thickness(3),
                                        VerticalOptions = LayoutOptions.Center,
                                        VerticalTextAlignment = TextAlignment.Center,
                                        TextColor = App.IsJALMETRAApp ? AppConstants.GetColors().Background : App.AccountCode == "tva001" ? AppConstants.GetColors().TextOnPrimary : AppConstants.GetColors().Background,
                                    },
                            }
                        }
                }
                };

                TapGestureRecognizer clickGest = new TapGestureRecognizer();

                clickGest.Tapped += async (s, e) =>
                {
                    if (Active)
                    {
                        await this.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await this.ScaleTo(1, 65, Easing.CubicInOut);
                        // The sender is null and the argument is the untrimmed title; ItemClicked
                        // runs right after.
                        Clicked?.Invoke(null, item.Title);

                        item.ItemClicked?.Invoke();
                    }
                };

                this.GestureRecognizers.Add(clickGest);
            }
        }
    }
}
