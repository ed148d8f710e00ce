using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Delayed calls, counted down in game time by Framework.Update. Each timer fires once and is
/// then dropped.
/// </summary>
public class SimpleTimer
{
	private static List<SimpleTimer> timers = new List<SimpleTimer>();

	private Action callback;
	private float _leftTime;
	private bool removed;

	/// <summary>
	/// Set on the long timers (lives, episode unlock) that belong to the player's data rather
	/// than to a screen.
	/// </summary>
	public bool IsGlobal { get; set; }

	/// <summary>
	/// Seconds until the timer fires.
	/// </summary>
	public float leftTime
	{
		get { return _leftTime; }
	}

	public static SimpleTimer SetTimeout(Action callback, float time)
	{
		SimpleTimer timer = new SimpleTimer();
		timer.callback = callback;
		timer._leftTime = time;
		timers.Add(timer);
		return timer;
	}

	public static SimpleTimer SetTimeout<T>(Action<T> callback, float time, T arg)
	{
		return SetTimeout(() => callback(arg), time);
	}

	public static SimpleTimer SetTimeout(Delegate callback, float time, params object[] args)
	{
		return SetTimeout(() => callback.DynamicInvoke(args), time);
	}

	/// <summary>
	/// Cancels the timer; a null or already fired timer is ignored.
	/// </summary>
	public static void RemoveTimer(SimpleTimer timer)
	{
		if (timer == null)
			return;
		timer.removed = true;
		timers.Remove(timer);
	}

	/// <summary>
	/// Counts every timer down by this frame's time and fires the ones that are due. Timers set
	/// by a callback start counting on the next frame.
	/// </summary>
	public static void Update()
	{
		float delta = Time.deltaTime;
		List<SimpleTimer> current = new List<SimpleTimer>(timers);
		foreach (SimpleTimer timer in current)
		{
			// A callback earlier in this frame may have removed it.
			if (timer.removed)
				continue;
			timer._leftTime -= delta;
			if (timer._leftTime <= 0)
			{
				timer._leftTime = 0;
				RemoveTimer(timer);
				timer.callback();
			}
		}
	}

	/// <summary>
	/// The time left in whole seconds, rounded up: "HH:MM:SS" gives hours, minutes and seconds,
	/// "MM:SS" gives minutes (all of them) and seconds.
	/// </summary>
	public string GetTimeString(string format)
	{
		int total = (int)Mathf.Ceil(_leftTime);
		int hours = total / 3600;
		int minutes = format.Contains("HH") ? (total % 3600) / 60 : total / 60;
		int seconds = total % 60;
		string result = format;
		result = result.Replace("HH", hours.ToString("00"));
		result = result.Replace("MM", minutes.ToString("00"));
		result = result.Replace("SS", seconds.ToString("00"));
		return result;
	}
}
