// Stand-in for the Unity engine's Social API (the platform's achievements): a report succeeds at once
// and is kept in Reported; the achievements screen shows nothing and is counted in AchievementsShown.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Social
	{
		/// <summary>Every progress reported, as "id:progress", in order.</summary>
		public static readonly List<string> Reported = new List<string>();

		/// <summary>How often the achievements screen was opened.</summary>
		public static int AchievementsShown;

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Reported.Add(achievementID + ":" + progress);
			Debug.Log("[Social] achievement " + achievementID + " at " + progress);
			if (callback != null)
				callback(true);
		}

		public static void ShowAchievementsUI()
		{
			AchievementsShown++;
		}
	}
}
