// Stand-in for the phone's native plugins (local notifications, store review page): it keeps
// what was asked so a run can see it.
using System.Collections.Generic;

namespace UnityGame.App
{
    /// <summary>Local notifications and the store's review page.</summary>
    public static class Plugins
    {
        private static readonly Dictionary<int, string> _Notifications = new Dictionary<int, string>();

        public static bool IsNotificationPermitted { get; private set; }
        /// <summary>A copy of the scheduled notifications: id -> message.</summary>
        public static Dictionary<int, string> Notifications { get { return new Dictionary<int, string>(_Notifications); } }
        public static string LastReviewPage { get; private set; }

        public static void PermitNotification() { IsNotificationPermitted = true; }

        /// <summary>Schedules a notification; one with the same id is replaced.</summary>
        public static void SendLocalNotification(int type, int id, string title, string message, int badge)
        {
            _Notifications[id] = message;
        }

        public static void CancelLocalNotification(int id) { _Notifications.Remove(id); }

        public static void ShowReviewPage(string appId) { LastReviewPage = appId; }
    }
}
