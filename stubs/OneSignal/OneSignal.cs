// Stand-in for the OneSignal push SDK (global OneSignal): Init keeps the notification callback,
// tags are kept in Tags, and a push reaches the game only through DeliverPush (the host's hook, used
// by the start's push command, that calls the kept callback).
using System.Collections.Generic;
using UnityEngine;

public class OneSignal
{
	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

	public static Dictionary<string, string> Tags = new Dictionary<string, string>();

	public static bool Registered;

	public static bool InAppAlerts;

	private static NotificationReceived received;

	public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate, bool autoRegister)
	{
		received = inNotificationDelegate;
		if (autoRegister)
		{
			Registered = true;
		}
		Debug.Log("[OneSignal] init " + appId);
	}

	public static void RegisterForPushNotifications()
	{
		Registered = true;
		Debug.Log("[OneSignal] registered for push notifications");
	}

	public static void EnableInAppAlertNotification(bool enable)
	{
		InAppAlerts = enable;
	}

	public static void SendTag(string tagName, string tagValue)
	{
		Tags[tagName] = tagValue;
		Debug.Log("[OneSignal] tag " + tagName + " = " + tagValue);
	}

	/// <summary>
	/// Host hook (the start's push command), never called by the game: delivers a push message to
	/// the callback given to Init. Returns false (and delivers nothing) when no callback was registered.
	/// </summary>
	public static bool DeliverPush(string message, Dictionary<string, object> data, bool isActive)
	{
		Debug.Log("[OneSignal] push " + message);
		if (received == null)
		{
			return false;
		}
		received(message, data, isActive);
		return true;
	}
}
