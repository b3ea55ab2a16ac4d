// Stand-in for the Simple Android Notifications plugin (not its code): the phone's scheduled notifications are kept in
// a list (for the start and tests) and logged. NotificationParams itself lives in src/.
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell, Clock, Event, Heart, Message, Star }

    public static class NotificationManager
    {
        static readonly List<NotificationParams> scheduled = new List<NotificationParams>();

        public static IReadOnlyList<NotificationParams> Scheduled => scheduled;

        public static void SendCustom(NotificationParams p)
        {
            scheduled.Add(p);
            Debug.Log("Notification scheduled in " + (long)p.Delay.TotalSeconds + " s (" + p.Delay + "): " + p.Title + ": " + p.Message);
        }

        public static void CancelAll()
        {
            Debug.Log("Notifications cancelled: " + scheduled.Count);
            scheduled.Clear();
        }
    }
}
