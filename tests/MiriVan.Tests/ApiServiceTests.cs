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
        [Fact]
        public async Task AnUnreachableServerReadsAsNoInternet()
        {
            // The app is started first, for the platform state the services use (storage, App.Version).
            await Harness.Start();
            string url = Environment.GetEnvironmentVariable("MIRIVAN_API_URL"), route = Environment.GetEnvironmentVariable("PHONE_REMOTE_ROUTE");
            int closed = Harness.FreePort();
            try
            {
                Environment.SetEnvironmentVariable("MIRIVAN_API_URL", $"http://127.0.0.1:{closed}/");
                Environment.SetEnvironmentVariable("PHONE_REMOTE_ROUTE", $"127.0.0.1:{closed}");
                Assert.Equal("No Internet", await RensanorAPIService.API_GetLastUpdatedDate());
                Assert.Equal("No Internet", await CoreDataAPIService.API_GetLastUpdatedDate());
                Assert.Equal("No Internet", (await ClientDataAPIService.API_LogIn(new API_LogIn_Request { Register = new API_LogIn_Data { Email = "client@example.com", Password = "Passw0rd!" } })).Message);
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
