// Tests through the app's own API service classes (RensanorAPIService, CoreDataAPIService, ClientDataAPIService,
// BSGAPIService, BaseAPIService) and the ClientDataService layer, against a fresh booking server stand-in each: how
// each reads a success and a failure answer. The server's rules through the same classes: ServerRulesTests.
using System.Globalization;
using MiriVan.Models;
using MiriVan.Services;
using MiriVan.Services.SiQAPIService;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MiriVan.Tests
{
    public class ApiServiceTests
    {
        internal const string Cid = "c-1001";
        static bool s_launched;

        /// <summary>A fresh server; the app started once before, for the platform state the services use (storage, App.Version).</summary>
        internal static async Task Fresh()
        {
            Harness.StartServer();
            if (!s_launched)
            {
                await Harness.Launch();
                s_launched = true;
            }
        }

        /// <summary>A copy of the server's seed, changed, for a server started with BOOKING_SEED pointing at it.</summary>
        internal static string SeedWith(Action<JObject> change)
        {
            var seed = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
            change(seed);
            var path = Path.Combine(Path.GetTempPath(), "miri-seed-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(path, seed.ToString());
            return path;
        }

        internal static async Task FreshOn(string seed)
        {
            Environment.SetEnvironmentVariable("BOOKING_SEED", seed);
            try { await Fresh(); }
            finally { Environment.SetEnvironmentVariable("BOOKING_SEED", null); }
        }

        static API_LogIn_Data Login(string email, string password) => new API_LogIn_Data { Email = email, Password = password };

        [Fact]
        public async Task LogInReadsTheClientAndAWrongPasswordGivesTheServersMessage()
        {
            await Fresh();
            var client = await ClientDataService.LogIn(Login("client@example.com", "Passw0rd!"));
            Assert.Equal("", client.Error);
            Assert.True(client.IsLoggedIn);
            Assert.Equal(Cid, client.Cid);
            Assert.Equal("Jane", client.FirstName);
            Assert.Equal(Cid, LocalStorageService.APIClientData.Get_ClientID());

            var wrong = await ClientDataService.LogIn(Login("client@example.com", "wrong"));
            Assert.False(wrong.IsLoggedIn);
            Assert.Equal("The email address or password is incorrect", wrong.Error);
        }

        [Fact]
        public async Task RegisterCreatesTheClientAndRefusesAnEmailInUse()
        {
            await Fresh();
            var data = new API_LogIn_Data { Email = "sam@example.com", Password = "Secret12", Firstname = "Sam", Lastname = "Lee", Mobile = "07700900456" };
            var made = await ClientDataService.Register(data);
            Assert.True(made.Success, made.Message);
            Assert.Equal("Thank you for registering", made.Message);
            var sam = await ClientDataService.LogIn(Login("sam@example.com", "Secret12"));
            Assert.Equal("Sam", sam.FirstName);
            Assert.True(sam.IsNewClient);

            data.Email = "client@example.com";
            var taken = await ClientDataService.Register(data);
            Assert.False(taken.Success);
            Assert.StartsWith("This email address is already registered", taken.Message);
        }

        [Fact]
        public async Task DetailsAreReadAndSavedAndAnUnknownClientIsAnError()
        {
            await Fresh();
            var client = await ClientDataAPIService.API_GetClient(Cid);
            Assert.Equal("", client.Error);
            Assert.Equal("W1D 3QF", client.Postcode);
            Assert.Equal(1990, client.BYear);

            client.Town = "Camden";
            client.Mobile = "+447700900999";
            var saved = await ClientDataAPIService.API_UpdateClient(client);
            Assert.True(saved.Success, saved.Message);
            var again = await ClientDataAPIService.API_GetClient(Cid);
            Assert.Equal("Camden", again.Town);
            Assert.Equal("+447700900999", again.Mobile);

            Assert.Equal("Client not found", (await ClientDataAPIService.API_GetClient("c-nobody")).Error);
        }

        [Fact]
        public async Task ForgotPasswordAnswersForAKnownEmailOnly()
        {
            await Fresh();
            var known = await ClientDataAPIService.API_ForgotPassword("client@example.com");
            Assert.True(known.Success, known.Message);
            Assert.Equal("We have emailed a link to reset your password to client@example.com", known.Message);

            var unknown = await ClientDataAPIService.API_ForgotPassword("nobody@example.com");
            Assert.False(unknown.Success);
            Assert.Contains("no account", unknown.Message);
        }

        [Fact]
        public async Task ForgetMeRemovesTheClient()
        {
            await Fresh();
            var gone = await ClientDataAPIService.API_ForgetME(Cid);
            Assert.True(gone.Success, gone.Message);
            Assert.Equal("Client not found", (await ClientDataAPIService.API_GetClient(Cid)).Error);
            Assert.False((await ClientDataAPIService.API_LogIn(new API_LogIn_Request { Register = Login("client@example.com", "Passw0rd!") })).Success);
            Assert.Equal("Client not found", (await ClientDataAPIService.API_ForgetME(Cid)).Message);
        }

        [Fact]
        public async Task AnUnreachableServerReadsAsNoInternet()
        {
            await Fresh();
            string url = Environment.GetEnvironmentVariable("MIRIVAN_API_URL"), route = Environment.GetEnvironmentVariable("PHONE_REMOTE_ROUTE");
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int closed = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            try
            {
                Environment.SetEnvironmentVariable("MIRIVAN_API_URL", $"http://127.0.0.1:{closed}/");
                Environment.SetEnvironmentVariable("PHONE_REMOTE_ROUTE", $"127.0.0.1:{closed}");
                Assert.Equal("No Internet", await RensanorAPIService.API_GetLastUpdatedDate());
                Assert.Equal("No Internet", await CoreDataAPIService.API_GetLastUpdatedDate());
                Assert.Equal("No Internet", (await ClientDataAPIService.API_LogIn(new API_LogIn_Request { Register = Login("client@example.com", "Passw0rd!") })).Message);
                Assert.Equal("No Internet", (await BSGAPIService.API_GetSalonsNearby("W1D")).Error);
                // The core data calls post without the probe: the failed post reads as a failed request.
                Assert.Equal("Request failed", (await CoreDataAPIService.API_GetSettings()).Error);
            }
            finally
            {
                Environment.SetEnvironmentVariable("MIRIVAN_API_URL", url);
                Environment.SetEnvironmentVariable("PHONE_REMOTE_ROUTE", route);
            }
        }

        [Fact]
        public async Task PostcodeLookupGivesTheSeedsAddressesAndAnUnknownPostcodeTheServersMessage()
        {
            await Fresh();
            var list = await ClientDataService.GetAddressList(Cid, "w1d3qf");
            Assert.Equal("", list.Error);
            Assert.Equal(("W1D 3QF", "London", "Greater London"), (list.PostCode, list.Town, list.County));
            Assert.Equal(new[] { "1 Dean Street", "Flat 2, 5 Dean Street", "7 Dean Street" }, list.Addresses.Select(a => a.Address1));

            Assert.Equal("No addresses found for ZZ1 1ZZ", (await ClientDataService.GetAddressList(Cid, "zz1 1zz")).Error);
        }

        [Fact]
        public async Task AnUploadedImageIsStoredAndItsLinkServed()
        {
            await Fresh();
            var png = new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 1, 2, 3, 4 };
            var up = await ClientDataAPIService.API_UploadClientImage(Cid, "me.png", png);
            Assert.True(up.Success, up.Message);
            using var http = new HttpClient();
            Assert.Equal(png, await http.GetByteArrayAsync(up.Message));
            Assert.Equal(up.Message, (await ClientDataAPIService.API_GetClient(Cid)).Clientimage);

            Assert.Equal("The image is empty", (await ClientDataAPIService.API_UploadClientImage(Cid, "none.png")).Message);
        }

        [Fact]
        public async Task AShortLinkOpensTheWebCheckoutForTheRequestAndAnUnreadableRequestGetsNone()
        {
            await Fresh();
            var items = new ExternalPayment_GiftCardItems
            {
                giftcards = new List<ExternalPayment_GiftCard> { new ExternalPayment_GiftCard { denomination = new ExternalPayment_GiftCardDenomination { GCDenominationId = "gcd-25", FaceValue = 25, ActualValue = 25 } } }
            };
            var request = new ExternalPayment_Request
            {
                amount = 25,
                currencysign = "£",
                selectedsalonid = "salon-soho",
                items = JsonConvert.SerializeObject(items),
                client = new ExternalPayment_Client { id = Cid, firstname = "Jane", lastname = "Doe" }
            };
            var encoded = System.Net.WebUtility.UrlEncode(JsonConvert.SerializeObject(request)).Replace("+", "%20");
            string token = await RensanorAPIService.API_GetShortLink(encoded);
            Assert.False(string.IsNullOrEmpty(token));
            using var http = new HttpClient();
            var page = System.Net.WebUtility.HtmlDecode(await http.GetStringAsync(APPServices.GetCheckoutDomainURL() + token));
            Assert.Contains("Amount to pay: £25.00", page);
            Assert.Contains("Gift card £25.00", page);

            Assert.Equal("", await RensanorAPIService.API_GetShortLink("not json"));
        }
    }
}
