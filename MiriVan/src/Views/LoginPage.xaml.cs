/*
 * Login screen that binds its entries to a login view model and reacts to the view model's Action
 * event. On success it pops itself; on failure it shows the message and focuses the named field.
 * The forgot-password and register buttons push child pages whose Completed event writes the
 * username back and shows their message. Completing the username entry moves focus to the password
 * entry, and completing that starts the login.
 */
using System;
using MiriVan.Controls;
using MiriVan.Models;
using MiriVan.ViewModels;
using MiriVan.Views.PopUps;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiriVan.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginPage : BasePage
	{
        LogInPageViewModel ViewModel;
		/// <summary>
		/// A non-empty email prefills the username, and a non-empty message is shown in a popup
		/// while the page is still being built.
		/// </summary>
		public LoginPage(EXAppViewModel basePageViewModel, string email = null, string message = null) : base(new BasePageData
            { BasePageViewModel = basePageViewModel, HideBasket = true, IsChild = true, BackToRoot = false })
        {
            InitializeComponent();
            BindingContext = ViewModel = new LogInPageViewModel(basePageViewModel);

            if(!string.IsNullOrEmpty(email))
                ViewModel.Username = email;
            if (!string.IsNullOrEmpty(message))
                DisplayMessage(message);

            // The header binds to the shared base view model instead of the login view model.
            HeaderGrid.BindingContext = ViewModel.Base;
            ViewModel.Action += DisplayAction;

            ForgotBtn.Clicked += async (s, e) =>
            {
                var page = new ForgotPasswordPage(ViewModel.Base, ViewModel.Username);
                // When the child page completes, its username replaces this page's username and
                // its message is shown here.
                page.Completed += (se, ea) =>
                {
                    ViewModel.Username = ea.Username;
                    DisplayMessage(ea.Message); 
                };
                await Navigation.PushAsync(page); 
            };

            RegisterBtn.Clicked += async (s, e) => 
            {
                var page = new RegisterPage(ViewModel.Base, fromLogin: true, email: ViewModel.Username);
                page.Completed += (se, ea) =>
                {
                    ViewModel.Username = ea.Username;
                    DisplayMessage(ea.Message);
                };
                await Navigation.PushAsync(page); 
            };

            // Only for this account code do both buttons lose their background colour.
            if(App.AccountCode == "vgl001")
            {
                ForgotBtn.BackgroundColor = Color.Transparent;
                RegisterBtn.BackgroundColor = Color.Transparent;
            }
        }

        async void DisplayMessage(string message)
        {
            // Messages go on the global popup stack with a single Ok button.
            await PopupNavigation.Instance.PushAsync(new AlertPopup(message, "Ok")); 
        }

        void DisplayAction(object sender, LoginFormActionArgs e)
        {
            if(e.Success)
            {
                // A successful login removes this page from the navigation stack without showing a
                // message.
                Navigation.PopAsync(); 
                return; 
            }

            DisplayMessage(e.Message);
            // Field types other than Username and Password leave focus where it is.
            switch(e.FieldType)
            {
                case LoginFormFieldType.Username: UsernameEntry.Focus(); break;
                case LoginFormFieldType.Password: PasswordEntry.Focus(); break;
            }
        }

        void UsernameCompleted(object sender, EventArgs e)
            => PasswordEntry.Focus();

        async void PasswordCompleted(object sender, EventArgs e)
            => await ViewModel.ProcessLogIn(false);
    }
}
