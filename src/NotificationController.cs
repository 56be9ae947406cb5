/*
 * Calls into a Java NotificationController class through Unity's AndroidJavaClass bridge, passing
 * the current activity taken from UnityPlayer. Notificate passes the title, message and delay to
 * showNotification. CancelAll makes the same lookups and passes only the activity. Both log what
 * they did, in debug builds only.
 */
using UnityEngine;

public class NotificationController
{
	public NotificationController ()
	{
	}

    public static void Notificate(string title, string message, long delay)
	{
        // These bridge classes work only in the Android player, not in the editor or on other
        // platforms.
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass notificationController = new AndroidJavaClass("com.example.NotificationController");

        notificationController.CallStatic("showNotification", currentActivity, title, message, delay);

		if (Debug.isDebugBuild)
            Debug.Log(string.Format("Scheduled notification {0}, {1}, delay {2}", title, message, delay));
	}

	public static void CancelAll()
	{
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass notificationController = new AndroidJavaClass("com.example.NotificationController");

        notificationController.CallStatic("showNotification", currentActivity);

		if (Debug.isDebugBuild)
            Debug.Log("Cancel all notifications");
	}
}
