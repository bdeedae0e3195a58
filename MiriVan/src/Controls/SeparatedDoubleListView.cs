/*
 * Shows two side-by-side vertical lists under their own titles, split by a 3-unit column, along
 * with the model type both list controls display. AddViews sizes items from the page width and
 * chooses per account whether each column uses text rows or image tiles. It then adds one grid row
 * per item and reveals the items in turn by growing their height scale from zero, or sets the
 * scale at once when not animated. EmptyView undoes what AddViews added, so the control can be
 * filled again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Xamarin.Forms.PancakeView.PancakeView;
using static MiriVan.Services.Constants;
using FFImageLoading.Forms;

namespace MiriVan.Controls
{
    public class SeparatedDoubleListView : Grid
    {
        public Grid LeftGrid, RightGrid;
        public Label LeftTitle, RightTitle;
        /// <summary>
        /// Holds items in the order added, left before right for each index. It drives the reveal
        /// and is cleared by EmptyView.
        /// </summary>
        private List<View> Views;
        public SeparatedDoubleListView()
        {
            Views = new List<View>();

            Margin = new Thickness(15, 0);

            RowSpacing = 15;
            ColumnSpacing = 6;

            // Row 0 holds the titles and row 1 the scrolling columns; column 1 is the 3-unit track
            // for separators.
            RowDefinitions = new RowDefinitionCollection()
            {
                   new RowDefinition { Height = GridLength.Auto },
                   new RowDefinition { Height = GridLength.Star },
            };
            ColumnDefinitions = new ColumnDefinitionCollection()
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = 3 },
                new ColumnDefinition { Width = GridLength.Star },
            };

            LeftTitle = new Label()
            {
                FontSize = AppConstants.GetLabelFontSizes().Medium,
                TextColor = AppConstants.GetColors().TextOnBackground,
                HorizontalTextAlignment = TextAlignment.Center,
            };
            RightTitle = new Label()
            {
                FontSize = AppConstants.GetLabelFontSizes().Medium,
                TextColor = AppConstants.GetColors().TextOnBackground,
                HorizontalTextAlignment = TextAlignment.Center,
            };

            Children.Add(LeftTitle, 0, 0);
            Children.Add(RightTitle, 2, 0);

            Children.Add(new SafeScrollView
            {
                Content = LeftGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    RowSpacing = 15,
                }
            }, 0, 1);
            Children.Add(new SafeScrollView
            {
                Content = RightGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    RowSpacing = 15,
                }
            }, 2, 1);
        }

        /// <summary>
        /// Removes the tiles, their row definitions, the separators and the Views list; the titles stay.
        /// </summary>
        public void EmptyView()
        {
            LeftGrid.Children.Clear();
            RightGrid.Children.Clear();
            LeftGrid.RowDefinitions.Clear();
            RightGrid.RowDefinitions.Clear();
            Views.Clear();
            // The loop walks backward so that RemoveAt does not shift indexes that have not been
            // visited yet.
            for (int i = Children.Count - 1; i >= 0; i--)
            {
                if (Children[i] is BoxView)
                {
                    Children.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// If animated is false, every item's ScaleY is set to 1 at once instead of being animated.
        /// </summary>
        public async Task AddViews(double PageWidth, string leftTitle, List<DoubleListItemViewModel> leftColumn, string rightTitle, List<DoubleListItemViewModel> rightColumn, bool animated = true)
        {
            if (leftColumn != null && leftColumn.Count > 0 &&
                rightColumn != null && rightColumn.Count > 0 &&
                PageWidth > 0)
            {
                LeftTitle.Text = leftTitle;
                RightTitle.Text = rightTitle;

                // The two columns split the width. 45 equals 30 of horizontal margin, plus two
                // 6-unit column gaps and the 3-unit separator. Example: a PageWidth of 375 gives
                // (375 - 45) / 2 = 165.
                double ItemWidth = (PageWidth - 45) / 2;
                if (App.AccountCode == "sak003" && !App.IsJALMETRAApp)
                {
                    ItemWidth = 174;
                }

                // Text-grid accounts use DoubleListTextItemView in both columns, with auto-height
                // rows and no row spacing, so the rows sit flush and only their underlines divide
                // them.
                bool IsTextGrid = (App.AccountCode == "kao001" || App.AccountCode.StartsWith("hob") || App.AccountCode == "bnd001" || App.AccountCode == "hai074" || App.AccountCode == "wst001" || App.AccountCode == "sar001" || App.IsJALMETRAApp);

                var leftCount = leftColumn.Count;
                var rightCount = rightColumn.Count;
                var leftMore = leftCount >= rightCount;
                int maxItems = leftMore ? leftCount : rightCount;

                if (IsTextGrid)
                {
                    LeftGrid.RowSpacing = 0;
                    RightGrid.RowSpacing = 0;
                }

                for (int i = 0; i < maxItems; i++)
                {
                	if (i < leftCount)
                	{
                		// The left column also uses text rows for spi005 and hgl001, while the
                		// right column uses them only for text-grid accounts, so those two
                		// accounts show different row types on each side.
                		var left = IsTextGrid || App.AccountCode == "spi005" || App.AccountCode == "hgl001"
                			? new DoubleListTextItemView(leftColumn[i], i < leftCount - 1, ItemWidth) as View
                			: new DoubleListItemView(leftColumn[i], ItemWidth);

                		LeftGrid.RowDefinitions.Add(new RowDefinition() { Height = IsTextGrid || App.AccountCode == "spi005" || App.AccountCode == "hgl001"? GridLength.Auto : ItemWidth });
                		LeftGrid.Children.Add(left, 0, i);

                		Views.Add(left);
                	}
                	if (i < rightCount)
                	{
                		var right = IsTextGrid
                			? new DoubleListTextItemView(rightColumn[i], i < rightCount - 1, ItemWidth) as View
                			: new DoubleListItemView(rightColumn[i], ItemWidth);

                		RightGrid.RowDefinitions.Add(new RowDefinition() { Height = IsTextGrid ? GridLength.Auto : ItemWidth });
                		RightGrid.Children.Add(right, 0, i);

                        Views.Add(right);
                	}

                // This runs inside the loop, so each pass stacks another separator in column 1
                // spanning both rows. EmptyView removes every BoxView child, which covers all of
                // them.
                BoxView separator = new BoxView()
                {
                    WidthRequest = 3,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = AppConstants.GetColors().TextOnBackground.MultiplyAlpha((App.AccountCode == "tay002") ? 0.1 : 0.5)
                };
                if (App.AccountCode != "tva001")
                {
                    Children.Add(separator, 1, 0);
                    SetRowSpan(separator, 2);
                }
            }
            }

            if (Views != null && Views.Count > 0)
            {
                foreach (View item in Views)
                {
                    if (animated)
                    {
                        // Each pass waits for the 500 ms animation or a 200 ms delay, whichever
                        // ends first, so items start about 200 ms apart.
                        await Task.WhenAny(
                            Task.Run(async () =>
                            {
                                bool test = await item.ScaleYTo(1, 500, Easing.CubicInOut);
                                return test;
                            }),
                            Task.Run(async () => { await Task.Delay(200); }));
                    }
                    else
                    {
                        item.ScaleY = 1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Data for one entry in either list control. Title is shown trimmed and passed to Clicked,
    /// Image selects the picture in horizontal tiles, and ItemClicked runs after each tap's pulse.
    /// </summary>
    public class DoubleListItemViewModel
    {
        public string Title { get; set; }
        public string Image { get; set; }
        public Action ItemClicked { get; set; }

        public bool IsFav { get; set; }
    }
}
