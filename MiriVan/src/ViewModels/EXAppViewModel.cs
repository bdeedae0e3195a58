/*
 * Central app state shared by the page view models: it loads salon core data, tracks the signed-in
 * client with their bookings and basket, and answers lookups and booking rules against that data.
 * Init must succeed before SetClient runs, because SetClient reads CoreData.HomeSalon.Questions.
 * LogIn, LogOut and a refreshing GetClient replace Client and then call SetClient, which rebuilds
 * the image, bookings, badge and basket and raises ClientInitiated. LogIn and LogOut also raise
 * ClientChanged, which subscribers such as AccountPopUpViewModel use to refresh.
 */
using MiriVan.Models;
using MiriVan.Services;
using Plugin.LocalNotification;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MiriVan.ViewModels
{
    public class EXAppViewModel : INotifyPropertyChanged
    {
        #region Public Fields

        //FLAGS
        private bool BSGQRSalon;
        /// <summary>
        /// Null until the first successful Init; an Init that fails leaves the previous value in
        /// place.
        /// </summary>
        public CoreDataModel CoreData;
        /// <summary>
        /// Created in SetClient; its BasketChanged handler keeps BasketCount current.
        /// </summary>
        public Basket Basket;
        public APIClient Client;
        /// <summary>
        /// Filled by SetClient: fetched from the server when signed in, an empty instance
        /// otherwise.
        /// </summary>
        public ClientBookings ClientBookings;
        public bool CheckedIn;

        public double SafeAreaTop;

        //EVENTS
        public EventHandler ClientChanged;
        /// <summary>
        /// Raised at the end of every SetClient with a null sender and null arguments.
        /// </summary>
        public EventHandler ClientInitiated;
        public EventHandler SalonChanged;

        #endregion Public Fields

        #region Public Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Public Events

        #region Private Fields

        private bool _HasClientImage;
        private int _BasketCount;
        private string _AccountNotification;
        private string _ClientImage;

        #endregion Private Fields

        #region Public Properties

        public ICommand LogOutCommand { get; internal set; }

        #endregion Public Properties

        #region Public Constructors

        /// <summary>
        /// JalmetraQRSalon asks the next successful Init to record the current salon in the
        /// visited-salon history. The flag is used once.
        /// </summary>
        public EXAppViewModel(bool JalmetraQRSalon = false)
        {
            BSGQRSalon = JalmetraQRSalon;
            SafeAreaTop = 0;
            // The badge starts at "0" until SetClient replaces it with a count or "+".
            AccountNotification = "0";
            BasketCount = 0;
            HasClientImage = false;

            // Because the lambda is async inside a plain Command, executing the command returns at
            // the first await instead of waiting for logout to finish.
            LogOutCommand = new Command(async () =>
            {
                await LogOut();
            });
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Fetches core data, passing forced through to CoreDataService, and stores it only when
        /// its Error is null or empty. Otherwise CoreData is left untouched and the error text is
        /// returned as the failure message. On success it also runs two per-account extras and, if
        /// the constructor asked for it, records the salon in the visited history.
        /// </summary>
        public async Task<BoolPlusString> Init(bool forced = false)
        {
            CoreDataModel coreData = await CoreDataService.Get(forced);

            // Adds a one-second pause for one account code only, delaying every Init for it.
            if (App.AccountCode == "tbe002")
            {
                //TEST FORCED LOADING
                await Task.Delay(1000);
            }

            if (string.IsNullOrEmpty(coreData.Error))
            {
                CoreData = coreData;

                // One-time step for a single account. It asks for notification permission if
                // needed and schedules a fixed promotional notification only when permission is
                // granted and the cutoff has not passed. It then marks the notification as shown.
                if (App.AccountCode == "hob003" && !Services.LocalStorageService.HOBSubNotiStorage.HasShown())
                {
                    //SCHEDULE SUBSCRIPTION NOTIFICATION UNTIL END OF SEPTEMBER

                    bool allowNoti_1 = await LocalNotificationCenter.Current.AreNotificationsEnabled();
                    if (!allowNoti_1)
                    {
                        await LocalNotificationCenter.Current.RequestNotificationPermission();
                    }

                    // Checked again after the request, because the user may have declined.
                    bool allowNoti_2 = await LocalNotificationCenter.Current.AreNotificationsEnabled();

                    if (allowNoti_2 && DateTime.Today < new DateTime(2024, 9, 30))
                    {
                        var noti = new NotificationRequest
                        {
                            NotificationId = 100,
                            Title = "Join THE BLOW DRY CLUB today",
                            Description = "Feel amazing with unlimited blow dries from just £150 per month!",
                            ReturningData = "hobnot", // Returning data when tapped on notification.
                            Schedule =
                            {
                                NotifyTime = new DateTime(2024,9,30,10,0,0),
                            }
                        };

                        await LocalNotificationCenter.Current.Show(noti);
                    }

                    // Saved whether or not anything was scheduled, so later Init calls skip this
                    // whole block.
                    Services.LocalStorageService.HOBSubNotiStorage.Save(true);
                }

                // The history entry holds the lower-cased account code, the token from
                // APPServices.GetTokenID and the home salon's ID, name and image fields, stamped
                // with the current local time.
                if (BSGQRSalon)
                {
                    //ADD TO HISTORY
                    Services.LocalStorageService.JALMETRA_SalonHistory_Storage.Add(new JALMETRA_VisitedSalon
                    {
                        AccountCode = App.AccountCode.ToLower(),
                        LastVisited = DateTime.Now,
                        TokenIDObj = new JALMETRA_SalonTokenID
                        {
                            HasApp = false,
                            Success = true,
                            Message = APPServices.GetTokenID()
                        },
                        SalonID = coreData.HomeSalon.Salon.SalonID,
                        Name = coreData.HomeSalon.Salon.Name,
                        HasImage = coreData.HomeSalon.Salon.HasImage,
                        ImageLink = coreData.HomeSalon.Salon.ImageLink
                    });

                    // Cleared so only the first successful Init records the visit; a failed Init
                    // leaves it set for the next attempt.
                    BSGQRSalon = false;
                }

                return new BoolPlusString { Success = true };
            }

            return new BoolPlusString
            {
                Success = false,
                Message = coreData.Error
            };
        }

        /// <summary>
        /// Case-insensitive substring match against a fixed list of service keywords. For example,
        /// " Half Head Highlights " becomes "half head highlights", which contains "highlight" and
        /// returns true. A null description throws NullReferenceException.
        /// </summary>
        public bool IsRegServiceQualify(string lineDescription)
        {
            string temp = lineDescription.Trim().ToLower();
            if (temp.Contains("cut and blow")) { return true; }
            if (temp.Contains("root tint")) { return true; }
            if (temp.Contains("colour refresh")) { return true; }
            if (temp.Contains("toner")) { return true; }
            if (temp.Contains("highlight")) { return true; }
            if (temp.Contains("ombre")) { return true; }
            if (temp.Contains("balayage")) { return true; }
            return false;
        }

        /// <summary>
        /// Decides from the client's bookings whether to offer something and with which date,
        /// returning that date as Message on success. Failures are signalled by exception messages
        /// that become the result: "today" when nothing applies, and "dontshow" when a future
        /// booking already includes a qualifying service. Any other exception, such as one from a
        /// null Client or ClientBookings, is returned the same way with its own message.
        /// </summary>
        public BoolPlusString GetVelvelioBookingData()
        {
            try
            {
                if (!Client.IsLoggedIn) { throw new Exception("today"); }
                // With no bookings at all the result is "today". Only the first non-empty list
                // among future, today and past is examined, so future bookings without a
                // qualifying line still end in "today" without consulting past bookings.
                if (ClientBookings.PastBookings.Count < 1 && ClientBookings.FutureBookings.Count < 1 && ClientBookings.TodayBookings.Count < 1) { throw new Exception("today"); }

                //FUTURE BOOKED
                if (ClientBookings.FutureBookings.Count > 0)
                {
                    foreach (var b in ClientBookings.FutureBookings)
                    {
                        foreach (var l in b.Lines)
                        {
                            if (IsRegServiceQualify(l.Description)) { throw new Exception("dontshow"); }
                        }
                    }
                }
                //TODAY BOOKED
                else if (ClientBookings.TodayBookings.Count > 0)
                {
                    foreach (var b in ClientBookings.TodayBookings)
                    {
                        foreach (var l in b.Lines)
                        {
                            if (IsRegServiceQualify(l.Description))
                            {
                                // The message is today's date as day, full month name and year,
                                // formatted with the current culture.
                                return new BoolPlusString { Success = true, Message = $"{DateTime.Today.ToString("d MMMM yyyy")}" };
                            }
                        }
                    }
                }
                //PAST BOOKINGS
                else if (ClientBookings.PastBookings.Count > 0)
                {
                    foreach (var b in ClientBookings.PastBookings)
                    {
                        foreach (var l in b.Lines)
                        {
                            if (IsRegServiceQualify(l.Description))
                            {
                                // Date.Today is midnight, so a qualifying booking 30 days ago
                                // passes, since 30 plus 41 days lands 11 days ahead. One 41 days
                                // ago passes unless its time is exactly midnight, and one 42 days
                                // ago is skipped.
                                if (b.DateTime.AddDays(41) > DateTime.Today)
                                {
                                    return new BoolPlusString { Success = true, Message = $"{b.DateTime.ToString("d MMMM yyyy")}" };
                                }
                            }
                        }
                    }
                }

                // Reached when no branch returned or threw, for example when every qualifying past
                // booking is too old.
                throw new Exception("today");
            }
            catch (Exception mex)
            {
                return new BoolPlusString { Success = false, Message = mex.Message };
            }
        }

        /// <summary>
        /// Sends the rating as a string together with the current client's Cid, so Client must
        /// already be set.
        /// </summary>
        public async Task<BoolPlusString> LeaveFeedback(int rating, string feedback = "")
        {
            var leave = await RensanorAPIService.API_SendReview(Client.Cid, feedback, rating.ToString());

            return leave;
        }

        /// <summary>
        /// Searches every category of the home salon's services for an exact ServiceId match. A
        /// miss or any exception, including CoreData not yet loaded, yields a new APIService whose
        /// empty ServiceId stands for not found.
        /// </summary>
        public APIService GetServiceForID(string serviceID)
        {
            try
            {
                if (CoreData.HomeSalon.CategorisedServices != null && CoreData.HomeSalon.CategorisedServices.Count > 0)
                {
                    foreach (var cat in CoreData.HomeSalon.CategorisedServices)
                    {
                        foreach (var service in cat.Services)
                        {
                            if (service.ServiceId == serviceID)
                            {
                                return service;
                            }
                        }
                    }
                }

                throw new Exception();
            }
            catch
            {
                return new APIService { ServiceId = "" };
            }
        }

        public TeamMember GetTeamMemberForID(string teamMemberID)
        {
            try
            {
                // "0" is the ID carried by AnyTeamMember, so it maps back to a fresh placeholder
                // instead of a team lookup.
                if (teamMemberID == "0")
                {
                    return AnyTeamMember;
                }

                if (CoreData.HomeSalon.Salon.Team != null && CoreData.HomeSalon.Salon.Team.Count > 0)
                {
                    foreach (var teamMember in CoreData.HomeSalon.Salon.Team)
                    {
                        if (teamMember.TeamMemberID == teamMemberID)
                        {
                            return teamMember;
                        }
                    }
                }

                // For one account code, this fixed ID gets a hard-coded member when it is not in
                // the salon team.
                if (App.AccountCode == "zap001" && teamMemberID == "c0fa73f2-dc8e-4b71-a9bd-15ed60dc775f")
                {
                    return new TeamMember
                    {
                        TeamMemberID = "c0fa73f2-dc8e-4b71-a9bd-15ed60dc775f",
                        FirstName = "Robin",
                        AppointmentBookOrder = 5,
                        Imageurl = "https://images.example/useruploads/teammembers/c0fa73f2-dc8e-4b71-a9bd-15ed60dc775f.jpg"
                    };
                }

                throw new Exception();
            }
            catch
            {
                // An empty TeamMemberID marks not found, as in GetServiceForID.
                return new TeamMember { TeamMemberID = "" };
            }
        }

        /// <summary>
        /// Builds a find-appointments request for the home salon from the basket's appointment
        /// items, starting at date formatted dd/MM/yyyy. CoreData and Basket must be set. A basket
        /// that repeats a ServiceID gets an error result without any server call.
        /// </summary>
        public async Task<TimeSlots> GetTimeSlots(bool nextAvailability, DateTime date)
        {
            var request = new APIREQUEST_FindAppointments
            {
                FirstDate = date.ToString("dd/MM/yyyy"),
                SalonID = CoreData.HomeSalon.Salon.SalonID,
                Items = new List<APIRESQUEST_FindAppointmentItem>()
            };

            foreach (var item in Basket.Data.Appointments.ApptItems)
            {
                request.Items.Add(new APIRESQUEST_FindAppointmentItem
                {
                    ServiceID = item.ServiceID,
                    TeammemberID = item.TeamMemberID
                });
            }

            //CHECK TO SEE IF ANY SERVICES DUPLICATED - MORE THAN ONE OF THE SAME SERVICE IS NOT SUPPORTED
            if (request.Items.Count > 1)
            {
                // Each ServiceID is compared with those already seen. For A, B, A the list grows
                // to [A, B], and the third item matches, setting hasDups and stopping the loop.
                // Two null IDs also compare equal.
                bool hasDups = false;
                List<string> tempDupCheck = new List<string>();
                foreach (var serv in request.Items)
                {
                    if (hasDups) { break; }

                    if (tempDupCheck.Count > 0)
                    {
                        foreach (var temp in tempDupCheck)
                        {
                            if (serv.ServiceID == temp)
                            {
                                hasDups = true;
                                break;
                            }
                        }
                    }

                    tempDupCheck.Add(serv.ServiceID);
                }

                if (hasDups) { return new TimeSlots { Error = "It looks like the same service has been added multiple times. Please remove all duplicates to continue." }; }
            }

            // nextAvailability is passed through unchanged to DataServices.GetTimeSlots.
            var timeslots = await DataServices.GetTimeSlots(request, nextAvailability);
            return timeslots;
        }

        /// <summary>
        /// Expression-bodied, so every read builds a new instance. Its ID "0" is what
        /// GetTeamMemberForID maps back here, and its price is the AppConstants currency prefix
        /// followed by 0.00.
        /// </summary>
        public TeamMember AnyTeamMember => new TeamMember
        {
            FirstName = "Any team member",
            Imageurl = (string)Xamarin.Forms.Application.Current.Resources["LogoSq"],
            FormattedPrice = Services.Constants.AppConstants.GetCurrency() + "0.00",
            TeamMemberID = "0",
            AppointmentBookOrder = -99
        };

        /// <summary>
        /// Order matters: the local logout runs first, then a forced GetClient so Client and
        /// SetClient reflect the signed-out state, and only then ClientChanged, so listeners read
        /// the new values.
        /// </summary>
        public async Task LogOut()
        {
            ClientDataService.LogOut();
            await GetClient(true);
            ClientChanged?.Invoke(this, new EventArgs());
        }

        public async Task<BoolPlusString> LogIn(API_LogIn_Data data)
        {
            // Client is replaced with whatever the service returns, signed in or not, before
            // SetClient rebuilds the dependent state.
            Client = await ClientDataService.LogIn(data);
            await SetClient();

            if (Client.IsLoggedIn)
            {
                // Core data is reloaded with forced set after a successful sign-in.
                await Init(true);
            }

            ClientChanged?.Invoke(this, new EventArgs());

            // Success mirrors the client's signed-in state and Message carries Client.Error, so a
            // failed login reports the service's error text.
            return new BoolPlusString { Success = Client.IsLoggedIn, Message = Client.Error };
        }

        /// <summary>
        /// Returns the cached Client unless none is held or forceRefresh is set; only the refresh
        /// path runs SetClient.
        /// </summary>
        public async Task<APIClient> GetClient(bool forceRefresh = false)
        {
            if (Client != null && !forceRefresh)
            {
                return Client;
            }

            Client = await ClientDataService.GetClient(forceRefresh);
            await SetClient();

            return Client;
        }

        /// <summary>
        /// Client must be set and CoreData loaded, because both branches read the home salon's
        /// questions.
        /// </summary>
        public async Task SetClient()
        {
            if (Client.IsLoggedIn)
            {
                // An image counts only when the URL is non-empty and does not contain "noimage";
                // otherwise ClientImage becomes empty.
                HasClientImage = !string.IsNullOrEmpty(Client.Clientimage) && !Client.Clientimage.Contains("noimage");
                ClientImage = HasClientImage ? Client.Clientimage : "";

                ClientBookings = await DataServices.GetAPIMyBookings(Client.Cid);

                int temp = 0;
                // The badge counts future bookings dated today, and counts them only when the
                // today list is non-empty. For example, one today booking plus two future
                // bookings, one dated today, gives "1".
                if (ClientBookings.TodayBookings.Count > 0)
                {
                    foreach (var booking in ClientBookings.FutureBookings)
                    {
                        if (booking.DateTime.Date == DateTime.Today.Date)
                        {
                            temp++;
                        }
                    }
                }

                AccountNotification = temp.ToString();

                // The basket is created and its handler attached only when none exists yet. An
                // existing basket is switched to the client's Cid and keeps its handler.
                if (Basket == null || Basket.Data == null)
                {
                    Basket = new Basket(Client.Cid);
                    Basket.BasketChanged += (s, e) =>
                    {
                        BasketCount = e;
                    };
                }
                else
                {
                    Basket.SetClient(Client.Cid);
                }

                // Set explicitly so the badge matches the basket right away, without waiting for a
                // BasketChanged event.
                BasketCount = Basket.GetCount();

                //FORCE NO Q&A
                if (!Basket.Data.Appointments.QuestionsAnswered && CoreData.HomeSalon.Questions.Count < 1)
                {
                    // A salon with no questions marks the questions step as done; a flag that is
                    // already true is not reset here.
                    Basket.Data.Appointments.QuestionsAnswered = true;
                }
            }
            else
            {
                HasClientImage = false;
                ClientBookings = new ClientBookings();
                // "+" replaces the count as the badge while signed out.
                AccountNotification = "+";
                // Signed-out state always gets a fresh basket with an empty client ID and a newly
                // attached handler.
                Basket = new Basket("");
                Basket.BasketChanged += (s, e) =>
                {
                    BasketCount = e;
                };
                // Unlike the signed-in branch, this can also set the flag to false when the salon
                // has questions.
                Basket.Data.Appointments.QuestionsAnswered = CoreData.HomeSalon.Questions.Count < 1;
                BasketCount = 0;
            }

            // Overrides the app version string for one account code on every SetClient.
            if (App.AccountCode == "reg001")
            {
                App.Version = "2.0";
            }

            ClientInitiated?.Invoke(null, null);
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Raises PropertyChanged on every set, unlike the count and string properties below, which
        /// skip unchanged values.
        /// </summary>
        public bool HasClientImage
        {
            get
            {
                return _HasClientImage;
            }
            set
            {
                _HasClientImage = value;
                OnPropertyChanged(nameof(HasClientImage));
            }
        }

        public int BasketCount
        {
            get
            {
                return _BasketCount;
            }
            set
            {
                if (_BasketCount != value)
                {
                    _BasketCount = value;
                    OnPropertyChanged(nameof(BasketCount));
                }
            }
        }

        public string AccountNotification
        {
            get
            {
                return _AccountNotification;
            }
            set
            {
                if (_AccountNotification != value)
                {
                    _AccountNotification = value;
                    OnPropertyChanged(nameof(AccountNotification));
                }
            }
        }

        public string ClientImage
        {
            get
            {
                return _ClientImage;
            }
            set
            {
                if (_ClientImage != value)
                {
                    _ClientImage = value;
                    OnPropertyChanged(nameof(ClientImage));
                }
            }
        }

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// CallerMemberName fills in the caller's name when none is given; the setters here pass
        /// nameof explicitly.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion Protected Methods
    }
}
