/*
 * Extends the login view model with registration. It validates the extra fields and sends them to
 * ClientDataService.Register. It then signs in through the inherited ProcessLogIn with
 * fromRegister set, so only one Action result is raised. A country picker popup feeds
 * SelectedCountry, whose dialling code prefixes the mobile number. The constructor preselects the
 * country for the device region, falling back to a named default when the lookup reports "error".
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MiriVan.Models;
using MiriVan.Services;
using MiriVan.Views.PopUps;
using Xamarin.Forms;

namespace MiriVan.ViewModels
{
    public class RegisterPageViewModel : LogInPageViewModel
    {
        #region Public Properties

        public ICommand RegisterCommand { get; internal set; }

        public ICommand ShowPopupCommand { get; }

        public ICommand CountrySelectedCommand { get; }

        #endregion Public Properties

        #region Public Constructors

        public RegisterPageViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
            RegisterCommand = new Command(async () =>
            {
                await ProcessRegister();
            });

            // The popup receives CountrySelectedCommand, so a pick made in the popup flows back
            // into SelectedCountry.
            ShowPopupCommand = new Command(async _ =>
            {
                await ExecuteShowPopupCommand();
            });

            CountrySelectedCommand = new Command(country =>
            {
                // The as cast gives null for a parameter that is not a CountryModel, and that null
                // is stored.
                ExecuteCountrySelectedCommand(country as CountryModel);
            });

            var platform = PlatformDetailsService.GetPlatformDetails();
            var temp = Utils.CountryUtils.GetCountryModelByRegion(platform.region);

            // The region lookup signals failure with a CountryName of "error" rather than with
            // null.
            if (temp.CountryName != "error")
            {
                SelectedCountry = temp;
            }
            else
            {
                SelectedCountry = Utils.CountryUtils.GetCountryModelByName("United Kingdom");
            }
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Fields are checked in a fixed order, and the first failure wins. Each failure is tagged
        /// with a field code in its inner exception: "1" email, "2" password, "3" first name, "4"
        /// last name, "5" confirm password, "6" mobile.
        /// </summary>
        public async Task ProcessRegister()
        {
            try
            {
                Loading = true;

                //CHECK VALIDITY

                //first name
                if (string.IsNullOrEmpty(FirstName)) { throw new Exception("Please enter your first name", new Exception("3")); }
                //last name
                if (string.IsNullOrEmpty(LastName)) { throw new Exception("Please enter your last name", new Exception("4")); }
                //email
                if (string.IsNullOrEmpty(Username)) { throw new Exception("Please enter your email address", new Exception("1")); }
                // The email is checked and sent untrimmed here, while the later sign-in trims it.
                if (!APPServices.IsValidEmail(Username)) { throw new Exception("The email address is incorrect", new Exception("1")); }
                //phone no
                if (string.IsNullOrEmpty(Mobile)) { throw new Exception("Please enter your mobile number, so we can contact you regarding your appointmnets", new Exception("6")); }
                if (!APPServices.IsMobileValid(Mobile)) { throw new Exception("The mobile number is invalid", new Exception("6")); }
                //password
                if (string.IsNullOrEmpty(Password)) { throw new Exception("Please enter your password", new Exception("2")); }
                //confirm password
                if (string.IsNullOrEmpty(ConfirmPassword)) { throw new Exception("Please confirm your password", new Exception("5")); }
                // A mismatch is tagged "2", so the password field is marked rather than the
                // confirmation field.
                if (Password != ConfirmPassword) { throw new Exception("Passwords do not match", new Exception("2")); }

                // The mobile gets a plus and the selected country's code in front: for example,
                // code 44 and "7123456789" give "+447123456789". The social sign-in fields are
                // sent as empty strings.
                var data = new API_LogIn_Data
                {
                    Email = Username,
                    Password = Password,
                    Firstname = FirstName,
                    Lastname = LastName,
                    SmsOptout = SmsOpt,
                    EmailOptout = EmailOpt,
                    Mobile = $"+{SelectedCountry.CountryCode}{Mobile}",
                    PlatformDetails = PlatformDetailsService.GetPlatformDetails(),
                    Faccesstoken = "",
                    FBemail = "",
                    Fid = ""
                };

                BoolPlusString register = await ClientDataService.Register(data);

                // A failure with an empty Message does not throw and carries on to sign-in. A
                // message containing "registered" is tagged "R" for AlreadyRegistered, while other
                // messages get an empty tag that maps to no field.
                if (!register.Success && !string.IsNullOrEmpty(register.Message))
                {
                    bool alreadyRegistered = register.Message.Contains("registered");
                    throw new Exception(register.Message, new Exception(alreadyRegistered ? "R" : ""));
                }

                await Task.Delay(20);
                var loginSuccess = await ProcessLogIn(true);

                // Registration has already succeeded, so the event reports Success true either
                // way. Message is "loggedin" when sign-in worked, and sign-in's error text
                // otherwise.
                var successMsg = loginSuccess.Success ? "loggedin" : loginSuccess.Message;

                Loading = false;
                Action?.Invoke(null, new LoginFormActionArgs { Success = true, Message = successMsg });
            }
            catch (Exception ex)
            {
                Loading = false;

                LoginFormFieldType fieldType = LoginFormFieldType.NONE;
                var AlreadyReg = false;

                // An "R" tag sets AlreadyRegistered and leaves the field at NONE; the other codes
                // map to the field that failed.
                if (ex.InnerException != null)
                {
                    if (ex.InnerException.Message == "R")
                    {
                        AlreadyReg = true;
                    }
                    else if (ex.InnerException.Message == "1")
                    {
                        fieldType = LoginFormFieldType.Username;
                    }
                    else if (ex.InnerException.Message == "2")
                    {
                        fieldType = LoginFormFieldType.Password;
                    }
                    else if (ex.InnerException.Message == "3")
                    {
                        fieldType = LoginFormFieldType.Firstname;
                    }
                    else if (ex.InnerException.Message == "4")
                    {
                        fieldType = LoginFormFieldType.Lastname;
                    }
                    else if (ex.InnerException.Message == "5")
                    {
                        fieldType = LoginFormFieldType.ConfirmPassword;
                    }
                    else if (ex.InnerException.Message == "6")
                    {
                        fieldType = LoginFormFieldType.Mobile;
                    }
                }

                // Unlike ProcessLogIn, the outcome is raised only through Action, with a null
                // sender; nothing is returned.
                Action?.Invoke(null, new LoginFormActionArgs { Success = false, Message = ex.Message, FieldType = fieldType, AlreadyRegistered = AlreadyReg });
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Opens the popup with the current country preselected and pushes it with animation; the
        /// returned task completes when the push does.
        /// </summary>
        private Task ExecuteShowPopupCommand()
        {
            var popup = new ChooseCountryPopup(SelectedCountry);
            popup.CountrySelectedCommand = CountrySelectedCommand;
            return Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popup, true);
        }

        private void ExecuteCountrySelectedCommand(CountryModel country)
        {
            SelectedCountry = country;
        }

        #endregion Private Methods

        #region Private Fields

        //PROPERTY
        private CountryModel _selectedCountry;
        private bool _SmsOpt;
        private bool _EmailOpt;
        private string _Firstname;
        private string _Lastname;
        private string _Mobile;
        private string _ConfirmPassword;

        #endregion Private Fields

        #region Public Properties

        public CountryModel SelectedCountry
        {
            get { return _selectedCountry; }
            set
            {
                SetProperty(ref _selectedCountry, value);
            }
        }

        /// <summary>
        /// SmsOpt and EmailOpt are sent unchanged as SmsOptout and EmailOptout.
        /// </summary>
        public bool SmsOpt
        {
            get
            {
                return _SmsOpt;
            }
            set
            {
                _SmsOpt = value;
                OnPropertyChanged(nameof(SmsOpt));
            }
        }

        public bool EmailOpt
        {
            get
            {
                return _EmailOpt;
            }
            set
            {
                _EmailOpt = value;
                OnPropertyChanged(nameof(EmailOpt));
            }
        }

        public string FirstName
        {
            get
            {
                return _Firstname;
            }
            set
            {
                if (_Firstname != value)
                {
                    _Firstname = value;
                    OnPropertyChanged(nameof(FirstName));
                }
            }
        }

        public string LastName
        {
            get
            {
                return _Lastname;
            }
            set
            {
                if (_Lastname != value)
                {
                    _Lastname = value;
                    OnPropertyChanged(nameof(LastName));
                }
            }
        }

        public string Mobile
        {
            get
            {
                return _Mobile;
            }
            set
            {
                if (_Mobile != value)
                {
                    _Mobile = value;
                    OnPropertyChanged(nameof(Mobile));
                }
            }
        }

        public string ConfirmPassword
        {
            get
            {
                return _ConfirmPassword;
            }
            set
            {
                if (_ConfirmPassword != value)
                {
                    _ConfirmPassword = value;
                    OnPropertyChanged(nameof(ConfirmPassword));
                }
            }
        }

        #endregion Public Properties
    }
}
