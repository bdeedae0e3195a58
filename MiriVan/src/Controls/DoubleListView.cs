/*
 * Lays out tappable tiles built from DoubleListItemViewModel entries in a two-column grid inside a
 * scroll view. SingleListItemView is a self-contained tile: a photo, tinted icon or app logo, a
 * translucent title bar on top, and a tap that pulses the tile before raising its callbacks.
 * DoubleListView and HOBGCDoubleListView share the same AddViews logic, where App.AccountCode and
 * App.IsJALMETRAApp choose the tile type, the row height and the colours. AddViews fills the grid
 * left to right and then animates every tile's vertical scale to 1 in a staggered sequence.
 * HOBGCDoubleListView also has a vertical stack above the grid that stays hidden until AddTopViews
 * is first called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static MiriVan.Services.Constants;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MiriVan.Controls
{
    /// <summary>
    /// Tile whose height is 0.6 of its width. It starts collapsed and waits for an outside ScaleY
    /// animation to reveal it.
    /// </summary>
    public class SingleListItemView : PancakeView
    {
        /// <summary>
        /// While false, taps are ignored: no pulse and no callbacks.
        /// </summary>
        public bool Active = true;
        /// <summary>
        /// Public delegate field, so subscribers attach with +=. It is invoked with a null sender
        /// and the item's title.
        /// </summary>
        public EventHandler<string> Clicked;

        /// <summary>
        /// For example, size 165 gives a 165 by 99 tile. Every child is placed in the grid's single
        /// cell (0, 0), so the image and the title bar overlap.
        /// </summary>
        public SingleListItemView(DoubleListItemViewModel item, double size)
        {
            HeightRequest = size * 0.6;
            WidthRequest = size;
            CornerRadius = new CornerRadius(1);
            // AnchorY 0 with ScaleY 0 keeps the tile flat at its top edge. Scaling Y back to 1
            // makes it grow downward.
            AnchorY = 0;
            ScaleY = 0;
            Padding = 0;

            BackgroundColor = AppConstants.GetColors().TextOnBackground;

            var grid = new Grid { HeightRequest = size * 0.6, WidthRequest = size, Padding = 0 };

            if (!String.IsNullOrEmpty(item.Image))
            {
                // Web URLs, the listed markers, and names that start with a digit are drawn as
                // full-bleed photos. Every other name is treated as a tintable icon. When IsJALMETRAApp
                // is set, every image takes the icon path.
                if ((item.Image.StartsWith("http") || item.Image == "FAV" || item.Image.Contains("GIFTCARD") ||
                    item.Image.Contains("SERVICE") ||
                    item.Image.Contains("MYSALON") ||
                    "0123456789".Contains(item.Image[0]) ||
                    App.AccountCode == "kkh001" ||
                    App.AccountCode == "hgl001" ||
                    App.AccountCode == "tay002" ||
                    App.AccountCode == "tri003") && !App.IsJALMETRAApp)
                {
                    // The photo's requested height can exceed the 0.6 tile height. It is size when
                    // the name starts with a digit or the title is empty, and size - 25 otherwise
                    // (165 gives 140). For sak003 gift images it is size * 1.41 (about 232.65).
                    // AspectFill crops to fill.
                    grid.Children.Add(
                        new FFImageLoading.Forms.CachedImage
                        {
                            HeightRequest = (App.AccountCode == "sak003" && item.Image.Contains("GIFT")) ? size * 1.41 :
                                (("0123456789".Contains(item.Image[0]) || String.IsNullOrEmpty(item.Title)) ? size : size - 25),
                            WidthRequest = size,
                            Source = item.Image,
                            Aspect = Aspect.AspectFill
                        }, 0, 0);
                }
                else
                {
                    // Icon branch: the image is fitted inside a 10-unit margin and tinted with the
                    // background colour.
                    grid.Children.Add(new TintedImage
                    {
                        VerticalOptions = LayoutOptions.Center,
                        HeightRequest = size - 35,
                        Source = item.Image,
                        Aspect = Aspect.AspectFit,
                        Margin = new Thickness(10, 10, 10, 10),
                        Colour = AppConstants.GetColors().Background,
                    }, 0, 0);
                }
            }
            else
            {
                // With no image, the app's "Logo" resource is shown untinted. leo001 gets a
                // primary-coloured backdrop behind it.
                grid.Children.Add(new TintedImage
                {
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = size - 35,
                    Source = (string)Xamarin.Forms.Application.Current.Resources["Logo"],
                    Aspect = Aspect.AspectFit,
                    Margin = new Thickness(10, 10, 10, 0),
                    Colour = AppConstants.GetColors().Background,
                    ShouldTint = false,
                    BackgroundColor = App.AccountCode == "leo001" ? AppConstants.GetColors().Primary : Color.Transparent

                }, 0, 0);
            }




            // Bar colour by account: a fixed hex for sak003, transparent for hgl001, the button
            // colour for sbk001, tay002 and sjo001, and TextOnBackground for all others.
            Color rowColor = App.AccountCode == "sak003" ? Color.FromHex("#D1CCBD") :
                             App.AccountCode == "hgl001" ? Color.Transparent :
                             (App.AccountCode == "sbk001" || App.AccountCode == "tay002" || App.AccountCode == "sjo001") ? AppConstants.GetColors().Button :
                             AppConstants.GetColors().TextOnBackground;

            // IsJALMETRAApp overrides every account-specific bar colour.
            if (App.IsJALMETRAApp)
            {
                rowColor = AppConstants.GetColors().TextOnBackground;
            }

            // Title bar pinned to the bottom of the cell and drawn at 70% of the row colour's
            // alpha. It is hidden when the title is empty or the image name starts with a digit,
            // the same cases where the photo gets the full size height.
            grid.Children.Add(
                new StackLayout
                {

                    BackgroundColor = rowColor.MultiplyAlpha(0.7),
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    IsVisible = !((!String.IsNullOrEmpty(item.Image) && "0123456789".Contains(item.Image[0])) || String.IsNullOrEmpty(item.Title)),
                    Children = {
                        new Label
                            {
                                // The null-conditional leaves the text null when there is no
                                // title. The bar is hidden in that case anyway.
                                Text = item.Title?.Trim().ToUpper(),
                                Margin = 3,
                                VerticalOptions = LayoutOptions.Center,
                                VerticalTextAlignment = TextAlignment.Center,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = AppConstants.GetLabelFontSizes().Medium,
                                TextColor = App.IsJALMETRAApp ? AppConstants.GetColors().Background: App.AccountCode == "sak003" ? Color.FromHex("#473729") : (App.AccountCode == "hgl001" ?  AppConstants.GetColors().TextOnBackground : AppConstants.GetColors().Background)
                            }
                    }
                }, 0, 0);


            Content = grid;

            var tap = new TapGestureRecognizer();

            // The pulse (65 ms down to 0.96, then 65 ms back) is awaited before the callbacks.
            // Clicked fires before the model's ItemClicked.
            tap.Tapped += async (s, e) => {
                if (Active)
                {
                    await this.ScaleTo(0.96, 65, Easing.CubicInOut);
                    await this.ScaleTo(1, 65, Easing.CubicInOut);
                    Clicked?.Invoke(null, item.Title);
                    item.ItemClicked?.Invoke();
                }
            };

            GestureRecognizers.Add(tap);
        }
    }

    /// <summary>
    /// Scrollable two-column tile grid. Views keeps every tile added across all AddViews calls.
    /// </summary>
    public class DoubleListView : SafeScrollView
    {
        Grid GridView;
        List<View> Views = new List<View>();

        public DoubleListView()
        {
            GridView = new Grid
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(15),
                RowSpacing = 10,
                ColumnSpacing = 15,
                ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = GridLength.Star},
                new ColumnDefinition { Width = GridLength.Star}
            }
            };
            Content = GridView;
        }

        public async Task AddViews(double PageWidth, List<DoubleListItemViewModel> models)
        {
            // The 45 covers the grid's 15-unit margin on each side plus the 15-unit column gap. A
            // PageWidth of 375 gives (375 - 45) / 2 = 165 per column.
            double SmallWidth = (PageWidth - 45) / 2;
            // A null or empty list, or a non-positive width, adds nothing and runs no animation.
            if (models != null && models.Count > 0 && PageWidth > 0)
            {
                foreach (var model in models)
                {
                    View view;
                    // For these accounts (outside JALMETRA), the text tile gets a flag that is
                    // false only for an entry that is the same object as this batch's last model.
                    if ((App.AccountCode == "sck001" || App.AccountCode == "gam002"|| App.AccountCode == "sar001") && !App.IsJALMETRAApp)
                    {
                        view = new DoubleListTextItemView(model, model != models.Last(), SmallWidth);
                    }
                    else
                    {
                        view = new DoubleListItemView(model, SmallWidth);
                    }

                    // Parity of the running tile count picks the column. Counts 0, 2, 4 open a new
                    // row in column 0, and counts 1, 3 fill column 1 of the newest row. If an
                    // earlier call ended on an odd count, the next call's first tile completes
                    // that earlier row.
                    bool col0 = Views.Count % 2 == 0;

                    if (col0)
                    {

                        // These accounts, or any code starting with "hob", size rows to their
                        // content. Other rows are fixed at the column width, for example 165.
                        GridView.RowDefinitions.Add(new RowDefinition()
                        {
                            Height = ((App.AccountCode == "sck001" || App.AccountCode == "gam002" || App.AccountCode == "sak003" || App.AccountCode.StartsWith("hob")) && !App.IsJALMETRAApp) ? GridLength.Auto : SmallWidth
                        });

                        GridView.Children.Add(view, 0, GridView.RowDefinitions.Count - 1);
                        Views.Add(view);

                    }
                    else
                    {


                        GridView.Children.Add(view, 1, GridView.RowDefinitions.Count - 1);
                        Views.Add(view);
                    }
                }

                // Runs over every tile in Views, including those from earlier calls. Each WhenAny
                // returns when either the 500 ms scale finishes or 200 ms pass, so reveals begin
                // roughly 200 ms apart and overlap.
                foreach (var view in Views)
                {
                    await Task.WhenAny(
                    Task.Run(async () => await view.ScaleYTo(1, 500, Easing.CubicInOut)),
                    Task.Run(async () => await Task.Delay(200))
                    );


                }


            }
        }

    }

    /// <summary>
    /// Same tile grid as DoubleListView, with a vertical stack placed above it in an auto-height
    /// row. The grid takes the remaining star row.
    /// </summary>
    public class HOBGCDoubleListView : SafeScrollView
    {
        Grid GridView;
        List<View> Views = new List<View>();
        StackLayout TopStack;

        public HOBGCDoubleListView()
        {
            GridView = new Grid
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(15),
                RowSpacing = 10,
                ColumnSpacing = 15,
                ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = GridLength.Star},
                new ColumnDefinition { Width = GridLength.Star}
            }
            };

            // Starts hidden so the empty stack takes no space until a view is added.
            TopStack = new StackLayout { IsVisible = false, Orientation = StackOrientation.Vertical, Spacing = 10 };

            var mainGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                },
                RowSpacing = 10,
                Children = {
                    { TopStack, 0,0 },
                    { GridView, 0,1 }
                }
            };

            Content = mainGrid;


        }

        /// <summary>
        /// Appends a view to the top stack and makes the stack visible on the first call. Views are
        /// never removed.
        /// </summary>
        public void AddTopViews(View view)
        {
            if (!TopStack.IsVisible)
                TopStack.IsVisible = true;

            TopStack.Children.Add(view);
        }

        /// <summary>
        /// Same logic as DoubleListView.AddViews. The column, row, height and animation rules
        /// described there apply here unchanged, using this class's own Views list.
        /// </summary>
        public async Task AddViews(double PageWidth, List<DoubleListItemViewModel> models)
        {
            // A PageWidth of 375 again yields 165 per column.
            double SmallWidth = (PageWidth - 45) / 2;
            if (models != null && models.Count > 0 && PageWidth > 0)
            {
                foreach (var model in models)
                {
                    View view;
                    if ((App.AccountCode == "sck001" || App.AccountCode == "gam002" || App.AccountCode == "sar001") && !App.IsJALMETRAApp)
                    {
                        view = new DoubleListTextItemView(model, model != models.Last(), SmallWidth);
                    }
                    else
                    {
                        view = new DoubleListItemView(model, SmallWidth);
                    }

                    // Tile parity counts every tile added so far in this instance, not just this
                    // batch.
                    bool col0 = Views.Count % 2 == 0;

                    if (col0)
                    {

                        GridView.RowDefinitions.Add(new RowDefinition()
                        {
                            Height = ((App.AccountCode == "sck001" || App.AccountCode == "gam002" || App.AccountCode == "sak003" || App.AccountCode.StartsWith("hob")) && !App.IsJALMETRAApp) ? GridLength.Auto : SmallWidth
                        });

                        GridView.Children.Add(view, 0, GridView.RowDefinitions.Count - 1);
                        Views.Add(view);

                    }
                    else
                    {


                        GridView.Children.Add(view, 1, GridView.RowDefinitions.Count - 1);
                        Views.Add(view);
                    }
                }

                // Replays the staggered reveal over all accumulated tiles, spaced about 200 ms
                // apart.
                foreach (var view in Views)
                {
                    await Task.WhenAny(
                    Task.Run(async () => await view.ScaleYTo(1, 500, Easing.CubicInOut)),
                    Task.Run(async () => await Task.Delay(200))
                    );


                }


            }
        }

    }

}
