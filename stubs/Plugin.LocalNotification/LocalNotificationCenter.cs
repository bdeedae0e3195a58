// Stand-in for Plugin.LocalNotification (not served here): the phone's notification centre. Show keeps
// every request it is given, in order (Shown); the user taps one (Tap, raising NotificationActionTapped).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.LocalNotification.EventArgs;

namespace Plugin.LocalNotification
{
    public delegate void NotificationReceivedEventHandler(NotificationEventArgs e);

    public delegate void NotificationActionTappedEventHandler(NotificationActionEventArgs e);

    public static class LocalNotificationCenter
    {
        static readonly NotificationService current = new NotificationService();

        public static NotificationService Current
        {
            get { return current; }
        }
    }

    public class NotificationService
    {
        readonly object gate = new object();
        readonly List<NotificationRequest> shown = new List<NotificationRequest>();
        // Android 13 (API 33) and later ask the user before an app may post notifications.
        bool enabled = PhoneOsMajorVersion() < 13;

        /// <summary>The app listens for a notification's arrival; the phone here never raises it (only taps reach the app).</summary>
        public event NotificationReceivedEventHandler NotificationReceived
        {
            add { }
            remove { }
        }

        public event NotificationActionTappedEventHandler NotificationActionTapped;

        /// <summary>What Show was given, in order.</summary>
        public IReadOnlyList<NotificationRequest> Shown
        {
            get { lock (gate) { return shown.ToList(); } }
        }

        public Task<bool> Show(NotificationRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));
            lock (gate)
            {
                shown.Add(request);
            }
            return Task.FromResult(true);
        }

        public Task<bool> AreNotificationsEnabled()
        {
            return Task.FromResult(enabled);
        }

        /// <summary>The phone's user grants the permission when asked.</summary>
        public Task<bool> RequestNotificationPermission()
        {
            enabled = true;
            return Task.FromResult(enabled);
        }

        /// <summary>The user taps the notification with this id (the latest one shown with it).</summary>
        public void Tap(int notificationId)
        {
            var request = Find(notificationId);
            if (request != null)
                NotificationActionTapped?.Invoke(new NotificationActionEventArgs { Request = request, ActionId = NotificationActionEventArgs.TapActionId });
        }

        NotificationRequest Find(int notificationId)
        {
            lock (gate)
            {
                return shown.LastOrDefault(r => r.NotificationId == notificationId);
            }
        }

        static int PhoneOsMajorVersion()
        {
            var version = Environment.GetEnvironmentVariable("PHONE_OS_VERSION");
            if (string.IsNullOrWhiteSpace(version))
                version = "13";
            int major;
            return int.TryParse(version.Split('.')[0], out major) ? major : 13;
        }
    }

    public class NotificationRequest
    {
        public int NotificationId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ReturningData { get; set; }
        public NotificationRequestSchedule Schedule { get; set; } = new NotificationRequestSchedule();
    }

    public class NotificationRequestSchedule
    {
        /// <summary>When to show it; null shows it at once.</summary>
        public DateTime? NotifyTime { get; set; }
    }
}

namespace Plugin.LocalNotification.EventArgs
{
    public class NotificationEventArgs : System.EventArgs
    {
        public NotificationRequest Request { get; set; }
    }

    public class NotificationActionEventArgs : System.EventArgs
    {
        /// <summary>The ActionId of a tap on the notification itself.</summary>
        public const int TapActionId = -1111111;

        public int ActionId { get; set; }
        public NotificationRequest Request { get; set; }

        public bool IsTapped
        {
            get { return ActionId == TapActionId; }
        }
    }
}
