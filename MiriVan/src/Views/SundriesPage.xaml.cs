/*
 * Shows sundries grouped by category and builds the whole list in code. It also keeps a category
 * header strip in step with the scroll position and lets item quantities be changed with per-item
 * counters. The constructor wires the events and shows the loading state, and appearing awaits the
 * view model's OnAppearing. The view model's StateChanged event feeds SetState, and a Success
 * state schedules DataToView on the main thread to rebuild MainGrid and the header.
 * MainGrid_SizeChanged then selects, and sometimes scrolls to, a starting category once.
 * Disappearing resets the state to Loading, so the next Success counts as a change and redraws the
 * page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MiriVan.Controls;
using MiriVan.Models;
using MiriVan.Services;
using static MiriVan.Services.Constants;
using MiriVan.ViewModels;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace MiriVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SundriesPage : BasePage
    {
        /// <summary>
        /// Cleared once MainGrid_SizeChanged has made its starting selection, and never set back to
        /// true in this class, so that starting selection happens at most once per page instance.
        /// </summary>
        bool FirstLaunch = true;
        readonly string NoneSelectedText = "None selected";
        /// <summary>
        /// Only set when the page is opened with fromMain.Success. MainGrid_SizeChanged compares it
        /// untrimmed against category AutomationIds to pick the category to scroll to at start.
        /// </summary>
        public readonly string CategoryName;
        readonly bool FromMain;
        PancakeButton SkipButton;
        /// <summary>
        /// Starts at the raw value -1 instead of a named state, so SetState's change check treats
        /// the constructor's Loading call as a change and runs its switch.
        /// </summary>
        PageStateType State = (PageStateType)(-1);
        SundriesViewModel ViewModel;
        /// <summary>
        /// Created lazily in GetSundryView, which adds one entry for each sundry row it builds.
        /// Nothing in this class clears it.
        /// </summary>
        List<SundriesCounter> SundriesCounters;
        public EventHandler<string> Completed;
        /// <summary>
        /// fromMain.Success decides both whether the basket is hidden (HideBasket) and whether
        /// CategoryName is taken from fromMain.Message.
        /// </summary>
        public SundriesPage(EXAppViewModel appViewModel, BoolPlusString fromMain)
            : base(new BasePageData() { BackToRoot = false, BasePageViewModel = appViewModel, HideBasket = !fromMain.Success, IsChild = true })
        {
            InitializeComponent();

            FromMain = fromMain.Success;
            if (fromMain.Success)
                CategoryName = fromMain.Message;

            BindingContext = ViewModel = new SundriesViewModel(appViewModel);
            HeaderGrid.BindingContext = ViewModel.Base;
            ViewModel.StateChanged += SetState;
            // Shows the spinner and hides the header, list and error panel before any data
            // arrives.
            SetState(null, new SundriesPageStateChangedArgs() { State = PageStateType.Loading });

            BasketBtn.Clicked += async (s, e) =>
            {
                await Navigation.PushAsync(new BasketPage(ViewModel.Base));
            };

            // The event argument is a category title. A grid matches when its trimmed AutomationId
            // equals that title. If nothing matches, selectedGrid stays the placeholder new Grid
            // whose AutomationId is empty, and no scroll happens. The scroll target is 10 units
            // above the grid's top.
            CatHeader.ItemSelected += async (s,e) =>
            {
                Grid selectedGrid = new Grid();

                foreach (Grid childGrid in MainGrid.Children)
                {
                    if (childGrid.AutomationId.Trim() == e)
                    {
                        selectedGrid = childGrid;
                        break;
                    }
                }

                if (!string.IsNullOrEmpty(selectedGrid.AutomationId))
                {
                    await Task.Delay(10);
                    await MainScroll.ScrollToAsync(0, selectedGrid.Y - 10, true);
                }
            };

            // Works as a debounce: the offset is recorded, and after 500 ms the handler only acts
            // if the scroll has not moved since. It then selects the first category whose next
            // sibling starts more than 200 units below the offset, or the last category if none
            // does. Example: grids at Y 0, 500 and 1200. An offset of 350 fails at i=0 (350 < 300
            // is false) and picks the second grid at i=1 (350 < 1000). An offset of 250 picks the
            // first grid.
            MainScroll.Scrolled += async (s, e) =>
            {
                if (e.ScrollY > 0)
                {
                    double pos = e.ScrollY;
                    await Task.Delay(500);

                    if (pos == MainScroll.ScrollY)
                    {
                        for (int i = 0; i < MainGrid.Children.Count; i++)
                        {
                            if (i == MainGrid.Children.Count - 1)
                            {
                                var myGrid = (Grid)MainGrid.Children[i];
                                await CatHeader.SelectItem(myGrid.AutomationId.Trim());
                            }
                            else
                            {
                                var myGrid1 = (Grid)MainGrid.Children[i];
                                var myGrid2 = (Grid)MainGrid.Children[i + 1];

                                if (pos < myGrid2.Y - 200)
                                {
                                    await CatHeader.SelectItem(myGrid1.AutomationId.Trim());
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (MainGrid.Children.Count > 0)
                {
                    // At the top of the scroll (offset 0 or overscroll), the first category is
                    // selected. Nothing is selected while the grid is still empty.
                    var myGrid1 = (Grid)MainGrid.Children[0];
                    await CatHeader.SelectItem(myGrid1.AutomationId.Trim());
                }
            };
        }

        /// <summary>
        /// Going back to Loading matters because SetState ignores repeats. Without it, a Success
        /// arriving on the next appearance would not rebuild the view.
        /// </summary>
        protected override void OnDisappearing()
        {
            SetState(null, new SundriesPageStateChangedArgs() { State = PageStateType.Loading });
            base.OnDisappearing();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await ViewModel.OnAppearing();
        }


        /// <summary>
        /// The button label carries the basket count, for example "Go to basket  (3)". The button
        /// is hidden when the count is zero.
        /// </summary>
        void BasketChanged()
        {
            if (ViewModel.Base.Basket.GetCount() > 0)
            {
                BasketBtn.Text = "Go to basket  (" + ViewModel.Base.Basket.GetCount().ToString() + ")";
                BasketBtn.IsVisible = true;
            }
            else
            {
                BasketBtn.IsVisible = false;
            }
        }

        /// <summary>
        /// Each pass clears the list and the header, then rebuilds both from the given data. Any
        /// exception while building switches the page to the Error state and shows the exception
        /// message.
        /// </summary>
        void DataToView(Sundries Sundries)
        {
           try
            {
                MainGrid.Children.Clear();
                CatHeader.Reset();
                BasketChanged();

                foreach (SundriesCategory item in Sundries.SundriesCategories)
                {
                    Grid projectGrid;
                    // AutomationId holds the raw title, which the handlers use to find this
                    // category's grid again.
                    projectGrid = new Grid { VerticalOptions = LayoutOptions.StartAndExpand, AutomationId = item.Title, Margin = new Thickness(20) };
                    projectGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    // Each child is placed at row index Children.Count, so every added view lands
                    // in the next row that was just defined.
                    projectGrid.Children.Add(GetCategoryView(item.Title, item.Image), 0, projectGrid.Children.Count);

                    foreach (API_Sundry sundry in item.Sundries)
                    {
                        int qty = 0;

                        // Starting quantities come from the basket only when it holds sundries. If
                        // several basket items share this SundriesID, the last one wins.
                        if (ViewModel.Base.Basket.Data.Type == Basket_Type.Sundries)
                            foreach (Basket_SundriesItem BasketItem in ViewModel.Base.Basket.Data.Sundries.Sundries)
                                if (BasketItem.SundriesID == sundry.SundriesID)
                                    qty = BasketItem.Quantity;

                        projectGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                        projectGrid.Children.Add(GetSundryView(sundry, qty), 0, projectGrid.Children.Count);

                        // A 1-unit divider goes between sundries but not after the last one in the
                        // category.
                        if (sundry != item.Sundries.Last())
                        {
                            projectGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                            projectGrid.Children.Add(new BoxView { HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 1, BackgroundColor = AppConstants.GetColors().TextOnBackground.MultiplyAlpha(0.3) }, 0, projectGrid.Children.Count);
                        }
                    }

                    // A 15-unit transparent spacer separates categories, and none is added after
                    // the final category.
                    if (item != Sundries.SundriesCategories.Last())
                    {
                        projectGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                        projectGrid.Children.Add(new BoxView { HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 15, BackgroundColor = Color.Transparent }, 0, projectGrid.Children.Count);
                    }

                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    MainGrid.Children.Add(projectGrid, 0, MainGrid.Children.Count);
                    // The header item uses the trimmed title, matching the trimmed AutomationId
                    // comparisons in the selection and scroll handlers.
                    CatHeader.AddItem(item.Title.Trim(), false);
                }
            }
            catch (Exception ex)
            {
                SetState(null, new SundriesPageStateChangedArgs() { State = PageStateType.Error, Error = ex.Message });
            }
        }

        /// <summary>
        /// Returns the currency prefix plus the line total, or an empty string when qty is zero or
        /// negative, so the label stays blank. Example: qty 3 and RRP 2.5 give 7.5, which "F"
        /// formats with the culture's default decimal digits, such as "7.50".
        /// </summary>
        string GetFormattedTotal(int qty, double RRP)
        {
            if (qty > 0)
            {
                double total = RRP * qty;
                return AppConstants.GetCurrency() + total.ToString("F");
            }

            return "";
        }

        /// <summary>
        /// The circle image sits in a zero-width first column, and the second column holds two
        /// rows. The top row has the title and the line total. The bottom row has the formatted
        /// unit price and the quantity counter.
        /// </summary>
        Grid GetSundryView(API_Sundry sundry, int qty)
        {
            if (SundriesCounters == null)
                SundriesCounters = new List<SundriesCounter>();

            SundriesCounters.Add(new SundriesCounter { ID = sundry.SundriesID, Qty = qty });

            var main = new Grid { ColumnSpacing = 0 };

            main.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = 0 },
                new ColumnDefinition { Width = GridLength.Star }
            };

            main.Children.Add(new CircleImage()
            {
                Source = sundry.Image,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 50,
                WidthRequest = 50,
                Aspect = Aspect.AspectFill,
                IsCircle = true,
                Margin = new Thickness(10)
            }, 0, 0);

            var grid1 = new Grid { ColumnSpacing = 10 };

            grid1.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto }
            };

            grid1.Children.Add(new Label { Text = sundry.Title, Margin = new Thickness(0, 10, 0, 0), TextColor = AppConstants.GetColors().TextOnBackground, FontSize = AppConstants.GetLabelFontSizes().Medium }, 0, 0);

            var totalPriceLabel = new Label { Text = GetFormattedTotal(qty, sundry.RRP), Margin = new Thickness(0, 10, 10, 0), HorizontalTextAlignment = TextAlignment.End, TextColor = AppConstants.GetColors().TextOnBackground, FontSize = AppConstants.GetLabelFontSizes().Medium };
            grid1.Children.Add(totalPriceLabel, 1, 0);

            var counter = new Counter() { HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.EndAndExpand, Margin = new Thickness(0,0,10,10), Quantity = qty };

            // A quantity change is passed to the view model, then the basket button and this row's
            // total are refreshed from the new quantity e.
            counter.QuantityChanged += async (s, e) =>
            {
                ViewModel.SundriesChanged(sundry, e);
                BasketChanged();
                totalPriceLabel.Text = GetFormattedTotal(e, sundry.RRP);
            };

            var grid2 = new Grid { ColumnSpacing = 10 };

            grid2.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto }
            };

            grid2.Children.Add(new Label { Text = sundry.FormattedPrice, Margin = new Thickness(0, 0, 10, 10), TextColor = AppConstants.GetColors().TextOnBackground, FontSize = AppConstants.GetLabelFontSizes().Small,
            FontFamily = AppConstants.GetFonts().Italic}, 0, 0);
            grid2.Children.Add(counter, 1, 0);

            var grid = new Grid { RowSpacing = 10 };

            grid.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
            };

            grid.Children.Add(grid1, 0, 0);
            grid.Children.Add(grid2, 0, 1);

            main.Children.Add(grid, 1, 0);
            return main;
        }

        /// <summary>
        /// Builds a 70-unit rounded banner. Children share one grid cell, so the image, the
        /// half-transparent primary tint and the centred title are layered in the order they are
        /// added.
        /// </summary>
        PancakeView GetCategoryView(string title, string image)
        {
            var pv = new PancakeView() { HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 70, CornerRadius = new CornerRadius(5), Padding = 0, BackgroundColor = AppConstants.GetColors().Primary };

            var main = new Grid();

            main.Children.Add(new CachedImage()
            {
                Source = image,
                Aspect = Aspect.AspectFill,
                HeightRequest = 70
            });

            main.Children.Add(new BoxView() { HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 70, BackgroundColor = AppConstants.GetColors().Primary.MultiplyAlpha(0.5) });

            main.Children.Add(new Label { Text = title, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, TextColor = AppConstants.GetColors().TextOnPrimary, FontSize = AppConstants.GetLabelFontSizes().Medium,
            FontFamily = AppConstants.GetFonts().Bold });

            pv.Content = main;
            return pv;
        }

        /// <summary>
        /// The first branch only runs when a CategoryName is set and MainGrid is already taller
        /// than the page. If no grid's untrimmed AutomationId equals the name, FirstLaunch stays
        /// true and nothing is selected. If the first non-zero size is not yet taller than the
        /// page, the second branch selects the first category and clears FirstLaunch, so the scroll
        /// to CategoryName is skipped.
        /// </summary>
        void MainGrid_SizeChanged(object sender, EventArgs e)
        {
            if (FirstLaunch && !string.IsNullOrEmpty(CategoryName) && MainGrid.Height > Height)
            {
                Grid selectedGrid = new Grid();

                foreach (Grid childGrid in MainGrid.Children)
                {
                    if (childGrid.AutomationId == CategoryName)
                    {
                        selectedGrid = childGrid;
                        break;
                    }
                }

                if (!string.IsNullOrEmpty(selectedGrid.AutomationId))
                {
                    // Selecting and scrolling are posted to the main thread after a 10 ms delay,
                    // which lets the size change finish first.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Task.Delay(10);
                        await CatHeader.SelectItem(selectedGrid.AutomationId.Trim());
                        await MainScroll.ScrollToAsync(0, selectedGrid.Y - 10, true);
                    });
                    FirstLaunch = false;
                }
            }
            else if (FirstLaunch && MainGrid.Height > 0)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // This reads Children[0], so it relies on MainGrid having at least one
                    // category whenever its height is above zero.
                    await CatHeader.SelectItem(((Grid)MainGrid.Children[0]).AutomationId.Trim());
                });
                FirstLaunch = false;
            }
        }

        /// <summary>
        /// A state equal to the current one is ignored. Loading shows only the spinner, and Error
        /// shows only the error panel with args.Error.
        /// </summary>
        void SetState(object sender, SundriesPageStateChangedArgs args)
        {
            if (args.State != State)
            {
                State = args.State;
                switch (State)
                {
                    case PageStateType.Loading:
                        CatHeader.IsVisible = false;
                        MainGrid.IsVisible = false;
                        ServiceError.IsVisible = false;
                        ServiceIndicator.IsVisible = true;
                        ServiceIndicator.IsRunning = true;
                        break;

                    case PageStateType.Error:
                        CatHeader.IsVisible = false;
                        ServiceIndicator.IsVisible = false;
                        ServiceIndicator.IsRunning = false;
                        MainGrid.IsVisible = false;
                        ServiceError.IsVisible = true;
                        ErrorLabel.Text = args.Error;
                        break;

                    case PageStateType.Success:
                        CatHeader.IsVisible = true;
                        ServiceIndicator.IsVisible = false;
                        ServiceIndicator.IsRunning = false;
                        ServiceError.IsVisible = false;
                        // DataToView is posted rather than called directly, so MainGrid becomes
                        // visible on this call before its contents are rebuilt.
                        Device.BeginInvokeOnMainThread(() => DataToView(args.Data));
                        MainGrid.IsVisible = true;
                        break;
                }
            }
        }
    }
}
