/*
 * Backs a screen where a signed-in client edits and saves their own details, looks up an address
 * by post code, uploads a profile image and can ask to erase their account. Init copies the stored
 * client held by Base into the bindable properties. ProcessSubmit validates those properties,
 * writes them back onto that same client object, sends it to the client data API and reloads it.
 * Each outcome is reported through the inherited Action event as LoginFormActionArgs, with a
 * FieldType naming the field at fault when validation fails, while Loading and PostCodeLoading
 * mark work in progress. Two extra events hand the view an address list to choose from and a
 * request to confirm erasure.
 */
using MiriVan.Models;
using MiriVan.Services;
using static MiriVan.Services.Constants;
using MiriVan.Views;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
namespace MiriVan.ViewModels
{
    public class MyDetailsViewModel : RegisterPageViewModel
    {
        /// <summary>
        /// Raised with null sender and arguments by ForgetMeCommand; the erase itself happens only
        /// in ExecuteForgetMe, which nothing in this class calls.
        /// </summary>
        public EventHandler GetForgetMeConfirmation;
        /// <summary>
        /// Raised by PostCodeLookUp when the lookup returns zero or several addresses, so the view
        /// can offer the list instead of the address lines being filled in.
        /// </summary>
        public EventHandler<AddressList> AddressesRetrieved;
        private bool _HasPostCodeLookup;


        /// <summary>
        /// Cached parts of DOB, refreshed by its setter and copied to the client on submit; HasDOB
        /// is false while DOB holds the 1900-01-01 placeholder, so no birth date is sent or
        /// compared.
        /// </summary>
        private bool HasDOB = false;
        private int DOB_Year = 0;
        private int DOB_Month = 0;
        private int DOB_Day = 0;
        private DateTime _DOB;
        private Color _DobColor;
        private string _AddressLine1;
        private string _AddressLine2;
        private string _Town;
        private string _County;
        private string _PostCode;
        /// <summary>
        /// Set true just before the form values are written onto Base.Client, and cleared only
        /// after the update succeeds. A failed update leaves those values already on Base.Client,
        /// so HasDataChanged would then see no difference; this flag makes the next submit send
        /// them again.
        /// </summary>
        protected bool _UnsavedClientEdits;
        public ICommand SubmitCommand { get; internal set; }
        public ICommand PostCodeCommand { get; internal set; }
        public ICommand ForgetMeCommand { get; internal set; }
        /// <summary>
        /// Init runs first so the properties hold the stored client before the view binds; each
        /// command wraps a method that catches its own errors and reports them through Action.
        /// </summary>
        public MyDetailsViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
            Init();
            HasPostCodeLookup = Base.CoreData.Settings.IsPostcodeLookupEnabled;
            PostCodeLoading = false;
            SubmitCommand = new Command(async () =>
            {
                await ProcessSubmit();
            }
            );
            PostCodeCommand = new Command(async () =>
            {
                await PostCodeLookUp();
            }
           );
            ForgetMeCommand = new Command(() =>
            {
                ForgetMe();
            }
           );

        }
        private void ForgetMe()
        {
            GetForgetMeConfirmation?.Invoke(null, null);
        }
        /// <summary>
        /// Asks the API to erase the client by Cid, and logs out only if that call succeeds, then
        /// reports the message; a failed call is thrown, skips the logout and has its message
        /// reported from the catch.
        /// </summary>
        public async Task ExecuteForgetMe()
        {
            try {
                Loading = true;
                var apiResult = await Services.SiQAPIService.ClientDataAPIService.API_ForgetME(Base.Client.Cid);
                if (!apiResult.Success) {
                    throw new Exception(apiResult.Message);
                }

                await Base.LogOut();
                Action?.Invoke(null, new LoginFormActionArgs()
                {
                    Success = false,
                    FieldType = LoginFormFieldType.NONE,
                    Message = $"You have been successfully delete all your data from our system. If you wish to make a booking with us, please register again."
                });
            } catch (Exception ex) {
                Action?.Invoke(null, new LoginFormActionArgs()
                {
                    Success = true,
                    Message = ex.Message
                });
            } finally {
                Loading = false;
            }
        }
        /// <summary>
        /// Copies the stored client into the bindable properties, overwriting any unsaved edits;
        /// UploadImage calls it again after reloading the client.
        /// </summary>
        private void Init()
        {

            Username = Base.Client.Email;
            FirstName = Base.Client.FirstName;
            LastName = Base.Client.LastName;
            Mobile = Base.Client.Mobile;
            EmailOpt = Base.Client.EmailOptout;
            SmsOpt = Base.Client.SmsOptout;
            // A year, month or day below 1 means no birth date is stored, so the 1900-01-01
            // placeholder is used, which the DOB setter turns into HasDOB false. Because _DOB
            // starts as DateTime.MinValue, this first assignment always passes the setter's change
            // check.
            DOB = (Base.Client.BYear < 1 || Base.Client.BMonth < 1 || Base.Client.BDay < 1) ? new DateTime(1900, 1, 1) : new DateTime(Base.Client.BYear, Base.Client.BMonth, Base.Client.BDay);
            AddressLine1 = Base.Client.Address1;
            AddressLine2 = Base.Client.Address2;
            Town = Base.Client.Town;
            County = Base.Client.County;
            PostCode = Base.Client.Postcode;
        }

        /// <summary>
        /// Sends the image, then reloads the client, reruns Init so the form matches the server and
        /// raises Base.ClientChanged for other listeners; any failure is reported through Action
        /// with Success false.
        /// </summary>
        public async Task UploadImage(string filename, byte[] image)
        {
            Loading = true;
            try {
                var apiResult = await Services.SiQAPIService.ClientDataAPIService.API_UploadClientImage(Base.Client.Cid, filename, image);
                if (!apiResult.Success) {
                    throw new Exception(apiResult.Message);
                }
                await Base.GetClient(true);
                Init();
                Base.ClientChanged?.Invoke(null, null);
            } catch (Exception ex) {
                Action?.Invoke(null, new LoginFormActionArgs() { Success = false, Message = ex.Message });
            } finally {
                Loading = false;

            }
        }

        public bool HasPostCodeLookup
        {
            get => _HasPostCodeLookup;
            set
            {
                _HasPostCodeLookup = value;
                OnPropertyChanged(nameof(HasPostCodeLookup));
            }
        }


        /// <summary>
        /// Setting a new date recomputes the cached parts, HasDOB and DobColor. Example: picking
        /// 1985-03-07 gives year 1985, month 3, day 7, HasDOB true and the TextOnBackground colour;
        /// setting 1900-01-01 gives HasDOB false and the Background colour.
        /// </summary>
        public DateTime DOB
        {
            get => _DOB;
            set
            {
                if (_DOB != value)
                {
                    _DOB = value;
                    OnPropertyChanged(nameof(DOB));
                    DOB_Year = DOB.Year;
                    DOB_Month = DOB.Month;
                    DOB_Day = DOB.Day;
                    HasDOB = DOB != new DateTime(1900, 1, 1);
                    DobColor = DOB == new DateTime(1900, 1, 1) ? AppConstants.GetColors().Background : AppConstants.GetColors().TextOnBackground;
                }
            }
        }
        public Color DobColor
        {
            get => _DobColor;
            set
            {
                if (_DobColor != value)
                {
                    _DobColor = value;
                    OnPropertyChanged(nameof(DobColor));
                }
            }
        }
        public string AddressLine1
        {
            get => _AddressLine1;
            set
            {
                if (_AddressLine1 != value)
                {
                    _AddressLine1 = value;
                    OnPropertyChanged(nameof(AddressLine1));
                }
            }
        }
        public string AddressLine2
        {
            get => _AddressLine2;
            set
            {
                if (_AddressLine2 != value)
                {
                    _AddressLine2 = value;
                    OnPropertyChanged(nameof(AddressLine2));
                }
            }
        }
        public string Town
        {
            get => _Town;
            set
            {
                if (_Town != value)
                {
                    _Town = value;
                    OnPropertyChanged(nameof(Town));
                }
            }
        }
        public string County
        {
            get => _County;
            set
            {
                if (_County != value)
                {
                    _County = value;
                    OnPropertyChanged(nameof(County));
                }
            }
        }
        public string PostCode
        {
            get => _PostCode;
            set
            {
                if (_PostCode != value)
                {
                    _PostCode = value;
                    OnPropertyChanged(nameof(PostCode));
                }
            }
        }
        public bool _PostCodeLoading;
        public bool PostCodeLoading
        {
            get => _PostCodeLoading;
            set
            {

                _PostCodeLoading = value;
                OnPropertyChanged(nameof(PostCodeLoading));

            }
        }
        /// <summary>
        /// An inner exception whose message is "1" marks errors that belong to the post code field;
        /// other exceptions, such as a failed service call, are reported with FieldType NONE.
        /// </summary>
        public async Task PostCodeLookUp()
        {
            PostCodeLoading = true;
            try {
                if (string.IsNullOrEmpty(PostCode)) {
                    throw new Exception("Please enter your post code.", new Exception("1"));
                }
                var addressList = await ClientDataService.GetAddressList(Base.Client.Cid, PostCode);
                if (!string.IsNullOrEmpty(addressList.Error)) {
                    throw new Exception(addressList.Error, new Exception("1"));
                }
                // Town, PostCode and County are taken from the result, so the entered post code is
                // replaced by the form the service returns.
                Town = addressList.Town;
                PostCode = addressList.PostCode;
                County = addressList.County;
                // Exactly one address fills both lines directly; zero or several are passed to
                // AddressesRetrieved and the lines are left as they were.
                if (addressList.Addresses.Count == 1) {
                    AddressLine1 = addressList.Addresses[0].Address1;
                    AddressLine2 = addressList.Addresses[0].Address2;
                } else {
                    AddressesRetrieved?.Invoke(null, addressList);
                }
            } catch (Exception ex) {
                var field = LoginFormFieldType.NONE;
                if (ex.InnerException != null && ex.InnerException.Message == "1")
                {
                    field = LoginFormFieldType.PostCode;
                }
                Action?.Invoke(null, new LoginFormActionArgs()
                {
                    Success = false,
                    Message = ex.Message,
                    FieldType = field
                });
            } finally {
                PostCodeLoading = false;
            }
        }
        /// <summary>
        /// Validation runs in order, email then first name, last name and mobile, and stops at the
        /// first failure; each throw carries an inner exception whose message is a code that the
        /// catch maps to a LoginFormFieldType.
        /// </summary>
        public async Task ProcessSubmit()
        {
            // When nothing differs from the stored client and no earlier update failed, no
            // request is made and success is reported at once.
            if (HasDataChanged() || _UnsavedClientEdits) {
                Loading = true;
                try {
                    if (string.IsNullOrEmpty(Username)) {
                        throw new Exception("Please enter your email address", new Exception("1"));
                    }
                    if (!APPServices.IsValidEmail(Username)) {
                        throw new Exception("The email address is invalid", new Exception("1"));
                    }
                    if (string.IsNullOrEmpty(FirstName)) {
                        throw new Exception("Please enter your first name", new Exception("2"));
                    }
                    if (string.IsNullOrEmpty(LastName)) {
                        throw new Exception("Please enter your last name", new Exception("3"));
                    }
                    if (string.IsNullOrEmpty(Mobile)) {
                        throw new Exception("Please enter your mobile", new Exception("4"));
                    }
                    if (!APPServices.IsMobileValid(Mobile)) {
                        // Code "5" is mapped to the mobile field below, as "4" is.
                        throw new Exception("The mobile number is invalid", new Exception("5"));
                    }

                    // From here on Base.Client holds the edits even if the request below fails;
                    // see _UnsavedClientEdits.
                    _UnsavedClientEdits = true;
                    Base.Client.Email = Username;
                    Base.Client.FirstName = FirstName;
                    Base.Client.LastName = LastName;
                    Base.Client.Mobile = Mobile;
                    Base.Client.EmailOptout = EmailOpt;
                    Base.Client.SmsOptout = SmsOpt;
                    // With no birth date chosen, the client's stored BYear, BMonth and BDay are
                    // left as they were.
                    if (HasDOB) {
                        Base.Client.BYear = DOB_Year;
                        Base.Client.BMonth = DOB_Month;
                        Base.Client.BDay = DOB_Day;
                    }
                    Base.Client.Address1 = AddressLine1;
                    Base.Client.Address2 = AddressLine2;
                    Base.Client.Town = Town;
                    Base.Client.Postcode = PostCode;
                    Base.Client.County = County;

                    var apiResult = await Services.SiQAPIService.ClientDataAPIService.API_UpdateClient(Base.Client);

                    if (!apiResult.Success) {
                        throw new Exception(apiResult.Message);
                    }
                    // The reloaded client replaces Base.Client, so later HasDataChanged checks
                    // compare against the server's copy; the flag is cleared only after this
                    // reload returns.
                    Base.Client = await Base.GetClient(true);
                    _UnsavedClientEdits = false;
                    Action?.Invoke(null, new LoginFormActionArgs()
                    {
                        Success = true,
                        Message = apiResult.Message
                    });
                } catch (Exception ex) {
                    // Exceptions without an inner exception, such as an API failure, are
                    // reported as an erase failure is, with Success true, so the message shows
                    // and the form stays for another try.
                    if (ex.InnerException != null)
                    {
                        LoginFormFieldType field = LoginFormFieldType.NONE;
                        // Any other code leaves FieldType NONE.
                        switch (ex.InnerException.Message)
                        {
                            case "1": field = LoginFormFieldType.Username;
                                break;
                            case "2": field = LoginFormFieldType.Firstname;
                                break;
                            case "3": field = LoginFormFieldType.Lastname;
                                break;
                            case "4":
                            case "5": field = LoginFormFieldType.Mobile;
                                break;
                        }
                        Action?.Invoke(null, new LoginFormActionArgs()
                        {
                            Success = false,
                            Message = ex.Message,
                            FieldType = field
                        });
                    } else {
                        Action?.Invoke(null, new LoginFormActionArgs()
                        {
                            Success = true,
                            Message = ex.Message
                        });
                    }
                } finally {
                    Loading = false;
                }
            } else {
                Action?.Invoke(null, new LoginFormActionArgs()
                {
                    Success = true
                });
            }

        }
        /// <summary>
        /// Compares each form value with the stored client using string and bool equality, so a
        /// null and an empty string count as different. The birth date parts are compared only when
        /// HasDOB is true, so the placeholder date never counts as a change.
        /// </summary>
        private bool HasDataChanged()
        {
            if (Username != Base.Client.Email
                || FirstName != Base.Client.FirstName
                || LastName != Base.Client.LastName
                || Mobile != Base.Client.Mobile
                || EmailOpt != Base.Client.EmailOptout
                || SmsOpt != Base.Client.SmsOptout
                || AddressLine1 != Base.Client.Address1
                || AddressLine2 != Base.Client.Address2
                || Town != Base.Client.Town
                || County != Base.Client.County
                || PostCode != Base.Client.Postcode
                )
            {
                return true;
            }
            if (HasDOB)
            {
                if (DOB_Year != Base.Client.BYear || DOB_Month != Base.Client.BMonth || DOB_Day != Base.Client.BDay)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
