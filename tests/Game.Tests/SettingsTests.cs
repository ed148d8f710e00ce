using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Settings, languages, the tutorial, ads, notifications, achievements and rate-us, played from the
/// start. A player's progress is set by the game's own helper (CheatsAndHelpers.SetLevelProgress).
/// </summary>
public class SettingsTests
{
	const string Menu = "click Canvas/StatusBar/settinsMenu/";
	const string Skip = "/Horiz/buttonSkip";

	/// <summary>The first launch (level 1) with that many levels passed, quit; then the next one, on the map.</summary>
	static GameSession WithLevels(SaveFile save, int levels)
	{
		using (GameSession first = save.Launch())
			first.Call("CheatsAndHelpers", "SetLevelProgress", levels);
		return save.Launch();
	}

	/// <summary>From the map into the next level: Play, close the day's popups, Play on the level start.</summary>
	static void EnterLevel(GameSession game)
	{
		game.Do("click Canvas/Welcome/btnPlayHoriz", "wait 1", "key escape", "wait 1", "key escape", "wait 1", "click Canvas/LevelStart(Clone)/buttonPlay", "wait 4");
	}

	static object Member(object target, string name)
	{
		System.Type type = target.GetType();
		System.Reflection.FieldInfo field = type.GetField(name);
		return field != null ? field.GetValue(target) : type.GetProperty(name).GetValue(target);
	}

	/// <summary>The name of the picture an object's Image shows.</summary>
	static string Picture(GameSession game, string path)
	{
		object go = game.Call("Program", "Find", path);
		object image = go.GetType().GetMethod("GetComponent", new[] { typeof(System.Type) }).Invoke(go, new object[] { go.GetType().Assembly.GetType("UnityEngine.UI.Image") });
		return (string)Member(Member(image, "sprite"), "name");
	}

	[Fact]
	public void SoundAndMusicTogglesAreSavedAndObeyed()
	{
		using (SaveFile save = new SaveFile())
		{
			save.Launch().Dispose();
			using (GameSession game = save.Launch())
			{
				string off = game.Do(Menu + "buttonMenu", Menu + "buttonSound", Menu + "buttonMusic", "print");
				Assert.Equal("off", GameSession.Value(off, "sound"));
				Assert.Equal("off", GameSession.Value(off, "music"));
				Assert.Equal("none", GameSession.Value(off, "music playing"));
			}
			using (GameSession game = save.Launch())
			{
				// No effect and no music plays while they are off; the menu turns the sound back on.
				string quiet = game.Do("click Canvas/StatusBar/livesBlock", "print");
				Assert.Equal("none", GameSession.Value(quiet, "last sound"));
				Assert.Equal("none", GameSession.Value(quiet, "music playing"));
				string on = game.Do(Menu + "buttonMenu", Menu + "buttonSound", "click Canvas/GetMoreLives(Clone)/Main/buttonClose", "print");
				Assert.Equal("on", GameSession.Value(on, "sound"));
				Assert.Equal("sound_window_close", GameSession.Value(on, "last sound"));
			}
		}
	}

	[Fact]
	public void InPortraitTheLevelHudsButtonsSwitchSoundAndMusicKeptInTheSave()
	{
		const string Hud = "click Canvas/MainGameVertical/boosters/menu/";
		using (SaveFile save = new SaveFile())
		{
			save.Launch().Dispose();
			using (GameSession game = save.Launch())
			{
				// The phone is held upright on the map; the level shows the portrait HUD.
				game.Do("screen 720 1280");
				EnterLevel(game);
				string off = game.Do(Hud + "buttonMusicOn", Hud + "buttonSoundOn", "print");
				Assert.Equal("off", GameSession.Value(off, "music"));
				Assert.Equal("off", GameSession.Value(off, "sound"));
				Assert.Equal("none", GameSession.Value(off, "music playing"));
				// Each On button gave way to its Off button, which turns the music back on.
				Assert.StartsWith("no object", game.Do(Hud + "buttonMusicOn"));
				string on = game.Do(Hud + "buttonMusicOff", "print");
				Assert.Equal("on", GameSession.Value(on, "music"));
				Assert.Equal("ingame_music1", GameSession.Value(on, "music playing"));
				// Turned back, the landscape HUD's menu shows sound off, music on.
				game.Do("screen 1280 720");
				Assert.Equal("sound0", Picture(game, "Canvas/MainGame(Clone)/menu/buttonSound"));
				Assert.Equal("music1", Picture(game, "Canvas/MainGame(Clone)/menu/buttonMusic"));
			}
			using (GameSession game = save.Launch())
			{
				string next = game.Do("print");
				Assert.Equal("off", GameSession.Value(next, "sound"));
				Assert.Equal("on", GameSession.Value(next, "music"));
			}
		}
	}

	[Fact]
	public void TextsFollowThePhonesLanguageAndOthersFallBackToEnglish()
	{
		using (SaveFile save = new SaveFile())
		{
			try
			{
				using (GameSession game = save.Launch())
					Assert.Contains("Aim and shoot", game.Do("language French", "print"));
				using (GameSession game = save.Launch())
				{
					string french = game.Do("print", "language Japanese", "language Spanish");
					Assert.Contains("unknown language: Japanese", french);
					Assert.Equal("fr", GameSession.Value(french, "language"));
					Assert.Contains("text Canvas/Welcome/tf_btnPlayHoriz: Jouer", french);
				}
				using (GameSession game = save.Launch())
					Assert.Contains("text Canvas/Welcome/tf_btnPlayHoriz: Play", game.Do("print"));
			}
			finally
			{
				File.Delete(save.Path + ".language");
			}
		}
	}

	[Fact]
	public void TutorialStepsShowOnTheirLevelsAreKeptDoneAndGiveFreeBoosters()
	{
		using (SaveFile save = new SaveFile())
		{
			using (GameSession game = save.Launch())
			{
				string next = game.Do("click Canvas/Tutorial(Clone)/tutorial1_0(Clone)" + Skip, "print");
				Assert.Contains("tutorial1_01(Clone)/popupHoriz/tf_title: Match 3", next);
				string done = game.Do("click Canvas/Tutorial(Clone)/tutorial1_01(Clone)" + Skip, "print");
				Assert.Equal("", GameSession.Value(done, "dialogs"));
				Assert.Equal("19", GameSession.Value(done, "tutorial done"));
				game.Call("CheatsAndHelpers", "SetLevelProgress", 16);
			}
			using (GameSession game = save.Launch())
			{
				Assert.Equal(0, Member(game.Call("BoosterAquaBall", "get_instance"), "count"));
				EnterLevel(game);
				string aqua = game.Do("print");
				Assert.Equal("17", GameSession.Value(aqua, "level"));
				Assert.Contains("tutorial9_1(Clone)/popupHoriz/tf_title: Aqua ball", aqua);
				Assert.Equal(1, Member(game.Call("BoosterAquaBall", "get_instance"), "count"));
				string skipped = game.Do("click Canvas/Tutorial(Clone)/tutorial9_1(Clone)" + Skip, "print");
				Assert.Equal("19 8", GameSession.Value(skipped, "tutorial done"));
				// The free ball's button is in the level's bar.
				Assert.Equal("AQUABALL 1", GameSession.Value(skipped, "hud bubbles"));
			}
		}
	}

	[Fact]
	public void InterstitialsAndRewardedVideosForNonPayersPastLevelEight()
	{
		using (SaveFile save = new SaveFile())
		using (GameSession game = WithLevels(save, 40))
		{
			// A rewarded video for a life: the first network shows it and its callback pays.
			string rewarded = game.Do("click Canvas/StatusBar/livesBlock", "click Canvas/GetMoreLives(Clone)/buttonAds", "wait 1", "print");
			Assert.Equal("5", GameSession.Value(rewarded, "lives"));
			Assert.Equal("rewardedVideo:out_of_lives", GameSession.Value(rewarded, "ads shown"));
			// Entering the game shows one interstitial, named by the level's bucket.
			string entered = game.Do("click Canvas/Welcome/btnPlayHoriz", "wait 1", "print");
			Assert.StartsWith("enter_game_31/", GameSession.Value(entered, "interstitials"));
			Assert.DoesNotContain(" ", GameSession.Value(entered, "interstitials"));
		}
	}

	[Fact]
	public void NoInterstitialBeforeLevelEightOrForAPayerAndTheEventsNameTheLevelsBucket()
	{
		// A player who has paid sees none past level 40 either.
		using (SaveFile save = SaveFile.With("{\"boostersData\":[],\"pays\":true,\"levelsHistory\":[" + string.Join(",", Enumerable.Repeat("500", 40)) + "]}"))
		using (GameSession game = save.Launch())
			Assert.Equal("", GameSession.Value(game.Do("click Canvas/Welcome/btnPlayHoriz", "wait 1", "print"), "interstitials"));
		using (SaveFile save = new SaveFile())
		using (GameSession game = WithLevels(save, 7))
		{
			Assert.Equal("", GameSession.Value(game.Do("click Canvas/Welcome/btnPlayHoriz", "wait 1", "print"), "interstitials"));
			Assert.Equal("enter_game_1_10", game.Call("AdsConfig", "GetEnterGameEvent", 10));
			Assert.Equal("level_failed_11_19", game.Call("AdsConfig", "GetLevelFailedEvent", 11));
			Assert.Equal("no_lives_20_30", game.Call("AdsConfig", "GetNoLivesEvent", 30));
			Assert.Equal("level_complete_31", game.Call("AdsConfig", "GetLevelCompleteEvent", 31));
		}
	}

	[Fact]
	public void PauseSchedulesTheLivesWheelAndLockerNotificationsAndResumeRemovesThem()
	{
		using (SaveFile save = new SaveFile())
		{
			using (GameSession first = save.Launch())
				first.Do("language French");
			using (GameSession game = save.Launch())
			{
				string paused = game.Do("click Canvas/Welcome/btnPlayHoriz", "pause", "print");
				Assert.Equal("4", GameSession.Value(paused, "lives"));
				string[] scheduled = GameSession.Value(paused, "notifications").Split(' ');
				Assert.Single(scheduled);
				Assert.Equal("Bulles: Vos vies sont de nouveau pleines !", GameSession.Value(paused, "notification all_lives_restore"));
				// One life is missing: the lives are full when it is back, within 1800 s.
				int seconds = int.Parse(scheduled[0].Substring("all_lives_restore+".Length).TrimEnd('s'));
				Assert.InRange(seconds, 1700, 1800);
				string resumed = game.Do("resume", "print");
				Assert.Equal("", GameSession.Value(resumed, "notifications"));
				Assert.Equal("registered enter_game_this_day=2", GameSession.Value(resumed, "push"));
			}
		}
		// No life left, the last one lost 600 s ago; the wheel spun an hour ago; the 15 levels of
		// the first episode passed and its locker waiting for two hours (of 86400 s).
		int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		string user = "{\"boostersData\":[],\"levelsHistory\":[" + string.Join(",", Enumerable.Repeat("500", 15)) + "],\"lives\":0,"
			+ "\"lastLivesAdd\":\"" + (now - 600) + "\",\"lastSpinWheel\":\"" + (now - 3600) + "\",\"UnlockLocationTime\":" + (now - 7200) + "}";
		using (SaveFile save = SaveFile.With(user))
		using (GameSession game = save.Launch())
		{
			Dictionary<string, int> delays = new Dictionary<string, int>();
			foreach (string scheduled in GameSession.Value(game.Do("pause", "print"), "notifications").Split(' '))
				delays[scheduled.Split('+')[0]] = int.Parse(scheduled.Split('+')[1].TrimEnd('s'));
			Assert.Equal(4, delays.Count);
			Assert.InRange(delays["life_restore"], 1100, 1200);
			Assert.InRange(delays["all_lives_restore"] - delays["life_restore"], 4 * 1800 - 1, 4 * 1800 + 1);
			Assert.InRange(delays["daily_wheel"], 82700, 82800);
			// The save keeps the wait's start as a JSON float: within 64 s.
			Assert.InRange(delays["content_locker_open"], 79100, 79300);
			Assert.Equal("", GameSession.Value(game.Do("resume", "print"), "notifications"));
		}
	}

	[Fact]
	public void EachAchievementIsReportedOnceToThePlatform()
	{
		using (SaveFile save = new SaveFile())
		{
			// More than 14 stars: "finish_levels".
			using (GameSession game = WithLevels(save, 12))
				Assert.Equal("YOUR_ACHIEVEMENT_ID_FINISH_LEVELS:100", GameSession.Value(game.Do("print"), "achievements"));
			using (GameSession game = save.Launch())
				Assert.Equal("", GameSession.Value(game.Do("print"), "achievements"));
		}
	}

	[Fact]
	public void RateUsAfterLevelThirteenOpensTheStoreAndIsKept()
	{
		using (SaveFile save = new SaveFile())
		using (GameSession game = WithLevels(save, 12))
		{
			EnterLevel(game);
			game.Do("click Canvas/Tutorial(Clone)/tutorial7_1(Clone)" + Skip);
			// The level is won with 3000 points.
			object level = game.Call("Level", "get_Instance");
			level.GetType().GetProperty("Score").SetValue(level, 3000);
			game.Call("TaskManager", "OnGameWin");
			// Level 13 pays 10000 coins, then asks for a rating.
			string asked = game.Do("wait 4", "click Canvas/RewardedWindow/btn_Continue", "wait 1", "print");
			Assert.Equal("RateUsWindow", GameSession.Value(asked, "dialogs"));
			Assert.Contains("text_title: Do you like the game?", asked);
			string rated = game.Do("click Canvas/RateUsWindow(Clone)/RateUs", "print");
			Assert.Equal("market://details?id=YOUR_ANDROID_PACKAGE_ID", GameSession.Value(rated, "opened urls"));
			Assert.Contains("LevelCompleted", GameSession.Value(rated, "dialogs"));
			Assert.Equal("Rate", GameSession.Value(rated, "rate us"));
		}
	}

	[Fact]
	public void RateUsLaterAsksAgainFiveLevelsOnAndNeverStopsIt()
	{
		// Levels 18, 23 and 28 are won with 3000 points: Later at 18 asks again at 23, Never there
		// asks no more.
		string[] choices = { "Later", "NoThanks", null };
		string[] kept = { "Later", "Never", "Never" };
		using (SaveFile save = new SaveFile())
		{
			for (int i = 0; i < choices.Length; i++)
			{
				using (GameSession game = WithLevels(save, 17 + 5 * i))
				{
					EnterLevel(game);
					object level = game.Call("Level", "get_Instance");
					level.GetType().GetProperty("Score").SetValue(level, 3000);
					game.Call("TaskManager", "OnGameWin");
					string won = game.Do("wait 4", "print");
					Assert.EndsWith(choices[i] != null ? "RateUsWindow" : "LevelCompleted", GameSession.Value(won, "dialogs"));
					if (choices[i] != null)
						won = game.Do("click Canvas/RateUsWindow(Clone)/" + choices[i], "print");
					Assert.EndsWith("LevelCompleted", GameSession.Value(won, "dialogs"));
					Assert.Equal(kept[i], GameSession.Value(won, "rate us"));
				}
			}
		}
	}

	[Fact]
	public void TheSecondAndThirdTutorialsShowTheirOwnScreensInTurn()
	{
		using (SaveFile save = new SaveFile())
		{
			using (GameSession game = WithLevels(save, 3))
			{
				EnterLevel(game);
				Assert.Contains("tutorial2_1(Clone)/popupHoriz/tf_title: New booster", game.Do("print"));
				// Turned upright, the step's landscape popup hides; turned back, it shows again.
				Assert.StartsWith("no object", game.Do("screen 720 1280", "click Canvas/Tutorial(Clone)/tutorial2_1(Clone)" + Skip));
				string next = game.Do("screen 1280 720", "click Canvas/Tutorial(Clone)/tutorial2_1(Clone)" + Skip, "print");
				Assert.Contains("tutorial2_2(Clone)/popupHoriz/tf_title: Long aim", next);
				game.Call("CheatsAndHelpers", "SetLevelProgress", 4);
			}
			using (GameSession game = save.Launch())
			{
				EnterLevel(game);
				Assert.Contains("tutorial3_1(Clone)/popupHoriz/tf_title: Stone bubbles", game.Do("print"));
			}
		}
	}
}
