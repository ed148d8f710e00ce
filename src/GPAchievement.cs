/*
 * Maps game achievement keys to platform achievement IDs and reports each one at most once per
 * install. On first access, the singleton subscribes three handlers to the ruby, coin and star
 * change events. Init must be called before any achievement is shown, since it creates the
 * AndroidAchievement that ShowAchievement and ShowAllAchievement call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GPAchievement
{
	private IGPAchievement factory;

	private Dictionary<string, string> IDs;

	private static GPAchievement instance = null;

	public static GPAchievement Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GPAchievement();
				GameEvents.RubyChange += instance.ScoreRuby;
				GameEvents.CoinsChange += instance.ScoreCoins;
				GameEvents.StarsChange += instance.ScoreStars;
			}
			return instance;
		}
	}

	public GPAchievement()
	{
		// Unlock keys are "unlock_" plus the booster type, while use keys are "use" plus the item
		// value with no separator. Callers must build the same strings.
		IDs = new Dictionary<string, string>();
		IDs.Add("episode_1", "YOUR_ACHIEVEMENT_ID_EPISODE_1");
		IDs.Add("episode_2", "YOUR_ACHIEVEMENT_ID_EPISODE_2");
		IDs.Add("episode_3", "YOUR_ACHIEVEMENT_ID_EPISODE_3");
		IDs.Add("episode_4", "YOUR_ACHIEVEMENT_ID_EPISODE_4");
		IDs.Add("episode_5", "YOUR_ACHIEVEMENT_ID_EPISODE_5");
		IDs.Add("episode_6", "YOUR_ACHIEVEMENT_ID_EPISODE_6");
		IDs.Add("episode_7", "YOUR_ACHIEVEMENT_ID_EPISODE_7");
		IDs.Add("episode_8", "YOUR_ACHIEVEMENT_ID_EPISODE_8");
		IDs.Add("episode_9", "YOUR_ACHIEVEMENT_ID_EPISODE_9");
		IDs.Add("episode_10", "YOUR_ACHIEVEMENT_ID_EPISODE_10");
		IDs.Add("gold_10000", "YOUR_ACHIEVEMENT_ID_GOLD_10000");
		IDs.Add("ruby_100", "YOUR_ACHIEVEMENT_ID_RUBY_100");
		IDs.Add("unlock_" + Booster.Type.AQUABALL, "YOUR_ACHIEVEMENT_ID_UNLOCK_AQUABALL");
		IDs.Add("unlock_" + Booster.Type.FIREBALL, "YOUR_ACHIEVEMENT_ID_UNLOCK_FIREBALL");
		IDs.Add("unlock_" + Booster.Type.LIGHTBALL, "YOUR_ACHIEVEMENT_ID_UNLOCK_LIGHTBALL");
		IDs.Add("unlock_" + Booster.Type.FULL_POINTER, "YOUR_ACHIEVEMENT_ID_UNLOCK_FULL_POINTER");
		IDs.Add("unlock_" + Booster.Type.THREE_BUBBLE, "YOUR_ACHIEVEMENT_ID_UNLOCK_THREE_BUBBLE");
		IDs.Add("unlock_" + Booster.Type.FULLBOARD, "YOUR_ACHIEVEMENT_ID_UNLOCK_FULLBOARD");
		IDs.Add("unlock_" + Booster.Type.SAVE_DEATH, "YOUR_ACHIEVEMENT_ID_UNLOCK_SAVE_DEATH");
		IDs.Add("unlock_" + Booster.Type.DELETE_DEATH, "YOUR_ACHIEVEMENT_ID_UNLOCK_DELETE_DEATH");
		IDs.Add("unlock_" + Booster.Type.DELETE_INFECTION, "YOUR_ACHIEVEMENT_ID_UNLOCK_DELETE_INFECTION");
		IDs.Add("use" + Booster.ITEM_AQUABALL, "YOUR_ACHIEVEMENT_ID_USE_AQUABALL");
		IDs.Add("use" + Booster.ITEM_FIREBALL, "YOUR_ACHIEVEMENT_ID_USE_FIREBALL");
		IDs.Add("use" + Booster.ITEM_LIGHTBALL, "YOUR_ACHIEVEMENT_ID_USE_LIGHTBALL");
		IDs.Add("all_boosters", "YOUR_ACHIEVEMENT_ID_ALL_BOOSTERS");
		IDs.Add("finish_levels", "YOUR_ACHIEVEMENT_ID_FINISH_LEVELS");
	}

	public void Init()
	{
		factory = new AndroidAchievement();
		factory.Init();
	}

	public void ShowAchievement(string id)
	{
		// Unknown keys are ignored. The game key itself is stored in PlayerPrefs as the shown
		// marker, so a repeated call does nothing.
		if (IDs.ContainsKey(id) && !PlayerPrefs.HasKey(id))
		{
			factory.ShowAchievement(IDs[id]);
			PlayerPrefs.SetInt(id, 1);
		}
	}

	public void ShowAllAchievement()
	{
		factory.ShowAllAchievement();
	}

	/// <summary>
	/// Each score handler unsubscribes once its threshold is reached, so it fires at most once per
	/// session. Rubies need at least 100, while coins need more than 10000 and stars more than 14:
	/// 10000 coins does not trigger, but 10001 does.
	/// </summary>
	private void ScoreRuby(int rubis)
	{
		if (rubis >= 100)
		{
			ShowAchievement("ruby_100");
			GameEvents.RubyChange -= ScoreRuby;
		}
	}

	private void ScoreCoins(int coins)
	{
		if (coins > 10000)
		{
			ShowAchievement("gold_10000");
			GameEvents.CoinsChange -= ScoreCoins;
		}
	}

	private void ScoreStars(int star)
	{
		if (star > 14)
		{
			ShowAchievement("finish_levels");
			GameEvents.StarsChange -= ScoreStars;
		}
	}
}
