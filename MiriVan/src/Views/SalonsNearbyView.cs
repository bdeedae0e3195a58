/*
 * Splits a list of nearby salons into fixed-size pages and shows them one page at a time inside a
 * Grid. The constructor chunks the list into SalonsNearbyViewData, builds one row-based Grid per
 * page up front, and shows the first. When there is more than one page, it adds a status label and
 * First/Prev/Next/Last buttons (only Prev/Next for exactly two pages). Button clicks move
 * actualPage, raise PageChanging and swap the visible page grid. Tapping a salon row stores that
 * salon as the current selection, records it in the visit history and pushes a main page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MiriVan.Controls;
using MiriVan.Models;
using static MiriVan.Services.Constants;
using static MiriVan.Services.LocalStorageService;
using MiriVan.Services.SiQAPIService;
using MiriVan.ViewModels;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MiriVan.Views
{
    public class SalonsNearbyView : Grid
    {
        /// <summary>
        /// Raised with a null sender and null args on every button click, before the new page is
        /// swapped in.
        /// </summary>
        public EventHandler PageChanging;
        private SalonsNearbyViewData Data;
        /// <summary>
        /// One prebuilt Grid per entry in Data.Pages, in the same order, so index actualPage - 1
        /// selects the visible page.
        /// </summary>
        private List<Grid> PageList;
        private PancakeButton FirstBtn;
        private PancakeButton PrevBtn;
        private PancakeButton NextBtn;
        private PancakeButton LastBtn;
        private Label StatusLbl;
        private Grid PageView;
        /// <summary>
        /// One-based index of the page on screen; it runs from 1 to Data.Pages.Count.
        /// </summary>
        private int actualPage;
        private int SalonsPerPage;
        /// <summary>
        /// Count of salons across all pages, used as the upper bound in the status text.
        /// </summary>
        private int totalSalons;

        /// <summary>
        /// Builds the page data and all page grids eagerly. If anything fails, Data.Success is
        /// false and the view is left with no rows or children.
        /// </summary>
        public SalonsNearbyView(List<JALMETRA_SalonNearby> salonList, int salonsPerPage = 20)
        {
            SalonsPerPage = salonsPerPage;
            try
            {
                // Throwing here sends null or empty input into the catch below, which marks Data
                // as unsuccessful.
                if (salonList is null || salonList.Count < 1)
                    throw new Exception();

                // A list that fits on one page becomes a single page holding salonList itself.
                if (salonList.Count <= salonsPerPage)
                {
                    Data = new SalonsNearbyViewData
                    {
                        Success = true,
                        Pages = new List<SalonsNearbyViewPageData>
                        {
                            new SalonsNearbyViewPageData
                            {
                                PageSalons = salonList
                            }
                        }
                    };
                }
                else
                {
                    // For example, 45 salons at 20 per page gives totalPages 2 and hasRest true,
                    // with 5 left over for a third page. A salonsPerPage of zero throws
                    // DivideByZeroException here, which the catch turns into Success false.
                    int totalPages = salonList.Count / salonsPerPage;
                    bool hasRest = salonList.Count % salonsPerPage > 0;

                    for (int p = 0; p < totalPages; p++)
                    {
                        // Page 0 creates Data and is seeded with salonList[0], so the inner loop
                        // only has to add indexes 1 through salonsPerPage - 1.
                        if (p == 0)
                        {
                            Data = new SalonsNearbyViewData
                            {
                                Success = true,
                                Pages = new List<SalonsNearbyViewPageData>
                                {
                                    new SalonsNearbyViewPageData
                                    {
                                        PageSalons = new List<JALMETRA_SalonNearby>
                                        {
                                            salonList[0]
                                        }
                                    }
                                }
                            };
                        }
                        else
                        {
                            Data.Pages.Add(new SalonsNearbyViewPageData
                            {
                                PageSalons = new List<JALMETRA_SalonNearby>()
                            });
                        }

                        // x runs from 1 to salonsPerPage. On page 0 the last pass is skipped
                        // because index 0 was already added, which keeps every full page at
                        // exactly salonsPerPage items.
                        for (int x = 1; x <= salonsPerPage; x++)
                        {
                            if (p == 0 && x == salonsPerPage)
                                break;

                            // On page 0 the index is x. Later pages use p * salonsPerPage + x - 1.
                            // With 20 per page, page 1 takes indexes 20 through 39.
                            int index = p == 0 ? x : x - 1 + (p * salonsPerPage);

                            Data.Pages[p].PageSalons.Add(salonList[index]);
                        }
                    }

                    // The leftover salons go to one extra page at index totalPages. With 45 salons
                    // and 20 per page, that page holds indexes 40 to 44.
                    if (hasRest)
                    {
                        Data.Pages.Add(new SalonsNearbyViewPageData
                        {
                            PageSalons = new List<JALMETRA_SalonNearby>()
                        });

                        for (int x = totalPages * salonsPerPage; x < salonList.Count(); x++)
                        {
                            Data.Pages[totalPages].PageSalons.Add(salonList[x]);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Pages stays null here, so the Success check below is the only thing guarding
                // against using it.
                Data = new SalonsNearbyViewData
                {
                    Success = false
                };
            }

            // With Success false, no rows or children are added at all.
            if (Data.Success)
            {
                actualPage = 1;
                // Only the last page can be short. Three pages with 5 on the last give 20 * 2 + 5
                // = 45.
                totalSalons = salonsPerPage * (Data.Pages.Count - 1) + Data.Pages.Last().PageSalons.Count();

                PageList = new List<Grid>();

                foreach (var page in Data.Pages)
                {
                    // Every page is laid out now, so later page switches only swap an existing
                    // Grid into PageView.
                    PageList.Add(GetPageContent(page.PageSalons));
                }

                // PageView is the host whose single child is replaced in ShowPage.
                PageView = new Grid
                {
                    Children =
                    {
                        PageList[0]
                    }
                };

                RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                Children.Add(PageView, 0, 0);

                // The status label and buttons exist only on this path. SetStatusLbl and ShowPage
                // depend on that, and they are only reached from here or from these buttons.
                if (Data.IsMultiPage)
                {
                    RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    Children.Add(StatusLbl = new Label
                    {
                        TextColor = AppConstants.GetColors().TextOnBackground
                    }, 0, 1);

                    // Must run after StatusLbl is assigned in the line above, because SetStatusLbl
                    // writes to it directly.
                    SetStatusLbl();

                    // With exactly two pages, First/Last would do the same as Prev/Next, so only
                    // two columns and two buttons are built. FirstBtn and LastBtn then stay null.
                    var twoHalf = Data.Pages.Count == 2;

                    var grid = new Grid();

                    if (twoHalf)
                    {
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                    }
                    else
                    {
                        for (int x = 0; x < 4; x++)
                        {
                            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                        }
                    }

                    // Starts hidden because the view opens on page 1.
                    PrevBtn = new PancakeButton
                    {
                        HeightRequest = 40,
                        Text = "Prev",
                        CornerRadius = new CornerRadius(5),
                        BackgroundColor = AppConstants.GetColors().Primary,
                        ContentColor = AppConstants.GetColors().TextOnPrimary,
                        IsVisible = false
                    };

                    PrevBtn.Clicked += async (s, e) => await BtnClicked(ControlBtnType.PREV);

                    NextBtn = new PancakeButton
                    {
                        HeightRequest = 40,
                        Text = "Next",
                        CornerRadius = new CornerRadius(5),
                        BackgroundColor = AppConstants.GetColors().Primary,
                        ContentColor = AppConstants.GetColors().TextOnPrimary
                    };

                    NextBtn.Clicked += async (s, e) => await BtnClicked(ControlBtnType.NEXT);

                    if (twoHalf)
                    {
                        grid.Children.Add(PrevBtn, 0, 0);
                        grid.Children.Add(NextBtn, 1, 0);
                    }
                    else
                    {
                        // Starts hidden for the same reason as PrevBtn. It is created only for
                        // three or more pages.
                        FirstBtn = new PancakeButton
                        {
                            HeightRequest = 40,
                            Text = "First",
                            CornerRadius = new CornerRadius(5),
                            BackgroundColor = AppConstants.GetColors().Primary,
                            ContentColor = AppConstants.GetColors().TextOnPrimary,
                            IsVisible = false
                        };

                        FirstBtn.Clicked += async (s, e) => await BtnClicked(ControlBtnType.FIRST);

                        LastBtn = new PancakeButton
                        {
                            HeightRequest = 40,
                            Text = "Last",
                            CornerRadius = new CornerRadius(5),
                            BackgroundColor = AppConstants.GetColors().Primary,
                            ContentColor = AppConstants.GetColors().TextOnPrimary
                        };

                        LastBtn.Clicked += async (s, e) => await BtnClicked(ControlBtnType.LAST);

                        grid.Children.Add(FirstBtn, 0, 0);
                        grid.Children.Add(PrevBtn, 1, 0);
                        grid.Children.Add(NextBtn, 2, 0);
                        grid.Children.Add(LastBtn, 3, 0);
                    }

                    // The button row sits below the status label in row 2.
                    RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    Children.Add(grid, 0, 2);
                }
            }
        }

        /// <summary>
        /// Changes the page number without bounds checks. It relies on ShowPage hiding the buttons
        /// that would go past the first or last page.
        /// </summary>
        private async Task BtnClicked(ControlBtnType type)
        {
            switch (type)
            {
                case ControlBtnType.FIRST:
                    //FIRST
                    actualPage = 1;
                    break;

                case ControlBtnType.LAST:
                    //LAST
                    actualPage = Data.Pages.Count;
                    break;

                case ControlBtnType.NEXT:
                    //NEXT
                    actualPage++;
                    break;

                case ControlBtnType.PREV:
                    //PREV
                    actualPage--;
                    break;
            }

            // Raised before ShowPage, so handlers run while the old page is still displayed.
            PageChanging?.Invoke(null, null);

            ShowPage();
        }

        /// <summary>
        /// Replaces the visible page grid and updates the status text and button visibility for
        /// actualPage.
        /// </summary>
        private void ShowPage()
        {
            // PageView must hold only one page at a time, so the old grid is removed before the
            // new one is added.
            PageView.Children.Clear();
            SetStatusLbl();

            // FirstBtn and LastBtn are null in two-page mode, hence the null checks. With two
            // pages, the first two branches cover both page numbers.
            if (actualPage == 1)
            {
                if (FirstBtn != null)
                    FirstBtn.IsVisible = false;

                PrevBtn.IsVisible = false;

                if (LastBtn != null)
                    LastBtn.IsVisible = true;

                NextBtn.IsVisible = true;
            }
            else if (actualPage == PageList.Count)
            {
                if (FirstBtn != null)
                    FirstBtn.IsVisible = true;

                PrevBtn.IsVisible = true;

                if (LastBtn != null)
                    LastBtn.IsVisible = false;

                NextBtn.IsVisible = false;
            }
            else
            {
                if (FirstBtn != null)
                    FirstBtn.IsVisible = true;

                PrevBtn.IsVisible = true;

                if (LastBtn != null)
                    LastBtn.IsVisible = true;

                NextBtn.IsVisible = true;
            }

            // Converts the one-based page number to a PageList index.
            PageView.Children.Add(PageList[actualPage - 1]);
        }

        private void SetStatusLbl()
        {
            int downValue = (SalonsPerPage * (actualPage - 1));
            // On the last page the upper bound is totalSalons, not a full page. With 45 salons and
            // 20 per page, page 1 reads "0 - 20 / 45" and page 3 reads "40 - 45 / 45".
            int upValue = actualPage == Data.Pages.Count ? totalSalons : (SalonsPerPage * actualPage);

            StatusLbl.Text = $"Page: {actualPage} / {Data.Pages.Count}, Showing: {downValue} - {upValue} / {totalSalons}";
        }

        /// <summary>
        /// Stacks salon rows 70 units high, with a 2-unit separator row between neighbours but not
        /// after the last. An empty list yields an empty Grid.
        /// </summary>
        private Grid GetPageContent(List<JALMETRA_SalonNearby> pageSalons)
        {
            var grid = new Grid();

            foreach (var salon in pageSalons)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = 70 });
                // A row definition is added before each child, so Children.Count equals the index
                // of the row just added.
                grid.Children.Add(GetSalonView(salon), 0, grid.Children.Count);

                // The comparison is against the last element, so if that same salon also appears
                // earlier in the list, it gets no separator there either.
                if (salon != pageSalons.Last())
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = 2 });
                    grid.Children.Add(new BoxView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HeightRequest = 2,
                        BackgroundColor = AppConstants.GetColors().TextOnBackground.MultiplyAlpha(0.5),
                    }, 0, grid.Children.Count);
                }
            }

            return grid;
        }

        /// <summary>
        /// Builds one tappable row: a 70x70 rounded image in a fixed column, with name, distance
        /// and address in the remaining width.
        /// </summary>
        private Grid GetSalonView(JALMETRA_SalonNearby salon)
        {
            TapGestureRecognizer tapGesture = new TapGestureRecognizer();
            // The handler sets App.AccountCode, fetches and saves the salon token, saves the
            // selected salon ID and appends a history entry. It does all of this before building
            // and pushing the page.
            tapGesture.Tapped += async (sender, e) =>
            {
                App.AccountCode = salon.AccountCode.ToLower();

                var storedSalonTokenID = await BSGAPIService.API_GetSalonTokenID(salon.SalonID);
                // The token is saved and then embedded in the history entry below, so both refer
                // to the same result of the API call.
                JALMETRA_SalonTokenID_Storage.Save(storedSalonTokenID);

                SelectedSalonIDStorage.Save(salon.SalonID);

                JALMETRA_SalonHistory_Storage.Add(new JALMETRA_VisitedSalon
                {
                    AccountCode = salon.AccountCode.ToLower(),
                    LastVisited = DateTime.Now,
                    TokenIDObj = storedSalonTokenID,
                    SalonID = salon.SalonID,
                    Name = salon.Name,
                    HasImage = salon.HasImage,
                    ImageLink = salon.ImageLink,
                });

                // If the main page type is NONE, a bare Page is pushed.
                Page page = new Page();

                // The page type is chosen from App.mainPageType. Each concrete page gets a new
                // EXAppViewModel(false).
                if (App.mainPageType == App.MainPageType.TILES)
                {
                    page = new MainPage2(new EXAppViewModel(false), false); ;
                }
                else if (App.mainPageType == App.MainPageType.ORIGINAL)
                {
                    page = new MainPage(new EXAppViewModel(false), false);
                }
                else if (App.mainPageType == App.MainPageType.BOTTOMMENU)
                {
                    page = new MainPage3(new EXAppViewModel(false), false);
                }

                // Pushes onto this view's Navigation, so the view must be hosted in a navigation
                // stack for the push to work.
                await Navigation.PushAsync(page);
            };

            Grid grid = new Grid
            {
                ColumnSpacing = 10,
                GestureRecognizers =
                {
                    tapGesture
                },
                HeightRequest = 70,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = 70 },
                    new ColumnDefinition { Width = GridLength.Star } 
                }
            };

            // Uses the salon image only when HasImage is true. Otherwise it uses the placeholder
            // source.
            grid.Children.Add(new PancakeView
            {
                HeightRequest = 70,
                WidthRequest = 70,
                VerticalOptions = LayoutOptions.Start,
                CornerRadius = new CornerRadius(5),
                Content = new CachedImage
                {
                    WidthRequest = 70,
                    HeightRequest = 70,
                    Aspect = Aspect.AspectFill,
                    Source = salon.HasImage ? salon.ImageLink : "SALONPLACEHOLDER",
                    LoadingPlaceholder = "SALONPLACEHOLDER",
                    ErrorPlaceholder = "SALONPLACEEHOLDER",
                }
            }, 0, 0);

            // Takes the first non-null address field, starting from Address4. Empty strings are
            // not skipped by ??, so an empty Address4 wins over a filled Address3.
            string address = salon.Address4 ?? salon.Address3 ?? salon.Address2 ?? salon.Address1;

            grid.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HeightRequest = 70,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Children =
                {
                    new Label
                    {
                        Text = salon.Name,
                        TextColor = AppConstants.GetColors().TextOnBackground
                    },
                    new StackLayout
                    {
                        Padding = 0,
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new Label
                            {
                                // The distance is formatted with the F fixed-point specifier and
                                // shown with a "miles away" suffix.
                                Text = $"{salon.DistanceM:F} miles away",
                                TextColor = AppConstants.GetColors().TextOnBackground,
                                FontFamily = AppConstants.GetFonts().Italic,
                                FontSize = AppConstants.GetLabelFontSizes().Small
                            },
                            new Label
                            {
                                Text = address,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                HorizontalTextAlignment = TextAlignment.End,
                                TextColor = AppConstants.GetColors().TextOnBackground,
                                FontSize = AppConstants.GetLabelFontSizes().Small
                            },
                        }
                    }
                }
            }, 1, 0);

            return grid;
        }
    }

    /// <summary>
    /// Holds the result of paging. Pages is null when Success is false.
    /// </summary>
    public class SalonsNearbyViewData
    {
        public bool Success { get; set; }
        /// <summary>
        /// True only when there is more than one page and the first page is non-null and non-empty.
        /// The constructor uses it to decide whether to build the paging controls.
        /// </summary>
        public bool IsMultiPage { get => Pages != null && Pages.Count > 1 && Pages[0].PageSalons != null && Pages[0].PageSalons.Count > 0; }
        public List<SalonsNearbyViewPageData> Pages { get; set; }
    }

    /// <summary>
    /// One page's slice of the salon list, in original order.
    /// </summary>
    public class SalonsNearbyViewPageData
    {
        public List<JALMETRA_SalonNearby> PageSalons { get; set; }
    }
}
