// Stand-in for Plugin.Connectivity (not served here): CrossConnectivity.Current.IsRemoteReachable really
// opens a TCP connection within the timeout. The setting PHONE_REMOTE_ROUTE ("host:port"), when set,
// routes every probe to that address in place of the host asked for.
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        static readonly IConnectivity current = new PhoneConnectivity();

        public static IConnectivity Current
        {
            get { return current; }
        }
    }

    internal class PhoneConnectivity : IConnectivity
    {
        public async Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000)
        {
            if (string.IsNullOrEmpty(host))
                throw new ArgumentNullException(nameof(host));

            string targetHost = HostOf(host);
            int targetPort = port;
            var route = Environment.GetEnvironmentVariable("PHONE_REMOTE_ROUTE");
            if (!string.IsNullOrWhiteSpace(route))
            {
                int colon = route.LastIndexOf(':');
                if (colon <= 0 || !int.TryParse(route.Substring(colon + 1), out targetPort))
                    throw new FormatException("PHONE_REMOTE_ROUTE must be host:port");
                targetHost = route.Substring(0, colon).Trim('[', ']');
            }

            using (var cancel = new CancellationTokenSource(msTimeout))
            using (var client = new TcpClient())
            {
                try
                {
                    await client.ConnectAsync(targetHost, targetPort, cancel.Token);
                    return client.Connected;
                }
                catch (OperationCanceledException) { return false; }
                catch (SocketException) { return false; }
            }
        }

        // "https://google.com/x" -> "google.com", as the real plugin strips the scheme and path.
        static string HostOf(string host)
        {
            Uri uri;
            if (host.Contains("://") && Uri.TryCreate(host, UriKind.Absolute, out uri))
                return uri.Host;
            return host.TrimEnd('/');
        }
    }
}

namespace Plugin.Connectivity.Abstractions
{
    /// <summary>
    /// The public IConnectivity also offers IsConnected, ConnectionTypes, Bandwidths, IsReachable
    /// and a connectivity-changed event; this stub declares only IsRemoteReachable.
    /// </summary>
    public interface IConnectivity
    {
        Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000);
    }
}
