// Stand-in for the phone's local-notification centre (the operating system service that shows
// notifications an app scheduled on the device): it keeps the scheduled notifications in a list and
// shows nothing. The id of the notification the app was opened from is a setting of the host.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Device
{
	public static class LocalNotificationCenter
	{
		public class Notification
		{
			public string id;
			public string title;
			public string text;
			public DateTime fireAtUtc;
		}

		/// <summary>
		/// The notifications waiting to fire, in the order scheduled.
		/// </summary>
		public static List<Notification> Scheduled = new List<Notification>();

		/// <summary>
		/// Host setting: the id of the notification whose tap opened the app, or null.
		/// </summary>
		public static string LaunchedFromId;

		/// <summary>
		/// Schedules a notification; one already waiting with the same id is replaced.
		/// </summary>
		public static void Schedule(string id, string title, string text, DateTime fireAtUtc)
		{
			Scheduled.RemoveAll(n => n.id == id);
			Notification notification = new Notification();
			notification.id = id;
			notification.title = title;
			notification.text = text;
			notification.fireAtUtc = fireAtUtc;
			Scheduled.Add(notification);
			Debug.Log("[Notifications] " + id + " at " + fireAtUtc.ToString("u") + ": " + text);
		}

		public static void CancelAll()
		{
			Scheduled.Clear();
		}
	}
}
