/*
 * Drives the shop features end to end through a scripted phone screen. Each test starts the app
 * with Harness.Start, sends text commands such as "tap", "type", "scan" and "back" through
 * phone.Run, and checks the rendered screen text. Side effects are then confirmed by posting
 * straight to the server with Harness.Post. WaitFor polls for pages that finish asynchronously,
 * and GiftCardCount counts client c-1001's cards on the server so a test can prove whether a
 * purchase was recorded. The assertions expect that client to hold one card until a payment
 * succeeds.
 */
using System.Text.RegularExpressions;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace MiriVan.Tests
{
    /// <summary>Gift cards, my gift cards, loyalty, courses and the shop link, typed on the phone against the booking server stand-in.</summary>
    public class ShopJobsTests
    {
        /// <summary>Shows the screen again until it holds the text (the app may still be working, e.g. the payment page's pause).</summary>
        static async Task<string> WaitFor(PhoneScreen phone, string text)
        {
            // Starts from the current render without sending a command, so a screen that already
            // holds the text returns at once. Otherwise it re-runs "show" up to 20 times, 250 ms
            // apart (about 5 seconds), and returns the last screen even if the text never
            // appeared, which leaves the caller's assertion to fail.
            string screen = phone.Render();
            for (int i = 0; i < 20 && !screen.Contains(text); i++)
            {
                await Task.Delay(250);
                screen = await phone.Run("show");
            }
            return screen;
        }

        /// <summary>
        /// Returns the server's raw response text; callers search it with Contains or Regex instead
        /// of parsing it.
        /// </summary>
        static Task<string> GiftCards() => Harness.Post("GetMyGiftCards", ("clientid", "c-1001"));

        /// <summary>
        /// Counts cards by counting the quoted key "Reference", one match per card; for example,
        /// two cards give 2.
        /// </summary>
        static async Task<int> GiftCardCount() => Regex.Matches(await GiftCards(), "\"Reference\"").Count;

        [Fact]
        public async Task PostedGiftCardForYourselfChecksTheFormLooksUpThePostcodeAndEndsDeclinedAtTheWebCheckout()
        {
            var phone = await Harness.Start("Miri Van Soho");
            var screen = await phone.Run("tap GIFT CARDS");
            Assert.Contains("£100.00 / £90.00", screen);
            // Choosing an amount while logged out leads to a login prompt, and after Harness.LogIn
            // the purchase page opens directly.
            await phone.Run("tap £50.00");
            await phone.Run("tap LOG IN");
            screen = await Harness.LogIn(phone);
            Assert.Contains("== BuySingleItemPage", screen);

            // Both tap targets come from Harness.Above applied to the screen captured at login, so
            // the second option is found without re-rendering. Switching to the posted option
            // shows a form pre-filled with the client's saved address.
            await phone.Run("tap " + Harness.Above(screen, "\"E-gift card\""));
            screen = await phone.Run("tap " + Harness.Above(screen, "\"Posted gift card\""));
            Assert.Contains("text=\"1 Dean Street\"", screen);
            // A Town holding only a space still counts as missing, so BUY NOW raises the town
            // alert, which OK then dismisses.
            await phone.Run($"type {Harness.Number(screen, "placeholder=\"Town\"")} ");
            screen = await phone.Run("tap BUY NOW");
            Assert.Contains("Please enter your town", screen);
            screen = await phone.Run("tap OK");

            await phone.Run($"type {Harness.Number(screen, "placeholder=\"Town\"")} London");
            await phone.Run($"type {Harness.Number(screen, "placeholder=\"Post code\"")} SW1A 2DX");
            screen = await phone.Run("tap Find address");
            Assert.Contains("SELECT ADDRESS FOR SW1A 2DX", screen);
            screen = await phone.Run("tap 4 Trafalgar Square");
            Assert.Contains("placeholder=\"Address line 1\" text=\"4 Trafalgar Square\"", screen);

            // Once the form is valid, BUY NOW moves to the web checkout for the chosen £50.00,
            // where paying by card is declined.
            screen = await phone.Run("tap BUY NOW");
            Assert.Contains("== StripeExpressCheckoutPage", screen);
            Assert.Contains("Amount to pay: £50.00", screen);
            screen = await phone.Run("tap Pay £50.00 by card");
            Assert.Contains("Your payment was declined by the card issuer.", screen);

            // Buying for yourself keeps the edited address on the client; no card was bought.
            Assert.Contains("4 Trafalgar Square", await Harness.Post("GetMyDetails", ("clientid", "c-1001")));
            // Still one card, so the declined checkout recorded no purchase.
            Assert.Equal(1, await GiftCardCount());
        }

        [Fact]
        public async Task EGiftCardForSomeoneElseIsDeclinedUnpaidThenBoughtAndSentOnceBillingIsPaid()
        {
            var phone = await Harness.Start("Miri Van Camden");
            await phone.Run("tap GIFT CARDS");
            await phone.Run("tap £50.00");
            await phone.Run("tap LOG IN");
            var screen = await Harness.LogIn(phone);
            screen = await phone.Run("tap " + Harness.Above(screen, "\"For someone else\""));
            // The recipient name box is found as the first field with an empty placeholder and
            // empty text. Typing the name there lets the same pattern pick out the email box
            // afterwards.
            await phone.Run($"type {Harness.Number(screen, "placeholder=\"\" text=\"\"")} Sam Smith");
            screen = await phone.Run("tap BUY NOW");
            Assert.Contains("Please enter the recipient's email", screen);
            await phone.Run("tap OK");
            // The result of tapping OK is not kept, so the screen is rendered again to get the
            // field numbers after the alert closes.
            screen = phone.Render();
            await phone.Run($"type {Harness.Number(screen, "placeholder=\"\" text=\"\"")} sam@example.com");
            screen = await phone.Run("tap BUY NOW");
            Assert.Contains("PAY FOR YOUR GIFT CARD: £50.00", screen);

            // Billing starts unpaid, so the card payment is declined and no card is added.
            await Harness.PayByCard(phone);
            screen = await WaitFor(phone, "declined");
            Assert.Contains("Your payment was declined by the card issuer", screen);
            Assert.Equal(1, await GiftCardCount());

            // Setting the server's billing flag to paid lets the same purchase succeed on retry.
            // OK closes the alert, MAKE PAYMENT retries and MAYBE LATER answers the next prompt
            // before the gift cards page appears.
            await Harness.Post("_test/billing", ("paid", "true"));
            await phone.Run("tap OK");
            await phone.Run("tap MAKE PAYMENT");
            await phone.Run("tap MAYBE LATER");
            screen = await WaitFor(phone, "== MyGiftCardsPage");
            Assert.Contains("Pending transfer / Sam Smith", screen);
            // £82.50 equals the £32.50 seen on the existing card plus the new £50.00, and the
            // count rises to 2.
            Assert.Contains("Balance: £82.50", screen);
            Assert.Equal(2, await GiftCardCount());
            Assert.Contains("sam@example.com", await GiftCards());

            // An e-gift card for yourself is listed without a note that it was posted.
            await phone.Run("back");
            // No recipient option is tapped this time, so the card is for the client. Billing is
            // now paid, so the purchase goes through and the count reaches 3.
            await phone.Run("tap GIFT CARDS");
            await phone.Run("tap £50.00");
            screen = await phone.Run("tap BUY NOW");
            await Harness.PayByCard(phone);
            screen = await WaitFor(phone, "== MyGiftCardsPage");
            Assert.Equal(3, await GiftCardCount());
            Assert.DoesNotContain("Posted to", screen);
        }

        [Fact]
        public async Task MyGiftCardsShowsTheServersCardsAndACardsQrCodeHoldsItsReference()
        {
            var phone = await Harness.Start("Miri Van Soho");
            await Harness.LogIn(phone);
            // Tapping element 1 is needed before the MY GIFT CARDS entry is on screen.
            await phone.Run("tap 1");
            var screen = await phone.Run("tap MY GIFT CARDS");
            Assert.Contains("Balance: £32.50", screen);
            Assert.Contains("Expires: ", screen);

            screen = await phone.Run("tap £32.50");
            Assert.Contains("== GiftCardViewPage", screen);
            Assert.Contains("Reference: GC10000001", screen);
            // The QR image must encode exactly the card's reference.
            Assert.Contains("ZXingBarcodeImageView QR_CODE \"GC10000001\"", screen);
        }

        [Fact]
        public async Task LoyaltyAsksToLogInThenShowsTheCardsAndAScanAddsAStampOrShowsTheServersMessage()
        {
            var phone = await Harness.Start("Miri Van Soho");
            var screen = await phone.Run("tap LOYALTY");
            Assert.Contains("You need to be logged in to see our loyalty perks", screen);
            screen = await phone.Run("tap LOGIN");
            Assert.Contains("== LoginPage", screen);
            await Harness.LogIn(phone);
            screen = await phone.Run("tap LOYALTY");
            Assert.Contains("Blow Dry Card", screen);
            Assert.Contains("Colour Club", screen);

            // Stamps are read from the server around the scans. The recognised code raises
            // ClientStampsCollected from 2 to 3, while an unknown code only shows the server's
            // message.
            Assert.Contains("\"ClientStampsCollected\":2", await Harness.Post("GetMyLCards", ("clientid", "c-1001"), ("salonid", "salon-soho")));
            await phone.Run("tap SCAN QR CODE");
            screen = await phone.Run("scan MIRIVAN-STAMP-SOHO");
            Assert.Contains("Scanning successful", screen);
            Assert.Contains("\"ClientStampsCollected\":3", await Harness.Post("GetMyLCards", ("clientid", "c-1001"), ("salonid", "salon-soho")));
            await phone.Run("tap OK");
            await phone.Run("tap SCAN QR CODE");
            screen = await phone.Run("scan NOT-A-STAMP");
            Assert.Contains("This QR code is not recognised", screen);
            screen = await phone.Run("tap OK");

            // Element 1 opens the terms. The stamp view's number is read from a fresh render taken
            // after OK.
            screen = await phone.Run("tap 1");
            Assert.Contains("Terms & Conditions:", screen);
            await phone.Run("tap OK");
            screen = await phone.Run("tap " + Harness.Number(phone.Render(), "LoyaltyStampView"));
            Assert.Contains("10% off your next visit", screen);
        }

        [Fact]
        public async Task CoursesListsTheServersCoursesAndBuyingOneEndsDeclinedAtTheWebCheckout()
        {
            var phone = await Harness.Start("Miri Van Soho");
            var screen = await phone.Run("tap COURSES");
            Assert.Contains("Blow Dry Course", screen);
            Assert.Contains("from £45.00", screen);
            screen = await phone.Run("tap Gloss Course");
            Assert.Contains("PURCHASE A COURSE", screen);
            await phone.Run("tap LOG IN");
            // The login screen for a course purchase must not offer the posted gift card option.
            Assert.DoesNotContain("Posted gift card", await Harness.LogIn(phone));
            screen = await phone.Run("tap BUY NOW");
            Assert.Contains("== StripeExpressCheckoutPage", screen);
            Assert.Contains("Gloss Course", screen);
            screen = await phone.Run("tap Pay £45.00 by card");
            Assert.Contains("Your payment was declined by the card issuer.", screen);
            // Cancelling the payment returns to the purchase page, not the main page.
            screen = await phone.Run("tap Cancel payment");
            Assert.Contains("== BuySingleItemPage", screen);
        }

        [Fact]
        public async Task ShopTileOpensTheClientsShopLink()
        {
            var phone = await Harness.Start("Miri Van Soho");
            var screen = await phone.Run("tap ONLINE SHOP");
            // The base URL from MIRIVAN_API_URL has "shop" appended with no separator, so a base
            // ending in "/" yields base + "shop". The app stays on MainPage2 afterwards.
            Assert.Contains("Opened: " + Environment.GetEnvironmentVariable("MIRIVAN_API_URL") + "shop", screen);
            Assert.Contains("== MainPage2", screen);
        }
    }
}
