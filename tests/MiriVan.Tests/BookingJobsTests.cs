// On the phone: book services, the basket and its time slots, paying a deposit, my bookings.
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace MiriVan.Tests
{
    /// <summary>
    /// Drives the app through its booking flows on a PhoneScreen: each test calls Harness.Start for
    /// a salon, logs in, sends text commands such as "tap X", "type N text" and "back", and asserts
    /// on the screen text each command returns. The tests then check the server's side through
    /// Harness.Post, reading offered slots from FindAppointmentsSmallData and client c-1001's
    /// bookings from GetMyBookings. The static helpers keep no state of their own, so each test
    /// depends only on what Harness.Start and the server give it. Some tests also change server
    /// state through the "_test/billing" route, or start the app from a seed file named by
    /// BOOKING_SEED.
    /// </summary>
    public class BookingJobsTests
    {
        // ---------------------------------------------------------------- helpers

        /// <summary>Taps ADD on a service of the services page.</summary>
        static Task<string> Add(PhoneScreen phone, string service) => phone.Run("tap " + Harness.Below(phone.Render(), $"Label \"{service}\""));

        /// <summary>Answers the skin test questions popup (yes to the first, no to the second when right) and submits.</summary>
        static async Task<string> AnswerQuestions(PhoneScreen phone, bool right)
        {
            var screen = phone.Render();
            Assert.Contains("PLEASE ANSWER THE QUESTIONS", screen);
            // Only the first tap depends on right, choosing between targets 2 and 1. Target 3 is
            // tapped either way, so a right set and a wrong set differ in a single answer.
            await phone.Run(right ? "tap 2" : "tap 1");
            await phone.Run("tap 3");
            // The screen after SUBMIT goes back to the caller. Depending on the answers and the
            // service, callers expect either the team member popup or the refusal message.
            return await phone.Run("tap SUBMIT");
        }

        /// <summary>Opens the time slots from the basket and picks the first slot offered; gives the basket and the slot's start.</summary>
        static async Task<(string screen, DateTime start)> PickFirstSlot(PhoneScreen phone)
        {
            var screen = await phone.Run("tap SELECT A DATE");
            Assert.Contains("== popup TimeSlotsPopUp", screen);
            // The screen after SELECT is the basket. Both regexes below take their first match, so
            // they read the first day label and the first time range shown.
            screen = await phone.Run("tap SELECT");
            // This matches a label in day, month-name, year form. If nothing matches,
            // Groups[1].Value is an empty string.
            var day = Regex.Match(screen, @"Label ""(\d{1,2} [A-Z][a-z]+ \d{4})""").Groups[1].Value;
            var time = Regex.Match(screen, @"Label ""(\d\d:\d\d) - \d\d:\d\d""").Groups[1].Value;
            // When either match is empty, the joined text cannot fit the "d MMMM yyyy HH:mm"
            // pattern, so ParseExact throws FormatException and the test fails here. The DateTime
            // it returns has Kind Unspecified.
            var start = DateTime.ParseExact(day + " " + time, "d MMMM yyyy HH:mm", CultureInfo.InvariantCulture);
            return (screen, start);
        }

        /// <summary>Whether the server offers a slot starting then for the service with the team member.</summary>
        static async Task<bool> SlotFree(string salonId, string serviceId, string teamMemberId, DateTime start)
        {
            // The query names one service with one team member for the start's date, written as
            // dd/MM/yyyy in the invariant culture.
            var items = new JObject
            {
                ["FirstDate"] = start.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                ["SalonID"] = salonId,
                ["Items"] = new JArray(new JObject { ["ServiceID"] = serviceId, ["TeammemberID"] = teamMemberId })
            };
            var answer = await Harness.Post("FindAppointmentsSmallData", ("items", items.ToString()), ("nextavailabledate", "false"));
            // SpecifyKind relabels the wall-clock start as UTC without shifting it, so the seconds
            // do not depend on the machine's time zone. For example, a start one minute after the
            // epoch gives 60.
            long unix = (long)(DateTime.SpecifyKind(start, DateTimeKind.Utc) - DateTime.UnixEpoch).TotalSeconds;
            // This is a plain text search of the raw JSON for "StartDate":N with no spaces. The
            // trailing comma stops a longer number that begins with the same digits from counting
            // as a match.
            return answer.Contains("\"StartDate\":" + unix + ",");
        }

        static async Task<JArray> ServerBookings()
        {
            // The bookings are always those of client c-1001, whoever the app has logged in as.
            var answer = JObject.Parse(await Harness.Post("GetMyBookings", ("clientid", "c-1001")));
            return (JArray)answer["Data"]["Bookings"];
        }

        // ---------------------------------------------------------------- book services

        [Fact]
        public async Task BookNowListsServicesByCategoryAndAddsTwoWithTeamMemberQuestionsAndAddOn()
        {
            var phone = await Harness.Start("Miri Van Soho");
            await Harness.LogIn(phone);
            // The Book now target is found from the rendered text, relative to the BOOKNOW image
            // line, rather than named directly.
            var screen = await phone.Run("tap " + Harness.Above(phone.Render(), "CachedImage BOOKNOW"));
            Assert.Contains("== ServicesPage", screen);
            Assert.Contains("Label \"LADIES CUTTING\"", screen);
            Assert.Contains("Label \"COLOUR\"", screen);
            Assert.Contains("Label \"Consultation, wash, cut and blow dry.\"", screen);
            // The price shows one currency sign.
            Assert.Contains("Label \"£45.00\"", screen);
            // A doubled sign anywhere on the screen fails the test, not only on this one price.
            Assert.DoesNotContain("££", screen);

            screen = await Add(phone, "Cut & Blow Dry");
            Assert.Contains("== popup SelectTMPopUp", screen);
            Assert.Contains("Label \"£55.00\"", screen);   // Anna's own price
            screen = await phone.Run("tap Anna");
            // The button text has two spaces before the count, and the assertion needs them
            // exactly.
            Assert.Contains("GO TO BASKET  (1)", screen);

            // A colour service asks the skin test questions, then the team member, and brings its toner.
            await Add(phone, "Full Head Colour");
            screen = await AnswerQuestions(phone, right: true);
            Assert.Contains("== popup SelectTMPopUp", screen);
            screen = await phone.Run("tap Ben");
            Assert.Contains("other accompanying service which has been added to your basket automatically", screen);
            screen = await phone.Run("tap OK");
            // The count of three is the cut, the colour and the toner the app added for it.
            Assert.Contains("GO TO BASKET  (3)", screen);
            // The badge label must follow the basket icon in the rendered text, with only
            // whitespace between them.
            Assert.Matches(@"TintedImage basket_alt\s+Label ""3""", screen);

            screen = await phone.Run("tap GO TO BASKET");
            Assert.Contains("== BasketPage", screen);
            // Each pattern pins the order name, price, team member. The Toner line below is
            // checked for its price only.
            Assert.Matches(@"""Cut & Blow Dry""\s+Label ""£55.00""\s+Label ""with Anna""", screen);
            Assert.Matches(@"""Full Head Colour""\s+Label ""£85.00""\s+Label ""with Ben""", screen);
            Assert.Matches(@"""Toner""\s+Label ""£20.00""", screen);
        }

        [Fact]
        public async Task AServiceWithTwoRequiredAddOnsAsksWhichAndAddsTheOneChosen()
        {
            var phone = await Harness.Start("Miri Van Soho");
            await Harness.LogIn(phone);
            await phone.Run("tap " + Harness.Above(phone.Render(), "CachedImage BOOKNOW"));
            await Add(phone, "Balayage");
            await AnswerQuestions(phone, right: true);
            var screen = await phone.Run("tap Anna");
            // Balayage asks which add-on to take only after both the questions and the team
            // member.
            Assert.Contains("== popup SelectMandatoryServicePopUp", screen);
            screen = await phone.Run("tap Gloss");
            // The count of two means only the chosen add-on went in with Balayage, not both.
            Assert.Contains("GO TO BASKET  (2)", screen);
        }

        [Fact]
        public async Task AWrongSkinTestAnswerStopsTheColourService()
        {
            var phone = await Harness.Start("Miri Van Soho");
            await Harness.LogIn(phone);
            await phone.Run("tap " + Harness.Above(phone.Render(), "CachedImage BOOKNOW"));
            await Add(phone, "Root Tint");
            var screen = await AnswerQuestions(phone, right: false);
            Assert.Contains("We cannot let you continue as you have answered one  or more questions incorrectly", screen);
            screen = await phone.Run("tap OK");
            // No basket button is left, so nothing was added to the basket.
            Assert.DoesNotContain("GO TO BASKET", screen);
        }

        // ---------------------------------------------------------------- the basket and its time slots

        [Fact]
        public async Task BasketRemovesOneTakesASlotAPromoCodeAndNotesAndBooksIt()
        {
            var phone = await Harness.Start("Miri Van Soho");
            await Harness.LogIn(phone);
            await phone.Run("tap " + Harness.Above(phone.Render(), "CachedImage BOOKNOW"));
            await Add(phone, "Cut & Blow Dry");
            await phone.Run("tap Anna");
            await Add(phone, "Men's Cut");
            await phone.Run("tap Ben");
            var screen = await phone.Run("tap GO TO BASKET");
            // The remove control is taken as whatever Harness.Below finds under Ben's "with Ben"
            // line, which is the Men's Cut entry.
            screen = await phone.Run("tap " + Harness.Below(screen, "Label \"with Ben\"") );
            Assert.Contains("Are you sure you want to remove", screen);
            screen = await phone.Run("tap REMOVE");
            Assert.DoesNotContain("Men's Cut", screen);
            // Only the £55.00 cut remains, so the basket's starting total drops to it.
            Assert.Contains("Label \"From £55.00\"", screen);

            var (basket, start) = await PickFirstSlot(phone);
            // Checking with the server before booking shows the slot the app offered is really
            // free. The same check after booking, at the end of the test, must then fail.
            Assert.True(await SlotFree("salon-soho", "svc-cut-blowdry", "tm-anna", start));
            Assert.Contains("COMPLETE BOOKING", basket);
            Assert.DoesNotContain("PAY DEPOSIT", basket);   // no deposit on cutting services

            // The promo field is found by its placeholder, and its number is what the "type"
            // command needs.
            string promo = Harness.Number(basket, "placeholder=\"Promo code\"");
            await phone.Run($"type {promo} NOSUCHCODE");
            screen = await phone.Run("tap APPLY");
            Assert.Contains("The promo code NOSUCHCODE is not valid", screen);
            await phone.Run("tap OK");
            await phone.Run($"type {promo} WELCOME10");
            screen = await phone.Run("tap APPLY");
            Assert.Contains("Promotion WELCOME10 has been applied successfully.", screen);
            Assert.Matches(@"""Subtotal: ""\s+Label ""£55.00""", screen);
            Assert.Matches(@"""Applied promotion: ""\s+Label ""-£5.50""", screen);
            // The figures fit a 10% discount: 55.00 × 0.10 = 5.50, and 55.00 − 5.50 = 49.50.
            Assert.Matches(@"""Total: ""\s+Label ""£49.50""", screen);
            screen = await phone.Run("tap OK");

            await phone.Run($"type {Harness.Number(screen, "placeholder=\"Optional\"")} Window seat please");
            screen = await phone.Run("tap COMPLETE BOOKING");
            Assert.Contains("Booking completed", screen);

            // The new booking is found by its memo, leaving out the seeded BK-SEED-NEXT. Single
            // throws unless exactly one booking matches.
            var booking = (await ServerBookings()).Single(b => (string)b["Memo"] == "Window seat please" && (string)b["BookingID"] != "BK-SEED-NEXT");
            Assert.Equal("svc-cut-blowdry", (string)booking["BookingLines"][0]["ServiceID"]);
            // The server stores the discounted total, not the subtotal.
            Assert.Equal(49.5, (double)booking["AmountToPay"]);
            Assert.False(await SlotFree("salon-soho", "svc-cut-blowdry", "tm-anna", start));
        }

        // ---------------------------------------------------------------- paying a deposit

        /// <summary>Root Tint (a 20% deposit) in the basket with a slot; gives the basket screen.</summary>
        static async Task<string> RootTintWithSlot(PhoneScreen phone, string teamMember)
        {
            await phone.Run("tap " + Harness.Above(phone.Render(), "CachedImage BOOKNOW"));
            await Add(phone, "Root Tint");
            var screen = await AnswerQuestions(phone, right: true);
            // When teamMember is null, no team member is tapped. The count check below then needs
            // the basket to hold Root Tint straight after the questions.
            if (teamMember != null)
                screen = await phone.Run("tap " + teamMember);
            // Its add-on is no longer on the salon's list, so Root Tint goes in alone, once.
            Assert.Contains("GO TO BASKET  (1)", screen);
            await phone.Run("tap GO TO BASKET");
            // Only the basket screen goes back to the caller. The slot's start is dropped.
            return (await PickFirstSlot(phone)).screen;
        }

        [Fact]
        public async Task WebCheckoutOfTheDepositIsDeclinedUntilBillingIsPaidThenBooks()
        {
            var phone = await Harness.Start("Miri Van Soho");
            await Harness.LogIn(phone);
            var screen = await RootTintWithSlot(phone, "Ben");
            // The deposit is 20% of the Root Tint price: 0.20 × 55.00 = 11.00.
            Assert.Contains("PAY DEPOSIT £11.00", screen);
            // The count taken now lets the test show that the declined payment created no booking.
            int before = (await ServerBookings()).Count;

            screen = await phone.Run("tap PAY DEPOSIT");
            Assert.Contains("== StripeExpressCheckoutPage", screen);
            Assert.Contains("\"Amount to pay: £11.00\"", screen);
            screen = await phone.Run("tap Pay £11.00 by card");
            Assert.Contains("\"Your payment was declined by the card issuer.\"", screen);
            screen = await phone.Run("tap Cancel payment");
            Assert.Contains("== BasketPage", screen);
            Assert.Contains("== popup AlertPopup", screen);
            Assert.Equal(before, (await ServerBookings()).Count);
            await phone.Run("tap OK");

            // This test route makes later payments go through, so the same checkout is simply
            // tried again.
            await Harness.Post("_test/billing", ("paid", "true"));
            await phone.Run("tap PAY DEPOSIT");
            screen = await phone.Run("tap Pay £11.00 by card");
            Assert.Contains("\"Payment of £11.00 received.\"", screen);
            screen = await phone.Run("tap Return to the app");
            Assert.Contains("Thank you for your booking!", screen);
            var bookings = await ServerBookings();
            Assert.Equal(before + 1, bookings.Count);
            // The booking stores the rest after the deposit: 55.00 − 11.00 = 44.00.
            Assert.Contains(bookings, b => (string)b["BookingLines"][0]["ServiceID"] == "svc-root-tint" && (double)b["AmountToPay"] == 44.0);
        }

        [Fact]
        public async Task CardPaymentOfTheDepositIsDeclinedUntilBillingIsPaidThenBooks()
        {
            // Camden takes no web checkout: its deposits are paid on the card page.
            var phone = await Harness.Start("Miri Van Camden");
            await Harness.LogIn(phone);
            var screen = await RootTintWithSlot(phone, null);
            screen = await phone.Run("tap PAY DEPOSIT");
            Assert.Contains("== MakePaymentPage", screen);
            Assert.Contains("PAY YOUR DEPOSIT: £11.00", screen);

            screen = await Harness.PayByCard(phone);
            Assert.Contains("Your payment was declined by the card issuer", screen);
            await phone.Run("tap OK");
            // Root Tint must be absent from the client's bookings at every salon, not only at
            // Camden.
            Assert.DoesNotContain(await ServerBookings(), b => (string)b["BookingLines"][0]["ServiceID"] == "svc-root-tint");

            await Harness.Post("_test/billing", ("paid", "true"));
            screen = await Harness.PayByCard(phone);
            Assert.Contains("Thank you for your booking!", screen);
            // The booking must come from Camden, not from the Soho flow used in other tests.
            Assert.Contains(await ServerBookings(), b => (string)b["BookingLines"][0]["ServiceID"] == "svc-root-tint" && (string)b["SalonID"] == "salon-camden");
        }

        // ---------------------------------------------------------------- my bookings

        [Fact]
        public async Task MyBookingsCancelsAndFreesTheSlotReschedulesAndRebooksIntoTheBasket()
        {
            var phone = await Harness.Start("Miri Van Soho");
            await Harness.LogIn(phone);
            await phone.Run("tap 1");
            var screen = await phone.Run("tap MY BOOKINGS");
            Assert.Contains("== MyBookingsPage", screen);
            Assert.Contains("Upcoming bookings", screen);
            // This reads the date of the first upcoming booking. The 14:00 start added below is
            // taken as that seeded booking's time.
            var day = Regex.Match(screen, @"Upcoming bookings""\s+Label ""On (\d{1,2} [A-Z][a-z]+ \d{4})""").Groups[1].Value;
            var start = DateTime.ParseExact(day + " 14:00", "d MMMM yyyy HH:mm", CultureInfo.InvariantCulture);
            // The booked slot is not offered, and the cancel at the end of the test must free it.
            Assert.False(await SlotFree("salon-soho", "svc-blowdry", "tm-ben", start));

            screen = await phone.Run("tap RESCHEDULE BOOKING");
            Assert.Contains("== BasketPage", screen);
            // Rescheduling puts the booking's own line into the basket at £0.00, with its team
            // member.
            Assert.Matches(@"""Blow Dry""\s+Label ""£0.00""\s+Label ""with Ben""", screen);
            await phone.Run("back");
            screen = await phone.Run("tap REBOOK");
            Assert.Matches(@"""Cut & Blow Dry""\s+Label ""£0.00""\s+Label ""with Anna""", screen);
            // A rebook is a new booking, not the reschedule begun before.
            (screen, _) = await PickFirstSlot(phone);
            Assert.Contains("COMPLETE BOOKING", screen);
            Assert.DoesNotContain("RESCHEDULE BOOKING", screen);
            await phone.Run("back");

            screen = await phone.Run("tap CANCEL BOOKING");
            Assert.Contains("Would you like to cancel this booking?", screen);
            screen = await phone.Run("tap YES");
            Assert.Contains("Booking cancelled", screen);
            // Cancelling takes the seeded booking off the server, and its slot becomes free again.
            Assert.DoesNotContain(await ServerBookings(), b => (string)b["BookingID"] == "BK-SEED-NEXT");
            Assert.True(await SlotFree("salon-soho", "svc-blowdry", "tm-ben", start));
            screen = await phone.Run("tap OK");
            Assert.DoesNotContain("Upcoming bookings", screen);
        }

        [Fact]
        public async Task CheckInOnTodaysBookingNeedsThePhoneAtTheSalon()
        {
            // A seed with Soho open all day every day and a booking of the client that started a few minutes ago.
            var seed = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
            // The test takes the first salon in the seed to be Soho, and the first member of its
            // team to be the one whose days off are cleared.
            var soho = (JObject)seed["Salons"][0];
            // Every day becomes open 00:00-23:59, so the booking added below falls in opening
            // hours whatever time the test runs.
            foreach (var d in ((JObject)soho["OpeningHours"]).Properties())
                d.Value = "00:00-23:59";
            soho["Team"][0]["DaysOff"] = new JArray();
            soho["CheckInRadiusMetres"] = 100;
            var now = DateTime.Now;
            // The booking starts five minutes ago, unless that would cross into yesterday. At
            // 00:03, for example, it starts at 00:00.
            var from = now.AddMinutes(-5).Date == now.Date ? now.AddMinutes(-5) : now.Date;
            // At 23:50, for example, the start would be 23:45, which is clamped to 23:29.
            if (from > now.Date.AddHours(23).AddMinutes(29)) from = now.Date.AddHours(23).AddMinutes(29);   // the 30-minute booking ends today
            ((JArray)seed["Clients"][0]["Bookings"]).Add(JObject.FromObject(new
            {
                BookingID = "BK-TODAY", SalonID = "salon-soho", DaysFromToday = 0, Start = from.ToString("HH:mm", CultureInfo.InvariantCulture),
                Lines = new[] { new { ServiceID = "svc-blowdry", TeamMemberID = "tm-anna" } }
            }));
            var file = Path.Combine(Harness.NewStorage(), "seed.json");
            File.WriteAllText(file, seed.ToString());
            // The seed variable is cleared in the finally right after Start, so later starts do
            // not pick up this seed.
            Environment.SetEnvironmentVariable("BOOKING_SEED", file);
            PhoneScreen phone;
            try { phone = await Harness.Start("Miri Van Soho"); }
            finally { Environment.SetEnvironmentVariable("BOOKING_SEED", null); }
            await Harness.LogIn(phone);

            await phone.Run("tap 1");
            var screen = await phone.Run("tap MY BOOKINGS");
            Assert.Contains("Today's booking", screen);
            Assert.Contains("Check in available", screen);

            Environment.SetEnvironmentVariable("PHONE_POSITION", "51.5375,-0.1446");   // Camden, 3.6 km away
            try { screen = await phone.Run("tap CHECK IN"); }
            finally { Environment.SetEnvironmentVariable("PHONE_POSITION", null); }
            Assert.Contains("We cannot check you in, you are too far away.", screen);
            await phone.Run("tap OK");
            // An empty OrderID means the refused check-in left the booking unchanged.
            Assert.Equal("", (string)(await ServerBookings()).Single(b => (string)b["BookingID"] == "BK-TODAY")["OrderID"]);

            // Within the app's 500 m but outside this salon's 100 m: the server's refusal is shown, and the list comes back.
            Environment.SetEnvironmentVariable("PHONE_POSITION", "51.5106,-0.1283");
            try { screen = await phone.Run("tap CHECK IN"); }
            finally { Environment.SetEnvironmentVariable("PHONE_POSITION", null); }
            // The refusal text comes from the server, with the distance it worked out.
            Assert.Contains("You are 300 m from Miri Van Soho; please check in when you are at the salon", screen);
            Assert.DoesNotContain("Successful check in", screen);
            // Dismissing the refusal shows the list again, with check-in still on offer.
            Assert.Contains("Check in available", await phone.Run("tap OK"));

            // This third attempt runs with PHONE_POSITION unset, and the test expects it to
            // succeed.
            screen = await phone.Run("tap CHECK IN");
            Assert.Contains("Successful check in", screen);
            Assert.Contains("Label \"Checked in\"", screen);
            // A successful check-in gives the booking a non-empty OrderID on the server.
            Assert.NotEqual("", (string)(await ServerBookings()).Single(b => (string)b["BookingID"] == "BK-TODAY")["OrderID"]);
        }
    }
}
