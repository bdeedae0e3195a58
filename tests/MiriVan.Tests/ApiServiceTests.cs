// The app's "No Internet" path through its own API service classes (RensanorAPIService, CoreDataAPIService,
// ClientDataAPIService, BSGAPIService, BaseAPIService) when the booking server can't be reached.
using MiriVan.Models;
using MiriVan.Services;
using MiriVan.Services.SiQAPIService;
using Xunit;

namespace MiriVan.Tests
{
    public class ApiServiceTests
    {
        /// <summary>A fresh server and the app started on it, for the platform state the services use (storage, App.Version).</summary>
        static async Task Fresh()
        {
            Harness.StartServer();
            await Harness.Launch();
        }

        static API_LogIn_Data Login(string email, string password) => new API_LogIn_Data { Email = email, Password = password };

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
    }
}
