/*
 * Drives pages that appear only under other account codes or start-page choices, using the same
 * text-command phone as the other tests. StartAs sets App.AccountCode before Harness.Start
 * launches the app. Dispose sets the code to sak003 after each test. Pages that no tile reaches
 * are built directly on the main thread, and are given the running home's EXAppViewModel where
 * they take one. The command "show" then renders the screen without acting.
 */
using System.Text.RegularExpressions;
using MiriVan.ViewModels;
using MiriVan.Views;
using MiriVan.Views.PopUps;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace MiriVan.Tests
{
    /// <summary>
    /// The pages reached only under another account code (App.AccountCode, set before the launch and put back after)
    /// or a build setting (then the page is built as its caller builds it), driven against the booking server stand-in.
    /// </summary>
    public class OtherAccountPagesTests : IDisposable
    {
        public void Dispose()
        {
            // The code is set to sak003, not to whatever value it held before the test.
            App.AccountCode = "sak003";
        }

        /// <summary>A fresh server and the app under the account code, home salon Soho.</summary>
        static async Task<PhoneScreen> StartAs(string accountCode)
        {
            // Set before Start, because the app reads the code when it launches.
            App.AccountCode = accountCode;
            return await Harness.Start("Miri Van Soho");
        }

        /// <summary>
        /// Finds the shared EXAppViewModel in the running home: the NavigationPage's root page is
        /// bound to a MainPageViewModel, whose Base is that model. The casts throw if MainPage is
        /// not a NavigationPage with such a root. The lookup runs on the main thread because it
        /// reads UI objects.
        /// </summary>
        static Task<EXAppViewModel> HomeViewModel() => Device.InvokeOnMainThreadAsync(() =>
            ((MainPageViewModel)((NavigationPage)Application.Current.MainPage).RootPage.BindingContext).Base);

        /// <summary>Makes the page the app's start page, as App() does for the build setting that chooses it.</summary>
        static async Task<string> StartPage(PhoneScreen phone, Func<Page> page)
        {
            // Replaces the whole main page, so nothing from the earlier home stays on the
            // navigation stack.
            await Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage = new NavigationPage(page()));
            return await phone.Run("show");
        }

        [Fact]
        public async Task SundriesUnderCll001ListTheSalonsSundriesAndCountThemIntoTheBasket()
        {
            var phone = await StartAs("cll001");
            var screen = await phone.Run("tap REFRESHMENTS");
            Assert.Contains("== SundriesPage", screen);
            Assert.Contains("Finishing Oil 50ml", screen);
            Assert.Contains("Gift Bag", screen);
            // Harness.Below picks the tappable element under the first "+" label, which adds that
            // sundry to the basket.
            screen = await phone.Run("tap " + Harness.Below(screen, "\"+\""));
            // The count in brackets on the basket button goes up with each item added.
            Assert.Contains("GO TO BASKET  (1)", screen);
            screen = await phone.Run("tap GO TO BASKET");
            Assert.Contains("Finishing Oil 50ml", screen);
            // On the basket screen, the element under "-" asks for confirmation before removing.
            // Cancel keeps the item.
            Assert.Contains("Are you sure you want to remove", await phone.Run("tap " + Harness.Below(screen, "\"-\"")));
            await phone.Run("tap Cancel");
            // The basket's "+" adds a second of the same sundry, bringing the total to £48.00 for
            // 2 items.
            Assert.Contains("2 items - £48.00", await phone.Run("tap " + Harness.Below(screen, "\"+\"")));
        }

        [Fact]
        public async Task TheSalonTileUnderCll001OpensTheClsSalonPage()
        {
            var phone = await StartAs("cll001");
            var screen = await phone.Run("tap THE SALON");
            Assert.Contains("== CLLTheSalonPage", screen);
            Assert.Contains("CachedImage _14", screen);
        }

        [Fact]
        public async Task BookNowUnderHis001BrowsesTheServersCategoriesAndTeam()
        {
            var phone = await StartAs("his001");
            // The book tile is reached with Harness.Above on the BOOKNOW image line, not by a text
            // label.
            var screen = await phone.Run("tap " + Harness.Above(phone.Render(), "CachedImage BOOKNOW"));
            Assert.Contains("== BrowseServicesPage", screen);
            Assert.Contains("LADIES CUTTING", screen);
            Assert.Contains("ANNA", screen);
            screen = await phone.Run("tap LADIES CUTTING");
            Assert.Contains("== ServicesPage", screen);
            Assert.Contains("Cut & Blow Dry", screen);
        }

        [Fact]
        public async Task MeetTheTeamUnderHis001ShowsTheSalonsTeamAndBooksWithOne()
        {
            var phone = await StartAs("his001");
            var screen = await phone.Run("tap MEET THE TEAM");
            Assert.Contains("== MeetTheTeamPage", screen);
            Assert.Contains("Click on the stars to mark a stylist to your favourite", screen);
            // A hint alert about favourites comes first and has to be dismissed before the team
            // list can be read.
            screen = await phone.Run("tap OK");
            Assert.Contains("Label \"Anna\"", screen);
            Assert.Contains("Label \"Ben\"", screen);
            // Tapping BOOK next to a team member opens that salon's services ready to book.
            screen = await phone.Run("tap BOOK");
            Assert.Contains("== ServicesPage", screen);
            Assert.Contains("Toner", screen);
        }

        [Fact]
        public async Task OffersTileUnderHob003OpensTheOffersPage()
        {
            var phone = await StartAs("hob003");
            // An alert appears when the app starts under hob003, so it is dismissed first.
            var screen = await phone.Run("tap OK");
            screen = await phone.Run("tap OUR OFFERS");
            Assert.Contains("== OffersPage", screen);
            Assert.Contains("I ❤ MONDAYS", screen);
        }

        [Fact]
        public async Task AboutPageAsTheAccountMenuBuildsItOpensThePrivacyPolicy()
        {
            var phone = await StartAs("sak003");
            var viewModel = await HomeViewModel();
            // AboutPage is pushed onto the home navigation with the home view model, as the
            // account menu does it.
            await Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.Navigation.PushAsync(new AboutPage(viewModel)));
            var screen = await phone.Run("show");
            // Harness.Above taps the element above the privacy policy label, which opens the link.
            screen = await phone.Run("tap " + Harness.Above(screen, "\"PRIVACY POLLICY\""));
            Assert.Contains("== AboutPage", screen);
            // The page stays on AboutPage, and only the launcher records an https link.
            Assert.Contains("Opened: https://", screen);
        }

        [Fact]
        public async Task AltSalonPopUpAsMainPage3BuildsItShowsTheHomeSalonAndCallsIt()
        {
            var phone = await StartAs("sak003");
            var viewModel = await HomeViewModel();
            // The second argument to PushAsync animates the popup as it opens.
            await Device.InvokeOnMainThreadAsync(() => PopupNavigation.Instance.PushAsync(new ALT_MySalonPopUp(viewModel), true));
            var screen = await phone.Run("show");
            Assert.Contains("== popup ALT_MySalonPopUp", screen);
            Assert.Contains("12 Dean Street, Soho, London, W1D 3QF", screen);
            Assert.Contains("8:30 - 17:00", screen);
            screen = await phone.Run("tap CALL US");
            Assert.Contains("Opened: tel:02079460001", screen);
        }

        [Fact]
        public async Task ContactTileUnderLeo001OpensTheLeoSalonPopUp()
        {
            var phone = await StartAs("leo001");
            var screen = await phone.Run("tap contact");
            Assert.Contains("== popup LEO_MySalonPopUp", screen);
            Assert.Contains("9:00 - 17:30", screen);
            // The call button has no text, so Harness.Number finds its element number from the
            // LEOCALL entry.
            screen = await phone.Run("tap " + Harness.Number(screen, "LEOCALL"));
            Assert.Contains("Opened: tel:02079460001", screen);
        }

        [Fact]
        public async Task OriginalHomePageShowsTheServersServicesTeamAndGiftCards()
        {
            var phone = await StartAs("sak003");
            // The old home page is built with a new EXAppViewModel rather than the running home's,
            // as its start-page setting builds it.
            var screen = await StartPage(phone, () => new MainPage(new EXAppViewModel(false), false));
            Assert.Contains("== MainPage", screen);
            Assert.Contains("Ladies Cutting", screen);
            Assert.Contains("Chloe", screen);
            // The gift card is chosen by its £25.00 price, which opens the page for buying a
            // single item.
            screen = await phone.Run("tap £25.00");
            Assert.Contains("== BuySingleItemPage", screen);
        }

        [Fact]
        public async Task BottomMenuHomePageOpensTheGiftCards()
        {
            var phone = await StartAs("sak003");
            var screen = await StartPage(phone, () => new MainPage3(new EXAppViewModel(false), false));
            Assert.Contains("== MainPage3", screen);
            // The GIFTCARDS label sits under its button, so Harness.Above taps the button over it.
            screen = await phone.Run("tap " + Harness.Above(screen, "\"GIFTCARDS\""));
            Assert.Contains("£100.00", screen);
        }

        [Fact]
        public async Task JalmetraHomePageRejectsABadQrCodeAndOpensTheSalonOfAGoodOne()
        {
            var phone = await StartAs("sak003");
            await StartPage(phone, () => new JALMETRAHomePage());
            await phone.Run("tap SCAN QR CODE");
            // The scan command hands its text to the app as a scanned QR code.
            var screen = await phone.Run("scan NOT-A-SALON");
            Assert.Contains("QR code invalid", screen);
            await phone.Run("tap Ok");
            await phone.Run("tap SCAN QR CODE");
            // A valid code is the account code, a dot and a salon id. Here that opens the Soho
            // salon's home.
            screen = await phone.Run("scan sak003.salon-soho");
            Assert.Contains("== MainPage2", screen);
            Assert.Contains("GIFT CARDS", screen);
        }

        [Fact]
        public async Task JalmetraFindSalonsPageSearchesTheDirectory()
        {
            var phone = await StartAs("sak003");
            await StartPage(phone, () => new JALMETRAHomePage());
            var screen = await phone.Run("tap SEARCH DIRECTORY");
            Assert.Contains("== JALMETRAFindSalonsPage", screen);
            // Harness.Number finds the postcode field by its placeholder, so the type command
            // fills that field with London.
            await phone.Run($"type {Harness.Number(screen, "Enter postcode or town")} London");
            // The search icon has no text and is tapped as the element above its search_alt line.
            screen = await phone.Run("tap " + Harness.Above(screen, "search_alt"));
            Assert.Contains("Miri Van Soho", screen);
            screen = await phone.Run("tap " + Harness.Above(screen, "location_alt"));
            // A search by the phone's location lists each salon with its distance on the line
            // straight after its name.
            Assert.Contains("Miri Van Soho\"\n    Label \"0.04 miles away", screen.Replace("\r", ""));
        }
    }
}
