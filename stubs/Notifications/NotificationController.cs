// Stand-in for the local push-notification plugin: keeps the scheduled notifications in memory and prints them.
using System.Collections.Generic;
using UnityEngine;

public static class NotificationController
{
	private static readonly Dictionary<int, string> _scheduled = new Dictionary<int, string>();

	public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor, bool sound, bool vibrate,
		bool lights, string bigIcon, string soundName, string channel)
	{
		_scheduled[id] = title + ": " + message;
		Debug.Log("Notification " + id + " in " + delayMs + " ms: " + _scheduled[id]);
	}

	public static void CancelNotification(int id)
	{
		_scheduled.Remove(id);
	}

	public static void ClearNotifications()
	{
		_scheduled.Clear();
	}
}
