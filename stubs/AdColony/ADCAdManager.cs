// Stand-in for AdColony's ADCAdManager helper (with the project's AdsCallBack event): not rebuilt.
// Every zone key has a zone; a video shows at once and on the next frame reports itself watched by
// raising AdsCallBack on Instance. What was shown is kept in Shown (the zone keys).
using System;
using System.Collections.Generic;
using UnityEngine;

public class ADCAdManager
{
	/// <summary>
	/// The zone key of every video shown.
	/// </summary>
	public static List<string> Shown = new List<string>();

	private static ADCAdManager instance;

	public event Action AdsCallBack;

	public static ADCAdManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ADCAdManager();
			}
			return instance;
		}
	}

	public static string GetZoneIdByKey(string key)
	{
		return "zone_" + key;
	}

	public static void ShowVideoAdByZoneKey(string zoneIdKey, bool offerV4VCBeforePlay, bool showPopUpAfter)
	{
		Shown.Add(zoneIdKey);
		Debug.Log("[AdColony] show video for zone key " + zoneIdKey);
		NextFrame.Run(() =>
		{
			ADCAdManager manager = Instance;
			Action callBack = manager.AdsCallBack;
			// Each reward is paid once: the hooked callbacks are dropped as they are raised.
			manager.AdsCallBack = null;
			if (callBack != null)
			{
				callBack();
			}
		});
	}
}
