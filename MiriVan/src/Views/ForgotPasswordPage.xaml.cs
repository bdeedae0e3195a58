/*
 * Collects a username for a password reset and hands the request to ForgotPasswordViewModel. The
 * outcome comes back through the view model's Action event. On success the page pops itself and
 * raises Completed with the message and username. On failure it may focus the username entry and
 * shows the message under the title for five seconds.
 */
using System;
using System.Timers;
using MiriVan.Controls;
using MiriVan.Models;
using MiriVan.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiriVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordPage : BasePage
    {
        ForgotPasswordViewModel ViewModel;
        public EventHandler<LogInCompletedArgs> Completed;

        public ForgotPasswordPage(EXAppViewModel basePageViewModel, string email = null) : base(new BasePageData
        {
            BasePageViewModel = basePageViewModel,
            IsChild = true,
            BackToRoot = false,
            HideBasket = true
        })
        {
            InitializeComponent();
            // Sets the default title through the main-thread branch.
            DisplayMessage(null);
            // The same view model instance serves as the page binding context and the field that
            // later handlers use.
            BindingContext = ViewModel = new ForgotPasswordViewModel(basePageViewModel);

            if(!string.IsNullOrEmpty(email))
            {
                ViewModel.Username = email;
            }
            
            // The header binds to the shared base view model rather than to this page's view
            // model.
            HeaderGrid.BindingContext = ViewModel.Base;

            ViewModel.Action += DisplayAction;
        }

        private void DisplayAction(object sender, LoginFormActionArgs e)
        {
            if(e.Success)
            {
                // PopAsync is not awaited, so Completed fires while the pop is still under way.
                Navigation.PopAsync();
                Completed?.Invoke(null, new LogInCompletedArgs
                {
                    Message = e.Message,
                    Username = ViewModel.Username
                });

                return;
            }

            if(e.FieldType == LoginFormFieldType.Username)
            {
                UsernameEntry.Focus();
            }

            DisplayMessage(e.Message);
        }
        
        async void UsernameCompleted(object s, EventArgs e)
        {
            // Returns nothing useful. Success or failure comes back only through DisplayAction.
            await ViewModel.ProcessForgotPassword();
        }

        void DisplayMessage(string message = null)
        {
            if (!string.IsNullOrEmpty(message))
            {
                TitleLbl.Text = "Forgot password" +
                    Environment.NewLine +
                    Environment.NewLine + message;
                
                // A one-shot timer fires once after 5000 ms and then clears the message.
                Timer t = new Timer(5000)
                {
                    AutoReset = false,
                    Enabled = true
                };

                t.Elapsed += (s, e) => {
                    DisplayMessage();
                };
            }
            else
            {
                // The timer's Elapsed handler calls this branch off the UI thread, so the label
                // update is marshalled to the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    TitleLbl.Text = "Forgot Password";
                });
            }
        }
    }
}
