// Tests of the booking server stand-in's rules through the app's own API service classes and the DataServices and
// ClientDataService layers: catalogue from the seed, team and services, free slots, bookings, deposits and promo codes,
// check-in, loyalty stamps, gift cards, the salon directory. Each starts a fresh server (ApiServiceTests.Fresh).
using System.Globalization;
using MiriVan.Models;
using MiriVan.Services;
using MiriVan.Services.SiQAPIService;
using Newtonsoft.Json.Linq;
using Xunit;
using static MiriVan.Tests.ApiServiceTests;

namespace MiriVan.Tests
{
    public class ServerRulesTests
    {
        [Fact]
        public async Task CoreDataComesFromTheSeedAndAnUnknownSalonIsAnError()
        {
            await Fresh();
            var settings = await CoreDataAPIService.API_GetSettings();
            Assert.Equal("", settings.Error);
            Assert.Equal("£", settings.Currency);
            Assert.True(settings.EnablePostcodeLookup);

            var salons = await CoreDataAPIService.API_GetSalonListLite();
            Assert.Equal(new[] { "Miri Van Soho", "Miri Van Camden" }, salons.Salons.Select(s => s.Name));

            var team = await CoreDataAPIService.API_GetSalonTeam("salon-camden");
            Assert.Equal(new[] { "Dev", "Ella" }, team.Salons.Single().Team.Select(t => t.FirstName));

            var services = await CoreDataAPIService.API_GetServices("salon-camden");
            Assert.Contains(services.Services, s => s.Service == "Men's Cut");
            Assert.DoesNotContain(services.Services, s => s.Service == "Balayage");

            var courses = await CoreDataAPIService.API_GetCourses("salon-soho");
            Assert.Equal(new[] { "Blow Dry Course", "Gloss Course" }, courses.Courses.Select(c => c.Description));

            var sundries = await CoreDataAPIService.API_GetSundries("salon-camden");
            Assert.Equal(3, sundries.Sundries.Count);
            Assert.Equal(2, (await CoreDataAPIService.API_GetSundriesCategories()).SundriesCategories.Count);

            var cards = await CoreDataAPIService.API_GetGiftCards();
            Assert.Equal(new[] { 25.0, 50.0, 100.0 }, cards.Denomination.Select(d => d.FaceValue));

            Assert.Equal("Salon not found", (await CoreDataAPIService.API_GetServices("salon-nowhere")).Error);
        }

        [Fact]
        public async Task LastUpdatedDateMovesOnWhenTheSeedChanges()
        {
            var seed = SeedWith(j => { });
            await FreshOn(seed);

            string first = await CoreDataAPIService.API_GetLastUpdatedDate();
            Assert.True(DateTime.TryParseExact(first, "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out _), first);
            Assert.Equal(first, await RensanorAPIService.API_GetLastUpdatedDate());

            var changed = JObject.Parse(File.ReadAllText(seed));
            changed["Services"][0]["Service"] = "Cut and Blow Dry";
            File.WriteAllText(seed, changed.ToString());
            File.SetLastWriteTimeUtc(seed, DateTime.UtcNow.AddSeconds(5));
            string second = await CoreDataAPIService.API_GetLastUpdatedDate();
            Assert.NotEqual(first, second);
            Assert.Contains((await CoreDataAPIService.API_GetServices("salon-soho")).Services, s => s.Service == "Cut and Blow Dry");
            File.Delete(seed);
        }

        [Fact]
        public async Task TeamMembersForAServiceAndServicesForATeamMember()
        {
            await Fresh();
            var tms = await RensanorAPIService.GetTMsForService("salon-soho", "svc-balayage");
            Assert.Equal("", tms.Error);
            Assert.Equal(new[] { "Anna", "Chloe" }, tms.TeamMembers.Select(t => t.TeamMember));
            Assert.Equal("£160.00", tms.TeamMembers[0].Price);

            var bens = await RensanorAPIService.API_GetServicesForTeamMembers("salon-soho", "tm-ben");
            Assert.Equal("", bens.Error);
            Assert.Equal(7, bens.Services.Count);
            Assert.DoesNotContain(bens.Services, s => s.ServiceId == "svc-balayage");

            Assert.Equal("Team member not found", (await RensanorAPIService.API_GetServicesForTeamMembers("salon-soho", "tm-nobody")).Error);
        }

        static DateTime Next(DayOfWeek day)
        {
            var d = DateTime.Today.AddDays(1);
            while (d.DayOfWeek != day) d = d.AddDays(1);
            return d;
        }

        static APIREQUEST_FindAppointments MensCut(DateTime day) => new APIREQUEST_FindAppointments
        {
            FirstDate = day.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
            SalonID = "salon-camden",
            Items = new List<APIRESQUEST_FindAppointmentItem> { new APIRESQUEST_FindAppointmentItem { ServiceID = "svc-mens-cut", TeammemberID = "tm-dev" } }
        };

        static List<string> Starts(TimeSlots slots) => slots.TimeSlotDays.Single().TimeSlots.Select(t => t.FormattedStartTime).ToList();

        [Fact]
        public async Task FreeSlotsFollowOpeningHoursAndABookingTakesItsSlotUntilCancelled()
        {
            await Fresh();
            var tuesday = Next(DayOfWeek.Tuesday);
            var slots = await DataServices.GetTimeSlots(MensCut(tuesday));
            Assert.Null(slots.Error);
            Assert.Equal(tuesday, slots.TimeSlotDays.Single().Day);
            var starts = Starts(slots);
            Assert.Equal(16, starts.Count);
            Assert.Equal("10:00", starts.First());
            Assert.Equal("17:30", starts.Last());

            Assert.Equal("No appointments can be found", (await DataServices.GetTimeSlots(MensCut(Next(DayOfWeek.Monday)))).Error);

            var booking = new APIRequest_MakeBooking_Obj
            {
                ClientID = Cid,
                SalonID = "salon-camden",
                PromoCode = "",
                Request = new APIRequest_MakeBookingBase
                {
                    SelectedOptions = new APIRequest_BookingSelectedOptions
                    {
                        ClientID = Cid,
                        Options = new List<APIRequest_BookingItem>
                        {
                            new APIRequest_BookingItem { SalonID = "salon-camden", ServiceID = "svc-mens-cut", TeamMemberID = "tm-dev", StartDateTime = tuesday.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) + " 10:00" }
                        }
                    }
                }
            };
            var made = await RensanorAPIService.API_MakeBooking(booking, "Short back and sides");
            Assert.True(made.Success, made.Message);
            Assert.DoesNotContain("10:00", Starts(await DataServices.GetTimeSlots(MensCut(tuesday))));
            var twice = await RensanorAPIService.API_MakeBooking(booking, "");
            Assert.False(twice.Success);
            Assert.StartsWith("Sorry, 10:00", twice.Message);

            var mine = await RensanorAPIService.API_GetMyBookings(Cid);
            var id = mine.Bookings.Single(b => b.Salon == "Miri Van Camden").BookingID;
            var rebook = await RensanorAPIService.API_GetRebookServices(id);
            Assert.Equal("", rebook.Error);
            Assert.Equal(("svc-mens-cut", "tm-dev"), (rebook.Services.Single().ServiceID, rebook.Services.Single().TeamMemberID));

            Assert.True((await RensanorAPIService.API_CancelBooking(id)).Success);
            Assert.Contains("10:00", Starts(await DataServices.GetTimeSlots(MensCut(tuesday))));
            Assert.Equal("This booking has already been cancelled", (await RensanorAPIService.API_CancelBooking(id)).Message);
        }

        [Fact]
        public async Task DepositQuoteComesFromThePricesAndAPromoCodeLowersIt()
        {
            await Fresh();
            APIRequest_GetDepositAmountExpress_Obj Quote(string promo) => new APIRequest_GetDepositAmountExpress_Obj
            {
                ClientID = Cid,
                SalonID = "salon-soho",
                PromoCode = promo,
                Items = new APIRequest_NewBookingItems { services = new List<APIRequest_NewBookingItem> { new APIRequest_NewBookingItem { ServiceId = "svc-full-colour", TeamMemberId = "tm-anna" } } }
            };
            var full = await RensanorAPIService.API_GetDepositAmountExpress(Quote(""));
            Assert.Equal("", full.Error);
            Assert.Equal((95.0, 19.0), (full.FullAmount, full.DepositAmount));

            var promo = await RensanorAPIService.API_GetDepositAmountExpress(Quote("WELCOME10"));
            Assert.Equal((85.5, 17.1, 9.5), (promo.FullAmount, promo.DepositAmount, promo.AutoDiscount));
            Assert.Equal("10% off your booking", promo.Discountdescription);

            Assert.Equal("The promo code NOPE is not valid", (await RensanorAPIService.API_GetDepositAmountExpress(Quote("NOPE"))).Error);
        }

        [Fact]
        public async Task ADepositIsTakenOnlyOnceBillingIsPaidAndThenTheBookingIsMade()
        {
            await Fresh();
            var tuesday = Next(DayOfWeek.Tuesday).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
            var colour = new APIRequest_BookingItem { SalonID = "salon-soho", ServiceID = "svc-full-colour", TeamMemberID = "tm-anna", StartDateTime = tuesday + " 09:00" };
            var noPayment = await RensanorAPIService.API_MakeBooking(new APIRequest_MakeBooking_Obj
            {
                ClientID = Cid, SalonID = "salon-soho", PromoCode = "",
                Request = new APIRequest_MakeBookingBase { SelectedOptions = new APIRequest_BookingSelectedOptions { ClientID = Cid, Options = new List<APIRequest_BookingItem> { colour } } }
            }, "");
            Assert.Equal("A deposit of £19.00 is needed to book; please pay the deposit to confirm", noPayment.Message);
            Assert.Equal("No saved cards", (await RensanorAPIService.API_GetSavedCards(Cid, "salon-soho")).Error);

            var pay = new APIRequest_MakePayment
            {
                ClientID = Cid, SalonID = "salon-soho", PromoCode = "", Memo = "", StripeTokenID = "tok_test", NewCard = true, SaveCard = true, Amount = "19.00",
                SelectedOptions = new APIRequest_BookingBase { SelectedOptions = new APIRequest_BookingSelectedItems { ClientID = Cid, items = new List<APIRequest_BookingItem> { colour } } }
            };
            var declined = await RensanorAPIService.API_MakePayment(pay);
            Assert.False(declined.Success);
            Assert.Equal("Your payment was declined by the card issuer", declined.Message);
            Assert.Single((await RensanorAPIService.API_GetMyBookings(Cid)).Bookings, b => b.BookingDateTimeStamp > DateTimeOffset.UtcNow.ToUnixTimeSeconds());

            await Harness.Post("_test/billing", ("paid", "true"));
            var paid = await RensanorAPIService.API_MakePayment(pay);
            Assert.True(paid.Success, paid.Message);
            var booked = (await RensanorAPIService.API_GetMyBookings(Cid)).Bookings.Single(b => b.BookingLines.Any(l => l.Description == "Full Head Colour"));
            Assert.Equal(95.0 - 19.0, booked.AmountToPay);
            Assert.Equal("4242", (await RensanorAPIService.API_GetSavedCards(Cid, "salon-soho")).Cards.Single().Last4);
        }

        [Fact]
        public async Task CheckInRecordsTheVisitOnTodaysBookingWhenAtTheSalon()
        {
            // Camden open all day every day, and a booking of the seed client there starting this minute.
            var now = DateTime.Now;
            var seed = SeedWith(j =>
            {
                var camden = j["Salons"].Single(x => (string)x["SalonID"] == "salon-camden");
                foreach (var day in ((JObject)camden["OpeningHours"]).Properties()) day.Value = "00:00-23:59";
                ((JArray)j["Clients"][0]["Bookings"]).Add(JObject.FromObject(new
                {
                    BookingID = "BK-TODAY", SalonID = "salon-camden", DaysFromToday = 0, Start = now.ToString("HH:mm"),
                    Lines = new[] { new { ServiceID = "svc-mens-cut", TeamMemberID = "tm-dev" } }
                }));
            });
            await FreshOn(seed);

            var far = await RensanorAPIService.API_CheckIn(Cid, "salon-camden", "900");
            Assert.Equal("You are 900 m from Miri Van Camden; please check in when you are at the salon", far.Error);
            Assert.Equal("There is no booking at Miri Van Soho to check in to right now", (await RensanorAPIService.API_CheckIn(Cid, "salon-soho", "20")).Error);

            var inside = await RensanorAPIService.API_CheckIn(Cid, "salon-camden", "120");
            Assert.Equal("", inside.Error);
            Assert.StartsWith("ORD-", inside.OrderID);
            var mine = await RensanorAPIService.API_GetMyBookings(Cid);
            Assert.Equal(inside.OrderID, mine.Bookings.Single(b => b.BookingID == "BK-TODAY").OrderID);
            File.Delete(seed);
        }

        [Fact]
        public async Task LoyaltyStampForAValidCodeAndTheServersMessageForAnInvalidOne()
        {
            await Fresh();
            int Stamps(SalonLoyalty l) => l.Cards.Single(c => c.ID == "LC-1001").CollectedStamps;
            var before = await ClientDataService.GetLoyalty(Cid, "salon-soho");
            Assert.True(before.Success, before.Message);
            Assert.Equal(2, Stamps(before));

            var stamp = await ClientDataAPIService.API_GetQRResponse(Cid, "MIRIVAN-STAMP-SOHO");
            Assert.True(stamp.Success, stamp.Message);
            Assert.Equal(3, Stamps(await ClientDataService.GetLoyalty(Cid, "salon-soho")));

            var bad = await ClientDataAPIService.API_GetQRResponse(Cid, "SOMETHING-ELSE");
            Assert.False(bad.Success);
            Assert.Equal("This QR code is not recognised", bad.Message);
            Assert.Equal(3, Stamps(await ClientDataService.GetLoyalty(Cid, "salon-soho")));
        }

        [Fact]
        public async Task AGiftCardBoughtIsAddedOnceBillingIsPaidAndCanBeSentAsAnEGift()
        {
            await Fresh();
            var buy = new APIRequest_BuyGiftCard { ClientID = Cid, GiftCardID = "gcd-50", StripeTokenID = "tok_test", NewCard = true, SaveCard = false, Address = null };
            var unpaid = await RensanorAPIService.API_BuyAGiftCard(buy);
            Assert.False(unpaid.Success);
            Assert.Equal("Your payment was declined by the card issuer", unpaid.Message);
            Assert.Single((await ClientDataService.GetMyGiftCards(Cid)).MyGiftCardList);

            await Harness.Post("_test/billing", ("paid", "true"));
            var paid = await RensanorAPIService.API_BuyAGiftCard(buy);
            Assert.True(paid.Success, paid.Message);
            Assert.StartsWith("GC", paid.Message);
            var cards = await ClientDataService.GetMyGiftCards(Cid);
            var card = cards.MyGiftCardList.Single(c => c.Reference == paid.Message);
            Assert.Equal((50.0, 50.0), (card.Value, card.Balance));

            var send = new APIRequest_SendEGC { ClientID = Cid, GCReference = paid.Message, ToEmail = "amy@example.com", ToName = "Amy", Fromname = "Jane", Message = "Happy birthday" };
            var sent = await RensanorAPIService.API_SendEGiftCard(send);
            Assert.True(sent.Success, sent.Message);
            Assert.StartsWith("Sent to Amy <amy@example.com>", (await ClientDataService.GetMyGiftCards(Cid)).MyGiftCardList.Single(c => c.Reference == paid.Message).Notes);
            send.ToEmail = "amy";
            Assert.Equal("Please enter a valid email address for the recipient", (await RensanorAPIService.API_SendEGiftCard(send)).Message);
        }

        [Fact]
        public async Task TheSalonDirectoryFindsSalonsGivesTheirTokenAndChecksTheStaffLogin()
        {
            await Fresh();
            var near = await BSGAPIService.API_GetSalonsNearby(postCode: "NW1");
            Assert.Null(near.Error);
            Assert.Equal("salon-camden", near.Salons.Single().SalonID);
            Assert.Equal("No salons were found near there", (await BSGAPIService.API_GetSalonsNearby(postCode: "EH1")).Error);

            var token = await BSGAPIService.API_GetSalonTokenID("salon-soho");
            Assert.True(token.Success);
            Assert.Equal("token-soho", token.Message);

            Assert.Equal(await CoreDataAPIService.API_GetLastUpdatedDate(), await BSGAPIService.API_GetTenantByLogin("manager@mirivan.example", "Staff-Pass1"));
            Assert.Equal("The username or password is incorrect", await BSGAPIService.API_GetTenantByLogin("manager@mirivan.example", "nope"));
        }
    }
}
