/*
 * Builds the purchase screen for a single gift card or course and turns the user's form input into
 * a basket item. The constructor takes the item and its MakePaymentType and sets the title, button
 * text, image and Klarna visibility, with overrides for some account codes. Setting
 * ForSomeoneElse, including the constructor's final assignment, runs Init, which picks the e-gift
 * or postal layout and fills the form from Base.Client. Purchase validates the fields, saves
 * changed client details through the API, adds the item to Base.Basket and reports the outcome
 * through the Purchasing event, including the field to highlight when validation fails.
 */
using MiriVan.Models;
using MiriVan.Services.SiQAPIService;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MiriVan.ViewModels
{
    /// <summary>
    /// Holds either a gift card or a course. Exactly one of GiftCard and Course is non-null after
    /// construction, unless the type is neither GiftCard nor Courses, in which case both stay null.
    /// </summary>
    public class BuySingleItemViewModel : MyDetailsViewModel
    {
        public readonly API_SalonGiftCard GiftCard;
        private readonly APICourse Course;

        /// <summary>
        /// Raised with a null sender after every Purchase attempt that adds an item or fails. On
        /// success it carries the item type and the payment flag; on failure it carries the message
        /// and the form field to highlight.
        /// </summary>
        public EventHandler<BuySingleItemActionArgs> Purchasing;

        #region Page Methods
        public ICommand PurchaseCommand { get; private set; }
        public ICommand KlarnaCommand { get; private set; }

        /// <summary>
        /// item must be an API_SalonGiftCard when type is GiftCard and an APICourse when type is
        /// Courses, or the cast throws InvalidCastException.
        /// </summary>
        public BuySingleItemViewModel(EXAppViewModel appViewModel, MakePaymentType type, object item) : base(appViewModel)
        {
            // Both commands share Purchase. Only the argument "klarna" marks the basket as a
            // Klarna payment.
            PurchaseCommand = new Command(async () => await Purchase(""));
            KlarnaCommand = new Command(async () => await Purchase("klarna"));
            if (type == MakePaymentType.GiftCard)
            {
                this.GiftCard = (API_SalonGiftCard)item;
                this.PageTitle = "Buy a gift card";
                // The title is built up in steps, and later steps can replace or extend what
                // earlier ones set, so the order of these checks changes the result.
                if (App.AccountCode == "hab002")
                {
                    this.PageTitle = "BUY SALON MONEY";
                }
                if (App.AccountCode != "leo001")
                {
                    this.PageTitle = this.PageTitle + Environment.NewLine + Environment.NewLine + "Worth: " + this.GiftCard.FormattedFaceValue;
                }
                // When the face and actual values differ, the Worth and Costs lines are appended
                // to whatever title exists so far. For accounts starting with "hob", the title is
                // reset first, so Worth appears only once.
                if (this.GiftCard.FormattedFaceValue != this.GiftCard.FormattedActualValue)
                {
                    if (App.AccountCode.StartsWith("hob"))
                    {
                        this.PageTitle = "Buy an E-GIFT CARD";
                    }
                    this.PageTitle = string.Concat(new string[]
                    {
                        this.PageTitle,
                        Environment.NewLine,
                        "Worth: ",
                        this.GiftCard.FormattedFaceValue,
                        Environment.NewLine,
                        "Costs: ",
                        this.GiftCard.FormattedActualValue
                    });
                }
                // The button shows the actual value, not the face value, because that is the
                // amount charged.
                this.PurchaseBtnText = "Buy now - " + this.GiftCard.FormattedActualValue;
                this.ItemImage = "GIFTCARD";
                // The two image checks can't both apply, since each matches a different account
                // code.
                if (App.AccountCode == "cbr002")
                {
                    this.ItemImage += "_SQ";
                }
                if (App.AccountCode == "tri003")
                {
                    this.ItemImage = "MYSALON";
                }
                this.TandCs = Base.CoreData.GiftCards.GiftcardTandC;
                // The "for someone else" option is shown only when the salon has EnablePayment
                // switched off.
                this.ForSomeoneElseVisible = !Base.CoreData.HomeSalon.Salon.EnablePayment;
                this.CourseTitleVisible = false;
                this.IsKlarnaEnabled = Base.CoreData.HomeSalon.Salon.KlarnaPayments;
                // Klarna is offered only for items of 30 or more. For example, an ActualValue of
                // 29.99 hides it and 30 shows it.
                if (this.GiftCard.ActualValue < 30)
                {
                    this.IsKlarnaEnabled = false;
                }
            }
            else if (type == MakePaymentType.Courses)
            {
                this.Course = (APICourse)item;
                this.PageTitle = "Purchase a course" + Environment.NewLine + Environment.NewLine + "Worth: " + this.Course.FormattedPrice;
                this.PurchaseBtnText = "Buy now - " + this.Course.FormattedPrice;
                this.ItemImage = "COURSES";
                // This needs a salon name that contains "beauty" and does not contain "hair". The
                // comparison ignores case because both names are lowercased.
                if (App.AccountCode == "sak003" && Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("beauty") && !Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("hair"))
                {
                    this.ItemImage = "COURSES_B";
                }
                if (App.AccountCode == "cbr002" && this.Course.Description.ToLower().StartsWith("wow"))
                {
                    this.ItemImage = "WOW";
                }
                this.CourseTitle = this.Course.Description;
                this.ForSomeoneElseVisible = false;
                this.CourseTitleVisible = true;
                this.IsKlarnaEnabled = Base.CoreData.HomeSalon.Salon.KlarnaPayments;
                // The threshold is checked against DefaultPrice, while the title and button show
                // FormattedPrice.
                if (this.Course.DefaultPrice < 30)
                {
                    this.IsKlarnaEnabled = false;
                }
            }
            // Assigning through the property runs Init. This sets EGC/PostalGC and fills the form
            // from the client during construction.
            this.ForSomeoneElse = false;
        }

        /// <summary>
        /// The gift card is checked first. A view model built with neither type returns NONE.
        /// </summary>
        public MakePaymentType GetPaymentType()
        {
            if (this.GiftCard != null)
            {
                return MakePaymentType.GiftCard;
            }
            if (this.Course != null)
            {
                return MakePaymentType.Courses;
            }
            return MakePaymentType.NONE;
        }

        /// <summary>
        /// Each validation failure throws an Exception whose inner message is a numeric code from
        /// "1" to "11". The catch block maps that code to a LoginFormFieldType. Other exceptions,
        /// such as a failed client update, carry no inner exception and are reported with FieldType
        /// NONE. Loading is cleared in finally whatever the outcome.
        /// </summary>
        public async Task Purchase(string isKlarnaString)
        {
            Loading = true;
            try
            {
                Base.Basket.Data.IsKlarnaPayment = isKlarnaString == "klarna";
                // Read once, before any await, so the value reported to Purchasing matches the
                // salon settings at the start of the attempt.
                bool isStripeExpressPayment = Base.CoreData.HomeSalon.Salon.EnablePayment;
                if (this.GiftCard != null)
                {
                    // Postal and e-gift branches run independently. With a gift card and neither
                    // flag set, nothing is added and Purchasing is not raised.
                    if (this.PostalGC)
                    {
                        if (string.IsNullOrEmpty(FirstName))
                        {
                            string sWho = ForSomeoneElse ? " the recipient's " : " your ";
                            // Checks run in field order and stop at the first empty one, so only
                            // one field is reported per attempt.
                            throw new Exception($"Please enter{sWho}first name", new Exception("1"));
                        }
                        if (string.IsNullOrEmpty(LastName))
                        {
                            string sWho = ForSomeoneElse ? " the recipient's " : " your ";
                            throw new Exception($"Please enter{sWho}last name", new Exception("2"));
                        }
                        if (string.IsNullOrEmpty(AddressLine1))
                        {
                            string sWho = ForSomeoneElse ? " the recipient's " : " your ";
                            throw new Exception($"Please enter{sWho}house number and address", new Exception("3"));
                        }
                        if (string.IsNullOrEmpty(Town))
                        {
                            string sWho = ForSomeoneElse ? " the recipient's " : " your ";
                            throw new Exception($"Please enter{sWho}town", new Exception("4"));
                        }
                        if (string.IsNullOrEmpty(County))
                        {
                            string sWho = ForSomeoneElse ? " the recipient's " : " your ";
                            throw new Exception($"Please enter{sWho}county", new Exception("5"));
                        }
                        if (string.IsNullOrEmpty(PostCode))
                        {
                            string sWho = ForSomeoneElse ? " the recipient's " : " your ";
                            throw new Exception($"Please enter{sWho}post code", new Exception("6"));
                        }
                        // When buying for someone else, the client record is never updated. Only
                        // the sender and recipient names are required in addition to the address.
                        if (ForSomeoneElse)
                        {
                            if (string.IsNullOrEmpty(FullName))
                            {
                                throw new Exception($"Please enter your name", new Exception("7"));
                            }
                            if (string.IsNullOrEmpty(ToName))
                            {
                                throw new Exception($"Please enter the recipient's name", new Exception("8"));
                            }
                        }
                        else if (HasDataChanged() || _UnsavedClientEdits)
                        {
                            // The flag is set before the await. If the API call fails, it stays
                            // true, and the next attempt saves again even though Base.Client
                            // already holds the edited values and HasDataChanged would return
                            // false.
                            _UnsavedClientEdits = true;
                            Base.Client.Address1 = AddressLine1;
                            Base.Client.Address2 = AddressLine2;
                            Base.Client.Town = Town;
                            Base.Client.County = County;
                            Base.Client.Postcode = PostCode;

                            // A failed update throws with the server's message and stops the
                            // purchase before anything is added to the basket.
                            BoolPlusString dbr = await ClientDataAPIService.API_UpdateClient(Base.Client);
                            if (!dbr.Success)
                            {
                                throw new Exception(dbr.Message);
                            }
                            _UnsavedClientEdits = false;
                        }
                        // A postal card always has ShouldSend false. Transfer records whether the
                        // address belongs to a recipient.
                        Basket_GiftCard item = new Basket_GiftCard
                        {
                            Transfer = ForSomeoneElse,
                            GiftCard = GiftCard,
                            SendEGC = new Basket_GiftCardSendEGC
                            {
                                ShouldSend = false
                            },
                            Address = new Basket_GiftCardAddress
                            {
                                FirstName = FirstName,
                                LastName = LastName,
                                Address1 = AddressLine1,
                                Address2 = AddressLine2,
                                Town = Town,
                                County = County,
                                Postcode = PostCode
                            },
                        };
                        Base.Basket.Add(item);
                        Purchasing?.Invoke(null, new BuySingleItemActionArgs { Success = true, Type = MakePaymentType.GiftCard, IsStripeExpressPayment = isStripeExpressPayment });
                    }
                    // Email is required for both the buyer and the recipient path. Code "9" is
                    // shared with the course branch so the same field is highlighted.
                    if (this.EGC)
                    {
                        if (string.IsNullOrEmpty(Username))
                        {
                            throw new Exception($"Please enter your email", new Exception("9"));
                        }
                        if (ForSomeoneElse)
                        {
                            if (string.IsNullOrEmpty(ToEmail))
                            {
                                throw new Exception($"Please enter the recipient's email", new Exception("10"));
                            }
                            if (string.IsNullOrEmpty(ToName))
                            {
                                throw new Exception($"Please enter the recipient's name", new Exception("11"));
                            }
                        }
                        else if (HasDataChanged() || _UnsavedClientEdits)
                        {
                            _UnsavedClientEdits = true;
                            Base.Client.Email = Username;

                            BoolPlusString dbr = await ClientDataAPIService.API_UpdateClient(Base.Client);
                            if (!dbr.Success)
                            {
                                throw new Exception(dbr.Message);
                            }
                            _UnsavedClientEdits = false;
                        }
                        Basket_GiftCard item = new Basket_GiftCard
                        {
                            GiftCard = GiftCard,
                            Transfer = ForSomeoneElse,
                            SendEGC = new Basket_GiftCardSendEGC
                            {
                                ShouldSend = ForSomeoneElse,
                                EmailAddress = ToEmail,
                                Fromname = FullName,
                                Message = Message,
                                Toname = ToName
                            },
                            Address = new Basket_GiftCardAddress
                            {
                                FirstName = FirstName,
                                LastName = LastName,
                                Address1 = AddressLine1,
                                Address2 = AddressLine2,
                                Town = Town,
                                County = County,
                                Postcode = PostCode
                            },
                        };
                        Base.Basket.Add(item);
                        Purchasing?.Invoke(null, new BuySingleItemActionArgs { Success = true, Type = MakePaymentType.GiftCard, IsStripeExpressPayment = isStripeExpressPayment });
                    }
                }
                else if (Course != null)
                {
                    // Courses have no "for someone else" path, so the buyer's email is always
                    // required and always compared against the client record.
                    if (string.IsNullOrEmpty(Username))
                    {
                        throw new Exception($"Please enter your email", new Exception("9"));
                    }
                    if (HasDataChanged() || _UnsavedClientEdits)
                    {
                        _UnsavedClientEdits = true;
                        Base.Client.Email = Username;

                        BoolPlusString dbr = await ClientDataAPIService.API_UpdateClient(Base.Client);
                        if (!dbr.Success)
                        {
                            throw new Exception(dbr.Message);
                        }
                        _UnsavedClientEdits = false;
                    }
                    // KlarnaCourse copies the salon setting, not the button that was pressed. The
                    // chosen method is stored separately on Basket.Data.
                    Basket_CourseData item = new Basket_CourseData
                    {
                        Course = Course,
                        KlarnaCourse = Base.CoreData.HomeSalon.Salon.KlarnaPayments,
                    };
                    Base.Basket.Add(item);
                    // This repeats the assignment made at the start of Purchase, after Basket.Add,
                    // with the same value.
                    Base.Basket.Data.IsKlarnaPayment = isKlarnaString == "klarna";
                    Purchasing?.Invoke(null, new BuySingleItemActionArgs { Success = true, Type = MakePaymentType.Courses, IsStripeExpressPayment = isStripeExpressPayment });
                }
            }
            catch (Exception ex)
            {
                // NONE is kept when the exception has no inner exception or its code is not listed
                // below.
                LoginFormFieldType fieldType = LoginFormFieldType.NONE;
                if (ex.InnerException != null)
                {
                    if (ex.InnerException.Message == "1")
                    {
                        fieldType = LoginFormFieldType.Firstname;
                    }
                    else if (ex.InnerException.Message == "2")
                    {
                        fieldType = LoginFormFieldType.Lastname;
                    }
                    else if (ex.InnerException.Message == "3")
                    {
                        fieldType = LoginFormFieldType.Address1;
                    }
                    else if (ex.InnerException.Message == "4")
                    {
                        fieldType = LoginFormFieldType.Town;
                    }
                    else if (ex.InnerException.Message == "5")
                    {
                        fieldType = LoginFormFieldType.County;
                    }
                    else if (ex.InnerException.Message == "6")
                    {
                        fieldType = LoginFormFieldType.PostCode;
                    }
                    else if (ex.InnerException.Message == "7")
                    {
                        fieldType = LoginFormFieldType.GiftCardFromName;
                    }
                    else if (ex.InnerException.Message == "8")
                    {
                        fieldType = LoginFormFieldType.GiftCardToName;
                    }
                    else if (ex.InnerException.Message == "9")
                    {
                        fieldType = LoginFormFieldType.EGCUsername;
                    }
                    else if (ex.InnerException.Message == "10")
                    {
                        fieldType = LoginFormFieldType.EGCToEmail;
                    }
                    else if (ex.InnerException.Message == "11")
                    {
                        fieldType = LoginFormFieldType.EGCToName;
                    }
                }
                // On failure the event carries no Type or IsStripeExpressPayment. Handlers should
                // read Success first.
                Purchasing?.Invoke(null, new BuySingleItemActionArgs { Success = false, FieldType = fieldType, Message = ex.Message });
            }
            finally
            {
                Loading = false;
            }
        }

        /// <summary>
        /// Compares all eight form fields with Base.Client using ordinal string equality. Null and
        /// empty count as different, so a null client Address2 and an empty form Address2 report a
        /// change.
        /// </summary>
        private bool HasDataChanged()
        {
            if (this.Username != Base.Client.Email
                || FirstName != Base.Client.FirstName
                || LastName != Base.Client.LastName
                || AddressLine1 != Base.Client.Address1
                || AddressLine2 != Base.Client.Address2
                || Town != Base.Client.Town
                || County != Base.Client.County
                || PostCode != Base.Client.Postcode)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs from the ForSomeoneElse setter, so every toggle re-derives the layout flags and
        /// overwrites the form fields from Base.Client.
        /// </summary>
        public void Init()
        {
            if (GiftCard != null)
            {
                // Gift cards follow the salon-wide setting. For Both, or an unknown value, neither
                // layout is selected here, and Purchase adds nothing until EGC or PostalGC is set
                // elsewhere.
                switch (Base.CoreData.Settings.GiftCardType)
                {
                    case GiftCardType.eGiftCard:
                        EGC = true;
                        PostalGC = false;
                        break;
                    case GiftCardType.Postal:
                        EGC = false;
                        PostalGC = true;
                        break;
                    case GiftCardType.Both:
                    default:
                        EGC = false;
                        PostalGC = false;
                        break;
                }
            }
            // A course always uses the e-gift style form, which only asks for the email.
            if (Course != null)
            {
                EGC = true;
                PostalGC = false;
                ForSomeoneElseVisible = false;
            }

            // For a logged-out client, both layouts are switched off and the login prompt is shown
            // instead. Together with the check in Purchase, this means nothing can be added to the
            // basket.
            if (Base.Client.IsLoggedIn)
            {
                ShouldLogIn = false;

                this.Username = Base.Client.Email;

                // For a recipient, FirstName/LastName come from splitting ToName, not from the
                // logged-in client.
                if (ForSomeoneElse)
                {
                    ToNameChanged();
                }
                else
                {
                    FirstName = Base.Client.FirstName;
                    LastName = Base.Client.LastName;
                }
                this.Username = Base.Client.Email;
                // FullName is the sender name used as Fromname on e-gift cards and is always the
                // logged-in client, even when buying for someone else.
                FullName = Base.Client.FirstName + " " + Base.Client.LastName;
                // Address fields are blanked for a recipient so the client's own address is not
                // sent to them.
                AddressLine1 = !ForSomeoneElse ? Base.Client.Address1 : "";
                AddressLine2 = !ForSomeoneElse ? Base.Client.Address2 : "";
                Town = !ForSomeoneElse ? Base.Client.Town : "";
                County = !ForSomeoneElse ? Base.Client.County : "";
                PostCode = !ForSomeoneElse ? Base.Client.Postcode : "";
            }
            else
            {
                ShouldLogIn = true;
                EGC = false;
                PostalGC = false;
            }
        }

        /// <summary>
        /// Counts every item in the shared basket, not just the one added by this page.
        /// </summary>
        public bool IsBasketEmpty()
        {
            bool isEmpty = Base.Basket.GetCount() < 1;

            return isEmpty;
        }
        #endregion

        #region Bindable Properties
        string _PageTitle;
        public string PageTitle
        {
            get => _PageTitle;
            set { _PageTitle = value; OnPropertyChanged("PageTitle"); }
        }

        string _FullName;
        public string FullName
        {
            get => _FullName;
            set { _FullName = value; OnPropertyChanged("FullName"); }
        }

        string _ToName;
        public string ToName
        {
            get => _ToName;
            // Every change to ToName re-splits it into FirstName and LastName, overwriting
            // whatever is there, even when not buying for someone else.
            set { _ToName = value; OnPropertyChanged("ToName"); ToNameChanged(); }
        }

        /// <summary>
        /// Splits ToName at its last space. Everything before it becomes FirstName and everything
        /// after it becomes LastName. Empty or null ToName leaves both names empty.
        /// </summary>
        private void ToNameChanged()
        {
            FirstName = "";
            LastName = "";
            if (!string.IsNullOrEmpty(ToName))
            {
                // The first pass counts the spaces so the second pass can tell when it has reached
                // the last one.
                int i = 0;
                foreach (char c in ToName)
                {
                    if (c == ' ')
                    {
                        i++;
                    }
                }
                int j = 0;
                string first = "";
                string second = "";
                // The space character itself is added to the side it starts. Trim removes it
                // afterwards. For "Mary Ann Smith", i is 2: "Mary" and " Ann" go to first, and "
                // Smith" goes to second, giving "Mary Ann" and "Smith".
                foreach (char c in ToName)
                {
                    if (c == ' ')
                    {
                        j++;
                    }
                    // With no spaces, j stays 0, so a single word such as "Cher" becomes FirstName
                    // with an empty LastName.
                    if (j == 0)
                    {
                        first += c.ToString();
                    }
                    else if (j < i)
                    {
                        first += c.ToString();
                    }
                    else
                    {
                        second += c.ToString();
                    }
                }
                // Leading, trailing and doubled spaces count as separators. For example, "Ann "
                // has its last space at the end, giving FirstName "Ann" and LastName "".
                FirstName = first.Trim();
                LastName = second.Trim();
            }
        }

        string _ToEmail;
        public string ToEmail
        {
            get => _ToEmail;
            set { _ToEmail = value; OnPropertyChanged("ToEmail"); }
        }

        string _Message;
        public string Message
        {
            get => _Message;
            set { _Message = value; OnPropertyChanged("Message"); }
        }

        string _PurchaseBtnText;
        public string PurchaseBtnText
        {
            get => _PurchaseBtnText;
            set { _PurchaseBtnText = value; OnPropertyChanged("PurchaseBtnText"); }
        }

        string _ItemImage;
        public string ItemImage
        {
            get => _ItemImage;
            set 
            { 
                _ItemImage = value;
                OnPropertyChanged("ItemImage");
                // HasItemImage follows ItemImage on every set, so views can bind visibility
                // without checking the string.
                HasItemImage = !string.IsNullOrEmpty(value);
            }
        }

        string _TandCs;
        public string TandCs
        {
            get => _TandCs;
            set { _TandCs = value; OnPropertyChanged("TandCs"); }
        }

        string _CourseTitle;
        public string CourseTitle
        {
            get => _CourseTitle;
            set { _CourseTitle = value; OnPropertyChanged("CourseTitle"); }
        }

        bool _ForSomeoneElse;
        public bool ForSomeoneElse
        {
            get => _ForSomeoneElse;
            set
            {
                _ForSomeoneElse = value;
                OnPropertyChanged("ForSomeoneElse");
                // Init runs on every set, even when the value does not change, so form fields are
                // reloaded from Base.Client each time.
                Init();
            }
        }

        bool _PostalGC;
        public bool PostalGC
        {
            get => _PostalGC;
            set { _PostalGC = value; OnPropertyChanged("PostalGC"); }
        }

        bool _EGC;
        public bool EGC
        {
            get => _EGC;
            set { _EGC = value; OnPropertyChanged("EGC"); }
        }

        bool _ShouldLogIn;
        public bool ShouldLogIn
        {
            get => _ShouldLogIn;
            set { _ShouldLogIn = value; OnPropertyChanged("ShouldLogIn"); }
        }


        bool _HasItemImage;
        public bool HasItemImage
        {
            get => _HasItemImage;
            set { _HasItemImage = value; OnPropertyChanged("HasItemImage"); }
        }

        bool _ForSomeoneElseVisible;
        public bool ForSomeoneElseVisible
        {
            get => _ForSomeoneElseVisible;
            set { _ForSomeoneElseVisible = value; OnPropertyChanged("ForSomeoneElseVisible"); }
        }

        bool _IsKlarnaEnabled;
        public bool IsKlarnaEnabled
        {
            get => _IsKlarnaEnabled;
            set { _IsKlarnaEnabled = value; OnPropertyChanged("IsKlarnaEnabled"); }
        }

        bool _CourseTitleVisible;
        public bool CourseTitleVisible
        {
            get => _CourseTitleVisible;
            set { _CourseTitleVisible = value; OnPropertyChanged("CourseTitleVisible"); }
        }

        #endregion
    }
}
