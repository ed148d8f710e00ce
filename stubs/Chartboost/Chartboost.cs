// Stand-in for the Chartboost SDK (ChartboostSDK.Chartboost): not rebuilt. Every ad is cached at
// once and ready; a shown rewarded video reports itself watched through didCompleteRewardedVideo on
// the next frame (after the caller has hooked its reward). What was shown is kept in Shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public class Chartboost
	{
		/// <summary>
		/// Every ad shown, as "kind:location", kind being interstitial, rewardedVideo or moreApps.
		/// </summary>
		public static List<string> Shown = new List<string>();

		public static event Action<CBLocation> didCacheInterstitial;
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Action<CBLocation> didCacheMoreApps;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;

		public static void cacheInterstitial(CBLocation location)
		{
			if (didCacheInterstitial != null)
			{
				didCacheInterstitial(location);
			}
		}

		public static void cacheRewardedVideo(CBLocation location)
		{
			if (didCacheRewardedVideo != null)
			{
				didCacheRewardedVideo(location);
			}
		}

		public static void cacheMoreApps(CBLocation location)
		{
			if (didCacheMoreApps != null)
			{
				didCacheMoreApps(location);
			}
		}

		public static bool hasInterstitial(CBLocation location)
		{
			return true;
		}

		public static bool hasRewardedVideo(CBLocation location)
		{
			return true;
		}

		public static void showInterstitial(CBLocation location)
		{
			Record("interstitial", location);
		}

		public static void showMoreApps(CBLocation location)
		{
			Record("moreApps", location);
		}

		public static void showRewardedVideo(CBLocation location)
		{
			Record("rewardedVideo", location);
			NextFrame.Run(() =>
			{
				if (didCompleteRewardedVideo != null)
				{
					// The stand-in's videos all carry a reward of 1.
					didCompleteRewardedVideo(location, 1);
				}
			});
		}

		private static void Record(string kind, CBLocation location)
		{
			string entry = kind + ":" + location;
			Shown.Add(entry);
			Debug.Log("[Chartboost] show " + entry);
		}
	}
}
