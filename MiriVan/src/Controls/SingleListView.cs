/*
 * Stacks one item view per model down a grid inside a scrolling view, then animates each item to
 * full vertical scale in a staggered sequence. AddViews does both steps.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MiriVan.Controls
{
    public class SingleListView : SafeScrollView
    {
        private Grid GridView;

        // Structure
        private List<View> Views = new List<View>();

        public SingleListView()
        {
            GridView = new Grid
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(15)
            };

            Content = GridView;
        }

        public async Task AddViews(double PageWidth, List<DoubleListItemViewModel> models)
        {
            // Takes off the 15-unit margin on both sides, so a page width of 400 gives items 370.
            var MyPageWidth = PageWidth - 30;
            // Null or empty models, or a width of zero or less, add nothing.
            if (models != null && models.Count > 0 && PageWidth > 0)
            {
                foreach (var m in models)
                {
                    View SingleItem = new SingleListItemView(m, MyPageWidth);

                    // Uses the current child count as the row, so each new item goes in the next
                    // row of column 0.
                    GridView.Children.Add(SingleItem, 0, GridView.Children.Count);
                    Views.Add(SingleItem);
                }

                // Views keeps items from earlier calls, so those items are animated again as well.
                foreach (var View in Views)
                {
                    // The next animation starts after 200 ms or when this one finishes, whichever
                    // comes first, so the 500 ms animations overlap.
                    await Task.WhenAny
                    (
                        Task.Run(async () => await View.ScaleYTo(1, 500, Easing.CubicInOut)),
                        Task.Run
                        (
                            async () =>
                            {
                                await Task.Delay(200);
                            }
                        )
                    );
                }
            }
        }
    }
}
