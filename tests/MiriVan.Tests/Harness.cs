// Test harness: a booking server stand-in on a free loopback port, and the app started through its
// MainActivity on the phone stand-in, as the README's start command joins them.
using System.Net;
using System.Reflection;
using Plugin.LocalNotification;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xamarin.Forms.Platform.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiriVan.Tests
{
    public static class Harness
    {
        /// <summary>A loopback port that nothing listens on.</summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Starts a fresh booking server (its own in-memory state) and points the app's and the phone's settings at it.</summary>
        static void StartServer()
        {
            int port = FreePort();
            new Thread(() => BookingServer.Program.Main(new[] { "--urls", $"http://127.0.0.1:{port}" })) { IsBackground = true }.Start();
            for (int i = 0; i < 200; i++)
            {
                try { using var c = new TcpClient("127.0.0.1", port); break; }
                catch (SocketException) { Thread.Sleep(50); }
            }
            Environment.SetEnvironmentVariable("MIRIVAN_API_URL", $"http://127.0.0.1:{port}/");
            Environment.SetEnvironmentVariable("PHONE_REMOTE_ROUTE", $"127.0.0.1:{port}");
        }

        /// <summary>A new phone storage folder (a first run) unless one is given (a restart).</summary>
        public static string NewStorage()
        {
            var dir = Path.Combine(Path.GetTempPath(), "miri-phone-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static async Task<PhoneScreen> Launch(string storage = null)
        {
            // A launch is a fresh phone: the popups and notification handlers that an earlier app in this test
            // process left on the libraries' static state go first.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await Device.InvokeOnMainThreadAsync(() => PopupNavigation.Instance.PopAllAsync());
            typeof(NotificationService).GetField(nameof(NotificationService.NotificationActionTapped), BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(LocalNotificationCenter.Current, null);
            Environment.SetEnvironmentVariable("PHONE_STORAGE", storage ?? NewStorage());
            return await PhoneScreen.Launch(typeof(MiriVan.Droid.MainActivity).Assembly);
        }

        /// <summary>A fresh server and the app on it, the home salon chosen when the app asks.</summary>
        public static async Task<PhoneScreen> Start(string salon = null, string storage = null)
        {
            StartServer();
            var phone = await Launch(storage);
            if (salon != null)
                await phone.Run("tap " + salon);
            return phone;
        }

        /// <summary>Logs the seed client in with the password on the log-in page showing, or else through the account menu's LOG IN (the header's account picture, view 1).</summary>
        public static async Task<string> LogIn(PhoneScreen phone, string password = "Passw0rd!")
        {
            if (!phone.Render().Contains("== LoginPage"))
            {
                await phone.Run("tap 1");
                await phone.Run("tap LOG IN");
            }
            var screen = phone.Render();
            await phone.Run($"type {Number(screen, "example@example.com")} client@example.com");
            await phone.Run($"type {Number(screen, "\"******\"")} {password}");
            return await phone.Run("tap SUBMIT");
        }

        /// <summary>Types the test card into the payment page showing and pays without saving it; gives the screen once the page is no longer busy.</summary>
        public static async Task<string> PayByCard(PhoneScreen phone)
        {
            var screen = phone.Render();
            await phone.Run($"type {Number(screen, "1234-1234-1234-1234")} 4242424242424242");
            await phone.Run($"type {Number(screen, "MM / YY")} 12/30");
            await phone.Run($"type {Number(screen, "placeholder=\"123\"")} 123");
            screen = await phone.Run("tap MAKE PAYMENT");
            if (screen.Contains("MAYBE LATER"))
                screen = await phone.Run("tap MAYBE LATER");
            // The card processor's first call can outlast the screen's settling: look again while the page is busy.
            for (int i = 0; i < 20 && screen.Contains("ActivityIndicator (busy)"); i++)
                screen = await phone.Run("show");
            return screen;
        }

        public static async Task<string> Post(string endpoint, params (string, string)[] fields)
        {
            using var http = new HttpClient();
            var content = new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2)).Append(new("tokenid", "test")));
            var res = await http.PostAsync(Environment.GetEnvironmentVariable("MIRIVAN_API_URL") + endpoint, content);
            return await res.Content.ReadAsStringAsync();
        }

        /// <summary>The number of the nearest tappable line above the first line holding the text (a tile above its picture).</summary>
        public static string Above(string screen, string text)
        {
            string last = null;
            foreach (var line in screen.Split('\n'))
            {
                if (line.Contains(text) && last != null)
                    return last;
                var m = Regex.Match(line, @"^\s*\[(\d+)\]");
                if (m.Success)
                    last = m.Groups[1].Value;
            }
            throw new Xunit.Sdk.XunitException($"Nothing tappable above '{text}':\n{screen}");
        }

        /// <summary>The number of the first tappable line below the first line holding the text (a button below its label).</summary>
        public static string Below(string screen, string text)
        {
            bool seen = false;
            foreach (var line in screen.Split('\n'))
            {
                var m = Regex.Match(line, @"^\s*\[(\d+)\]");
                if (seen && m.Success)
                    return m.Groups[1].Value;
                seen |= line.Contains(text);
            }
            throw new Xunit.Sdk.XunitException($"Nothing tappable below '{text}':\n{screen}");
        }

        /// <summary>The number the screen gave the first tappable line holding the text.</summary>
        public static string Number(string screen, string text)
        {
            foreach (var line in screen.Split('\n'))
            {
                var m = Regex.Match(line, @"\[(\d+)\]");
                if (m.Success && line.Contains(text))
                    return m.Groups[1].Value;
            }
            throw new Xunit.Sdk.XunitException($"No numbered view with '{text}' on the screen:\n{screen}");
        }
    }
}
