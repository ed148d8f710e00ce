// Stand-in for the AppLovin SDK (global AppLovin): not rebuilt. A rewarded interstitial is always
// ready, shows at once, and on the next frame reports itself watched with the Unity message
// onAppLovinEventReceived("REWARDAPPROVED") to the listener object named by SetUnityAdListener
// (src/ApplovinListener.cs). What was shown is kept in Shown.
using System.Collections.Generic;
using UnityEngine;

public class AppLovin
{
	/// <summary>
	/// Every ad shown ("rewardedInterstitial").
	/// </summary>
	public static List<string> Shown = new List<string>();

	private static string sdkKey;
	private static string listenerName;

	public static void SetSdkKey(string sdkKey)
	{
		AppLovin.sdkKey = sdkKey;
	}

	public static void InitializeSdk()
	{
		Debug.Log("[AppLovin] initialized with key " + sdkKey);
	}

	public static void SetUnityAdListener(string gameObjectToNotify)
	{
		listenerName = gameObjectToNotify;
	}

	public static bool IsIncentInterstitialReady()
	{
		return true;
	}

	public static void LoadRewardedInterstitial()
	{
		Debug.Log("[AppLovin] load rewarded interstitial");
	}

	public static void ShowRewardedInterstitial()
	{
		Shown.Add("rewardedInterstitial");
		Debug.Log("[AppLovin] show rewardedInterstitial");
		string name = listenerName;
		NextFrame.Run(() =>
		{
			GameObject listener = name == null ? null : GameObject.Find(name);
			if (listener == null)
			{
				Debug.Log("[AppLovin] no listener object '" + name + "' for the reward");
				return;
			}
			listener.SendMessage("onAppLovinEventReceived", "REWARDAPPROVED");
		});
	}
}
