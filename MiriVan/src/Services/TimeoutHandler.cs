using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace MiriVan.Services
{
    /// <summary>
    /// Ends a request that runs longer than its own time limit (HttpRequestExtensions.SetTimeout;
    /// none set means no limit) with a TimeoutException, so a timeout can be told apart from a
    /// cancellation by the caller.
    /// </summary>
    public class TimeoutHandler : DelegatingHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            TimeSpan timeout = request.GetTimeout() ?? Timeout.InfiniteTimeSpan;
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                if (timeout != Timeout.InfiniteTimeSpan)
                {
                    cts.CancelAfter(timeout);
                }
                try
                {
                    return await base.SendAsync(request, cts.Token);
                }
                catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
                {
                    throw new TimeoutException();
                }
            }
        }
    }
}
