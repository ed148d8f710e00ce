using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Maps internal keys to platform achievement ids. Each key is reported at most once per device,
/// tracked in PlayerPrefs.
/// </summary>
public class GPAchievement
{
	private IGPAchievement factory;

	private Dictionary<string, string> IDs;

	private static GPAchievement instance = null;

	public static GPAchievement Instance
	{
		get
		{
			// The event handlers are attached only on first access, so they are never subscribed
			// twice.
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
		// Keys built from Booster values must stay distinct, because Add throws on a duplicate.
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("episode_1", "YOUR_ACHIEVEMENT_ID_EPISODE_1");
		dictionary.Add("episode_2", "YOUR_ACHIEVEMENT_ID_EPISODE_2");
		dictionary.Add("episode_3", "YOUR_ACHIEVEMENT_ID_EPISODE_3");
		dictionary.Add("episode_4", "YOUR_ACHIEVEMENT_ID_EPISODE_4");
		dictionary.Add("episode_5", "YOUR_ACHIEVEMENT_ID_EPISODE_5");
		dictionary.Add("episode_6", "YOUR_ACHIEVEMENT_ID_EPISODE_6");
		dictionary.Add("episode_7", "YOUR_ACHIEVEMENT_ID_EPISODE_7");
		dictionary.Add("episode_8", "YOUR_ACHIEVEMENT_ID_EPISODE_8");
		dictionary.Add("episode_9", "YOUR_ACHIEVEMENT_ID_EPISODE_9");
		dictionary.Add("episode_10", "YOUR_ACHIEVEMENT_ID_EPISODE_10");
		dictionary.Add("gold_10000", "YOUR_ACHIEVEMENT_ID_GOLD_10000");
		dictionary.Add("ruby_100", "YOUR_ACHIEVEMENT_ID_RUBY_100");
		dictionary.Add("unlock_" + Booster.Type.AQUABALL, "YOUR_ACHIEVEMENT_ID_UNLOCK_AQUABALL");
		dictionary.Add("unlock_" + Booster.Type.FIREBALL, "YOUR_ACHIEVEMENT_ID_UNLOCK_FIREBALL");
		dictionary.Add("unlock_" + Booster.Type.LIGHTBALL, "YOUR_ACHIEVEMENT_ID_UNLOCK_LIGHTBALL");
		dictionary.Add("unlock_" + Booster.Type.FULL_POINTER, "YOUR_ACHIEVEMENT_ID_UNLOCK_FULL_POINTER");
		dictionary.Add("unlock_" + Booster.Type.THREE_BUBBLE, "YOUR_ACHIEVEMENT_ID_UNLOCK_THREE_BUBBLE");
		dictionary.Add("unlock_" + Booster.Type.FULLBOARD, "YOUR_ACHIEVEMENT_ID_UNLOCK_FULLBOARD");
		dictionary.Add("unlock_" + Booster.Type.SAVE_DEATH, "YOUR_ACHIEVEMENT_ID_UNLOCK_SAVE_DEATH");
		dictionary.Add("unlock_" + Booster.Type.DELETE_DEATH, "YOUR_ACHIEVEMENT_ID_UNLOCK_DELETE_DEATH");
		dictionary.Add("unlock_" + Booster.Type.DELETE_INFECTION, "YOUR_ACHIEVEMENT_ID_UNLOCK_DELETE_INFECTION");
		dictionary.Add("use" + Booster.ITEM_AQUABALL, "YOUR_ACHIEVEMENT_ID_USE_AQUABALL");
		dictionary.Add("use" + Booster.ITEM_FIREBALL, "YOUR_ACHIEVEMENT_ID_USE_FIREBALL");
		dictionary.Add("use" + Booster.ITEM_LIGHTBALL, "YOUR_ACHIEVEMENT_ID_USE_LIGHTBALL");
		dictionary.Add("all_boosters", "YOUR_ACHIEVEMENT_ID_ALL_BOOSTERS");
		dictionary.Add("finish_levels", "YOUR_ACHIEVEMENT_ID_FINISH_LEVELS");
		IDs = dictionary;
	}

	/// <summary>
	/// Must run before ShowAchievement or ShowAllAchievement, or factory is null.
	/// </summary>
	public void Init()
	{
		factory = new AndroidAchievement();
		factory.Init();
	}

	public void ShowAchievement(string id)
	{
		// Unknown keys are ignored. The PlayerPrefs mark is set whatever the report's outcome, so
		// a failed report is not retried.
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

	private void ScoreRuby(int rubis)
	{
		// Thresholds differ: rubies need 100 or more, coins more than 10000, stars 15 or more.
		// Each handler unsubscribes after its first hit.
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
