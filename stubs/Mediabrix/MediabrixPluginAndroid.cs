// Stand-in for the Mediabrix Android bridge (global MediabrixPluginAndroid): not rebuilt.
// Initialize reports OnStarted at once; a Load reports OnAdReady on the next frame; Show reports
// OnAdShown at once and, on the next frame, OnAdRewardConfirmation then OnAdClosed, all through the
// MediaBrixAdEvents callbacks given to Initialize. What was shown is kept in Shown (the targets).
// MediaBrixAdEvents is the game's own interface (src/), which the stand-ins cannot reference, so the
// callbacks arrive as object and its methods are called by name.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class MediabrixPluginAndroid
{
	/// <summary>
	/// The target of every ad shown.
	/// </summary>
	public static List<string> Shown = new List<string>();

	private static object callbacks;

	public static void Initialize(string url, string appId, object callbacks)
	{
		MediabrixPluginAndroid.callbacks = callbacks;
		Debug.Log("[Mediabrix] initialized " + appId);
		if (callbacks != null)
		{
			Call(callbacks, "OnStarted", "started");
		}
	}

	public static void Load(string target, Dictionary<string, string> mbrixVars)
	{
		Debug.Log("[Mediabrix] load " + target);
		object events = callbacks;
		NextFrame.Run(() =>
		{
			if (events != null)
			{
				Call(events, "OnAdReady", target);
			}
		});
	}

	public static void Show(string target)
	{
		Shown.Add(target);
		Debug.Log("[Mediabrix] show " + target);
		object events = callbacks;
		if (events == null)
		{
			return;
		}
		Call(events, "OnAdShown", target);
		NextFrame.Run(() =>
		{
			Call(events, "OnAdRewardConfirmation", target);
			Call(events, "OnAdClosed", target);
		});
	}

	public static void Pause()
	{
		Debug.Log("[Mediabrix] pause");
	}

	public static void Resume()
	{
		Debug.Log("[Mediabrix] resume");
	}

	public static void Destroy()
	{
		Debug.Log("[Mediabrix] destroy");
		callbacks = null;
	}

	/// <summary>
	/// Calls one MediaBrixAdEvents method (taking a string) on the callbacks object.
	/// </summary>
	private static void Call(object target, string method, string argument)
	{
		foreach (Type face in target.GetType().GetInterfaces())
		{
			if (face.Name == "MediaBrixAdEvents")
			{
				MethodInfo info = face.GetMethod(method, new Type[] { typeof(string) });
				if (info != null)
				{
					try
					{
						info.Invoke(target, new object[] { argument });
					}
					catch (TargetInvocationException e)
					{
						ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
					return;
				}
			}
		}
	}
}
