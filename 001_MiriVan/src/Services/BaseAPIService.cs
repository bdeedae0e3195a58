using System;
using System.Net.Http;
using System.Threading.Tasks;
using Plugin.Connectivity;

namespace MiriVan.Services
{
    /// <summary>
    /// The connectivity probe and the POST that the SiQAPIService classes share. Both work as the
    /// ones in RensanorAPIService do.
    /// </summary>
    public static class BaseAPIService
    {
        private static readonly string googleURL = "https://google.com";

        /// <summary>
        /// Opens port 80 on a public host, waiting up to 3000 ms. Any exception counts as no
        /// connection.
        /// </summary>
        public static async Task<bool> HasInternet()
        {
            bool hasInternet = false;
            try
            {
                hasInternet = await CrossConnectivity.Current.IsRemoteReachable(googleURL, 80, 3000);
            }
            catch (Exception) { }
            return hasInternet;
        }

        /// <summary>
        /// Posts to APPServices.GetURL() + requestUri. A timeout comes back as a RequestTimeout
        /// response and any other failure as a SeeOther response, so callers always get a status
        /// code and never an exception.
        /// </summary>
        public static async Task<HttpResponseMessage> Post(string requestUri, HttpContent content)
        {
            TimeSpan waitingTime = TimeSpan.FromSeconds(240);

            var timeoutHandler = new TimeoutHandler
            {
                InnerHandler = new HttpClientHandler(),
            };

            // The only time limit is the one attached to the request.
            var client = new HttpClient(timeoutHandler)
            {
                Timeout = System.Threading.Timeout.InfiniteTimeSpan,
                BaseAddress = new Uri(APPServices.GetURL())
            };

            var request = new HttpRequestMessage(HttpMethod.Post, requestUri)
            {
                Content = content
            };
            HttpRequestExtensions.SetTimeout(request, waitingTime);

            try
            {
                return await client.SendAsync(request);
            }
            catch (TimeoutException)
            {
                return new HttpResponseMessage { StatusCode = System.Net.HttpStatusCode.RequestTimeout };
            }
            catch (Exception)
            {
                return new HttpResponseMessage { StatusCode = System.Net.HttpStatusCode.SeeOther };
            }
        }
    }
}
