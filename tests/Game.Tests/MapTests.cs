using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The map, the level start and end dialogs, lives, episodes and exit, from a save that holds a
/// player's progress. A level's end is reached through the game's own call at the
/// end of play (TaskManager.OnGameWin with the level's score), since winning every level by shots
/// would take the whole level.
/// </summary>
public class MapTests
{
	const string Play = "click Canvas/Welcome/btnPlayHoriz";
	const string StartLevel = "click Canvas/LevelStart(Clone)/buttonPlay";

	static int Now { get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

	/// <summary>
	/// A save with the given fields (JSON members) as the device holds it after some play: the
	/// tutorials seen, and the daily offer seen today unless the fields say otherwise.
	/// </summary>
	static SaveFile Save(string fields)
	{
		return SaveFile.With("{\"tutorial\":[" + string.Join(",", Enumerable.Range(0, 23)) + "],"
			+ (fields.Contains("lastEnterGame") ? "" : "\"lastEnterGame\":" + DateTime.UtcNow.DayOfYear + ",") + fields + "}");
	}

	/// <summary>Scores for the first n levels, each with one star.</summary>
	static string Levels(int n)
	{
		return "\"levelsHistory\":[" + string.Join(",", Enumerable.Repeat("500", n)) + "]";
	}

	/// <summary>Welcome's Play, then closes the windows it opened; the map is left with nothing open.</summary>
	static string ToMap(GameSession game)
	{
		string output = game.Do(Play, "print");
		for (int i = 0; i < 6 && GameSession.Value(output, "dialogs") != ""; i++)
			output = game.Do("key escape", "print");
		game.Do("wait 1");
		return output;
	}

	/// <summary>Ends the level being played with this score as play would (a win above the target).</summary>
	static string EndLevel(GameSession game, int score)
	{
		object level = game.Call("Level", "get_Instance");
		level.GetType().GetProperty("Score").SetValue(level, score);
		game.Call("TaskManager", "OnGameWin");
		return game.Do("wait 3", "print");
	}

	/// <summary>A booster's count in the session.</summary>
	static int Count(GameSession game, string booster)
	{
		object b = game.Call(booster, "get_instance");
		return (int)b.GetType().GetField("count").GetValue(b);
	}

	[Fact]
	public void WelcomePlayOpensTheNextLevelWithTheDailyOfferOnceADay()
	{
		using (SaveFile save = Save(Levels(3) + ",\"lastEnterGame\":0,\"dateInstall\":" + (DateTime.UtcNow.DayOfYear + 5)))
		{
			using (GameSession game = save.Launch())
			{
				string output = game.Do(Play, "print");
				Assert.Equal("LevelStart, OfferPopup, DailyWheel, NoAdsWindow", GameSession.Value(output, "dialogs"));
				output = game.Do("key escape", "key escape", "key escape", "print");
				Assert.Contains("tfLevel: Level 4", output);
			}
			using (GameSession game = save.Launch())
			{
				Assert.DoesNotContain("OfferPopup", GameSession.Value(game.Do(Play, "print"), "dialogs"));
			}
			using (GameSession game = save.Launch())
			{
				// The sign-in stand-in signs the player in: the button goes.
				string output = game.Do("click Canvas/Welcome/btnFBHoriz", "wait 2", "print");
				Assert.DoesNotContain("Welcome/btnFBHoriz", output);
			}
		}
	}

	[Fact]
	public void TheMapShowsChipsByProgressScrollsAndATapOpensTheLevelStart()
	{
		using (SaveFile save = Save("\"levelsHistory\":[1500,900,500],\"lives\":3,\"lastLivesAdd\":\"" + (Now - 600) + "\""))
		using (GameSession game = save.Launch())
		{
			// Like an older save, it holds no booster counts (boostersData): it loads all the same.
			string output = ToMap(game);
			Assert.StartsWith("1:*** 2:** 3:* 4:next 5:locked", GameSession.Value(output, "chips"));
			Assert.Contains("livesBlock/textFieldLivesCount: 3", output);
			Assert.Contains("livesBlock/textFieldValue: 19:", output);

			output = game.Do("click Canvas/Map/levelChips/levelChip_5", "click Canvas/Map/levelChips/levelChip_2", "print");
			Assert.Contains("tfLevel: Level 2", output);
			Assert.Equal("2", GameSession.Value(output, "level start stars"));

			output = game.Do("key escape", "scroll 0.12", "print");
			Assert.StartsWith("6:locked", GameSession.Value(output, "chips"));
			Assert.Equal("EpisodeUnlock_1", GameSession.Value(output, "gates"));
			Assert.Equal("balloon_1 6/45", GameSession.Value(output, "balloons"));

			foreach (var (block, dialog) in new[] { ("livesBlock", "GetMoreLives"), ("coinsBlock", "Bank"), ("rubysBlock/buttonBuy", "Bank") })
				Assert.Equal(dialog, GameSession.Value(game.Do("wait 1", "click Canvas/StatusBar/" + block, "print", "key escape"), "dialogs"));
		}
		// Further on, the map opens at the player's level.
		using (SaveFile save = Save(Levels(35)))
		using (GameSession game = save.Launch())
		{
			string chips = GameSession.Value(ToMap(game), "chips");
			Assert.Contains(" 35:* 36:", chips);
			Assert.False(chips.StartsWith("1:"), chips);
		}
		// The map ends with the last episode's level 125. With it passed (or more levels in the save),
		// Play offers it again and the top of the map shows no chip above it.
		foreach (int passed in new[] { 125, 130 })
		{
			using (SaveFile save = Save(Levels(passed) + ",\"unlockedEpisodes\":[1,2,3,4]"))
			using (GameSession game = save.Launch())
			{
				string output = game.Do(Play, "key escape", "key escape", "scroll 1", "print");
				Assert.Contains("tfLevel: Level 125", output);
				Assert.EndsWith("124:* 125:*", GameSession.Value(output, "chips"));
			}
		}
	}

	[Fact]
	public void LevelStartLocksBoostersByLevelOffersEmptyOnesAndPlaysWithTheOwnedOnes()
	{
		using (SaveFile save = Save(Levels(13) + ",\"boostersData\":[0,0,2]"))
		using (GameSession game = save.Launch())
		{
			string output = game.Do(Play, "key escape", "key escape", "wait 1", "print");
			Assert.Equal("FULLBOARD 0, THREE_BUBBLE 0, FULL_POINTER 2, SAVE_DEATH locked, DELETE_BOMB locked, LIGHTBALL locked, FIREBALL locked, AQUABALL locked, RAINBOWBALL 0",
				GameSession.Value(output, "level start boosters"));
			Assert.Contains("tfTarget: Target: ", output);

			Assert.Equal("LevelStart, BoosterOffer", GameSession.Value(game.Do("booster 1", "print"), "dialogs"));
			// The rainbow bought here (its level reached, not its stars) is there to use in the level.
			// A shot fired as the level opens flies once the field is in; one off the screen is none.
			output = game.Do("key escape", "wait 1", "booster 9", "click Canvas/BoosterOffer(Clone)/buttonBuy", "wait 1", StartLevel, "fire 640 400", "fire 640 1000", "print");
			Assert.Single(Regex.Matches(output, "no shot taken"));
			Assert.Equal("14", GameSession.Value(output, "level"));
			Assert.Equal(1, Count(game, "BoosterFullPointer"));
			Assert.Equal("RAINBOWBALL 3", GameSession.Value(output, "hud bubbles"));
		}
	}

	[Fact]
	public void WithNoLivesTheLevelStartGivesWayToGetMoreLives()
	{
		using (SaveFile save = Save(Levels(3) + ",\"lives\":0,\"lastLivesAdd\":\"" + Now + "\""))
		using (GameSession game = save.Launch())
		{
			string output = game.Do(Play, "print");
			Assert.StartsWith("GetMoreLives", GameSession.Value(output, "dialogs"));
		}
	}

	[Fact]
	public void AWinPaysFirstClearCoinsUnlocksTheLevelsBoosterAndNextOpensTheNextLevel()
	{
		using (SaveFile save = Save(Levels(3)))
		using (GameSession game = save.Launch())
		{
			ToMap(game);
			game.Do("click Canvas/Map/levelChips/levelChip_4", "wait 1", StartLevel, "wait 3");
			string output = EndLevel(game, 5000);
			Assert.Equal("BoosterUnlocked, LevelCompleted", GameSession.Value(output, "dialogs"));
			// 250 for a first clear with three stars; the booster of level 4 comes with its pack.
			Assert.Equal("5250", GameSession.Value(output, "coins"));
			Assert.Equal(3, Count(game, "BoosterFullPointer"));

			output = game.Do("click Canvas/LevelCompleted(Clone)/buttonNextIdle", "key escape", "wait 2", "print");
			Assert.Contains("tfLevel: Level 5", output);
			Assert.Equal("4", GameSession.Value(output, "levels passed"));

			// A later clear of the same level pays less.
			output = game.Do("key escape", "wait 1", "click Canvas/Map/levelChips/levelChip_4", "wait 1", StartLevel, "wait 3");
			Assert.Equal("5300", GameSession.Value(EndLevel(game, 5000), "coins"));
		}
	}

	[Fact]
	public void TheEndOfAnEpisodePaysItsRewardAndOpensTheLocker()
	{
		using (SaveFile save = Save(Levels(14)))
		using (GameSession game = save.Launch())
		{
			game.Do(Play, "key escape", "key escape", "wait 1", StartLevel, "wait 3");
			string output = EndLevel(game, 5000);
			Assert.Equal("EpisodeComplete, LevelCompleted", GameSession.Value(output, "dialogs"));
			// 250 for a first clear with three stars, 500 for the episode.
			Assert.Equal("5750", GameSession.Value(output, "coins"));
			output = game.Do("click Canvas/LevelCompleted(Clone)/buttonNextIdle", "click Canvas/EpisodeComplete(Clone)/btn_Continue", "print");
			Assert.Contains("UnlockMoreLevelsAskFriends", GameSession.Value(output, "dialogs"));
		}
	}

	[Fact]
	public void FollowUpsOfAWinGoByTheLevelNumber()
	{
		foreach (var (levels, dialogs) in new[] { (12, "RateUsWindow, RewardedWindow"), (16, "AskFriendsNotConnect") })
		{
			using (SaveFile save = Save(Levels(levels) + ",\"unlockedEpisodes\":[1]"))
			using (GameSession game = save.Launch())
			{
				game.Do(Play, "key escape", "key escape", "wait 1", StartLevel, "wait 3");
				Assert.StartsWith(dialogs, GameSession.Value(EndLevel(game, 5000), "dialogs"));
			}
		}
	}

	[Fact]
	public void LeavingALevelCostsALifeAndLevelFailedRetries()
	{
		using (SaveFile save = Save(Levels(13)))
		{
			using (GameSession game = save.Launch())
			{
				game.Do(Play, "key escape", "key escape", "wait 1", StartLevel, "wait 3");
				Assert.Equal("LevelExit", GameSession.Value(game.Do("key escape", "print"), "dialogs"));
				string output = game.Do("click Canvas/LevelExit(Clone)/buttonExit", "wait 4", "print");
				Assert.StartsWith("LevelFailed", GameSession.Value(output, "dialogs"));
				Assert.Equal("4", GameSession.Value(output, "lives"));
				// No skip is offered here, and so no skip price shows.
				Assert.DoesNotContain("tf_skip_cost", output);
				output = game.Do("click Canvas/LevelFailed(Clone)/buttonRetryIdle", "wait 1", StartLevel, "wait 3", "print");
				Assert.Equal("14", GameSession.Value(output, "level"));
			}
			// Quitting the game in the middle of the level costs one more.
			using (GameSession game = save.Launch())
			{
				Assert.Equal("3", GameSession.Value(game.Do("print"), "lives"));
			}
		}
	}

	[Fact]
	public void LivesComeBackEveryHalfHourAlsoWhileTheGameIsClosedUpToFive()
	{
		using (SaveFile save = Save(Levels(3) + ",\"lives\":0,\"lastLivesAdd\":\"" + (Now - 3700) + "\""))
		using (GameSession game = save.Launch())
		{
			string output = game.Do("print");
			Assert.Equal("2", GameSession.Value(output, "lives"));
			Assert.Contains("livesBlock/textFieldValue: 28:", output);
		}
		using (SaveFile save = Save(Levels(3) + ",\"lives\":3,\"lastLivesAdd\":\"" + (Now - 4 * 1800) + "\""))
		using (GameSession game = save.Launch())
		{
			Assert.Equal("5", GameSession.Value(game.Do("print"), "lives"));
		}
	}

	[Fact]
	public void GetMoreLivesGivesOneForAVideoAsksFriendsAndBuysThemForRubies()
	{
		using (SaveFile save = Save(Levels(3) + ",\"lives\":1,\"lastLivesAdd\":\"" + Now + "\",\"ruby\":20"))
		using (GameSession game = save.Launch())
		{
			ToMap(game);
			const string Lives = "click Canvas/StatusBar/livesBlock";
			Assert.Equal("2", GameSession.Value(game.Do(Lives, "click Canvas/GetMoreLives(Clone)/buttonAds", "print"), "lives"));
			string output = game.Do("wait 1", Lives, "click Canvas/GetMoreLives(Clone)/buttonAskIdle", "print", "key escape");
			Assert.StartsWith("AskFriendsNotConnect", GameSession.Value(output, "dialogs"));
			output = game.Do("wait 1", Lives, "click Canvas/GetMoreLives(Clone)/buttonMoreLives", "print");
			Assert.Equal("5", GameSession.Value(output, "lives"));
			Assert.Equal("15000", GameSession.Value(output, "coins"));
			Assert.Equal("8", GameSession.Value(output, "rubies"));
		}
	}

	[Fact]
	public void TheLockerOpensTheNextEpisodeForRubies()
	{
		// Its wait (read as a float, see below) would end in two to four minutes.
		using (SaveFile save = Save(Levels(15) + ",\"ruby\":40,\"UnlockLocationTime\":" + (Now - 86400 + 150)))
		{
			using (GameSession game = save.Launch())
			{
				string output = game.Do(Play, "print");
				Assert.StartsWith("UnlockMoreLevelsAskFriends", GameSession.Value(output, "dialogs"));
				output = game.Do("key escape", "key escape", "click Canvas/UnlockMoreLevelsAskFriends(Clone)/buttonBuyIdle", "wait 1", "scroll 0.12", "print");
				Assert.Equal("10", GameSession.Value(output, "rubies"));
				Assert.Equal("1", GameSession.Value(output, "unlocked episodes"));
				Assert.Contains("16:next", GameSession.Value(output, "chips"));
				// The wait's end opens nothing more.
				Assert.Equal("1", GameSession.Value(game.Do("wait 250", "print"), "unlocked episodes"));
			}
			// The next start loads the same progress.
			using (GameSession game = save.Launch())
			{
				Assert.Equal("1", GameSession.Value(game.Do("print"), "unlocked episodes"));
			}
		}
	}

	[Fact]
	public void SignedInWithFewerRubiesOnTheServerBuyOpensTheBankAtEachTap()
	{
		// The save keeps the player's id and 40 rubies; the server holds 5 of them.
		// Each buy opens the bank, the locker's and the lives' (the locker closed first).
		foreach (string[] steps in new[] { new[] { "click Canvas/UnlockMoreLevelsAskFriends(Clone)/buttonBuyIdle" },
			new[] { "click Canvas/GetMoreLives(Clone)/buttonMoreLives", "key escape", "wait 1", "click Canvas/StatusBar/livesBlock" } })
		using (SaveFile save = Save(Levels(15) + ",\"ruby\":40,\"lastLoginId\":\"100001\",\"lives\":1,\"lastLivesAdd\":\"" + Now + "\""))
		{
			File.WriteAllText(save.Path + ".server", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServer", "players.json")).Replace("\"coins\": 30", "\"coins\": 5"));
			using (GameSession game = save.Launch())
			{
				game.Do(new[] { Play, "key escape", "key escape" }.Concat(steps.Skip(1)).ToArray());
				Assert.EndsWith(", Bank", GameSession.Value(game.Do(steps[0], "wait 1", "print"), "dialogs"));
				Assert.EndsWith(", Bank", GameSession.Value(game.Do("key escape", "wait 1", steps[0], "wait 1", "print"), "dialogs"));
			}
		}
	}

	[Fact]
	public void TheLockerAlsoOpensAfterThreeVideosOrItsWait()
	{
		using (SaveFile save = Save(Levels(15)))
		using (GameSession game = save.Launch())
		{
			string ads = "click Canvas/UnlockMoreLevelsAskFriends(Clone)/buttonAds";
			Assert.Equal("", GameSession.Value(game.Do(Play, "key escape", "key escape", ads, ads, "print"), "unlocked episodes"));
			Assert.Equal("1", GameSession.Value(game.Do(ads, "print"), "unlocked episodes"));
		}
		// The save's numbers are read as floats (about a minute apart at today's times): the wait ends
		// in two to four minutes. Reopened from its gate meanwhile, the locker still opens it once.
		using (SaveFile save = Save(Levels(15) + ",\"UnlockLocationTime\":" + (Now - 86400 + 150)))
		using (GameSession game = save.Launch())
		{
			string output = game.Do(Play, "key escape", "key escape", "key escape", "scroll 0.12", "click Canvas/Map/scrollView/mapPic/episodes/EpisodeUnlock_1", "print");
			Assert.StartsWith("UnlockMoreLevelsAskFriends", GameSession.Value(output, "dialogs"));
			Assert.Equal("1", GameSession.Value(game.Do("key escape", "wait 250", "print"), "unlocked episodes"));
		}
	}

	[Fact]
	public void EscapeClosesTheTopDialogThenAsksToQuitAndQuittingSaves()
	{
		using (SaveFile save = Save(Levels(3) + ",\"coins\":777"))
		{
			using (GameSession game = save.Launch())
			{
				ToMap(game);
				string output = game.Do("key escape", "print");
				Assert.Equal("ExitGamePopup", GameSession.Value(output, "dialogs"));
				Assert.Contains("ExitGamePopup/btnNoText: No", output);
				game.Do("click Canvas/ExitGamePopup/btnYes");
			}
			Assert.DoesNotContain("levelsHistory", File.ReadAllText(save.Path));
			using (GameSession game = save.Launch())
			{
				string output = game.Do("print");
				Assert.Equal("3", GameSession.Value(output, "levels passed"));
				Assert.Equal("777", GameSession.Value(output, "coins"));
			}
		}
	}
}
