// Stand-in for the local-notification plug-in (device notifications, global namespace): keeps the
// scheduled notifications by id; cancelling removes one. Logged.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
	public enum NotificationExecuteMode { Inexact, Exact, ExactAndAllowWhileIdle }

	/// <summary>The notifications the device has scheduled, by id: delay in milliseconds and title.</summary>
	public static readonly Dictionary<int, KeyValuePair<long, string>> Scheduled = new Dictionary<int, KeyValuePair<long, string>>();

	public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound = true,
		bool vibrate = true, bool lights = true, string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
	{
		Scheduled[id] = new KeyValuePair<long, string>(delay, title);
		Debug.Log("Notification " + id + " scheduled in " + delay + ": " + title + " - " + message);
	}

	public static void CancelNotification(int id)
	{
		Scheduled.Remove(id);
		Debug.Log("Notification " + id + " cancelled");
	}
}
