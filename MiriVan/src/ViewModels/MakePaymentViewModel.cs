/*
 * The page calls OnAppearing, which loads the saved cards once and raises SavedCardsChanged. The
 * page then calls MakePayment with a saved card's ID, or with an empty ID to use the card form.
 * MakePayment validates and tokenises a new card, checks that the basket or booking still matches
 * PaymentType, and sends one request built by GetPaymentRequest, or, for gift cards, BuyGiftCard's
 * own calls. GetAmount reads the amount from the basket or booking both for the title and for the
 * request. After a payment that needs no card check, the basket is emptied (except for booking
 * orders) and the client is reloaded through Base.SetClient. Every outcome, including thrown
 * errors, comes back as a MakePaymentResponse.
 */
using MiriVan.Models;
using MiriVan.Services;
using static MiriVan.Services.Constants;
using Stripe;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace MiriVan.ViewModels
{
    /// <summary>
    /// Card payment for what the basket holds (a booking deposit or the full amount, a sundries
    /// order, a gift card) or for a booking's order: with a saved card, or with a new card that is
    /// first turned into a card token by the payment processor.
    /// </summary>
    public class MakePaymentViewModel : BaseViewModel
    {
        /// <summary>
        /// Success with a non-empty Message means the bank asks for a card check at the address in
        /// Message. NavigateBack asks the page to close, as there is nothing left to pay here.
        /// </summary>
        public class MakePaymentResponse
        {
            public bool Success { get; set; }
            public string Message { get; set; }
            public bool NavigateBack { get; set; }
        }

        /// <summary>
        /// Raised once the saved cards are loaded, also when there are none or the load failed.
        /// </summary>
        public EventHandler SavedCardsChanged;

        /// <summary>
        /// OnAppearing replaces this list rather than filling it, so a handler should read it again
        /// after SavedCardsChanged.
        /// </summary>
        public List<API_SavedCard> SavedCards { get; private set; } = new List<API_SavedCard>();
        /// <summary>
        /// Holds the card form. Its Validate result and its number, expiry and CVC feed MakePayment
        /// and GetCardToken.
        /// </summary>
        public CreditCardViewModel Card { get; }

        /// <summary>
        /// Fixed for the page's lifetime. PaymentType selects the amount, title, salon and basket
        /// checks. BookingID is read only when finding the booking for an AppointmentOrder.
        /// </summary>
        private readonly MakePaymentType PaymentType;
        private readonly string BookingID;
        /// <summary>
        /// Makes OnAppearing load saved cards only the first time the page shows.
        /// </summary>
        private bool FirstAppearing = true;

        public MakePaymentViewModel(EXAppViewModel basePageViewModel, MakePaymentType type, string bookingID = "") : base(basePageViewModel)
        {
            PaymentType = type;
            BookingID = bookingID;
            Card = new CreditCardViewModel(basePageViewModel);
            // The title is built once here, so it shows the amount the basket or booking held when
            // the page opened.
            Title = GetTitle();
        }

        private string _Title;
        public string Title
        {
            get => _Title;
            set => SetProperty(ref _Title, value);
        }

        private bool _SaveCard;
        public bool SaveCard
        {
            get => _SaveCard;
            // Used only with a new card: both request builders send newCard && SaveCard, so paying
            // with a saved card never asks for the card to be saved.
            set => SetProperty(ref _SaveCard, value);
        }

        public async Task OnAppearing()
        {
            if (!FirstAppearing)
            {
                return;
            }
            FirstAppearing = false;

            // A failed load (or no saved card, which the service also reports as an error) leaves
            // the list empty, so only the new card form is offered.
            var apiResult = await RensanorAPIService.API_GetSavedCards(Client.Cid, GetSalonID());
            SavedCards = string.IsNullOrEmpty(apiResult.Error) && apiResult.Cards != null ? apiResult.Cards : new List<API_SavedCard>();
            SavedCardsChanged?.Invoke(this, null);
        }

        /// <summary>
        /// An empty cardID pays with the card typed into Card, which is saved when SaveCard is set.
        /// </summary>
        public async Task<MakePaymentResponse> MakePayment(string cardID)
        {
            try
            {
                // A null cardID also counts as empty, so it too pays with the typed card.
                bool newCard = string.IsNullOrEmpty(cardID);
                string tokenID = "";
                if (newCard)
                {
                    // A validation failure returns the validator's text before any token or
                    // network call is made.
                    string invalid = Card.Validate();
                    if (!string.IsNullOrEmpty(invalid))
                    {
                        return new MakePaymentResponse { Success = false, Message = invalid };
                    }
                    // The token is created before the basket checks below. If tokenising throws,
                    // the catch turns it into a failed response.
                    tokenID = await GetCardToken();
                }

                BoolPlusString apiResult;
                switch (PaymentType)
                {
                    case MakePaymentType.AppointmentDeposit:
                    case MakePaymentType.AppointmentFull:
                        // GetAmount reads the deposit and full amounts from DepositData, so
                        // without it the amount would be 0. The page is told to close instead.
                        if (Basket.Data.Type != Basket_Type.Appointment || Basket.Data.Appointments.DepositData == null)
                        {
                            return new MakePaymentResponse { Success = false, NavigateBack = true, Message = "Your basket has changed, please check it and try again." };
                        }
                        apiResult = await RensanorAPIService.API_MakePayment(GetPaymentRequest(newCard, tokenID, cardID, GetAmount()));
                        // Success with a non-empty Message is the card-check address, so the
                        // basket and client data are left as they are for the page to go on with.
                        if (apiResult.Success && string.IsNullOrEmpty(apiResult.Message))
                        {
                            // The booking is made with the payment, so the basket is emptied and
                            // the client's bookings fetched again, as after MakeBooking.
                            Basket.Data.ResetBasketData(Basket_Type.NONE);
                            await Base.SetClient();
                        }
                        break;

                    case MakePaymentType.SundriesOrder:
                        // An order must already exist, shown by an OrderID in the basket, before
                        // it can be paid. That ID is sent with the request.
                        if (Basket.Data.Type != Basket_Type.Sundries || string.IsNullOrEmpty(Basket.Data.Sundries.OrderID))
                        {
                            return new MakePaymentResponse { Success = false, NavigateBack = true, Message = "There is no order to pay for." };
                        }
                        apiResult = await RensanorAPIService.API_PayForOrder(GetPaymentRequest(newCard, tokenID, cardID, GetAmount(), Basket.Data.Sundries.OrderID));
                        if (apiResult.Success && string.IsNullOrEmpty(apiResult.Message))
                        {
                            Basket.Data.ResetBasketData(Basket_Type.NONE);
                            await Base.SetClient();
                        }
                        break;

                    case MakePaymentType.AppointmentOrder:
                        var booking = GetBooking();
                        if (booking == null)
                        {
                            return new MakePaymentResponse { Success = false, NavigateBack = true, Message = "The booking could not be found." };
                        }
                        apiResult = await RensanorAPIService.API_PayForOrder(GetPaymentRequest(newCard, tokenID, cardID, GetAmount(), booking.OrderID));
                        // Only the client data is reloaded. The basket is left alone because this
                        // payment was not for its contents.
                        if (apiResult.Success && string.IsNullOrEmpty(apiResult.Message))
                        {
                            await Base.SetClient();
                        }
                        break;

                    case MakePaymentType.GiftCard:
                        // Both checks are needed because BuyGiftCard reads the denomination's ID
                        // and GetAmount reads its value.
                        if (Basket.Data.Type != Basket_Type.GiftCard || Basket.Data.GiftCard.GiftCard == null)
                        {
                            return new MakePaymentResponse { Success = false, NavigateBack = true, Message = "Your basket has changed, please choose your gift card again." };
                        }
                        apiResult = await BuyGiftCard(newCard, tokenID, cardID);
                        break;

                    default:
                        // Any other payment type closes the page without sending anything.
                        return new MakePaymentResponse { Success = false, NavigateBack = true, Message = "This item cannot be paid for by card here." };
                }

                // Passes Success and Message through unchanged, so a card-check address reaches
                // the page in Message.
                return new MakePaymentResponse { Success = apiResult.Success, Message = apiResult.Message };
            }
            catch (Exception ex)
            {
                // Any error thrown by validation, tokenising, the API calls or the client reload
                // becomes a failed response carrying the exception's text, so no exception leaves
                // this method.
                return new MakePaymentResponse { Success = false, Message = ex.Message };
            }
        }

        /// <summary>
        /// Sends the new card to the payment processor, at the booking server's address from the
        /// settings, with the salon's publishable key, and returns the card token it gives.
        /// </summary>
        private async Task<string> GetCardToken()
        {
            // The trailing slash is cut because the library appends request paths that start with
            // one, such as /v1/tokens. Keeping it would give a double slash.
            var client = new StripeClient(CoreData.Settings.StripePublishableKey, apiBase: APPServices.GetURL().TrimEnd('/'));
            // The card number, expiry and CVC go only to the token service. The payment request
            // later carries just the token ID.
            var token = await new TokenService(client).CreateAsync(new TokenCreateOptions
            {
                Card = new TokenCardOptions
                {
                    Number = Card.CardNo,
                    ExpMonth = Card.ExpMonth,
                    ExpYear = Card.ExpYear,
                    Cvc = Card.Cvc
                }
            });
            return token.Id;
        }

        /// <summary>
        /// On success with a new reference (not a card check address), a card bought for someone
        /// else is sent to them and remembered as pending transfer.
        /// </summary>
        private async Task<BoolPlusString> BuyGiftCard(bool newCard, string tokenID, string cardID)
        {
            var giftCard = Basket.Data.GiftCard;
            // Every gift card payment goes through this call. MakePayment sends no other charge
            // request for this type.
            var apiResult = await RensanorAPIService.API_BuyAGiftCard(new APIRequest_BuyGiftCard
            {
                ClientID = Client.Cid,
                GiftCardID = giftCard.GiftCard.GCDenominationId,
                Address = giftCard.Address,
                NewCard = newCard,
                StripeTokenID = tokenID,
                CardID = cardID,
                SaveCard = newCard && SaveCard
            });
            // On failure or a card-check address this returns at once: nothing is sent, the basket
            // is kept and the client is not reloaded.
            if (!apiResult.Success || IsCardCheckAddress(apiResult.Message))
            {
                return apiResult;
            }

            // On a plain success, the API's Message carries the new card's reference. It is stored
            // on SendEGC before sending.
            string reference = apiResult.Message;
            if (giftCard.SendEGC != null && giftCard.SendEGC.ShouldSend)
            {
                giftCard.SendEGC.Reference = reference;
                var sent = await RensanorAPIService.API_SendEGiftCard(new APIRequest_SendEGC
                {
                    ClientID = Client.Cid,
                    GCReference = reference,
                    ToEmail = giftCard.SendEGC.EmailAddress,
                    Fromname = giftCard.SendEGC.Fromname,
                    ToName = giftCard.SendEGC.Toname,
                    Message = giftCard.SendEGC.Message
                });
                // Returning here skips the basket reset and client reload below. The result is a
                // failure even though the payment itself went through.
                if (!sent.Success)
                {
                    // The card is paid for and stays with the client; only the sending failed.
                    return new BoolPlusString { Success = false, Message = "Your gift card was bought but could not be sent: " + sent.Message };
                }
                // Only a card that was sent successfully is recorded, keyed by its reference with
                // the recipient's name.
                LocalStorageService.GCTransferStorage.Save(reference, giftCard.SendEGC.Toname);
            }
            // Reached on every plain success, whether or not a card was sent to someone else.
            Basket.Data.ResetBasketData(Basket_Type.NONE);
            await Base.SetClient();
            // The reference is dropped from Message so the page does not take it for a card-check
            // address.
            return new BoolPlusString { Success = true, Message = "" };
        }

        private static bool IsCardCheckAddress(string message)
        {
            // Only an absolute http or https address counts. For example, an https link is a card
            // check, while a bare reference such as ABC123, a relative path or a mailto address is
            // not.
            return !string.IsNullOrEmpty(message) && Uri.TryCreate(message, UriKind.Absolute, out Uri uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// Builds the single request shape that both API_MakePayment and API_PayForOrder take. The
        /// promo code, memo and selected options are filled only for deposit and full-appointment
        /// payments, so order payments send empty strings and no SelectedOptions.
        /// </summary>
        private APIRequest_MakePayment GetPaymentRequest(bool newCard, string tokenID, string cardID, double amount, string orderID = "")
        {
            // The amount uses the invariant culture with two decimals, so 25.5 is always sent as
            // 25.50, even on a phone whose culture writes a comma.
            var request = new APIRequest_MakePayment
            {
                ClientID = Client.Cid,
                SalonID = GetSalonID(),
                StripeTokenID = tokenID,
                NewCard = newCard,
                CardID = cardID,
                SaveCard = newCard && SaveCard,
                Amount = amount.ToString("0.00", CultureInfo.InvariantCulture),
                PromoCode = "",
                Memo = "",
                OrderID = orderID
            };
            if (PaymentType == MakePaymentType.AppointmentDeposit || PaymentType == MakePaymentType.AppointmentFull)
            {
                // A null promo code or memo is sent as an empty string.
                request.PromoCode = Basket.Data.Appointments.Promocode ?? "";
                request.Memo = Basket.Data.Appointments.Memo ?? "";
                // The name repeats because the request's SelectedOptions wraps an object whose own
                // SelectedOptions holds the client ID and the items.
                request.SelectedOptions = new APIRequest_BookingBase
                {
                    SelectedOptions = new APIRequest_BookingSelectedItems
                    {
                        ClientID = Client.Cid,
                        items = new List<APIRequest_BookingItem>()
                    }
                };
                // One item for each basket appointment line, all at the home salon, on the single
                // date chosen in the basket.
                foreach (var item in Basket.Data.Appointments.ApptItems)
                {
                    // StartDateTime is the chosen date as day/month/four-digit year, then a space
                    // and the item's StartTimeString. The invariant culture keeps the slashes,
                    // which some cultures would turn into another separator.
                    request.SelectedOptions.SelectedOptions.items.Add(new APIRequest_BookingItem
                    {
                        SalonID = CoreData.HomeSalon.Salon.SalonID,
                        ServiceID = item.ServiceID,
                        TeamMemberID = item.TeamMemberID,
                        StartDateTime = $"{Basket.Data.Appointments.SelectedDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)} {item.StartTimeString}",
                        RoomID = item.RoomID
                    });
                }
            }
            return request;
        }

        /// <summary>
        /// Searches today's, future and past bookings in that order and returns the first with a
        /// matching BookingID. It returns null when BookingID is empty, when the bookings are not
        /// loaded, or when nothing matches, and it skips a list that is null. It runs both for the
        /// title at construction and again at payment time, each time against whatever
        /// Base.ClientBookings then holds.
        /// </summary>
        private ClientBooking GetBooking()
        {
            if (string.IsNullOrEmpty(BookingID) || Base.ClientBookings == null)
            {
                return null;
            }
            foreach (var list in new[] { Base.ClientBookings.TodayBookings, Base.ClientBookings.FutureBookings, Base.ClientBookings.PastBookings })
            {
                if (list == null)
                {
                    continue;
                }
                foreach (var booking in list)
                {
                    if (booking.BookingID == BookingID)
                    {
                        return booking;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gift cards are sold by the salon the settings name for them, when one is named.
        /// </summary>
        private string GetSalonID()
        {
            // An empty GiftCardSalonID falls back to the home salon, and every other payment type
            // always uses the home salon. OnAppearing also calls this, so for gift cards the saved
            // cards are looked up at the gift card salon.
            if (PaymentType == MakePaymentType.GiftCard && !string.IsNullOrEmpty(CoreData.Settings.GiftCardSalonID))
            {
                return CoreData.Settings.GiftCardSalonID;
            }
            return CoreData.HomeSalon.Salon.SalonID;
        }

        /// <summary>
        /// A missing piece gives 0. For example, a deposit page opened on a basket without
        /// DepositData is titled with an amount of 0. MakePayment checks each of these pieces again
        /// before it builds a request.
        /// </summary>
        private double GetAmount()
        {
            switch (PaymentType)
            {
                case MakePaymentType.AppointmentDeposit:
                    return Basket.Data.Appointments.DepositData?.DepositAmount ?? 0;
                case MakePaymentType.AppointmentFull:
                    return Basket.Data.Appointments.DepositData?.FullAmount ?? 0;
                case MakePaymentType.SundriesOrder:
                    // Read without the null guards the other cases have.
                    return Basket.Data.Sundries.SundriesTotal.Total;
                case MakePaymentType.AppointmentOrder:
                    return GetBooking()?.AmountToPay ?? 0;
                case MakePaymentType.GiftCard:
                    return Basket.Data.GiftCard.GiftCard?.ActualValue ?? 0;
                default:
                    return 0;
            }
        }

        private string GetTitle()
        {
            // Formatted in the phone's culture, unlike the invariant amount that is sent. For
            // example, a currency text of £ and 25.5 give £25.50 where the culture uses two
            // decimals.
            string amount = AppConstants.GetCurrency() + GetAmount().ToString("F");
            switch (PaymentType)
            {
                case MakePaymentType.AppointmentDeposit:
                    return "Pay your deposit: " + amount;
                case MakePaymentType.AppointmentFull:
                    return "Pay for your booking: " + amount;
                case MakePaymentType.SundriesOrder:
                // Both kinds of order share one title.
                case MakePaymentType.AppointmentOrder:
                    return "Pay for your order: " + amount;
                case MakePaymentType.GiftCard:
                    return "Pay for your gift card: " + amount;
                default:
                    return "Make a payment";
            }
        }
    }
}
