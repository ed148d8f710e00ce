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
	/// Per type: its period (delaySeconds) and its id on the device (notifId, also the text's
	/// localization key after "notification_").
	/// </summary>
	public static Dictionary<Type, Notify> notificationsList = new Dictionary<Type, Notify>()
	{
		{ Type.LIFE_RESTORE, Create(Type.LIFE_RESTORE, "life_restore", GameConfig.LIFE_RESTORE_TIME) },
		{ Type.ALL_LIVES_RESTORE, Create(Type.ALL_LIVES_RESTORE, "all_lives_restore", GameConfig.LIFE_RESTORE_TIME * 5) },
		{ Type.DAILY_WHEEL, Create(Type.DAILY_WHEEL, "daily_wheel", 86400) },
		{ Type.DAILY_BONUS_RESTORED, Create(Type.DAILY_BONUS_RESTORED, "daily_bonus_restored", 86400) },
		{ Type.CONTENT_LOCKER_OPEN, Create(Type.CONTENT_LOCKER_OPEN, "content_locker_open", 86400) }
	};

	private static Notify Create(Type type, string id, int delaySeconds)
	{
		Notify notify = new Notify();
		notify.type = type;
		notify.notifId = id;
		notify.delaySeconds = delaySeconds;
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
		LocalNotificationCenter.Schedule(notify.notifId, Localization.t("notification_title"), Localization.t("notification_" + notify.notifId), DateTime.UtcNow.AddSeconds(seconds));
	}
}
