/*
 * Shows the home salon's courses as a vertical list of tappable cards, each opening a purchase
 * page for that course. Each time the page appears it first switches to a loading state, which
 * replaces the grid content with a spinner. It then rebuilds the grid from the view model's course
 * list and animates the cards one after another. Any failure while building replaces the content
 * with an error message. SetState and DrawData both rewrite MainGrid directly, and State records
 * which view SetState last applied.
 */
using MiriVan.Controls;
using MiriVan.Models;
using MiriVan.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MiriVan.Views
{
    public partial class CoursesPage : BasePage
    {
        /// <summary>
        /// Last state applied by SetState, which lets SetState skip a request that repeats the
        /// current state.
        /// </summary>
        PageStateType State;
        EXAppViewModel ViewModel;

        public CoursesPage(EXAppViewModel appViewModel) : base(new BasePageData
        {
            BackToRoot = false,
            BasePageViewModel = appViewModel,
            HideBasket = false,
            IsChild = true
        })
        {

            InitializeComponent();

            // The same view model is the page's binding context and the ViewModel field that
            // DrawData reads courses from.
            BindingContext = ViewModel = appViewModel;

            HeaderGrid.BindingContext = ViewModel;

        }

        async Task DrawData()
        {
            try
            {
                // Row definitions are not reset here; SetState's Loading branch, which OnAppearing
                // requests before calling this, clears them.
                MainGrid.Children.Clear();
                MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;
                MainGrid.RowSpacing = 0;
                MainGrid.Padding = new Thickness(0, 0, 0, 20);

                // Collects the created cards so they can be animated after all of them are in the
                // grid; each SingleItemView is stored as a PancakeView.
                List<Xamarin.Forms.PancakeView.PancakeView> pancakeViewList = new List<Xamarin.Forms.PancakeView.PancakeView>();

                var courses = ViewModel.CoreData.HomeSalon.Courses.Courses;

                // For this account code the courses are sorted by ascending DefaultPrice;
                // otherwise the view model's order is kept.
                if (App.AccountCode == "ftf001")
                {
                    courses = courses.OrderBy(x => x.DefaultPrice).ToList();
                }

                foreach (var course in courses)
                {
                    // The background image key depends on the account code through the nested
                    // conditional and falls back to "COURSES"; the price gets a "from" prefix.
                    var item = new SingleItemView
                    {
                        DescText = course.Description,
                        DetailsText = course.DetailedDescription,
                        BgImgSrc = App.AccountCode == "mlh002" ? "COURSE_ITEM" : App.AccountCode == "sak003" ? "LOYALTYBG" : "COURSES",
                        PriceText = "from " + course.FormattedPrice,
                    };


                    // This account shows the price without the "from" prefix.
                    if (App.AccountCode == "sbr002")
                    {
                        item.PriceText = course.FormattedPrice;
                    }

                    // ToLower makes the prefix check case-insensitive, so a description such as
                    // "WOW Deluxe" gets the "WOW" background for this account.
                    if (App.AccountCode == "cbr002" && course.Description.ToLower().StartsWith("wow"))
                    {
                        item.BgImgSrc = "WOW";
                    }

                    // The handler captures this iteration's course, so each card opens the
                    // purchase page for its own course.
                    item.Clicked += async (s, e) =>
                    {
                        var page = new BuySingleItemPage(ViewModel, MakePaymentType.Courses, course);
                        await Navigation.PushAsync(page);
                    };

                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    // Children.Count is read before the add, so after the clear the first card
                    // goes in row 0, the second in row 1, and so on.
                    MainGrid.Children.Add(item, 0, MainGrid.Children.Count);

                    pancakeViewList.Add(item);
                }

                foreach (var item in pancakeViewList)
                {
                    // Awaiting inside the loop runs the 300 ms bounce animations one after
                    // another, so five cards take about 1.5 seconds in total.
                    await item.ScaleYTo(1, 300, Easing.BounceOut);
                }
            }
            catch (Exception ex)
            {
                // Any exception while building replaces the list with the exception message
                // through the Error state.
                SetState(null, new BaseStateChangedEventArgs
                {
                    State = PageStateType.Error,
                    Error = ex.Message
                });
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Loading clears the grid and its rows before DrawData rebuilds them.
            SetState(null, new BaseStateChangedEventArgs { State = PageStateType.Loading });
            await DrawData();
        }

        void SetState(object sender, BaseStateChangedEventArgs e)
        {
            // A request for the state already in effect is ignored, so nothing is redrawn.
            if (e.State != State)
            {
                State = e.State;

                switch (State)
                {
                    case PageStateType.Loading:
                        MainGrid.Children.Clear();
                        MainGrid.RowDefinitions.Clear();
                        MainGrid.VerticalOptions = LayoutOptions.FillAndExpand;

                        var loading = new ActivityIndicator
                        {
                            Color = MiriVan.Services.Constants.AppConstants.GetColors().TextOnBackground,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            IsRunning = true,
                            IsEnabled = true,
                        };

                        // A single star row fills the grid, so the centred spinner sits in the
                        // middle of the page.
                        MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                        MainGrid.Children.Add(loading, 0, 0);
                        break;

                    case PageStateType.Success:
                        // DrawData changes MainGrid, so the redraw for Success is posted to the
                        // main thread.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DrawData();
                        });
                        break;

                    case PageStateType.Error:
                        MainGrid.Children.Clear();
                        MainGrid.RowDefinitions.Clear();
                        MainGrid.VerticalOptions = LayoutOptions.FillAndExpand;
                        // The text is the error message, a blank line, then the pull-to-refresh
                        // hint.
                        var error = new Label
                        {
                            Text = e.Error + Environment.NewLine + Environment.NewLine + "Pull to refresh",
                            Margin = new Thickness(20, 0),
                            TextColor = MiriVan.Services.Constants.AppConstants.GetColors().TextOnBackground,
                            FontSize = MiriVan.Services.Constants.AppConstants.GetLabelFontSizes().Medium,
                            VerticalTextAlignment = TextAlignment.Center,
                            HorizontalTextAlignment = TextAlignment.Center
                        };

                        MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                        // Added without a position, so the label lands in row 0, the single star
                        // row.
                        MainGrid.Children.Add(error);

                        break;
                }
            }
        }
    }
}
