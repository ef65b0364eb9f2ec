// Stand-in for the Simple Android Notifications plug-in: there is no phone here, so each notification sent is printed.
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public static class NotificationManager
    {
        public static void SendCustom(Data.NotificationParams notificationParams)
        {
            var p = notificationParams;
            Debug.Log($"notification {p.Id} in {p.Delay:d\\.hh\\:mm}: {p.Title} - {p.Message}" + (p.Repeat ? $" (every {p.RepeatInterval.TotalDays} days)" : ""));
        }
    }
}

namespace Assets.SimpleAndroidNotifications.Data
{
    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public bool Sound;
        public bool Vibrate;
        public int[] Vibration;
        public bool Light;
        public int LightOnMs;
        public int LightOffMs;
        public Color LightColor;
        public Enums.NotificationExecuteMode ExecuteMode;
        public string LargeIcon;
        public bool Repeat;
        public TimeSpan RepeatInterval;
    }
}

namespace Assets.SimpleAndroidNotifications.Enums
{
    public enum NotificationExecuteMode
    {
        Inexact
    }
}
