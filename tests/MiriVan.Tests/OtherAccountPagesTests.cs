using MiriVan.ViewModels;
using MiriVan.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Xunit.Abstractions;

namespace MiriVan.Tests
{
    public class OtherAccountPagesTests : IDisposable
    {
        readonly ITestOutputHelper Out;
        public OtherAccountPagesTests(ITestOutputHelper output) { Out = output; }
        public void Dispose() { App.AccountCode = "sak003"; }

        static async Task<PhoneScreen> StartAs(string code)
        {
            App.AccountCode = code;
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await Device.InvokeOnMainThreadAsync(() => PopupNavigation.Instance.PopAllAsync());
            return await Harness.Start("Miri Van Soho");
        }

        async Task<string> Go(PhoneScreen phone, params string[] cmds)
        {
            string s = phone.Render();
            foreach (var c in cmds) { s = await phone.Run(c); Out.WriteLine("> " + c + "\n" + s); }
            return s;
        }

        static Task<EXAppViewModel> HomeViewModel() => Device.InvokeOnMainThreadAsync(() => ((MainPageViewModel)((NavigationPage)Application.Current.MainPage).RootPage.BindingContext).Base);

        [Fact]
        public async Task Sundries()
        {
            var phone = await StartAs("cll001");
            await Go(phone, "tap REFRESHMENTS", "tap 8", "show");
        }

        [Fact]
        public async Task CllSalon()
        {
            var phone = await StartAs("cll001");
            await Go(phone, "tap THE SALON");
        }

        [Fact]
        public async Task Browse()
        {
            var phone = await StartAs("his001");
            await Go(phone, "tap 5", "tap LADIES CUTTING");
        }

        [Fact]
        public async Task Team()
        {
            var phone = await StartAs("his001");
            await Go(phone, "tap MEET THE TEAM", "tap OK", "tap BOOK");
        }

        [Fact]
        public async Task Leo()
        {
            var phone = await StartAs("leo001");
            await Go(phone, "tap contact", "tap 2");
        }

        [Fact]
        public async Task Offers()
        {
            var phone = await StartAs("hob003");
            await Go(phone, "tap OK", "tap OUR OFFERS");
        }

        [Fact]
        public async Task About()
        {
            var phone = await StartAs("sak003");
            var vm = await HomeViewModel();
            await Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.Navigation.PushAsync(new AboutPage(vm)));
            await Go(phone, "tap PRIVACY");
        }

        [Fact]
        public async Task Alt()
        {
            var phone = await StartAs("sak003");
            var vm = await HomeViewModel();
            await Device.InvokeOnMainThreadAsync(() => PopupNavigation.Instance.PushAsync(new MiriVan.Views.PopUps.ALT_MySalonPopUp(vm)));
            await Go(phone, "tap CALL US");
        }

        [Fact]
        public async Task Main1()
        {
            var phone = await StartAs("sak003");
            await Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage = new NavigationPage(new MainPage(new EXAppViewModel(false), false)));
            await Go(phone, "tap Colour");
        }

        [Fact]
        public async Task Main3()
        {
            var phone = await StartAs("sak003");
            await Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage = new NavigationPage(new MainPage3(new EXAppViewModel(false), false)));
            await Go(phone, "tap GIFTCARDS");
        }

        [Fact]
        public async Task Jalmetra()
        {
            var phone = await StartAs("sak003");
            await Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage = new NavigationPage(new JALMETRAHomePage()));
            await Go(phone, "tap SCAN QR CODE", "scan sak003.salon-soho");
        }

        [Fact]
        public async Task Jalmetra2()
        {
            var phone = await StartAs("sak003");
            await Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage = new NavigationPage(new JALMETRAHomePage()));
            await Go(phone, "tap SEARCH DIRECTORY", "show");
        }
    }
}
