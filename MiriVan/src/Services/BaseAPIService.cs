using System.Net.Http;
using System.Threading.Tasks;

namespace MiriVan.Services
{
    /// <summary>
    /// The connectivity probe and the POST that the SiQAPIService classes share: the same ones
    /// RensanorAPIService uses.
    /// </summary>
    public static class BaseAPIService
    {
        public static Task<bool> HasInternet()
        {
            return RensanorAPIService.HasInternet();
        }

        public static Task<HttpResponseMessage> Post(string requestUri, HttpContent content)
        {
            return RensanorAPIService.Post(requestUri, content);
        }
    }
}
