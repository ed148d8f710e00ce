/*
 * Registers for push notifications and keeps the last opened notification's data until UpdateGift
 * turns it into a gift. Registration is remembered in PlayerPrefs, so on later runs Awake
 * re-initializes OneSignal only if Registration was called before. SendTag does nothing until
 * then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OneSignalController : MonoBehaviour
{
	private static string extraMessage = null;

	private static bool registrations;

	private static Dictionary<string, object> dataNotif;

	private void Awake()
	{
		extraMessage = null;
		registrations = PlayerPrefs.GetInt("one_signal_registration", 0) != 0;
		if (registrations)
		{
			OneSignal.Init(OneSignalSetting.getKey(), OneSignalSetting.getID(), HandleNotification, false);
		}
		UnityEngine.Object.DontDestroyOnLoad(this);
	}

	private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
	{
		extraMessage = "Notification opened with text: " + message;
		dataNotif = additionalData;
	}

	public static void UpdateGift()
	{
		// Both "id" and "value" must parse as integers. Clearing the data makes each notification
		// grant its gift only once.
		if (dataNotif != null && dataNotif.ContainsKey("id"))
		{
			EventAnalysis.SimpleTrack(EventAnalysis._RemoveNotificationsOpen);
			NotificationGift.Instance.SetGift((TypeGiftNotif)int.Parse(dataNotif["id"].ToString()), int.Parse(dataNotif["value"].ToString()));
			dataNotif.Clear();
		}
	}

	public static void Registration()
	{
		OneSignal.Init(OneSignalSetting.getKey(), OneSignalSetting.getID(), HandleNotification, false);
		OneSignal.RegisterForPushNotifications();
		OneSignal.EnableInAppAlertNotification(true);
		PlayerPrefs.SetInt("one_signal_registration", 1);
		registrations = true;
	}

	public static void SendTag(string name, string paraments)
	{
		if (registrations)
		{
			OneSignal.SendTag(name, paraments);
		}
	}
}
