/*
 * Reads the level, shop and localization data through the game's own parsers and checks the values
 * the code depends on: each level's shot count, strictly rising star scores and non-empty field; a
 * positive price for every item the code sells, with at least three groups of one to three items;
 * and a translation in all five languages for every key the source asks for.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The data files, read by the game's own parsers as the game reads them.</summary>
[Collection("Engine")]
public class DataTests
{
	/// <summary>
	/// The compiler fills in this file's path; going two directories up and into src ties the
	/// source scan to the test project sitting in that layout.
	/// </summary>
	static string SourceDir([CallerFilePath] string path = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(path), "..", "..", "src"));
	}

	[Fact]
	public void EveryLevelOfTheMapLoadsWithItsShotsAndRisingStarScores()
	{
		Engine.Reset();
		LevelsData.initialize();
		for (int id = 1; id <= GBB.LEVEL_COUNT; id++)
		{
			JSONObject level = LevelsData.getLevelData(id);
			Assert.True(level["shot"].n > 0, "level " + id);
			Assert.True(level["point1"].n < level["point2"].n && level["point2"].n < level["point3"].n, "level " + id);
			Assert.True(level["field"].list.Count > 0, "level " + id);
		}
	}

	[Fact]
	public void TheShopHoldsEveryItemTheCodeSellsAndThreeGroups()
	{
		Engine.Reset();
		ShopGoods.Initialize(new JSONObject(Resources.Load("Data/shop").ToString()));
		int[] ids = { Booster.ITEM_FULLBOARD, Booster.ITEM_THREE_BUBBLE, Booster.ITEM_FULL_POINTER, Booster.ITEM_SAVE_DEATH,
			Booster.ITEM_DELETE_BOMB, Booster.ITEM_RAINBOW, Booster.ITEM_FIREBALL, Booster.ITEM_LIGHTBALL, Booster.ITEM_AQUABALL,
			Booster.ITEM_LIFE, Booster.ITEM_OPEN_EPISODE, Booster.ITEM_PROGRESSIV_ACTION, Booster.ITEM_SAVE_BOMB,
			Booster.ITEM_EXTRA_BUBBLES, Booster.ITEM_FORTUNE };
		foreach (int id in ids)
			Assert.True(ShopGoods.GetItemPrice(id) > 0, "item " + id);
		Assert.True(ShopGoods.groups.Length >= 3);
		foreach (GoodsGroupEntity group in ShopGoods.groups)
			Assert.InRange(group.items.Length, 1, 3);
	}

	[Fact]
	public void EveryTextTheCodeAsksForIsInTheFiveLanguages()
	{
		Engine.Reset();
		GameEvents.Initialize();
		Localization.i18.Clear();
		Scenes.MakeCamera().SetActive(true);

		List<string> keys = new List<string>();
		foreach (string file in Directory.GetFiles(SourceDir(), "*.cs"))
		{
			// Only calls whose first argument is a string literal are found; keys built at run
			// time are added by the two loops below.
			foreach (Match m in Regex.Matches(File.ReadAllText(file), "Localization\\.t\\s*\\(\\s*\"([^\"]*)\"\\s*[,)]"))
				keys.Add(m.Groups[1].Value);
		}
		for (int id = Booster.ITEM_FULLBOARD; id <= Booster.ITEM_AQUABALL; id++)
			keys.AddRange(new[] { "booster_title_" + id, "hint_boost_" + id, "tooltip_booster_" + id });
		for (int n = 1; n <= Scenes.Episodes; n++)
			keys.Add("location_" + n);
		Assert.True(keys.Count > 150);

		foreach (string language in new[] { "en", "fr", "de", "it", "ru" })
		{
			Localization.setLanguage(language);
			foreach (string key in keys)
				Assert.DoesNotContain("no translate", Localization.t(key));
		}
		Assert.NotEqual(Localization.i18["en"]["button_play"], Localization.i18["fr"]["button_play"]);
	}
}
