// A plain stand-in for Prime31's Etcetera plugin (device notifications, not rebuilt): scheduling records the notification, cancelling removes it.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class AndroidNotificationConfiguration
    {
        public long secondsFromNow;
        public string title;
        public string subtitle;
        public string tickerText;

        public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
        {
            this.secondsFromNow = secondsFromNow;
            this.title = title;
            this.subtitle = subtitle;
            this.tickerText = tickerText;
        }
    }

    public static class EtceteraAndroid
    {
        public static readonly Dictionary<int, AndroidNotificationConfiguration> scheduledNotifications = new Dictionary<int, AndroidNotificationConfiguration>();
        static int lastId;

        /// <summary>
        /// Ids count up from 1; unlike the plugin, nothing reaches Android, so no notification ever
        /// shows.
        /// </summary>
        public static int scheduleNotification(AndroidNotificationConfiguration config)
        {
            int id = ++lastId;
            scheduledNotifications[id] = config;
            Debug.Log("Notification " + id + " scheduled in " + config.secondsFromNow + "s: " + config.title);
            return id;
        }

        public static void cancelNotification(int notificationId)
        {
            scheduledNotifications.Remove(notificationId);
        }
    }
}
