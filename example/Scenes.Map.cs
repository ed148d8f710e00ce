// What the map's part of the game needs of the scene and its prefabs: the map's layout (chips from
// the bottom to the top of the map, an episode gate after each episode's last level, a star balloon
// by each gate) and the booster icon prefab that the LevelStart dialog copies for each booster.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void SetUpMap(GameObject canvas, GameObject level)
	{
		Map map = canvas.transform.Find("Map").GetComponent<Map>();
		float step = (float)GameConfig.MAP_SIZE / (LevelChips + 1);
		foreach (Transform chip in map.levelChips)
			chip.localPosition = new Vector3(0f, int.Parse(chip.name.Substring("levelChip_".Length)) * step, 0f);
		JSONObject endLevels = new JSONObject(Data("JsonInfo/Levels/levels_episodes.json").ToString());
		Transform episodes = map.transform.Find("scrollView/mapPic/episodes");
		for (int i = 1; i <= Episodes; i++)
		{
			int end = (int)endLevels.list[i - 1]["lvl_max"].n;
			float position = (end + 0.5f) * step / GameConfig.MAP_SIZE;
			episodes.Find("EpisodeUnlock_" + i).GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, position * GameConfig.SCROLL_SIZE - GameConfig.SCROLL_SIZE / 2);
			GameObject balloon = Make("balloon_" + i, map.levelChips);
			balloon.transform.localPosition = new Vector3(3f, (end + 0.5f) * step, 0f);
			balloon.AddComponent<Balloon>().NeedStar = 3 * end;
		}
		// The booster icon prefab shows its lock only once LevelStart locks it.
		GameObject icon = Resources.Load<GameObject>("Prefabs/LevelStartBoosterIcon");
		Image lockIcon = Make("lock_ico", icon.transform).AddComponent<Image>();
		lockIcon.enabled = false;
		icon.GetComponent<LevelStartBoosterIcon>().lock_ico = lockIcon;
		Resources.Load<GameObject>("Prefabs/LevelStart").GetComponent<LevelStart>().boosterPrefab = icon;
	}
}
