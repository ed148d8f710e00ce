using System;
using System.Collections.Generic;
using Device;

/// <summary>
/// Local notifications scheduled on the device (lives restored, wheel and daily bonus ready, episode
/// open) while the game is paused, and removed when it starts or resumes.
/// </summary>
public class Notifications
{
	public enum Type
	{
		UNDEFINED,
		LIFE_RESTORE,
		ALL_LIVES_RESTORE,
		DAILY_WHEEL,
		DAILY_BONUS_RESTORED,
		CONTENT_LOCKER_OPEN
	}

	/// <summary>
	/// Per type: its period (delaySeconds), its id on the device (notifId, also the text's
	/// localization key after "notification_") and its English text.
	/// </summary>
	public static Dictionary<Type, Notify> notificationsList = new Dictionary<Type, Notify>()
	{
		{ Type.LIFE_RESTORE, Create(Type.LIFE_RESTORE, "life_restore", GameConfig.LIFE_RESTORE_TIME, "A life has been restored. Come back and play!") },
		{ Type.ALL_LIVES_RESTORE, Create(Type.ALL_LIVES_RESTORE, "all_lives_restore", GameConfig.LIFE_RESTORE_TIME * 5, "Your lives are full again!") },
		{ Type.DAILY_WHEEL, Create(Type.DAILY_WHEEL, "daily_wheel", 86400, "The wheel of fortune is ready for a spin!") },
		{ Type.DAILY_BONUS_RESTORED, Create(Type.DAILY_BONUS_RESTORED, "daily_bonus_restored", 86400, "Your daily bonus is waiting!") },
		{ Type.CONTENT_LOCKER_OPEN, Create(Type.CONTENT_LOCKER_OPEN, "content_locker_open", 86400, "A new episode is open!") }
	};

	private static Notify Create(Type type, string id, int delaySeconds, string text)
	{
		Notify notify = new Notify();
		notify.type = type;
		notify.notifId = id;
		notify.delaySeconds = delaySeconds;
		notify.alertMessage = text;
		return notify;
	}

	/// <summary>
	/// The type of the notification the app was opened from, UNDEFINED if none.
	/// </summary>
	public static Type GetNotifID()
	{
		string id = GetNotifKey();
		foreach (Notify notify in notificationsList.Values)
		{
			if (notify.notifId == id)
			{
				return notify.type;
			}
		}
		return Type.UNDEFINED;
	}

	/// <summary>
	/// The id of the notification the app was opened from, empty if none.
	/// </summary>
	public static string GetNotifKey()
	{
		return LocalNotificationCenter.LaunchedFromId ?? string.Empty;
	}

	public static void RemoveNotification()
	{
		LocalNotificationCenter.CancelAll();
	}

	/// <summary>
	/// Schedules the type after delay times its period (1 = one period from now).
	/// </summary>
	public static void SetNotification(Type type, float delay)
	{
		SetNotificationTime(type, (int)(notificationsList[type].delaySeconds * delay));
	}

	/// <summary>
	/// Schedules the type in seconds from now; a time already past schedules nothing.
	/// </summary>
	public static void SetNotificationTime(Type type, int seconds)
	{
		if (seconds <= 0)
		{
			return;
		}
		Notify notify = notificationsList[type];
		LocalNotificationCenter.Schedule(notify.notifId, Text("notification_title", string.Empty), Text("notification_" + notify.notifId, notify.alertMessage), DateTime.UtcNow.AddSeconds(seconds));
	}

	/// <summary>
	/// The localized text when the language file has the key, else the given one.
	/// </summary>
	private static string Text(string key, string text)
	{
		Dictionary<string, string> texts;
		if (Localization.i18.TryGetValue(Localization.currentLang, out texts) && texts.ContainsKey(key))
		{
			return Localization.t(key);
		}
		return text;
	}
}
