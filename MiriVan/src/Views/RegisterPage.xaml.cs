/*
 * Registration form page: the constructor creates and binds the view model, optionally prefills
 * the username with a given email, and subscribes to the view model's Action event. Each entry's
 * Completed handler moves focus to the next field, and the last one submits through
 * ProcessRegister. Outcomes raised on Action reach DisplayAction, which navigates, shows an alert
 * popup or focuses the field at fault.
 */
using System;
using MiriVan.ViewModels;
using MiriVan.Models;
using System.Threading.Tasks;
using MiriVan.Views.PopUps;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiriVan.Views
{
	public partial class RegisterPage : BasePage
	{

		public EventHandler<LogInCompletedArgs> Completed;
		private RegisterPageViewModel ViewModel;

		private Boolean FromLogin;

		public RegisterPage(EXAppViewModel basePageViewModel, bool fromLogin = false, string email = "") : base(new BasePageData()
		{ BasePageViewModel = basePageViewModel, HideBasket = true, IsChild = true, BackToRoot = false})
		{
			InitializeComponent();

			BindingContext = ViewModel = new RegisterPageViewModel(basePageViewModel);
			FromLogin = fromLogin;

			if (!String.IsNullOrEmpty(email))
			{
				ViewModel.Username = email;
			}

			// The header binds to the view model's Base rather than to the page's own view model.
			HeaderGrid.BindingContext = ViewModel.Base;

			ViewModel.Action += async (s,e) => await DisplayAction(e);

			// The info label shows only when the account code begins with "hob".
			HOBInfoLbl.IsVisible = App.AccountCode.StartsWith("hob");
		}

		void FirstnameCompleted(object s, EventArgs e)
		{
			LastnameEntry.Focus();
		}

		void LastnameCompleted(object s, EventArgs e)
		{
			UsernameEntry.Focus();
		}

		void UsernameCompleted(object s, EventArgs e)
		{
			MobileEntry.Focus();
		}

		void MobileCompleted(object s, EventArgs e)
		{
			PasswordEntry.Focus();
		}

		void PasswordCompleted(object s, EventArgs e)
		{
			ConfirmPasswordEntry.Focus();
		}

		/// <summary>
		/// Finishing the last field submits the form.
		/// </summary>
		async void ConfirmPasswordCompleted(object s, EventArgs e)
		{
			await ViewModel.ProcessRegister();
		}

		void TermsTapped(object s, EventArgs e)
		{
			Xamarin.Essentials.Launcher.OpenAsync(ViewModel.Base.CoreData.Settings.TermsAndConditionsLink);
		}

		void PrivacyTapped(object s, EventArgs e)
		{
			Xamarin.Essentials.Launcher.OpenAsync(ViewModel.Base.CoreData.Settings.PrivacyPolicyLink);
		}

		async void DisplayMessage(String message)
		{
			await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Views.PopUps.AlertPopup(message, "Ok"), true);
		}

		async Task DisplayAction(LoginFormActionArgs args)
		{
			if (args.Success)
			{
				// A success with the message "loggedin" returns to the root page; any other
				// success only shows its message.
				if (args.Message == "loggedin")
				{ 
					await this.Navigation.PopToRootAsync();
				}
				else
				{
					DisplayMessage(args.Message);
				}
			}
			else
			{

				if (args.AlreadyRegistered)
				{
					// Inserting the forgot-password page beneath this one and then popping swaps
					// the page out, so going back skips registration; the entered username is
					// passed along.
					Navigation.InsertPageBefore(new ForgotPasswordPage(ViewModel.Base, ViewModel.Username), this);
					await Navigation.PopAsync();
					DisplayMessage(args.Message);
				}
				else
				{
					DisplayMessage(args.Message);

					// Focus moves to the field named in the failure; the default case leaves focus
					// where it is.
					switch (args.FieldType)
					{
						case LoginFormFieldType.Firstname:
							FirstnameEntry.Focus();
							break;
						case LoginFormFieldType.Lastname:
							LastnameEntry.Focus();
							break;
						case LoginFormFieldType.Username:
							UsernameEntry.Focus();
							break;
						case LoginFormFieldType.Mobile:
							MobileEntry.Focus();
							break;
						case LoginFormFieldType.Password:
							PasswordEntry.Focus();
							break;
						case LoginFormFieldType.ConfirmPassword:
							ConfirmPasswordEntry.Focus();
							break;
						default:
							break;
					}
				}
			}
		}

                         
	}
}
