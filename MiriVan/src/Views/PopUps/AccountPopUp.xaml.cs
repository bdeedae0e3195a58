/*
 * Shows an account menu popup whose visible sections follow the client's sign-in state, profile
 * image, app build and account code. Each menu button raises Completed with an
 * AccountPopUpActionType and then closes the popup, so the caller, not the popup, carries out the
 * chosen action. Sign-out is the exception: it logs out through the base view model and closes
 * without raising Completed. SortData sets the visibility rules, and it runs at construction and
 * again whenever the view model raises Action.
 */
using System;
using System.Threading.Tasks;
using MiriVan.ViewModels;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

using MiriVan.Models;
using Xamarin.Forms.PancakeView;
using FFImageLoading.Forms;
using MiriVan.Controls;
using System.Runtime.CompilerServices;

namespace MiriVan.Views.PopUps
{
    public partial class AccountPopUp : PopupPage
    {
        /// <summary>
        /// Raised before the popup is popped, so handlers run while it is still on the popup stack;
        /// with no subscriber a button press only closes the popup.
        /// </summary>
        public EventHandler<AccountPopUpActionType> Completed;
        AccountPopUpViewModel viewModel;

        public AccountPopUp(EXAppViewModel basePageViewModel, bool isMainLoading)
        {
            // Must come first, because every later step reads or changes controls named in the
            // XAML.
            InitializeComponent();
            BindingContext = viewModel = new AccountPopUpViewModel(basePageViewModel, false);
            // Re-running SortData here keeps the open popup in step with sign-in or image changes
            // reported by the view model.
            viewModel.Action += (s, e) =>
            {
                SortData();
            };

            // Sets the first visible state, before any Action event fires.
            SortData();

            // Android adds 25 to the safe-area inset: an inset of 24 gives a top padding of 49 on
            // Android and 24 elsewhere.
            double paddingTop = Device.RuntimePlatform == "Android" ? viewModel.Base.SafeAreaTop + 25 : viewModel.Base.SafeAreaTop;
            ContentGrid.Padding = new Thickness(20, paddingTop, 20, 20);

            // A left swipe past the 200 threshold closes the popup, like CloseTapped, without
            // raising Completed.
            SwipeGestureRecognizer swipeGesture = new SwipeGestureRecognizer { Direction = SwipeDirection.Left, Threshold = 200 };
            swipeGesture.Swiped += (s, e) => { Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true); };
            ContentGrid.GestureRecognizers.Add(swipeGesture);

            SignOutBtn.Clicked += async (s, e) =>
            {
                // LogOut is awaited before the pop, so the popup closes only after it finishes.
                await viewModel.Base.LogOut();
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            };
            SignInBtn.Clicked += async (s, e) =>
            {
                await ButtonClicked(AccountPopUpActionType.LogIn);
            };
            RegisterBtn.Clicked += async (s, e) =>
            {
                await ButtonClicked(AccountPopUpActionType.Register);
            };
            MyDetailsStkBtn.Clicked += async (s, e) =>
            {
                await ButtonClicked(AccountPopUpActionType.MyDetails);
            };
            // MyDetailsStkBtn and MyDetailsBtn raise the same action, as do the MySalon and
            // ChangeMySalon pairs below.
            MyDetailsBtn.Clicked += async (s, e) =>
            {
                await ButtonClicked(AccountPopUpActionType.MyDetails);
            };
            MyBookingstBtn.Clicked += async (s, e) =>
            {
                await ButtonClicked(AccountPopUpActionType.MyBookings);
            };
            MySalonBtn.Clicked += async (s, e) =>
            {
                await ButtonClicked(AccountPopUpActionType.MySalon);
            };
            MySalonLIBtn.Clicked += async (s, e) =>
            {
                await ButtonClicked(AccountPopUpActionType.MySalon);
            };
            ChangeMySalonBtn.Clicked += async (s, e) =>
            {
                await ButtonClicked(AccountPopUpActionType.ChangeMySalon);
            };
            ChangeMySalonLIBtn.Clicked += async (s, e) =>
            {
                await ButtonClicked(AccountPopUpActionType.ChangeMySalon);
            };
            MyGCBtn.Clicked += async (s, e) =>
            {
                await ButtonClicked(AccountPopUpActionType.MyGiftCards);
            };
            TCBtn.Clicked += async (s, e) =>
            {
                await ButtonClicked(AccountPopUpActionType.TCs);
            };
            // The branches are exclusive: the IsJALMETRAApp build ignores the account-code
            // relabels, and only this branch attaches the About handlers and makes them visible.
            if (App.IsJALMETRAApp)
            {
                ChangeMySalonBtn.Text = "SEARCH SALON DIRECTORY";
                ChangeMySalonLIBtn.Text = "SEARCH SALON DIRECTORY";
                AboutBtn.IsVisible = true;
                AboutBtn.Clicked += async (s, e) =>
                {
                    await ButtonClicked(AccountPopUpActionType.About);
                };
                AboutLiBtn.IsVisible = true;
                AboutLiBtn.Clicked += async (s, e) =>
                {
                    await ButtonClicked(AccountPopUpActionType.About);
                };
                RensanorLbl.IsVisible = true;
            }
            else if(App.AccountCode == "pch001")
            {
                MySalonBtn.Text = "MY CLINIC";
                MySalonLIBtn.Text = "MY CLINIC";

            }
            else if (App.AccountCode == "bts002")
            {
                MySalonBtn.Text = "MY SPA";
                MySalonLIBtn.Text = "MY SPA";
            }
        }

        /// <summary>
        /// Completed fires before the pop, so if a handler throws, the exception skips the pop and
        /// the popup stays open.
        /// </summary>
        async Task ButtonClicked(AccountPopUpActionType e)
        {
            Completed?.Invoke(this, e);
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);

        }

        public void CloseTapped(object sender, EventArgs e)
        {
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Can run any number of times, since each run sets every visibility it controls from the
        /// current state rather than toggling it.
        /// </summary>
        void SortData()
        {
            // Terms show only for this account code, and never in the IsJALMETRAApp build.
            TCBtn.IsVisible = App.AccountCode == "noc001" && !App.IsJALMETRAApp;
            // Exactly one of the user image and the placeholder is visible after this block.
            if (viewModel.Base.HasClientImage)
            {
                UserImg.IsVisible = true;
                UserImg.Source = viewModel.Base.ClientImage;
                PlaceholderImg.IsVisible = false;
            }
            else
            {
                UserImg.IsVisible = false;
                PlaceholderImg.IsVisible = true;
            }
            // Signed-in clients see UserStk and others see LogInStk, never both.
            if (viewModel.IsClientLoggedIn)
            {
                UserStk.IsVisible = true;
                LogInStk.IsVisible = false;
            }
            else
            {
                LogInStk.IsVisible = true;
                UserStk.IsVisible = false;
            }
            // The IsJALMETRAApp build always hides sign-out, even for a signed-in client.
            if (App.IsJALMETRAApp)
            {
                SignOutBtn.IsVisible = false;
                return;
            }
            // Set on every run outside the IsJALMETRAApp build, so the button stays visible
            // whatever the sign-in state.
            SignOutBtn.IsVisible = true;
        }
    }
}
