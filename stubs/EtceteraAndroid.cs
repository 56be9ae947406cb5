// Stand-in for the Etcetera Android plugin's device notifications: keeps the scheduled
// notifications; cancelling removes them.
using System;
using System.Collections.Generic;

public static class EtceteraAndroid
{
    private static readonly List<(long Delay, string Title, string Subtitle, int Id)> notifications =
        new List<(long Delay, string Title, string Subtitle, int Id)>();

    public static IReadOnlyList<(long Delay, string Title, string Subtitle, int Id)> Notifications { get { return notifications; } }

    public static void cancelAllNotifications()
    {
        notifications.Clear();
    }

    public static void cancelNotification(int id)
    {
        notifications.RemoveAll(n => n.Id == id);
    }

    public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode)
    {
        notifications.Add((secondsFromNow, title, subtitle, requestCode));
        Console.WriteLine("[Notification] #" + requestCode + " in " + secondsFromNow + "s: " + title + " - " + subtitle);
        return requestCode;
    }
}
