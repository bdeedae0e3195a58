/*
 * Builds the web address that a payment webview should load, and reads the address the webview is
 * sent back to when payment ends. OnAppearing either reuses a saved address or turns the basket,
 * client and salon data into a request. It then URL-encodes that request, trades it for a
 * short-link token and appends the token to the checkout domain. It reports the outcome through
 * StateChanged and WebviewSourceGenerated. ProcessStripeResponse reads a one-digit code from the
 * return address and, for code 4, checks a Klarna reference through the API. The payment type
 * given at construction decides which basket section supplies the amount and items.
 */
using MiriVan.Models;
using MiriVan.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MiriVan.ViewModels
{
    public class SECheckoutViewModel : BaseViewModel
    {
        /// <summary>
        /// When not empty, OnAppearing hands this address straight to the webview and builds no
        /// request.
        /// </summary>
        string URL;
        MakePaymentType PaymentType;
        /// <summary>
        /// Raised with a null sender: OnAppearing sends Success or Error, and ProcessStripeResponse
        /// sends Loading for code 4.
        /// </summary>
        public EventHandler<ServicesPageStateChangedArgs> StateChanged;
        /// <summary>
        /// Receives the final webview address, raised only after StateChanged has reported Success.
        /// </summary>
        public EventHandler<string> WebviewSourceGenerated;

        #region Bindable Properties
        private string _LoadingText;
        public string LoadingText
        {
            get
            {
                return _LoadingText;
            }
            set
            {
                _LoadingText = value;
                // Notifies bindings so a loading label shows the new text, such as the Klarna
                // message set in ProcessStripeResponse.
                OnPropertyChanged("LoadingText");
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// An empty savedUrl, the default, makes OnAppearing build a new checkout link.
        /// </summary>
        public SECheckoutViewModel(EXAppViewModel baseViewModel, MakePaymentType type, string savedUrl = "") : base(baseViewModel)
        {
            URL = savedUrl;
            PaymentType = type;
            LoadingText = "Redirecting...";
        }
        #endregion

        #region Main Methods
        /// <summary>
        /// Being async void, it cannot pass exceptions to its caller, so every failure is caught
        /// and reported as an Error state carrying the exception message. Handlers must be attached
        /// before it runs.
        /// </summary>
        public async void OnAppearing()
        {
            try
            {
                string resultURL = "";

                if (!String.IsNullOrEmpty(URL))
                {
                    resultURL = URL;

                }
                else
                {
                    string sourceDomain = APPServices.GetCheckoutDomainURL();

                    // Fields shared by all payment types. Setup flow is never allowed for gift
                    // cards or courses, gift cards use the settings' gift card salon instead of
                    // the home salon, and a null memo or promocode is sent as an empty string.
                    ExternalPayment_Request request = new ExternalPayment_Request
                    {
                        bookingmemo = Basket.Data.Appointments.Memo ?? "",
                        currencysign = (string)Xamarin.Forms.Application.Current.Resources["Currency"],
                        allowsetup = (PaymentType != MakePaymentType.GiftCard && PaymentType != MakePaymentType.Courses) ? Basket.Data.Appointments.DepositData.IsSetupFlow : false,
                        enableklarna = CoreData.HomeSalon.Salon.KlarnaPayments,
                        promocode = Basket.Data.Appointments.Promocode ?? "",
                        requestedpaymentmethod = Basket.Data.IsKlarnaPayment ? "klarna" : "card",
                        selectedsalonid = PaymentType == MakePaymentType.GiftCard ? CoreData.Settings.GiftCardSalonID : CoreData.HomeSalon.Salon.SalonID,
                        shippingaddress = "",
                        shippingnotes = "",
                        orderid = "",
                        spid = CoreData.HomeSalon.Salon.spid,
                        stripepublishablekey = CoreData.Settings.StripePublishableKey,
                        client = new ExternalPayment_Client
                        {
                            id = Client.Cid,
                            email = Client.Email,
                            firstname = Client.FirstName,
                            lastname = Client.LastName,
                            mobile = Client.Mobile,
                            address = new ExternalPayment_Client_Address
                            {
                                address1 = Client.Address1,
                                address2 = Client.Address2,
                                town = Client.Town,
                                county = Client.County,
                                postcode = Client.Postcode
                            }
                        }
                    };

                    if (PaymentType == MakePaymentType.AppointmentDeposit || PaymentType == MakePaymentType.AppointmentFull)
                    {
                        double amount = PaymentType == MakePaymentType.AppointmentDeposit ? Basket.Data.Appointments.DepositData.DepositAmount : Basket.Data.Appointments.DepositData.FullAmount;
                        request.amount = amount;
                        // Klarna is switched off below 30 even when the salon enables it: a
                        // deposit of 25 sends false, while 30 keeps the salon setting.
                        if (amount < 30d)
                        {
                            request.enableklarna = false;
                        }

                        ExternalPayment_AppointmentItems item = new ExternalPayment_AppointmentItems
                        {
                            services = new List<ExternalPayment_AppointmentItem>()
                        };
                        // Each appointment item becomes a service whose start and finish join the
                        // selected date as dd/MM/yyyy with the item's time plus seconds, so a
                        // start time of "14:30" ends in " 14:30:00".
                        foreach (Basket_AppoointmentItem b in Basket.Data.Appointments.ApptItems)
                        {
                            item.services.Add(new ExternalPayment_AppointmentItem
                            {
                                ServiceId = b.ServiceID,
                                TeamMemberId = b.TeamMemberID,
                                StartDateD = Basket.Data.Appointments.SelectedDate.ToString("dd/MM/yyyy") + " " + b.StartTimeString + ":00",
                                FinishDateD = Basket.Data.Appointments.SelectedDate.ToString("dd/MM/yyyy") + " " + b.EndTimeString + ":00",
                                RoomID = b.RoomID
                            });
                        }

                        // The items are stored as a JSON string inside the request, so they end up
                        // serialized again as a string value when the whole request is serialized.
                        request.items = JsonConvert.SerializeObject(item);
                    }
                    else if (PaymentType == MakePaymentType.Courses)
                    {
                        // For courses, the Klarna flag and spid come from the course and replace
                        // the salon's values. A null or empty course spid is sent as an empty
                        // string.
                        request.enableklarna = Basket.Data.Course.KlarnaCourse;
                        request.spid = String.IsNullOrEmpty(Basket.Data.Course.Spid) ? "" : Basket.Data.Course.Spid;
                        request.amount = Basket.Data.Course.Course.DefaultPrice;
                        ExternalPayment_CourseItems item = new ExternalPayment_CourseItems
                        {
                            courses = new List<ExternalPayment_CourseItem>
                            {
                                new ExternalPayment_CourseItem
                                {
                                    CourseID = Basket.Data.Course.Course.CourseID,
                                    CourseQuantity = Basket.Data.Course.Course.CourseQuantity,
                                    DefaultPrice = Basket.Data.Course.Course.DefaultPrice,
                                    Description = Basket.Data.Course.Course.Description,
                                    DetailedDescription = Basket.Data.Course.Course.DetailedDescription,
                                    showDetailedDescription = false
                                }
                            }
                        };
                        request.items = JsonConvert.SerializeObject(item);
                    }
                    else if (PaymentType == MakePaymentType.GiftCard)
                    {
                        // The charged amount is ActualValue, while FaceValue travels separately in
                        // the denomination. Recipient details and the other denomination fields
                        // are sent as empty strings or zero.
                        double amount = Basket.Data.GiftCard.GiftCard.ActualValue;
                        request.amount = amount;

                        ExternalPayment_GiftCard giftcard = new ExternalPayment_GiftCard
                        {
                            denomination = new ExternalPayment_GiftCardDenomination
                            {
                                ActualValue = Basket.Data.GiftCard.GiftCard.ActualValue,
                                Description = "",
                                FaceValue = Basket.Data.GiftCard.GiftCard.FaceValue,
                                DMImageURL = "",
                                GCDenominationId = Basket.Data.GiftCard.GiftCard.GCDenominationId,
                                ValidFromDate = 0,
                                ValidToDate = 0,
                                Name = ""
                            },
                            clientdata = new ExternalPayment_GiftCardClientData
                            {
                                Address1 = "",
                                Address2 = "",
                                County = "",
                                to = "",
                                email = "",
                                FirstName = "",
                                LastName = "",
                                from = "",
                                message = "",
                                Postcode = "",
                                Town = ""
                            }
                        };

                        ExternalPayment_GiftCardItems item = new ExternalPayment_GiftCardItems
                        {
                            giftcards = new List<ExternalPayment_GiftCard>
                            {
                                giftcard
                            }
                        };

                        request.items = JsonConvert.SerializeObject(item);
                    }

                    string jsonResult = JsonConvert.SerializeObject(request);
                    // UrlEncode writes spaces as "+"; changing them to "%20" gives percent-encoded
                    // spaces. Literal plus signs were already encoded as %2B, so they are not
                    // affected.
                    string encodedString = WebUtility.UrlEncode(jsonResult);
                    encodedString = encodedString.Replace("+", "%20");

                    // The encoded payload is exchanged for a token, and the address is simply the
                    // domain followed by the token, with no separator added here.
                    string token = await RensanorAPIService.API_GetShortLink(encodedString);

                    string shortLinkToken = token;
                    resultURL = sourceDomain + shortLinkToken;
                }

                StateChanged?.Invoke(null, new ServicesPageStateChangedArgs { State = PageStateType.Success });
                WebviewSourceGenerated?.Invoke(null, resultURL);

            }

            catch (Exception e)
            {
                StateChanged?.Invoke(null, new ServicesPageStateChangedArgs { State = PageStateType.Error, Error = e.Message });
            }

        }

        public async Task<BoolPlusString> ProcessStripeResponse(string url)
        {

            BoolPlusString result = new BoolPlusString();
            try
            {
                string[] stringSeparators = new string[] { "http://paymentresponse/?" };
                // RemoveEmptyEntries drops the empty piece before the prefix, so sep[0] is the
                // query string. If the prefix is absent, sep[0] is the whole address.
                string[] sep = url.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
                string[] sep2 = sep[0].Split("&", StringSplitOptions.None);
                // Only the final character is used, so "mode=4" gives "4".
                string mode = sep2[0][sep2[0].Length - 1].ToString();
                // A non-digit character fails TryParse and leaves mode1 at 0, so it is handled
                // like a cancel.
                Int32.TryParse(mode, out int mode1);
                if (mode1 == 1)
                {
                    result.Success = true;
                }
                else if (mode1 == 4)
                {
                    StateChanged?.Invoke(null, new ServicesPageStateChangedArgs { State = PageStateType.Loading });

                    LoadingText = "Verifying Klarna transaction...";

                    // Drops the first five characters of the second parameter, a four-letter name
                    // plus "=", and URL-decodes the rest. Any "+" still present afterwards is
                    // rewritten as "%20" before the reference is sent.
                    string refIdEncoded = sep2[1].Remove(0, 5);
                    string refId = WebUtility.UrlDecode(refIdEncoded);
                    refId = refId.Replace("+", "%20");

                    // The API's result replaces the local one entirely, including its Success and
                    // Message.
                    result = await RensanorAPIService.API_ProcessKlarna(refId);
                }
                else
                {
                    result.Success = false;
                }
                // This check runs after the branches, so code 0 keeps Success false from the else
                // branch and adds the "cancel" message.
                if (mode1 == 0)
                {
                    result.Message = "cancel";
                }

            }
            catch (Exception e)
            {
                result.Success = false;
                result.Message = e.Message;
            }

            return result;

        }

        #endregion
    }
}
