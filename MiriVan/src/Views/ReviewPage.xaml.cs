/*
 * Shows a thank-you and feedback screen after a payment, with a heading that depends on the
 * payment type, then reacts to a thumbs choice. A positive choice saves a feedback score of five
 * through the shared view model and opens a popup offering two external review links. Either popup
 * button resets the app to a new main page before opening its link. A negative choice pushes an
 * internal review page instead.
 */
using Rg.Plugins.Popup.Services;
using MiriVan.Models;
using MiriVan.ViewModels;
using MiriVan.Views.PopUps;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MiriVan.Views
{
    public partial class ReviewPage : BasePage
    {
        EXAppViewModel AppViewModel;

        public ReviewPage(EXAppViewModel appViewModel, MakePaymentType type)
            : base(new BasePageData()
            {
                BasePageViewModel = appViewModel,
                BackToRoot = true,
                HideBasket = true,
                IsChild = true,
            })
        {
            InitializeComponent();            

            BindingContext = AppViewModel = appViewModel;
            HeaderGrid.BindingContext = AppViewModel;

            // Payment types not matched below leave this prefix empty, so only the question is
            // shown.
            var title = "";
            if (type == MakePaymentType.PayAtSalon)
                title = "Thank you for your payment!".ToUpper() + Environment.NewLine + Environment.NewLine;
            else if (type == MakePaymentType.AppointmentDeposit)
                title = "Thank you for your deposit!".ToUpper() + Environment.NewLine + Environment.NewLine;
            else if (type == MakePaymentType.AppointmentBalance)
                title = "Thank you for your booking!".ToUpper() + Environment.NewLine + Environment.NewLine;
            
            TitleLbl.Text = title + "How did we do today?".ToUpper();

            // The event carries a bool, and true is treated as the positive choice.
            ThumbsView.ThumbSelected += async (s, e) => { await ThumbSelected(e); };
        }

        async Task ThumbSelected(bool e)
        {
            TitleLbl.Text = e ? "THANK YOU!" : "";

            // The short pause lets the heading change appear before the popup or navigation takes
            // over.
            await Task.Delay(200);

            if (e)
            {
                var popup = new ConfirmPopUp("Thank you for your feedback!" + Environment.NewLine + Environment.NewLine + "Why not share your experience?", "Google Review", "Facebook Review");
                popup.Confirmed += async (s, args) =>
                {
                    // Replacing MainPage drops the current navigation stack, so the user returns
                    // to the main page after visiting the link.
                    Application.Current.MainPage = new NavigationPage(new MainPage(AppViewModel, false));

                    await Launcher.OpenAsync("https://g.page/r/EXAMPLE_PLACE_ID/review");
                };
                popup.Cancelled += async (s, args) =>
                {
                    Application.Current.MainPage = new NavigationPage(new MainPage(AppViewModel, false));

                    await Launcher.OpenAsync("https://www.facebook.com/ExampleSalonPage/reviews/?ref=page_internal");
                };

                // Feedback is saved before the popup appears, whichever button is chosen later.
                await AppViewModel.LeaveFeedback(5, "");
                await PopupNavigation.Instance.PushAsync(popup);
            }
            else
            {
                // This path saves no score here and hands the same view model to the next page.
                await Navigation.PushAsync(new InternalReviewPage(AppViewModel));
            }
        }
    }
}
