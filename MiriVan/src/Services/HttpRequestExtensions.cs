/*
 * Stores and reads a per-request time limit in HttpRequestMessage.Options under one private key,
 * so only these two methods can reach that value.
 */
using System;
using System.Net.Http;

namespace MiriVan.Services
{
    /// <summary>
    /// Keeps a time limit on the request itself, for TimeoutHandler to apply.
    /// </summary>
    public static class HttpRequestExtensions
    {
        private static readonly HttpRequestOptionsKey<TimeSpan?> TimeoutKey = new HttpRequestOptionsKey<TimeSpan?>("RequestTimeout");

        public static void SetTimeout(this HttpRequestMessage request, TimeSpan? timeout)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));
            request.Options.Set(TimeoutKey, timeout);
        }

        public static TimeSpan? GetTimeout(this HttpRequestMessage request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));
            // Returns null both when SetTimeout was never called and when it was called with null,
            // so the two cases cannot be told apart here.
            return request.Options.TryGetValue(TimeoutKey, out TimeSpan? timeout) ? timeout : null;
        }
    }
}
