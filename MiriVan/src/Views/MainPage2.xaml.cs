/*
 * Main page that draws itself according to the state its view model reports: an error with a retry
 * button, a pulsing logo while loading, animated tiles on success, or a hand-off to salon
 * selection. The view model raises StateChanged, and SetState compares the new state with the
 * stored State before rebuilding MainGrid. SetState is async void, so a later event can arrive
 * while an earlier one is still awaiting. The running Loading loop watches the shared State field
 * to know when to stop. OnAppearing awaits the view model first, then makes the one-time jump to
 * bookings when the page was opened from a notification.
 */
using MiriVan.Models;
using MiriVan.ViewModels;
using Plugin.LocalNotification;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Versioning;
using System.Threading.Tasks;

using Xamarin.Forms;
using Color = Xamarin.Forms.Color;
using Constants = MiriVan.Services.Constants;

namespace MiriVan.Views
{
    public partial class MainPage2 : BasePage
    {
        /// <summary>
        /// Set by the constructor and read once in OnAppearing, then cleared so the bookings page
        /// is pushed only on the first appearance.
        /// </summary>
        bool FromNotification = false;
        bool ZalriroAlerted = false;
		double _Width, _Height;
		/// <summary>
		/// Holds the last state SetState applied. It starts as the enum's default value, so a first
		/// event carrying that same value is ignored.
		/// </summary>
		PageStateType State;
		readonly MainPageViewModel ViewModel;

		/// <summary>
		/// Views that the Success case unfolds in order, one every 300 ms.
		/// </summary>
		List<View> Tiles = new List<View>();
		public MainPage2(EXAppViewModel basePageViewModel, bool fromNotification = false) : base(new BasePageData()
		{
			BasePageViewModel = basePageViewModel,
			IsChild = false,
			BackToRoot = false,
			HideBasket = false,
			FirstLaunch = true
        })
        {
            InitializeComponent();
			FromNotification = fromNotification;
			// One view model instance is both the page's binding context and the source of the
			// state events handled below.
			BindingContext = ViewModel = new MainPageViewModel(basePageViewModel);

			// The header binds to the view model's Base rather than to the page's view model.
			HeaderGrid.BindingContext = ViewModel.Base;

            ViewModel.StateChanged += SetState;
        }



        private async void SetState(object sender, MainPageStateChangedArgs e)
        {
            // A repeated state is dropped, so a second Error event does not show another popup,
            // even with a different message.
            if (e.State != State)
            {
                State = e.State;
                switch (State)
                {
                    case PageStateType.Error:
                        // The grid is cleared together with its rows, so each state builds its
                        // layout from nothing.
                        MainGrid.Children.Clear();
						MainGrid.RowDefinitions.Clear();
						MainGrid.VerticalOptions = LayoutOptions.FillAndExpand;

						var button = new Controls.PancakeButton()
                        {
                            Padding = new Thickness(12),
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Spacing = 0,
                            ContentColor = Constants.AppConstants.GetColors().TextOnButton,
                            BackgroundColor = Constants.AppConstants.GetColors().Button,
                            CornerRadius = new CornerRadius(5),
                            ShadowType=Controls.PancakeButton.PanckakeButtonShadowType.None,
                            IsBGButton=false,
                            Margin=20,
                            Text="Try again"
                        };
                        // A new button is made and wired each time Error is entered, because the
                        // grid was just cleared.
                        button.Clicked += ImageButton_Clicked;
						// A single star row gives the button the whole height of the grid, so
						// CenterAndExpand places it in the middle.
						MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Star });

						MainGrid.Children.Add(button);
						// The popup is pushed after the retry button is in place, so closing it
						// leaves the button visible.
						await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PopUps.AlertPopup(e.Error, "Ok"));
						break;
                    case PageStateType.Loading:
						MainGrid.Children.Clear();
						MainGrid.RowDefinitions.Clear();
						MainGrid.VerticalOptions = LayoutOptions.FillAndExpand;

						// Accounts in this list get the square logo asset and all others get the
						// wide one. Tinting starts on and may be changed by the checks below.
						var logoImage = new Controls.TintedImage()
						{
                            Source= (App.AccountCode == "arq001" || App.AccountCode == "bts002" || App.AccountCode == "mlh002" || App.AccountCode == "udh001" || App.AccountCode == "sak003" || App.AccountCode == "eob001" || App.AccountCode == "ftf001" || App.AccountCode == "tbe002" || App.AccountCode == "shb001" || App.AccountCode == "gol001" || App.AccountCode == "leo001" || App.AccountCode == "ajh001" || App.AccountCode == "wkb001" || App.AccountCode == "kkh001" || App.AccountCode == "geo001" || App.AccountCode == "smh003" || App.AccountCode == "gmb001" || App.AccountCode == "tay002" || App.AccountCode == "ani001" || App.AccountCode == "cam002" || App.AccountCode == "fgs001" || App.AccountCode == "kli001" || App.AccountCode == "tva001" || App.AccountCode == "hcb001" || App.AccountCode == "ggh001" || App.AccountCode == "sar001" || App.AccountCode == "bes001" || App.AccountCode == "paz001" || App.AccountCode == "hlg001" || App.AccountCode == "grm001" || App.AccountCode == "dem001" || App.AccountCode == "thh001" || App.AccountCode == "rhb003" || App.AccountCode=="olo001" || App.AccountCode=="pch001" || App.AccountCode == "jac002") ? "LOGO_SQ" : "LOGO",
							ShouldTint = true,
                            Aspect = Aspect.AspectFit,
							HeightRequest = 250,
							VerticalOptions = LayoutOptions.CenterAndExpand,
							HorizontalOptions = LayoutOptions.CenterAndExpand,
						};

                        // Accounts in this list keep the logo untinted. Any other account, apart
                        // from the three excluded in the next condition, is tinted with the
                        // text-on-background colour.
                        if (App.AccountCode=="fdh001" || App.AccountCode=="iwb001" || App.AccountCode=="dgh002" || App.AccountCode=="spi005" || App.AccountCode == "sak003" || App.AccountCode == "grm001" || App.AccountCode == "lps002" || App.AccountCode == "rhb003" || App.AccountCode == "tbe002" || App.AccountCode == "dem001" || App.AccountCode == "tsy001" || App.AccountCode == "eob001" || App.AccountCode == "ftf001" || App.AccountCode == "fow001" || App.AccountCode == "rua001" || App.AccountCode == "tay002" || App.AccountCode == "bnd001" || App.AccountCode == "geo001" || App.AccountCode == "ani001" || App.AccountCode == "tom002" || App.AccountCode == "bes001")
                        {
                            logoImage.ShouldTint = false;
                        }
                        else if (App.AccountCode != "hai074" && App.AccountCode != "thg001" && App.AccountCode != "ico001")
                        {
							logoImage.Colour = Constants.AppConstants.GetColors().TextOnBackground;
						}
                        else if (App.AccountCode == "olo001" || App.AccountCode == "hrt001")
                        {
                            logoImage.Colour = Constants.AppConstants.GetColors().Button;
                        }
                        else if (App.AccountCode == "jac002")
                        {
							logoImage.Source = "LOGO_SQ";
							logoImage.ShouldTint = true;
							logoImage.Colour = Constants.AppConstants.GetColors().Primary;
						}

                        // The app-wide flag runs after the account checks, so it overrides their
                        // source, tint and colour.
                        if (App.IsJALMETRAApp)
                        {
							logoImage.Source = "LOGO_SQ";
							logoImage.ShouldTint = true;
							logoImage.Colour=Constants.AppConstants.GetColors().TextOnBackground;
						}

						MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Star });
						MainGrid.Children.Add(logoImage, 0, 0);

						// Each pass is one pulse of about 2 seconds: 1000 ms down to half size and
						// 1000 ms back. A later state change ends the loop only after the current
						// pulse finishes.
						while (State == PageStateType.Loading)
						{
							await logoImage.ScaleTo(0.50, 1000, Easing.SinIn);
							await logoImage.ScaleTo(1.0, 1000, Easing.SinInOut);
						}
						break;
                    case PageStateType.Success:

                        // Tiles are drawn first (scaled to zero and turned away) and then unfolded one
                        // by one; with 300 ms between each, five tiles take about 1.5 seconds to all appear.
                        await DrawTiles(e.Data);

						foreach (var tile in Tiles)
						{
							// The unfold is started on the main thread and not awaited, so the delay
							// alone sets the pace between tiles.
							Device.BeginInvokeOnMainThread(() =>
							{
								AnimateStarClicked(tile);
							});

							// At 300 ms per tile, the tenth tile starts about 2.7 seconds after
							// the first.
							await Task.Delay(300);
						}
						break;
					case PageStateType.SelectSalon:
						// The selection page gets the shared Base object, so a salon chosen there
						// is seen when the data is fetched again.
						var page = new SelectSalonPage(ViewModel.Base);
						page.Completed += async (object sender, EventArgs e) =>
						{
							// Returning from salon selection loads the page again for the chosen
							// salon, through Loading to Success or Error.
							await ViewModel.GetData("", true);
						};
                        await Navigation.PushAsync(page);
                        break;
                }
            }

        }


        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The view model's appearing work is awaited before any navigation, so the bookings
            // page opens only after that work is done.
            await ViewModel.OnAppearing();
            if (FromNotification) {
                await Navigation.PushAsync(new MyBookingsPage(ViewModel.Base));
                // Clearing the flag keeps a return to this page from pushing the bookings page
                // again.
                FromNotification = false;
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Layout often repeats the same size, so the stored width and height change only when
            // the allocated size differs.
            if (_Width != width || _Height != height)
            {
                _Width = width;
                _Height = height;
            }
        }
    }
}
