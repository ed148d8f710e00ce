/*
 * Loads the level JSON once and caches LevelInfo objects built from it on demand. getLevelData and
 * getLevel call initialize lazily. getLevel returns the cached entry for an id, or builds one with
 * shots, star thresholds, skip 3 and episode, then caches it.
 */
using UnityEngine;
using System.Collections.Generic;

class LevelsData{
	private static Dictionary<int, JSONObject> levelsData;
	private static List<LevelInfo> levelsInfo;

	public static void initialize(){
		levelsData = new Dictionary<int, JSONObject> ();
		levelsInfo = new List<LevelInfo> ();

		TextAsset levelsAsset = (TextAsset) Resources.Load ("JsonInfo/Levels/levels");
		JSONObject json = new JSONObject (levelsAsset.ToString (), -2, false, false);

		for (var i = 1; i <= GBB.LEVEL_COUNT; i++) {
			try {
				levelsData.Add (int.Parse (json.keys [i - 1]), json [i - 1]);
			}catch{
				// A key that fails to parse, repeats, or is missing is logged by index and
				// skipped.
				Debug.LogError (i - 1);
			}
		}
	}

	internal static JSONObject getLevelData (int level){
		if (levelsData == null)
			initialize ();
		return levelsData [level];
	}

	public static LevelInfo getLevel(int id){
		if (levelsInfo == null)
			initialize ();
		LevelInfo l = levelsInfo.Find (element => element.id == id);
		if (l != null)
			return l;
		l = new LevelInfo ();
		JSONObject json = getLevelData (id);

		l.id = id;
		l.countInStash = (int)json ["shot"].n;
		l.scoresStars = new long[]{(long)json ["point1"].n, (long)json ["point2"].n, (long)json ["point3"].n};
		l.skip = 3;
		for (int i = 0; i < Map.Instance.episodeEndLevels.Count; i++) {
			if (l.id <= Map.Instance.episodeEndLevels [i]) {
				l.episodeId = i + 1;
				break;
			} else {
				l.episodeId = -1;
			}
		}

		levelsInfo.Add (l);
		return l;
	}
}
