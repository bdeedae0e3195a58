/*
 * Builds a scrollable, grouped list of bookable services and lets the user add them to a basket,
 * checking questions, team members and linked services first. The view model raises StateChanged;
 * SetState switches which of the loading, error and list views is visible, and on Success
 * DataToView rebuilds one grid per category and registers each in the category header. A category
 * header tap scrolls to the matching grid, and a settled scroll selects the matching header item.
 * Grids and header items are matched through each category grid's AutomationId. Tapping a
 * service's button runs CheckSkinTestQuestions, then SetTeamMember, then CheckMandatoryServices,
 * and this order decides which popups appear.
 */
using System;
using MiriVan.Models;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MiriVan.ViewModels;
using MiriVan.Views.PopUps;
using Rg.Plugins.Popup.Services;
using System.Linq;
using Xamarin.Essentials;

namespace MiriVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServicesPage : BasePage
    {
        /// <summary>
        /// True until MainGrid_SizeChanged has done its one-time initial selection or scroll; it is
        /// cleared only when that step has been queued.
        /// </summary>
        private bool FirstLaunch = true;
        /// <summary>
        /// Last state applied by SetState; a state equal to this one is ignored.
        /// </summary>
        PageStateType State;
        /// <summary>
        /// Category to scroll to on first layout; set only when the page was opened with a
        /// category, otherwise null.
        /// </summary>
        private readonly string CategoryName;
        ServicesPageViewModel ViewModel;
        
        /// <summary>
        /// The Success flag of fromServices decides what its Message means: when true it is a
        /// category name to jump to, and when false it is a team member ID that the view model uses
        /// to limit bookings.
        /// </summary>
        public ServicesPage(EXAppViewModel basePageViewModel, BoolPlusString fromServices) : base(new BasePageData { BasePageViewModel = basePageViewModel, IsChild = true, BackToRoot = false, HideBasket = false })
        {
            InitializeComponent();

            if (fromServices.Success)
            {
                CategoryName = fromServices.Message;
            }

            // Exactly one of CategoryName and teamMemberId carries the message; the other stays
            // empty or null.
            string teamMemberId = fromServices.Success ? "" : fromServices.Message;

            BindingContext = ViewModel = new ServicesPageViewModel(basePageViewModel, teamMemberId);

            // The header binds to the shared base view model rather than the page view model, so
            // it shows app-wide data such as the basket.
            HeaderGrid.BindingContext = ViewModel.Base;
            
            // The handler is attached before the Loading call below so that later state changes
            // raised by the view model reach SetState.
            ViewModel.StateChanged += SetState;
            SetState(null, new ServicesPageStateChangedArgs { State = PageStateType.Loading });

            BasketBtn.Clicked += async (s, e) =>
            {
                await Navigation.PushAsync(new BasketPage(ViewModel.Base));
            };

            // Restyles the basket button for one specific account code; other accounts keep the
            // XAML style.
            if (App.AccountCode == "leo001")
            {
                BasketBtn.BackgroundColor = Services.Constants.AppConstants.GetColors().Background;
                BasketBtn.Border = new Xamarin.Forms.PancakeView.Border
                {
                    Thickness = 1,
                    DrawingStyle = Xamarin.Forms.PancakeView.BorderDrawingStyle.Default,
                    Color = Services.Constants.AppConstants.GetColors().TextOnPrimary
                };
                BasketBtn.TextSize = 10;
                BasketBtn.HeightRequest = 40;
            }


            // The event argument is the trimmed category name. It is compared with each trimmed
            // grid AutomationId, and if none matches the placeholder grid keeps an empty
            // AutomationId and no scroll happens.
            CatHeader.ItemSelected += async (s, e) =>
            {
                Grid scrollTo = new Grid();

                foreach (var item in MainGrid.Children)
                {
                    Grid view = (Grid)item;
                    if (view.AutomationId.Trim() == e)
                    {
                        scrollTo = view;
                        break;
                    }
                }

                if(!string.IsNullOrEmpty(scrollTo.AutomationId))
                {
                    // The short delay lets layout settle before reading scrollTo.Y; the 10 unit
                    // offset leaves a small gap above the category title.
                    await Task.Delay(10);
                    await MainScroll.ScrollToAsync(0, (scrollTo.Y - 10), true);
                }
            };

            
            // Works as a debounce. Each event records the offset, waits 500 ms, and acts only if
            // the view has not moved since, so the header follows only a scroll that has come to
            // rest.
            MainScroll.Scrolled += async (s, e) =>
            {
                if(e.ScrollY > 0)
                {
                    var snapPos = e.ScrollY;

                    await Task.Delay(500);
                    if(snapPos == MainScroll.ScrollY)
                    {
                        // Picks the first category whose next sibling starts more than 200 units
                        // below the resting offset. For example, with grids at Y 0, 600 and 1200
                        // and a rest at 450: 450 < 600 - 200 fails, then 450 < 1200 - 200
                        // succeeds, so the second category is selected.
                        for (int i = 0; i < MainGrid.Children.Count; i++)
                        {
                            // The final child, or a child whose next sibling is not a Grid, counts
                            // as the last category, so the trailing extra control is never cast or
                            // selected.
                            if (i == MainGrid.Children.Count - 1 || !(MainGrid.Children[i + 1] is Grid))
                            {
                                //Last
                                Grid view = (Grid)MainGrid.Children[i];
                                await CatHeader.SelectItem(view.AutomationId.Trim());
                                break;
                            }
                            else
                            {
                                Grid temp = (Grid)MainGrid.Children[i];
                                Grid next = (Grid)MainGrid.Children[i + 1];

                                if (snapPos < next.Y - 200)
                                {
                                    await CatHeader.SelectItem(temp.AutomationId.Trim());
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (MainGrid.Children.Count > 0)
                {
                    // At the top the first category is selected; nothing is selected while the
                    // grid is still empty.
                    Grid topView = (Grid)MainGrid.Children[0];
                    await CatHeader.SelectItem(topView.AutomationId.Trim());
                }

            };
        }
        /// <summary>
        /// Basket contents can change on other pages, such as BasketPage, so the button text and
        /// visibility are rebuilt each time the page appears, before the view model's own appearing
        /// work.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (ViewModel.Base.Basket.GetCount() > 0)
            {
                // For a basket of 3 items this shows "Go to basket  (3)"; an empty basket hides
                // the button.
                BasketBtn.Text = "Go to basket  (" + ViewModel.Base.Basket.GetCount() + ")";
                BasketBtn.IsVisible = true;
            }
            else
            {
                BasketBtn.IsVisible = false;
            }

            await ViewModel.OnAppearing();
        }
        /// <summary>
        /// Called after every add to the basket from this page so the button shows the new count at
        /// once.
        /// </summary>
        private void BasketChanged()
        {
            if (ViewModel.Base.Basket.GetCount() > 0)
            {
                BasketBtn.Text = "Go to basket  (" + ViewModel.Base.Basket.GetCount() + ")";
                BasketBtn.IsVisible = true;
            }
            else
            {
                BasketBtn.IsVisible = false;
            }
        }
        /// <summary>
        /// Rebuilds the whole list from scratch. Old rows and header items are cleared first, so
        /// calling it again does not duplicate categories.
        /// </summary>
        private void DataToView(List<ServiceCategory> data)
        {
            try
            {
                MainGrid.Children.Clear();
                CatHeader.Reset();

                // An empty list is turned into an exception so that the catch below shows the
                // error view with "No services found".
                if(data.Count < 1)
                {
                    throw new Exception("No services found");
                }

                var colors = Services.Constants.AppConstants.GetColors();
                var fonts = Services.Constants.AppConstants.GetFonts();
                var fontsizes = Services.Constants.AppConstants.GetLabelFontSizes();

                // Each category becomes one MainGrid child in its own auto-height row: a title in
                // row 0 and a grid of services in row 1. The grid's AutomationId is the untrimmed
                // category name; lookups here trim it, while MainGrid_SizeChanged compares it as
                // it stands.
                foreach (var cat in data)
                {

                    //Main category holder
                    Grid CategoryGrid = new Grid
                    {
                        AutomationId = cat.CategoryName,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        RowSpacing = 0,
                        RowDefinitions =
                        {
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto }
                        }
                    };

                    //Title

                    var Title = new Xamarin.Forms.PancakeView.PancakeView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        BackgroundColor = colors.Primary,
                        Margin = new Thickness(20, 0),
                        Padding = new Thickness(7),
                        CornerRadius = 5,
                        Shadow = null,

                        Content = new Label
                        {
                            Text = cat.CategoryName.Trim().ToUpper(),
                            HorizontalTextAlignment = TextAlignment.Center,
                            FontSize = fontsizes.Medium,
                            FontFamily = fonts.Bold,
                            TextColor = colors.TextOnPrimary
                        }
                        
                    };
                    // For one account code the title loses its colored background and is shown in
                    // lower case.
                    if(App.AccountCode == "leo001")
                    {
                        Title.BackgroundColor = Color.Transparent;
                        ((Label)Title.Content).Text = ((Label)Title.Content).Text.ToLower();
                        ((Label)Title.Content).FontSize = fontsizes.Medium;
                    }

                    CategoryGrid.Children.Add(Title, 0, 0);

                    Grid CategoryServicesGrid = new Grid
                    {
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        RowSpacing = 10,
                        Margin = new Thickness(5, 10)
                    };

                    //Add to main category holder
                    CategoryGrid.Children.Add(CategoryServicesGrid, 0, 1);

                    //Add category holder to main grid
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    // The row index equals the number of children before the add, so categories
                    // appear in the order of data.
                    MainGrid.Children.Add(CategoryGrid, 0, MainGrid.Children.Count);

                    // Holds the previous service's sub-category ID so that a heading is written
                    // only when it changes; services must be grouped by sub-category, or one
                    // sub-category gets a heading each time it reappears.
                    string subCatOld = "";

                    foreach (var service in cat.Services)
                    {
                        // Sub-category headings are shown only for one account code; they take
                        // their own auto row in the category's service grid.
                        if (App.AccountCode == "cll001" && service.SubCategoryID != subCatOld)
                        {

                            subCatOld = service.SubCategoryID;

                            CategoryServicesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                            CategoryServicesGrid.Children.Add(new Label
                            {
                                Text = service.SubCategory.Trim().ToUpper(),
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = fontsizes.Medium,
                                FontFamily = fonts.Bold,
                                Margin = new Thickness(0,10),
                                TextColor = colors.TextOnBackground
                            }, 0, CategoryServicesGrid.Children.Count);
                        }

                        // Each service uses row 0 for its name and price, row 1 for its
                        // description and button, and an optional divider after those.
                        Grid ServiceHolder = new Grid
                        {
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            Margin = new Thickness(15,0),
                            RowSpacing = 10,
                            RowDefinitions =
                            {
                                new RowDefinition { Height = GridLength.Auto },
                                new RowDefinition { Height = GridLength.Auto }
                            }
                        };

                        // Button caption and size depend on the account code: "BOOK" at 100x32 for
                        // two accounts, "add" at 70x25 otherwise.
                        var BookBtn = new Controls.PancakeButton
                        {
                            HorizontalOptions = LayoutOptions.EndAndExpand,
                            VerticalOptions = LayoutOptions.End,
                            Text = (App.AccountCode == "rhb003" || App.AccountCode == "bts002" ? "BOOK" : "add"),
                            ImageSize = 16,
                            HeightRequest = (App.AccountCode == "rhb003" || App.AccountCode == "bts002" ? 32 : 25),
                            WidthRequest = (App.AccountCode == "rhb003" || App.AccountCode == "bts002" ? 100 : 70),
                            ContentColor = colors.TextOnButton,
                            BackgroundColor = colors.Button,
                            CornerRadius = 5,
                            ShadowType = Controls.PancakeButton.PanckakeButtonShadowType.None,
                            IsBGButton = false
                        };

                        if(App.AccountCode == "leo001")
                        {
                            BookBtn.ImgSource = "";
                            BookBtn.BackgroundColor = Color.Transparent;
                            BookBtn.Text = "book";
                            BookBtn.TextSize = 10;
                        }

                        // Each loop iteration declares its own service variable, so every button
                        // books the service it was built for.
                        BookBtn.Clicked += async (s, e) =>
                        {
                            await CheckSkinTestQuestions(service);
                        };

                        Grid BookRow = new Grid
                        {
                            ColumnDefinitions =
                            {
                                new ColumnDefinition { Width = GridLength.Star },
                                new ColumnDefinition { Width = GridLength.Auto },

                            }
                        };

                        BookRow.Children.Add(new Label
                        {
                            Text = service.Service,
                            LineBreakMode = LineBreakMode.WordWrap,
                            FontSize = (App.AccountCode == "vgl001" || App.AccountCode == "rhb003" || App.AccountCode == "bts002" ) ? fontsizes.Medium + 3 : fontsizes.Medium,
                            TextColor = colors.TextOnBackground,
                        }, 0, 0);

                        if (App.AccountCode != "leo001")
                        {
                            // A price starting with "0" is hidden, so "0.00" shows nothing.
                            // Otherwise "25.00" shows as the currency symbol plus "25.00", with
                            // "From " in front when the salon's from-price setting is on.
                            BookRow.Children.Add(new Label
                            {
                                Text = (service.DefaultPrice.StartsWith("0") ? "" : ViewModel.Base.CoreData.Settings.FromPriceEnabledOnline ? "From " + Services.Constants.AppConstants.GetCurrency() + service.DefaultPrice : Services.Constants.AppConstants.GetCurrency() + service.DefaultPrice),
                                HorizontalTextAlignment = TextAlignment.End,
                                Margin = 0,
                                LineBreakMode = LineBreakMode.WordWrap,
                                FontSize = (App.AccountCode == "vgl001" || App.AccountCode == "rhb003" || App.AccountCode == "bts002" ) ? fontsizes.Medium + 3 : fontsizes.Medium,
                                FontFamily = (App.AccountCode == "rhb003" ? fonts.Regular : fonts.Bold),
                                TextColor = colors.TextOnBackground,
                            }, 1, 0);
                        }

                        //Add Service Name and Book button to Service Display
                        ServiceHolder.Children.Add(BookRow, 0, 0);

                        Grid BookRow2 = new Grid
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            ColumnDefinitions =
                            {
                                new ColumnDefinition { Width = GridLength.Star },
                                new ColumnDefinition { Width = GridLength.Auto },

                            }
                        };

                        // A service without a description leaves column 0 of the second row empty,
                        // and only the button is placed there.
                        if (!string.IsNullOrEmpty(service.ServiceDescription))
                        {

                            // For two account codes the description is moved into a popup opened
                            // from an info icon; other accounts show it inline in italics.
                            if(App.AccountCode == "rhb003" || App.AccountCode == "bts002")
                            {
                                var infoImg = new Controls.TintedImage
                                {
                                    Source = "info_crc",
                                    HeightRequest = 32,
                                    WidthRequest = 32,
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    Colour = colors.TextOnBackground,
                                    ShouldTint = true
                                };

                                var tap = new TapGestureRecognizer();
                                tap.Tapped += async (object sender, EventArgs e) =>
                                {
                                    AlertPopup popContent = new AlertPopup(service.Service + Environment.NewLine + Environment.NewLine + service.ServiceDescription, "Ok");
                                    await PopupNavigation.Instance.PushAsync(popContent, true);
                                };

                                infoImg.GestureRecognizers.Add(tap);

                                BookRow2.Children.Add(infoImg);
                            }
                            else
                            {
                                //Add info text to display
                                BookRow2.Children.Add(new Label
                                {
                                    Text = service.ServiceDescription,
                                    Margin = new Thickness(0, 0, 10, 0),
                                    FontFamily = fonts.Italic,
                                    LineBreakMode = LineBreakMode.WordWrap,
                                    FontSize = (App.AccountCode == "vgl001" ? fontsizes.Small + 3 : fontsizes.Small),
                                    TextColor = colors.TextOnBackground
                                });
                            }
                        }
                        
                        // The button sits in the auto-width column 1, so the description or icon
                        // in the star column wraps around it.
                        BookRow2.Children.Add(BookBtn, 1, 0);

                        //Add service info and spacer row to service display

                        ServiceHolder.Children.Add(BookRow2, 0, 1);

                        //Add Divider
                        if (service != cat.Services[cat.Services.Count - 1] || (App.AccountCode == "leo001"))
                        {
                            // The divider is placed after the rows already present, so it lands in
                            // a third, implicitly added row. Services other than the last in their
                            // category get one, and one account code gets one after every service.
                            ServiceHolder.Children.Add(new BoxView
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.StartAndExpand,
                                HeightRequest = 1,
                                BackgroundColor = colors.TextOnBackground.MultiplyAlpha(0.3)
                            }, 0, ServiceHolder.Children.Count);
                        }

                        //Add to category display 

                        CategoryServicesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                        // The row index matches the child count, which also counts any
                        // sub-category labels added above, so headings and services stay
                        // interleaved in order.
                        CategoryServicesGrid.Children.Add(ServiceHolder, 0, CategoryServicesGrid.Children.Count);

                    }

                    // The header item is the trimmed name, which matches the trimmed AutomationId
                    // that the scroll handlers compare against.
                    CatHeader.AddItem(cat.CategoryName.Trim(), false);

                }

                // For one account code a full-width button is appended after all categories to
                // open an external menu document. It is not a Grid, which is why the scroll
                // handler tests for Grid children.
                if (App.AccountCode == "tay002")
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    var SeeEverything = new Controls.PancakeButton
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.End,
                        Text = "See all services",
                        Padding = new Thickness(7),
                        ContentColor = colors.TextOnButton,
                        BackgroundColor = colors.Button,
                        CornerRadius = 5,
                        ShadowType = Controls.PancakeButton.PanckakeButtonShadowType.None,
                        IsBGButton = false,
                        Margin = new Thickness(15),
                    };

                    SeeEverything.Clicked += async (object sender, EventArgs e) =>
                    {
                        await Launcher.OpenAsync("https://salon-menu.example/uploads/service-menu.pdf");
                    };

                    MainGrid.Children.Add(SeeEverything, 0, MainGrid.Children.Count);
                }
            }
            catch (Exception ex)
            {
                // Any failure while building, including the empty-data case, switches the page to
                // the error view with the exception message.
                SetState(null, new ServicesPageStateChangedArgs { Error = ex.Message, State = PageStateType.Error });
            }

        }

        /// <summary>
        /// Questions are skipped when the service needs no skin test, when the basket records them
        /// as already answered, or when the home salon has no questions. Otherwise a correct answer
        /// sets the basket flag, so later services skip the popup, and a wrong answer stops the
        /// booking with an alert.
        /// </summary>
        private async Task CheckSkinTestQuestions(APIService service, bool forced = false)
        {
            if(!service.SkinTestRequired || ViewModel.Base.Basket.Data.Appointments.QuestionsAnswered || ViewModel.Base.CoreData.HomeSalon.Questions.Count < 1)
            {
                await SetTeamMember(service, forced);
            }
            else
            {
                QuestionsPopUp popContent = new QuestionsPopUp(ViewModel.Base.CoreData.HomeSalon.Questions);
                popContent.Answered += async (s, e) =>
                {
                    if (e)
                    {
                        ViewModel.Base.Basket.Data.Appointments.QuestionsAnswered = true;
                        await SetTeamMember(service, forced);
                    }
                    else
                    {
                        AlertPopup popContent2 = new AlertPopup("We cannot let you continue as you have answered one  or more questions incorrectly", "Ok");
                        await PopupNavigation.Instance.PushAsync(popContent2, true);
                    }
                };
                await PopupNavigation.Instance.PushAsync(popContent, true);
            }
        }

        /// <summary>
        /// A team member fixed for the page is always used, and false is passed as forced in that
        /// case. Otherwise the list from the view model decides: exactly two entries use the second
        /// one, more than two let the user pick in a popup, and fewer than two show an alert.
        /// </summary>
        private async Task SetTeamMember(APIService service, bool forced = false)
        {
            if (!string.IsNullOrEmpty(ViewModel.TeamMemberID))
            {
                await CheckMandatoryServices(service, ViewModel.Base.GetTeamMemberForID(ViewModel.TeamMemberID), false);
            }
            else
            {
                var FilteredList = await ViewModel.GetTMsForService(service.ServiceId);
                if (FilteredList.Count == 2)
                {
                    await CheckMandatoryServices(service, FilteredList[1], forced);
                }
                else if (FilteredList.Count > 2)
                {
                    SelectTMPopUp popContent = new SelectTMPopUp(FilteredList, false);
                    popContent.Completed += async (object sender, TeamMember teamMember) =>
                    {
                        await CheckMandatoryServices(service, teamMember, forced);
                    };
                    await PopupNavigation.Instance.PushAsync(popContent, true);
                }
                else
                {
                    await PopupNavigation.Instance.PushAsync(new AlertPopup("No team member available for the selected service.", "Ok"), true);
                }
            }
        }

        /// <summary>
        /// Adds the service, and if it lists mandatory services also adds one accompanying service
        /// linked back through MandataroryServiceFor. The accompanying service is always added with
        /// forced true, under the chosen team member when that is the page's team member and under
        /// AnyTeamMember otherwise.
        /// </summary>
        private async Task CheckMandatoryServices(APIService service, TeamMember teamMember, bool forced = false)
        {
            if (service.MandatoryServices != null && service.MandatoryServices.Count > 0)
            {
                bool CanAddMandatory = true;

                // If any mandatory service ID is already in the basket, no companion is added and
                // only the main service is booked.
                if(ViewModel.Base.Basket.GetCount() > 0)
                {
                    foreach (Basket_AppoointmentItem item in ViewModel.Base.Basket.Data.Appointments.ApptItems)
                    {
                        foreach (string svc in service.MandatoryServices)
                        {
                            if (svc == item.ServiceID)
                            {
                                CanAddMandatory = false;
                                break;
                            }
                        }
                        if (!CanAddMandatory) break;
                    }
                }
                

                if (CanAddMandatory)
                {
                    // With one mandatory ID, the main service is added first. The companion is
                    // added only when its lookup returns a non-empty ServiceId; otherwise the main
                    // service stays alone.
                    if (service.MandatoryServices.Count == 1)
                    {
                        ViewModel.AddToBasket(teamMember, service, forced);
                        var mandatoryService = ViewModel.Base.GetServiceForID(service.MandatoryServices[0]);

                        if (!string.IsNullOrEmpty(mandatoryService.ServiceId))
                        {
                            mandatoryService.MandataroryServiceFor = service.ServiceId;
                            ViewModel.AddToBasket(ViewModel.TeamMemberID == teamMember.TeamMemberID ? teamMember : ViewModel.Base.AnyTeamMember, mandatoryService, true);
                            BasketChanged();
                            // Popups this flow may still show, such as the questions or team
                            // member pickers, are closed before the notice so it is not stacked
                            // under them.
                            if(PopupNavigation.Instance.PopupStack.Count > 0)
                            {
                                await PopupNavigation.Instance.PopAllAsync(true);
                            }
                            await PopupNavigation.Instance.PushAsync(new AlertPopup("Your choice required other accompanying service which has been added to your basket automatically.", "Ok"), true);
                        }
                        else
                        {
                            // The main service was already added above, so only the basket button
                            // is refreshed.
                            BasketChanged();
                        }
                    }
                    else
                    {
                        // With several mandatory IDs, each is resolved, and those whose lookup has
                        // an empty ServiceId are dropped. One remaining service is added
                        // automatically, several are offered in a popup, and none leaves the main
                        // service alone.
                        List<APIService> MandatoryServiceList = new List<APIService>();
                        foreach (string svc in service.MandatoryServices)
                        {
                            MandatoryServiceList.Add(ViewModel.Base.GetServiceForID(svc));
                        }

                        List<APIService> FilteredServiceList = new List<APIService>();
                        foreach (APIService item in MandatoryServiceList)
                        {
                            if (!string.IsNullOrEmpty(item.ServiceId))
                            {
                                FilteredServiceList.Add(item);
                            }
                        }

                        if (FilteredServiceList.Count == 1)
                        {
                            ViewModel.AddToBasket(teamMember, service, forced);
                            var mandatoryService = FilteredServiceList[0];
                            mandatoryService.MandataroryServiceFor = service.ServiceId;
                            ViewModel.AddToBasket(ViewModel.TeamMemberID == teamMember.TeamMemberID ? teamMember : ViewModel.Base.AnyTeamMember, mandatoryService, true);
                            BasketChanged();
                            if(PopupNavigation.Instance.PopupStack.Count > 0)
                            {
                                await PopupNavigation.Instance.PopAllAsync(true);
                            }
                            await PopupNavigation.Instance.PushAsync(new AlertPopup("Your choice required other accompanying service which has been added to your basket automatically.", "Ok"), true);
                        }
                        else if (FilteredServiceList.Count > 1)
                        {
                            // In this branch the main service is added only when the user
                            // completes the selection popup, together with the chosen companion.
                            SelectMandatoryServicePopUp popContent = new SelectMandatoryServicePopUp(FilteredServiceList, false);
                            popContent.Completed += (object sender, APIService selectedService) =>
                            {
                                ViewModel.AddToBasket(teamMember, service, forced);
                                selectedService.MandataroryServiceFor = service.ServiceId;
                                ViewModel.AddToBasket(ViewModel.TeamMemberID == teamMember.TeamMemberID ? teamMember : ViewModel.Base.AnyTeamMember, selectedService, true);
                                BasketChanged();
                            };
                            if(PopupNavigation.Instance.PopupStack.Count > 0)
                            {
                                await PopupNavigation.Instance.PopAllAsync(true);
                            }
                            await PopupNavigation.Instance.PushAsync(popContent, true);
                        }
                        else
                        {
                            ViewModel.AddToBasket(teamMember, service, forced);
                            BasketChanged();
                        }
                    }
                }
                else
                {
                    ViewModel.AddToBasket(teamMember, service, forced);
                    BasketChanged();
                }
            }
            else
            {
                ViewModel.AddToBasket(teamMember, service, forced);
                BasketChanged();
            }

            // For one account code the basket page is opened after every add, including while a
            // selection popup is still waiting. The 500 ms delay lets the popup animations finish
            // first.
            if (App.AccountCode == "rhb003")
            {
                await Task.Delay(500);
                await Navigation.PushAsync(new BasketPage(ViewModel.Base));
            }

        }

        /// <summary>
        /// Runs the first-layout positioning once, after MainGrid has a height and item Y positions
        /// are therefore meaningful. With a requested category it selects and scrolls to it;
        /// without one it selects the first category.
        /// </summary>
        private void MainGrid_SizeChanged(object sender, EventArgs e)
        {
            if (FirstLaunch && !string.IsNullOrEmpty(CategoryName) && MainGrid.Height > 0)
            {
                Grid scrollTo = new Grid();

                foreach (var item in MainGrid.Children)
                {
                    // This is an exact comparison with the untrimmed AutomationId, and non-Grid
                    // children are skipped.
                    if (item is Grid view && view.AutomationId == CategoryName)
                    {
                        scrollTo = view;
                        break;
                    }
                }

                // If the requested category is not found, FirstLaunch stays true and the search
                // repeats on the next size change. The branch below is never taken while
                // CategoryName is set.
                if (!string.IsNullOrEmpty(scrollTo.AutomationId))
                {
                    // The selection and scroll are posted to the UI thread with a short delay so
                    // they run after the current layout pass.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Task.Delay(10);
                        await CatHeader.SelectItem(scrollTo.AutomationId.Trim());
                        await MainScroll.ScrollToAsync(0, (scrollTo.Y - 5), true);
                    });
                    FirstLaunch = false;
                }
            }
            else if (FirstLaunch && MainGrid.Height > 0 && MainGrid.Children.Count > 0)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    Grid topView = (Grid)MainGrid.Children[0];
                    await CatHeader.SelectItem(topView.AutomationId.Trim());
                });
                FirstLaunch = false;
            }
        }
        /// <summary>
        /// Switches which part of the page is visible. The same state twice in a row is ignored, so
        /// a second Success does not rebuild the list even if it carries new Data.
        /// </summary>
        public void SetState(object sender, ServicesPageStateChangedArgs args)
        {
            if (args.State != State)
            {
                State = args.State;
                switch (State)
                {
                    // Refreshing hides the header, spinner and error but leaves MainGrid as it is,
                    // so the current list stays on screen.
                    case PageStateType.Refreshing:

                        CatHeader.IsVisible = false;
                        ServiceIndicator.IsVisible = false;
                        ServiceIndicator.IsRunning = false;
                        ServiceError.IsVisible = false;

                        break;

                    // Every other element is hidden first, and only then is the spinner shown and
                    // started.
                    case PageStateType.Loading:

                        CatHeader.IsVisible = false;
                        ServiceIndicator.IsVisible = false;
                        ServiceIndicator.IsRunning = false;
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
                        // The message comes from the args, for example the one DataToView produces
                        // for an empty list.
                        ErrorLabel.Text = args.Error;

                        break;

                    // Success shows the list but does not make the category header visible.
                    case PageStateType.Success:

                        ServiceIndicator.IsVisible = false;
                        ServiceIndicator.IsRunning = false;
                        ServiceError.IsVisible = false;
                        MainGrid.IsVisible = true;

                        // Success without Data only changes visibility. Otherwise the list is
                        // rebuilt on the UI thread, since the event may be raised from another
                        // thread.
                        if (args.Data != null)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                DataToView(args.Data);
                            });
                        }

                        break;


                    default:

                        break;
                }
            }
        }
    }
}
