/*
 * Schedules repeating local notifications the first time it starts: for each message index i it
 * sends one morning (09:00) and one night (21:00) notification on day i+1, each repeating weekly.
 * PlayerPrefsManager.NotificationInit guards the scheduling so it runs only while that flag is
 * false, then sets it.
 */
using System;
using Assets.SimpleAndroidNotifications;
using Assets.SimpleAndroidNotifications.Data;
using Assets.SimpleAndroidNotifications.Enums;
using UnityEngine;

public class NotificationController: MonoBehaviour
{
    public string[] MorningMessages;
    public string[] NightMessages;
    
    private const int _morning = 9;
    private const int _night = 21;
    private const int _repeatInterval = 7;
    
    
    void Start()
    {
        if (!PlayerPrefsManager.NotificationInit)
        {
            InitNotifications();
            PlayerPrefsManager.NotificationInit = true;
        }
    }

    void InitNotifications()
    {
        // MorningMessages.Length sets the count, so NightMessages needs at least as many entries.
        for (int i = 0; i < MorningMessages.Length; i++)
        {
            CreateMorningNotification(i);
            CreateNightNotification(i);
        }
    }

    void CreateMorningNotification(int id)
    {
        var now = DateTime.Now;
        // For id 2 this is 09:00 three days after today; because it is always at least tomorrow,
        // the delay computed below is positive.
        var morningTime = DateTime.Today + TimeSpan.FromDays(1 + id) + TimeSpan.FromHours(_morning);
        var delayMorning = morningTime.Subtract(now);
        SendNotification(id, delayMorning, MorningMessages[id]);
    }
    
    void CreateNightNotification(int id)
    {
        var now = DateTime.Now;
        var nightTime = DateTime.Today + TimeSpan.FromDays(1 + id) + TimeSpan.FromHours(_night);
        var delayNight = nightTime.Subtract(now);
        var message = NightMessages[id];
        // Offsetting by MorningMessages.Length keeps night IDs distinct from morning ones, e.g.
        // with 3 messages morning uses 0–2 and night uses 3–5.
        SendNotification(id + MorningMessages.Length, delayNight, message);
    }


    void SendNotification(int id, TimeSpan delay, string message)
    {
        // Repeat with a seven-day interval makes each notification recur weekly at its slot.
        var notificationParams = new NotificationParams
        {
            Id = id,
            Delay = delay,
            Title = "Color Rings Puzzle",
            Message = message,
            Sound = true,
            Vibrate = true,
            Vibration = new[] {500, 500, 500, 500, 500, 500},
            Light = true,
            LightOnMs = 1000,
            LightOffMs = 1000,
            LightColor = Color.magenta,
            ExecuteMode = NotificationExecuteMode.Inexact,
            LargeIcon = "app_icon",
            Repeat = true,
            RepeatInterval = TimeSpan.FromDays(_repeatInterval)
        };
        
        NotificationManager.SendCustom(notificationParams);
    }

}
