/*
 * Shows the home salon's service categories and team members as tappable tiles, where each tile
 * pushes a ServicesPage for that category or team member. On the first appearance, App.AccountCode
 * and App.IsJALMETRAApp decide the layout, images, titles and headings. Most accounts fill
 * BrowseView with two lists, while others use LeoBrowseView, a HorizontalSeparatedDoubleListView
 * placed in MainGrid, or a searchable two-column grid in GieGrid. OnSizeAllocated stores the page
 * size that OnAppearing and SearchTextChanged use to size tiles. In the searchable layout, the
 * entry's typing behaviour calls SearchTextChanged, which rebuilds leftGrid and rightGrid.
 * Wherever team members are listed, one who has Disablenewclientbookingonline set is left out
 * unless the client is logged in and not new.
 */
using MiriVan.Controls;
using MiriVan.Models;
using MiriVan.Services;
using static MiriVan.Services.Constants;
using static MiriVan.Services.LocalStorageService;
using MiriVan.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;

namespace MiriVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BrowseServicesPage : BasePage
    {
        /// <summary>
        /// Column grids of the searchable layout, created only by the second block in OnAppearing;
        /// SearchTextChanged clears and refills them, and only that layout's search entry calls it.
        /// </summary>
        Grid leftGrid;
        Grid rightGrid;
        /// <summary>
        /// Last size given by OnSizeAllocated; PageWidth sets tile sizes and PageHeight is passed
        /// to the mbb001 list view.
        /// </summary>
        double PageWidth, PageHeight;

        private readonly EXAppViewModel ViewModel;
        /// <summary>
        /// Stays true until the first OnAppearing has built a layout, so later appearances of the
        /// same page keep the views already built instead of adding them again.
        /// </summary>
        private bool FirstRun = true;

        /// <summary>
        /// The page is pushed as a child that keeps the basket visible; the same view model serves
        /// the base page, this page's bindings and the header.
        /// </summary>
        public BrowseServicesPage(EXAppViewModel appViewModel)
       : base(new BasePageData()
       {
           BackToRoot = false,
           BasePageViewModel = appViewModel,
           HideBasket = false,
           IsChild = true
       })
        {
            InitializeComponent();
            ViewModel = appViewModel;
            BindingContext = ViewModel;
            // HeaderGrid gets its own binding context set explicitly to the same view model as the
            // page.
            HeaderGrid.BindingContext = ViewModel;
        }
        /// <summary>
        /// Rebuilds both columns from scratch with only the entries whose name contains text. The
        /// caller lowercases text and each name is lowercased here, so matching ignores case. An
        /// empty string is contained in every name, so clearing the search restores the full lists.
        /// </summary>
        void SearchTextChanged(string text)
        {
            // Square tile size for two columns with 45 units of margin and gap; for example a
            // width of 375 gives (375 - 45) / 2 = 165.
            double viewSize = (PageWidth - 45) / 2;
            // The grids are live UI, so clearing and refilling them is queued on the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                // Children and row definitions are both cleared so that row indexes start again
                // from 0 for the filtered results.
                leftGrid.Children.Clear();
                leftGrid.RowDefinitions.Clear();
                rightGrid.Children.Clear();
                rightGrid.RowDefinitions.Clear();
                foreach (ServiceCategory category in ViewModel.CoreData.HomeSalon.CategorisedServices)
                {
                    if (category.CategoryName.ToLower().Contains(text))
                    {
                        // Each match gets its own row of height viewSize, and the tile is placed
                        // at row Children.Count, which is the next free row before it is added.
                        leftGrid.RowDefinitions.Add(new RowDefinition { Height = viewSize });
                        DoubleListItemView tile = new(new DoubleListItemViewModel
                        {
                            Image = category.HasImage && App.AccountCode != "ftf001" ? category.Image : "LOGO_SQ",
                            Title = category.CategoryName,
                            ItemClicked = async () => await Navigation.PushAsync(new ServicesPage(ViewModel, new BoolPlusString { Success = true, Message = category.CategoryName }))
                        }, viewSize)
                        {
                            Margin = new Thickness(0, 5),
                            ScaleY = 1, ScaleX = 1
                        };
                        leftGrid.Children.Add(tile, 0, leftGrid.Children.Count);
                    }
                }
                foreach (TeamMember tm in ViewModel.CoreData.HomeSalon.Salon.Team)
                {
                    // Team members are matched on FullName, but the tile shows only FirstName.
                    if (tm.FullName.ToLower().Contains(text))
                    {
                        bool add = true;
                        // Worked case: with the flag set, a logged-out client or a logged-in new
                        // client hides the member; only a logged-in returning client sees them.
                        if (tm.Disablenewclientbookingonline)
                        {
                            if (!ViewModel.Client.IsLoggedIn || ViewModel.Client.IsNewClient)
                                add = false;
                        }
                        if (add)
                        {
                            rightGrid.RowDefinitions.Add(new RowDefinition { Height = viewSize });
                            DoubleListItemView tile = new(new DoubleListItemViewModel
                            {
                                Image = tm.HasImage ? tm.Imageurl : "LOGO_SQ",
                                Title = tm.FirstName,
                                ItemClicked = async () => await Navigation.PushAsync(new ServicesPage(ViewModel, new BoolPlusString { Success = true, Message = tm.TeamMemberID }))
                            }, viewSize)
                            {
                                Margin = new Thickness(0, 5),
                                ScaleY = 1,
                                ScaleX = 1
                            };
                            rightGrid.Children.Add(tile, 0, rightGrid.Children.Count);
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Records the size on every allocation so that the next layout build or search uses the
        /// current page width.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            PageWidth = width;
            PageHeight = height;
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (FirstRun)
            {
                // The searchable two-column view is built only when every part of this test is
                // false: account "gie001", a salon name containing the given text, and not the JALMETRA
                // app. In that case FirstRun stays true here, so the block further down runs
                // instead. Every other account clears FirstRun and takes one of the branches
                // below.
                if (App.AccountCode != "gie001" || !ViewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("selledor") || App.IsJALMETRAApp)
                {
                    FirstRun = false;
                    List<DoubleListItemViewModel> left = new();
                    List<DoubleListItemViewModel> right = new();
                    // For leo001, kkh001 and zen004 outside the JALMETRA app, only categories are
                    // shown, in LeoBrowseView, and the standard BrowseView is hidden.
                    if ((App.AccountCode == "leo001" || App.AccountCode == "kkh001" || App.AccountCode =="zen004") && !App.IsJALMETRAApp)
                    {
                        BrowseView.IsVisible = false;
                        LeoBrowseView.IsVisible = true;
                        foreach (ServiceCategory category in ViewModel.CoreData.HomeSalon.CategorisedServices)
                        {
                            // A category without an image falls back to MYSALON for kkh001 and to
                            // LOGO_SQ for the other two accounts.
                            string image = category.HasImage ? category.Image : App.AccountCode == "kkh001" ? "MYSALON" : "LOGO_SQ";
                            left.Add(new DoubleListItemViewModel
                            {
                                Image = image,
                                Title = App.AccountCode == "kkh001" || App.AccountCode == "zen004" ? category.CategoryName : "",
                                ItemClicked = async () => await Navigation.PushAsync(new ServicesPage
                                (ViewModel, new BoolPlusString { Success = true, Message = category.CategoryName }))
                            });
                        }
                        // Team members are not listed in this layout; the right list stays empty
                        // and is never used.
                        await LeoBrowseView.AddViews(PageWidth, left);
                    }
                    else if (App.AccountCode == "mbb001" && !App.IsJALMETRAApp)
                    {
                        // MainGrid's contents are replaced by a single star-height row holding a
                        // HorizontalSeparatedDoubleListView with categories and team members. A
                        // failure anywhere in building it is caught and the page stays as far as
                        // it got.
                        try
                        {
                            BrowseView.IsVisible = false;
                            HorizontalSeparatedDoubleListView browse = new();
                            MainGrid.VerticalOptions = LayoutOptions.FillAndExpand;
                            MainGrid.Children.Clear();
                            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                            MainGrid.Children.Add(browse, 0, 0);
                            foreach (ServiceCategory category in ViewModel.CoreData.HomeSalon.CategorisedServices)
                            {
                                // A category without an image shows MYSALON here.
                                string image = category.HasImage ? category.Image : "MYSALON";
                                left.Add(new DoubleListItemViewModel
                                {
                                    Image = image,
                                    Title = category.CategoryName,
                                    ItemClicked = async () => await Navigation.PushAsync(new ServicesPage
                                    (ViewModel, new BoolPlusString { Success = true, Message = category.CategoryName }))
                                });
                            }
                            foreach (TeamMember tm in ViewModel.CoreData.HomeSalon.Salon.Team)
                            {
                                bool add = true;
                                if (tm.Disablenewclientbookingonline)
                                {
                                    if (!ViewModel.Client.IsLoggedIn || ViewModel.Client.IsNewClient)
                                        add = false;
                                }
                                if (add)
                                {
                                    right.Add(new DoubleListItemViewModel
                                    {
                                        Image = tm.HasImage ? tm.Imageurl : "LOGO_SQ",
                                        Title = App.AccountCode == "zap001" || App.AccountCode == "reg001" ? tm.NickName : tm.FirstName,
                                        ItemClicked = async () => await Navigation.PushAsync(new ServicesPage
                                        (ViewModel, new BoolPlusString { Success = false, Message = tm.TeamMemberID }))
                                    });
                                }
                            }
                            // This view is sized from PageHeight, unlike the width-based views in
                            // the other branches.
                            await browse.AddViews(PageHeight, "Categories", left, "Team members", right);
                        }
                        catch (Exception e)
                        {
                            string s = e.Message;
                        }
                    }
                    else if (App.AccountCode == "vgl001" && !App.IsJALMETRAApp)
                    {
                        // vgl001 lists one tile per service instead of per category. A service
                        // without an image falls back to its category's image and then to LOGO_SQ.
                        // Every service tile opens its category, not the single service.
                        foreach (ServiceCategory category in ViewModel.CoreData.HomeSalon.CategorisedServices)
                        {
                            foreach (APIService service in category.Services)
                            {
                                left.Add(new DoubleListItemViewModel
                                {
                                    Image = service.HasImage ? service.ServiceImage : category.HasImage ? category.Image : "LOGO_SQ",
                                    Title = service.Service,
                                    ItemClicked = async () => await Navigation.PushAsync(new ServicesPage
                                    (ViewModel, new BoolPlusString { Success = true, Message = category.CategoryName }))
                                });
                            }
                        }
                        // A fixed "ANY TEAM MEMBER" tile is added first, with an empty Message and
                        // Success = true.
                        right.Add(new DoubleListItemViewModel
                        {
                            Image = "ANYTM",
                            Title = "ANY TEAM MEMBER",
                            ItemClicked = async () => await Navigation.PushAsync(new ServicesPage
                                    (ViewModel, new BoolPlusString { Success = true, Message = "" }))
                        });
                        foreach (TeamMember teammember in ViewModel.CoreData.HomeSalon.Salon.Team)
                        {
                            // Only vgl001 reaches this branch, so the kkh001 test is false and
                            // members without an image always get LOGO_SQ.
                            string image = teammember.HasImage ? teammember.Imageurl : App.AccountCode == "kkh001" ? "MYSALON" : "LOGO_SQ";
                            bool add = true;
                            if (teammember.Disablenewclientbookingonline)
                            {
                                if (!ViewModel.Client.IsLoggedIn || ViewModel.Client.IsNewClient)
                                    add = false;
                            }
                            if (add)
                                right.Add(new DoubleListItemViewModel
                                {
                                    Image = image,
                                    Title = App.AccountCode == "reg001" ? teammember.NickName : teammember.FirstName,
                                    ItemClicked = async () => await Navigation.PushAsync(new ServicesPage
                                    (ViewModel, new BoolPlusString { Success = false, Message = teammember.TeamMemberID }))
                                });
                        }
                        // Both headings are empty here, and true is passed for the last argument,
                        // as hideSearch is in the default branch.
                        await BrowseView.AddViews(PageWidth, "", left, "", right, true);
                    }
                    else
                    {
                        // Default layout: categories on the left and team members on the right,
                        // both shown in BrowseView.
                        foreach (ServiceCategory category in ViewModel.CoreData.HomeSalon.CategorisedServices)
                        {
                            // The image is chosen in order: hgl001 always gets SERVICEBG, and
                            // dem001 always gets LOGO_SQ. Otherwise the category's own image is
                            // used unless the account is ftf001. Failing that, bes001 gets
                            // LOGO_ALT and every other account gets LOGO_SQ. For example, an
                            // ftf001 category that has an image still shows LOGO_SQ.
                            string image =  App.AccountCode == "hgl001" ? "SERVICEBG" : App.AccountCode == "dem001" ? "LOGO_SQ" : category.HasImage && App.AccountCode != "ftf001" ? category.Image : App.AccountCode == "bes001" ? "LOGO_ALT" : "LOGO_SQ";
                            if (!App.IsJALMETRAApp)
                            {
                                // These name-based images override the image chosen above. They
                                // apply only outside the JALMETRA app. For "tay002" the generic image
                                // is used only when nothing matched and the category has no image
                                // of its own.
                                if (App.AccountCode == "tay002")
                                {
                                    if (category.CategoryName.ToLower().Contains("favourite"))
                                        image = "FAV";
                                    else if (category.CategoryName.ToLower().Contains("cutting"))
                                        image = "CUT";
                                    else if (category.CategoryName.ToLower().Contains("styling"))
                                        image = "STY";
                                    else if (!category.HasImage)
                                        image = "SER";
                                }
                                if (App.AccountCode == "reg001" && category.CategoryName.ToLower().Contains("favourite"))
                                    image = "FAV";
                                if (App.AccountCode == "fgs001" && category.CategoryName.ToLower().Contains("favourite"))
                                    image = "FAV";
                                if (App.AccountCode == "tva001" && category.CategoryName.ToLower().Contains("favourite"))
                                    image = "FAV";
                            }
                            left.Add(new DoubleListItemViewModel
                            {
                                Image = image,
                                Title = category.CategoryName,
                                ItemClicked = async () => await Navigation.PushAsync(new ServicesPage
                                (ViewModel, new BoolPlusString { Success = true, Message = category.CategoryName }))
                            });
                        }
                        // tay002 gets an extra "All Services" tile at the end of the categories.
                        // Tapping it opens an external document through Launcher instead of
                        // pushing a page.
                        if (App.AccountCode == "tay002" && !App.IsJALMETRAApp)
                        {
                            left.Add(new DoubleListItemViewModel
                            {
                                Image = "OSER",
                                Title = "All Services",
                                ItemClicked = async () => await Launcher.OpenAsync("https://salon-menu.example/hair-menu.pdf")
                            });
                        }
                        foreach (TeamMember tm in ViewModel.CoreData.HomeSalon.Salon.Team)
                        {
                            bool add = true;
                            if (tm.Disablenewclientbookingonline)
                            {
                                if (!ViewModel.Client.IsLoggedIn || ViewModel.Client.IsNewClient)
                                    add = false;
                            }
                            if (add)
                                right.Add(new DoubleListItemViewModel
                                {
                                    Image = tm.HasImage ? tm.Imageurl : App.AccountCode == "bes001" ? "LOGO_ALT" : "LOGO_SQ",
                                    Title = App.AccountCode == "ftf001" ? $"{tm.FirstName} - {tm.LastName}" : App.AccountCode == "zap001" || App.AccountCode == "reg001" ? tm.NickName : App.AccountCode == "gry001" ? tm.FirstName + Environment.NewLine + tm.PublicNotes : tm.FirstName,
                                    IsFav = App.FavouritesEnabled ? FavouriteStylistStorage.TmIsFav(tm.TeamMemberID) : false,
                                    ItemClicked = async () => await Navigation.PushAsync(new ServicesPage
                                    (ViewModel, new BoolPlusString { Success = false, Message = tm.TeamMemberID }))
                                });
                        }
                        // Ordering by !IsFav puts favourites (false keys) first. OrderBy is
                        // stable, so the team order is kept inside each group.
                        right = right.OrderBy(x => !x.IsFav).ToList();
                        string leftHeading = "Categories:";
                        // tva001 labels the left column "Services:" instead of "Categories:".
                        if (App.AccountCode == "tva001")
                            leftHeading = "Services:";
                        // hideSearch is passed to BrowseView.AddViews as its last argument.
                        bool hideSearch = true;
                        if (App.AccountCode == "gie001" && (ViewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("selledor")) && !App.IsJALMETRAApp)
                            hideSearch = false;
                        await BrowseView.AddViews(PageWidth, leftHeading, left, "Team members:", right, hideSearch);
                    }
                }
            }
            // Reached only when the test above was skipped, so FirstRun is still true. This builds
            // the searchable layout in GieGrid: a search entry above a three-column grid of
            // categories and team members.
            if (FirstRun)
            {
                FirstRun = false;
                // Same tile size as in SearchTextChanged, for example 165 for a width of 375.
                double viewSize = (PageWidth - 45) / 2;
                BrowseView.IsVisible = false;
                GieGrid.IsVisible = true;
                GieGrid.Margin = new Thickness(15, 0);
                // GieGrid is given two auto-height rows, replacing any rows it had.
                GieGrid.RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }

                };
                // The outer columns hold the two lists and share the width equally. The 3-unit
                // middle column holds the separator. Row 0 holds the headings and row 1 holds the
                // scrolling lists.
                Grid grid = new()
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = 3 },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Star }
                    }
                };
                grid.Children.Add(new Label
                {
                    FontSize = AppConstants.GetLabelFontSizes().Medium,
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = "Categories:"
                }, 0, 0);
                grid.Children.Add(new Label
                {
                    FontSize = AppConstants.GetLabelFontSizes().Medium,
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = "Team members:"
                }, 2, 0);
                // The columns use zero row spacing, so the gap between tiles comes only from each
                // tile's vertical margin of 5.
                leftGrid = new Grid { RowSpacing = 0 };
                rightGrid = new Grid { RowSpacing = 0 };
                grid.Children.Add(new SafeScrollView
                {
                    Content = leftGrid
                }, 0, 1);
                grid.Children.Add(new SafeScrollView
                {
                    Content = rightGrid
                }, 2, 1);
                // The separator line is the text colour at 10% opacity for tay002 and 50% for
                // every other account.
                BoxView sep = new()
                {
                    WidthRequest = 3,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = AppConstants.GetColors().TextOnBackground.MultiplyAlpha(App.AccountCode == "tay002" ? 0.1 : 0.5)
                };
                grid.Children.Add(sep, 1, 0);
                // Spanning both rows makes the separator run beside the headings as well as the
                // lists.
                Grid.SetRowSpan(sep, 2);
                // The initial lists are not filtered: every category is shown, and team members
                // are left out only by the new-client rule.
                foreach (ServiceCategory category in ViewModel.CoreData.HomeSalon.CategorisedServices)
                {
                    DoubleListItemView tile = new(new DoubleListItemViewModel
                    {
                        Image = category.HasImage ? category.Image : "LOGO_SQ",
                        Title = category.CategoryName,
                        ItemClicked = async () => await Navigation.PushAsync(new ServicesPage(ViewModel, new BoolPlusString { Success = true, Message = category.CategoryName }))
                    }, viewSize)
                    {
                        Margin = new Thickness(0, 5),
                        ScaleY = 1,
                        ScaleX = 1
                    };
                    // Adding a tile is queued on the main thread. Children.Count is read when each
                    // queued action runs, so tiles still fill rows 0, 1, 2 and so on in the order
                    // they were queued.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        leftGrid.Children.Add(tile, 0, leftGrid.Children.Count);
                    });
                }
                foreach (TeamMember tm in ViewModel.CoreData.HomeSalon.Salon.Team)
                {
                    bool add = true;
                    if (tm.Disablenewclientbookingonline)
                    {
                        if (!ViewModel.Client.IsLoggedIn || ViewModel.Client.IsNewClient)
                            add = false;
                    }
                    if (add)
                    {
                        // Each team member gets a row of height viewSize before its tile is queued
                        // for that row.
                        rightGrid.RowDefinitions.Add(new RowDefinition { Height = viewSize });
                        DoubleListItemView tile = new(new DoubleListItemViewModel
                        {
                            Image = tm.HasImage ? tm.Imageurl : "LOGO_SQ",
                            Title = tm.FirstName,
                            ItemClicked = async () => await Navigation.PushAsync(new ServicesPage(ViewModel, new BoolPlusString { Success = true, Message = tm.TeamMemberID }))
                        }, viewSize)
                        {
                            Margin = new Thickness(0, 5),
                            ScaleY = 1,
                            ScaleX = 1
                        };
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            rightGrid.Children.Add(tile, 0, rightGrid.Children.Count);
                        });
                    }
                }
       
                Entry searchEntry = new()
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    Placeholder = "search here",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0, 0, 0, 10),
                    BackgroundColor = AppConstants.GetColors().Background,
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    FontSize = AppConstants.GetLabelFontSizes().Medium
                };
                // The search command runs once typing has stopped for 1000 ms. A minimum length of
                // 0 lets an empty entry run it too, which restores the full lists. The keyboard
                // stays open.
                searchEntry.Behaviors.Add(new UserStoppedTypingBehavior
                {
                    MinimumLengthThreshold = 0,
                    ShouldDismissKeyboardAutomatically = false,
                    StoppedTypingTimeThreshold = 1000,
                    Command = new Command(() => 
                    {
                        // Lowercasing here pairs with the lowercased names in SearchTextChanged to
                        // make the search case-insensitive.
                        SearchTextChanged(searchEntry.Text.ToLower());
                    })
                });
                // The search entry goes in GieGrid's first row, above the grid of columns.
                GieGrid.Children.Add(searchEntry, 0, 0);
                GieGrid.Children.Add(grid, 0, 2);
            }

        }
    }
}
