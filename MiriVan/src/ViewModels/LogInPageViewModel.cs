/*
 * Validates the email and password fields and signs in through the shared base view model,
 * reporting the outcome both as the return value and through the Action event. Validation failures
 * are thrown as exceptions whose inner exception message is a field code: "1" for email and "2"
 * for password. The catch block turns that code into a LoginFormFieldType so the view can mark the
 * field. RegisterPageViewModel reuses ProcessLogIn with fromRegister set, which suppresses the
 * event so only one result is raised.
 */
using MiriVan.Models;
using MiriVan.Services;
using MiriVan.Services.SiQAPIService;
using MiriVan.Views.PopUps;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MiriVan.ViewModels
{
    public class LogInPageViewModel : BaseViewModel
    {
        public EventHandler<LoginFormActionArgs> Action;

        #region Public Properties

        public ICommand LogInCommand { get; internal set; }

        #endregion Public Properties

        #region Public Constructors

        public LogInPageViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
            LogInCommand = new Command(async () =>
            {
                await ProcessLogIn();
            });
        }

        #endregion Public Constructors

        #region Public Methods

        public async Task<LoginFormActionArgs> ProcessLogIn(bool fromRegister = false)
        {
            try
            {
                // Set before validation and cleared in both the success path and the failure path.
                Loading = true;

                //CHECK VALIDITY

                //email
                if (string.IsNullOrEmpty(Username)) { throw new Exception("Please enter your email address", new Exception("1")); }
                // The email is checked and sent trimmed; the password is sent exactly as entered.
                if (!APPServices.IsValidEmail(Username.Trim())) { throw new Exception("The email address is incorrect", new Exception("1")); }
                //password
                if (string.IsNullOrEmpty(Password)) { throw new Exception("Please enter your password", new Exception("2")); }

                var data = new API_LogIn_Data
                {
                    Email = Username.Trim(),
                    Password = Password,
                    PlatformDetails = PlatformDetailsService.GetPlatformDetails()
                };

                BoolPlusString logIn = await Base.LogIn(data);

                // Server failures carry no inner exception, so their field type stays NONE.
                if (!logIn.Success) { throw new Exception(logIn.Message); }

                Loading = false;

                var success = new LoginFormActionArgs { Success = true };

                if (!fromRegister)
                {
                    // Raised with this as the sender, whereas RegisterPageViewModel raises its
                    // results with a null sender.
                    Action?.Invoke(this, success);
                }

                return success;
            }
            catch(Exception ex)
            {
                Loading = false;

                LoginFormFieldType fieldType = LoginFormFieldType.NONE;

                // Only the inner exception's message is consulted; an unknown code leaves the
                // field type at NONE.
                if (ex.InnerException != null)
                {
                    if (ex.InnerException.Message == "1")
                    {
                        fieldType = LoginFormFieldType.Username;
                    }
                    else if (ex.InnerException.Message == "2")
                    {
                        fieldType = LoginFormFieldType.Password;
                    }
                }
                
                var failed = new LoginFormActionArgs { Success = false, Message = ex.Message, FieldType = fieldType };

                if (!fromRegister)
                {
                    Action?.Invoke(this, failed);
                }

                return failed;
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Fire-and-forget: the caller continues without waiting for the 2000 ms toast to finish.
        /// </summary>
        private async void Toast(string msg)
        {
            await ToastPopUpService.Toast(msg, 2000);
        }

        #endregion Private Methods

        #region Private Fields

        private bool _Loading;
        private string _Error;
        private string _Username;
        private string _Password;

        #endregion Private Fields

        #region Public Properties

        public bool Loading
        {
            get
            {
                return _Loading;
            }
            set
            {
                _Loading = value;
                OnPropertyChanged(nameof(Loading));
            }
        }

        /// <summary>
        /// A new value is shown as a toast instead of raising PropertyChanged; setting the same
        /// value again shows nothing.
        /// </summary>
        public string Error
        {
            get
            {
                return _Error;
            }
            set
            {
                if (_Error != value)
                {
                    _Error = value;
                    Toast(value);
                }
            }
        }

        public string Username
        {
            get
            {
                return _Username;
            }
            set
            {
                if (_Username != value)
                {
                    _Username = value;
                    OnPropertyChanged(nameof(Username));
                }
            }
        }

        public string Password
        {
            get
            {
                return _Password;
            }
            set
            {
                if (_Password != value)
                {
                    _Password = value;
                    OnPropertyChanged(nameof(Password));
                }
            }
        }

        #endregion Public Properties
    }
}
