using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Playing level 1 from the first launch. Its rows are one colour each (the colours are drawn at
/// random on each load), so the tests read the field and the loaded bubbles and aim by them: a
/// bubble of the lowest full row's colour fired left of centre bursts that row, one of another
/// colour fired right of centre misses and hangs under it.
/// </summary>
public class PlayTests
{
	const string Match = "fire 480 500";
	const string Miss = "fire 800 500";
	const string Swap = "click Canvas/MainGame(Clone)/SwapBubble";

	internal static GameSession Level1(SaveFile save)
	{
		GameSession game = save.Launch();
		game.Do("click Canvas/Tutorial(Clone)/tutorial1_0(Clone)/Horiz/buttonSkip",
			"click Canvas/Tutorial(Clone)/tutorial1_01(Clone)/Horiz/buttonSkip");
		return game;
	}

	/// <summary>What print and field show: the values and the rows of the field (the lowest last).</summary>
	internal sealed class State
	{
		public readonly string Text;
		public readonly List<string[]> Rows = new List<string[]>();

		public State(GameSession game)
		{
			Text = game.Do("print", "field");
			foreach (string line in Text.Split('\n').Where(l => l.StartsWith("row ")))
				Rows.Add(line.Substring(line.IndexOf(':') + 1).Split(' ', StringSplitOptions.RemoveEmptyEntries));
		}

		public int Get(string name) { return int.Parse(GameSession.Value(Text, name)); }
		public string Current { get { return GameSession.Value(Text, "current"); } }
		public string Next { get { return GameSession.Value(Text, "next"); } }
		public int TargetRow { get { return Rows.FindLastIndex(r => r.Count(c => c != ".") >= 8); } }

		/// <summary>The colour of the lowest row holding eight bubbles or more.</summary>
		public string Target
		{
			get { return Rows[TargetRow].Where(c => c != ".").GroupBy(c => c).OrderByDescending(g => g.Count()).First().Key; }
		}

		/// <summary>Bubbles below the lowest full row (misses hanging from it).</summary>
		public int Hanging { get { return Rows.Skip(TargetRow + 1).Sum(r => r.Count(c => c != ".")); } }
	}

	/// <summary>
	/// Puts a bubble that matches (or not) the lowest full row in the shooter, swapping when the next
	/// one does; false when neither loaded bubble will do.
	/// </summary>
	internal static bool Load(GameSession game, State s, bool match)
	{
		if ((s.Current == s.Target) == match)
			return true;
		if ((s.Next == s.Target) != match)
			return false;
		game.Do(Swap);
		return true;
	}

	/// <summary>One move towards a win; false once no full row is left.</summary>
	internal static bool Step(GameSession game)
	{
		State s = new State(game);
		if (s.TargetRow < 0)
			return false;
		game.Do(Load(game, s, true) ? Match : Miss);
		return true;
	}

	[Fact]
	public void AShotBurstsItsColourByTheStreakAndAMissResetsIt()
	{
		using (SaveFile save = new SaveFile())
		using (GameSession game = Level1(save))
		{
			bool burst = false, missed = false;
			for (int shot = 0; shot < 20 && !(burst && missed); shot++)
			{
				State before = new State(game);
				bool match = !burst && Load(game, before, true);
				if (!match && !Load(game, before, false))
				{
					game.Do(Match);
					continue;
				}
				State loaded = new State(game);
				game.Do(match ? Match : Miss);
				State after = new State(game);
				Assert.Equal(before.Get("shots") - 1, after.Get("shots"));
				if (match && before.Hanging == 0)
				{
					// The row and the shot burst at 10 + 5 * streak each, and the streak grows.
					int killed = before.Get("bubbles") + 1 - after.Get("bubbles");
					Assert.True(killed > 3, after.Text);
					Assert.Equal(killed * (10 + 5 * loaded.Get("streak")), after.Get("score") - before.Get("score"));
					Assert.Equal(loaded.Get("streak") + 1, after.Get("streak"));
					burst = true;
				}
				else if (!match && after.Get("bubbles") == before.Get("bubbles") + 1)
				{
					Assert.Equal(before.Get("score"), after.Get("score"));
					Assert.Equal(0, after.Get("streak"));
					missed = true;
				}
			}
			Assert.True(burst && missed);
		}
	}

	[Fact]
	public void GoodShotsGainPickUpsBadOnesLoseTheTopTwoAndStreaksOrBigBurstsArePraised()
	{
		using (SaveFile save = new SaveFile())
		using (GameSession game = Level1(save))
		{
			bool gained = false, lost = false, praised = false;
			for (int shot = 0; shot < 40 && !(gained && lost && praised); shot++)
			{
				State before = new State(game);
				if (before.TargetRow < 0)
					break;
				game.Do(shot % 4 != 3 && Load(game, before, true) || !Load(game, before, false) ? Match : Miss);
				State after = new State(game);
				int had = Pickups(before), has = Pickups(after), streak = after.Get("streak");
				// A bad shot (the streak back to 0) takes two pick-ups; a good one adds one (up to ten).
				if (streak == 0)
					Assert.Equal(Math.Max(had - 2, 0), has);
				else
					Assert.True(has > had || had == 10, after.Text);
				gained |= streak > 0;
				lost |= streak == 0 && had > 0;
				// Praise on streaks 5, 7, 9... or when 15 bubbles or more go.
				bool shown = GameSession.Value(after.Text, "praise") != "";
				if (streak == 5)
					Assert.True(shown);
				if (!praised && shown)
					Assert.True(streak >= 5 && streak % 2 == 1 || before.Get("bubbles") + 1 - after.Get("bubbles") >= 15, after.Text);
				praised = shown;
			}
			Assert.True(gained && lost && praised, gained + " " + lost + " " + praised + game.Do("print", "field"));
		}
	}

	static int Pickups(State s)
	{
		return GameSession.Value(s.Text, "pickups").Split(' ', StringSplitOptions.RemoveEmptyEntries).Length;
	}

	[Fact]
	public void BubblesLeftHangingFallAndEachScoresInAnUrn()
	{
		using (SaveFile save = new SaveFile())
		using (GameSession game = Level1(save))
		{
			for (int shot = 0; shot < 12; shot++)
			{
				State before = new State(game);
				if (before.Hanging == 0 || before.Get("streak") > 0 || !Load(game, before, true))
				{
					game.Do(Load(game, before, false) ? Miss : Match);
					continue;
				}
				game.Do(Match);
				State after = new State(game);
				// Each bubble gone either burst (10 at streak 0) or fell into an urn (100); at least
				// the ones hanging from the burst row fell.
				int gone = before.Get("bubbles") + 1 - after.Get("bubbles");
				int gained = after.Get("score") - before.Get("score");
				Assert.Equal(0, (gained - 10 * gone) % 90);
				int fell = (gained - 10 * gone) / 90;
				Assert.True(fell >= before.Hanging && gone - fell > 3, after.Text);
				return;
			}
			Assert.Fail("no fall was played");
		}
	}

	[Fact]
	public void TheShooterCountsDownItsShotsAndSwapsCurrentAndNext()
	{
		using (SaveFile save = new SaveFile())
		using (GameSession game = Level1(save))
		{
			State start = new State(game);
			// The level's shot count (43 in levels.json), the two loaded bubbles among them.
			Assert.Equal(43, start.Get("shots"));
			game.Do(Swap);
			State swapped = new State(game);
			Assert.Equal(start.Current, swapped.Next);
			Assert.Equal(start.Next, swapped.Current);
			Assert.Equal(43, swapped.Get("shots"));
			game.Do(Miss);
			State shot = new State(game);
			Assert.Equal(42, shot.Get("shots"));
			Assert.Equal(start.Current, shot.Current);
			// A shot aimed at the left wall bounces off it into the field.
			game.Do("fire 220 250");
			State bounced = new State(game);
			Assert.Equal(41, bounced.Get("shots"));
			Assert.NotEqual(shot.Get("bubbles"), bounced.Get("bubbles"));
			// Turned upright, the shooter takes aim over the whole new screen, its top too.
			game.Do("screen 720 1280", "fire 360 951");
			Assert.Equal(40, new State(game).Get("shots"));
		}
	}

	[Fact]
	public void UprightTheHudShowsTheLevelsScoreAndItsStars()
	{
		const string Hud = "Canvas/MainGameVertical/info/";
		int[] marks = { 400, 850, 1400 };
		using (SaveFile save = new SaveFile())
		using (GameSession game = Level1(save))
		{
			// Bursts played in landscape show when the phone is turned upright.
			for (int shot = 0; shot < 10 && new State(game).Get("score") < marks[0]; shot++)
				Step(game);
			string upright = game.Do("screen 720 1280", "print");
			int score = int.Parse(GameSession.Value(upright, "score"));
			Assert.Contains(Hud + "scores/tfScoresNum: " + score, upright);
			Assert.Contains(Hud + "moves/tfMovesNum: " + GameSession.Value(upright, "shots"), upright);
			// A score level shows no goal caption (the collect goal's is in its hidden panel).
			Assert.DoesNotContain(": Goal", upright);
			for (int i = 0; i < marks.Length; i++)
				Assert.Equal(score >= marks[i], game.Call("Program", "Find", Hud + "stars/ScoreStar_" + (i + 1) + "/star") != null);
			// Left and played again: the new try starts with no star lit.
			game.Do("screen 1280 720", "key escape", "wait 1", "click Canvas/LevelExit(Clone)/buttonExit", "wait 2",
				"click Canvas/Tutorial(Clone)/tutorial18_1(Clone)/Horiz/buttonSkip", "click Canvas/LevelFailed(Clone)/buttonRetryIdle", "wait 1",
				"click Canvas/LevelStart(Clone)/buttonPlay", "wait 4");
			Assert.Contains(Hud + "scores/tfScoresNum: 0", game.Do("screen 720 1280", "print"));
			Assert.Null(game.Call("Program", "Find", Hud + "stars/ScoreStar_1/star"));
		}
	}

	[Fact]
	public void LeavingALevelEndsItAfterTheLossAnimationsTimerWithALifeSpent()
	{
		using (SaveFile save = new SaveFile())
		using (GameSession game = Level1(save))
		{
			game.Do("key escape", "wait 1", "click Canvas/LevelExit(Clone)/buttonExit");
			// The loss banner stays 1.5 s (a SimpleTimer), then the failed dialog opens.
			Assert.DoesNotContain("LevelFailed", GameSession.Value(game.Do("print"), "dialogs"));
			string end = game.Do("wait 1.5", "print");
			Assert.Contains("LevelFailed", GameSession.Value(end, "dialogs"));
			Assert.Equal("4", GameSession.Value(end, "lives"));
		}
	}
}

public class PlayEndTests
{
	[Fact]
	public void ClearingTheTopRowWinsWithStarsCoinsAndTheBestScoreSaved()
	{
		using (SaveFile save = new SaveFile())
		{
			string end;
			using (GameSession game = PlayTests.Level1(save))
			{
				for (int shot = 0; shot < 40 && PlayTests.Step(game); shot++)
				{
				}
				// Free shots, the win banner, then LevelCompleted.
				end = game.Do("wait 20", "print");
			}
			// The first win of level 1 also opens the wheel, which the scene holds from the start.
			Assert.Contains("LevelCompleted", GameSession.Value(end, "dialogs"));
			Assert.Contains("DailyWheel", GameSession.Value(end, "dialogs"));
			int score = int.Parse(GameSession.Value(end, "best scores"));
			// 3 stars above the level's 1400 points pay 250 coins on a first win.
			Assert.True(score > 1400, end);
			Assert.Equal("5250", GameSession.Value(end, "coins"));
			using (GameSession game = save.Launch())
			{
				string next = game.Do("print");
				Assert.Equal("1", GameSession.Value(next, "levels passed"));
				Assert.Equal(score.ToString(), GameSession.Value(next, "best scores"));
			}
		}
		// A level ended exactly on the first star's 400 points is won too.
		using (SaveFile save = new SaveFile())
		using (GameSession game = PlayTests.Level1(save))
		{
			object level = game.Call("Level", "get_Instance");
			level.GetType().GetProperty("Score").SetValue(level, 400);
			game.Call("TaskManager", "OnGameWin");
			Assert.Contains("LevelCompleted", GameSession.Value(game.Do("wait 4", "print"), "dialogs"));
		}
	}

	[Fact]
	public void RunningOutOfShotsOffersToContinueThenFailsTheLevel()
	{
		using (SaveFile save = new SaveFile())
		using (GameSession game = PlayTests.Level1(save))
		{
			// Misses spread under the middle of the field (one spot piles them into a column the
			// aim cannot pass); a bubble of the row's colour goes under the middle pile.
			string[] aims = { "fire 640 560", "fire 500 560", "fire 780 560", "fire 570 560", "fire 710 560" };
			for (int shot = 0; shot < 80; shot++)
			{
				PlayTests.State s = new PlayTests.State(game);
				Assert.Equal("InGame", GameSession.Value(s.Text, "game"));
				if (s.Get("shots") == 0)
					break;
				game.Do(PlayTests.Load(game, s, false) ? aims[shot % aims.Length] : aims[0]);
			}
			string failed = game.Do("wait 5", "print", "field");
			Assert.Equal("0", GameSession.Value(failed, "shots"));
			Assert.True(GameSession.Value(failed, "dialogs") == "LevelFailedIngame", failed);
			string end = game.Do("click Canvas/LevelFailedIngame(Clone)/buttonExit", "wait 4", "print");
			Assert.Contains("LevelFailed", GameSession.Value(end, "dialogs"));
			Assert.Equal("4", GameSession.Value(end, "lives"));
		}
	}
}

/// <summary>
/// Boosters and special bubbles met later in the game, from a save with progress (boostersData
/// holds the counts by shop id 1..9), playing the next level from the welcome screen.
/// The levels' layouts are fixed (their colours are drawn), so the tests aim at cells by index.
/// </summary>
public class PlayBoosterTests
{
	const string Hud = "Canvas/MainGame(Clone)/";
	const string Bubbles = Hud + "boostersBubble/boostersBubbleHolder/boosterPrefab(Clone)";
	const string Boosters = Hud + "boosters/boostersHolder/boosterPrefab(Clone)";

	static SaveFile Save(int passed, string boosters, int rubies = 100)
	{
		return SaveFile.With("{\"tutorial\":[" + string.Join(",", Enumerable.Range(0, 23)) + "],\"lastEnterGame\":" + DateTime.UtcNow.DayOfYear
			+ ",\"levelsHistory\":[" + string.Join(",", Enumerable.Repeat("500", passed)) + "],\"unlockedBoosters\":[6],\"ruby\":" + rubies
			+ ",\"boostersData\":[" + boosters + "]}");
	}

	/// <summary>Welcome's Play, the windows over the level start closed, Play, and the field settled.</summary>
	static GameSession Play(SaveFile save)
	{
		GameSession game = save.Launch();
		string output = game.Do("click Canvas/Welcome/btnPlayHoriz", "print");
		for (int i = 0; i < 4 && !GameSession.Value(output, "dialogs").EndsWith("LevelStart"); i++)
			output = game.Do("key escape", "print");
		game.Do("wait 1", "click Canvas/LevelStart(Clone)/buttonPlay", "wait 6");
		return game;
	}

	/// <summary>The token field shows for a cell (a row's first index plus its place).</summary>
	static string Cell(GameSession game, int index)
	{
		foreach (string line in game.Do("field").Split('\n').Where(l => l.StartsWith("row ")))
		{
			int first = int.Parse(line.Substring(4, 3).Trim());
			string[] cells = line.Substring(line.IndexOf(':') + 1).Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (index >= first && index < first + cells.Length)
				return cells[index - first];
		}
		return ".";
	}

	/// <summary>The colour switches' tokens on the field.</summary>
	static string[] Switches(GameSession game)
	{
		return game.Do("field").Split(' ', '\n').Where(c => c.StartsWith("C")).ToArray();
	}

	/// <summary>Buys a bubble of this colour from the HUD's colour buttons (BubbleHelp, 6 rubies).</summary>
	static void BuyColour(GameSession game, string colour)
	{
		string[] colours = GameSession.Value(game.Do("print"), "hud colours").Split(' ');
		game.Do("pick " + (Array.IndexOf(colours, colour) + 1) + " " + Hud + "boostersBubble/boostersBubbleHolder/BubblePrefab(Clone)/mainButton",
			"click Canvas/BubbleHelp(Clone)/buttonBuy");
	}

	[Fact]
	public void ShotBoostersQueueTheirBallsAndTheCountsGoThroughTheSave()
	{
		using (SaveFile save = Save(35, "0,0,0,0,0,1,1,2,1"))
		{
			using (GameSession game = Play(save))
			{
				string output = game.Do("print");
				Assert.Equal("RAINBOWBALL 1, FIREBALL 1, LIGHTBALL 2, AQUABALL 1", GameSession.Value(output, "hud bubbles"));
				// Each one goes to the front of the shooter; the rainbow's button hides at 0.
				output = game.Do("pick 2 " + Bubbles, "pick 1 " + Bubbles, "print");
				Assert.Equal("RAINBOW", GameSession.Value(output, "current"));
				Assert.Equal("FIREBALL", GameSession.Value(output, "next"));
				Assert.Equal("FIREBALL 0, LIGHTBALL 2, AQUABALL 1", GameSession.Value(output, "hud bubbles"));
				Assert.Equal("LIGHTBALL", GameSession.Value(game.Do("pick 2 " + Bubbles, "print"), "current"));
				// The light ball flies up through the field, blowing the bubbles it touches.
				int bubbles = int.Parse(GameSession.Value(game.Do("print"), "bubbles"));
				Assert.True(int.Parse(GameSession.Value(game.Do("fire 640 300", "print"), "bubbles")) < bubbles);
				Assert.Equal("AQUABALL", GameSession.Value(game.Do("pick 3 " + Bubbles, "print"), "current"));
				game.Do("quit");
			}
			using (GameSession game = save.Launch())
				Assert.Equal("1:0 2:0 3:0 4:0 5:0 6:0 7:0 8:1 9:0", GameSession.Value(game.Do("print"), "boosters"));
		}
	}

	[Fact]
	public void AnEmptyBoosterOpensItsOfferAndOneBoughtTurnsItsModeOn()
	{
		using (SaveFile save = Save(35, "0,0,0,0,0,0,0,0,0"))
		using (GameSession game = Play(save))
		{
			string output = game.Do("print");
			Assert.Equal("FULLBOARD 0, THREE_BUBBLE 0, FULL_POINTER 0", GameSession.Value(output, "hud boosters"));
			Assert.Equal("no", GameSession.Value(output, "full pointer"));
			Assert.Equal("2", GameSession.Value(output, "loaded"));
			output = game.Do("pick 3 " + Boosters, "print");
			Assert.Equal("BoosterOffer", GameSession.Value(output, "dialogs"));
			// Three for 600 coins, then one is used: the whole aiming line shows.
			output = game.Do("click Canvas/BoosterOffer(Clone)/buttonBuy", "pick 3 " + Boosters, "print");
			Assert.Equal("4400", GameSession.Value(output, "coins"));
			Assert.Equal("FULLBOARD 0, THREE_BUBBLE 0, FULL_POINTER 2", GameSession.Value(output, "hud boosters"));
			Assert.Equal("yes", GameSession.Value(output, "full pointer"));
			// Three bubbles (700 coins): a third one is loaded.
			output = game.Do("pick 2 " + Boosters, "click Canvas/BoosterOffer(Clone)/buttonBuy", "pick 2 " + Boosters, "print");
			Assert.Equal("3700", GameSession.Value(output, "coins"));
			Assert.Equal("3", GameSession.Value(output, "loaded"));
			// Upright, the portrait HUD's buttons show the counts, and one used there counts down.
			const string Upright = "Canvas/MainGameVertical/boosters/boostersHolder/boosterPrefab(Clone)";
			Assert.Equal("2 2", UprightCounts(game.Do("screen 720 1280", "print")));
			Assert.Equal("2 1", UprightCounts(game.Do("pick 3 " + Upright, "print")));
		}
	}

	/// <summary>The counts the portrait HUD's booster buttons show, in order (none at 0).</summary>
	static string UprightCounts(string output)
	{
		const string Line = "text Canvas/MainGameVertical/boosters/boostersHolder/boosterPrefab(Clone)/Count/tf_count: ";
		return string.Join(" ", output.Split('\n').Where(l => l.StartsWith(Line)).Select(l => l.Substring(Line.Length).Trim()));
	}

	[Fact]
	public void TheFullBoardBoosterLowersTheFieldIntoViewAWhile()
	{
		// Level 125's top row is over the screen's top (720); of two full boards owned, one fires
		// as the level opens, as the level start's boosters do.
		using (SaveFile save = Save(124, "2,0,0,0,0,0,0,0,0"))
		using (GameSession game = Play(save))
		{
			string field = game.Do("field");
			Assert.True(TopRowY(field) > 720, field);
			string output = game.Do("pick 1 " + Boosters, "wait 0.5", "print", "field");
			Assert.Equal("FULLBOARD 0, THREE_BUBBLE 0, FULL_POINTER 0", GameSession.Value(output, "hud boosters"));
			Assert.True(TopRowY(output) < 700, output);
			Assert.Equal(field, game.Do("wait 3", "field"));
		}
	}

	static int TopRowY(string field)
	{
		return int.Parse(Regex.Match(field, @"row +1 y +(\d+)").Groups[1].Value);
	}

	[Fact]
	public void TouchingDeathSpendsASaveLifeChargeOrEndsTheLevel()
	{
		// Level 109: a death bubble at the right end of row 133, the cell below it (165) open.
		using (SaveFile save = Save(108, "0,0,0,1,0,0,0,0,1"))
		{
			using (GameSession game = Play(save))
			{
				Assert.Equal("D", Cell(game, 149));
				string[] switches = Switches(game);
				string output = game.Do("hit 165", "wait 1", "print");
				Assert.Equal("", GameSession.Value(output, "dialogs"));
				Assert.Equal("1:0 2:0 3:0 4:0 5:0 6:0 7:0 8:0 9:1", GameSession.Value(output, "boosters"));
				// The level's colour switches take their partner colour each turn, and back.
				string[] turned = Switches(game);
				Assert.True(switches.Length == 2 && switches.Zip(turned).All(p => p.First != p.Second), string.Join(" ", turned));
				// The next shot, an aqua ball at the row's left end, clears round where it lands,
				// not round the death bubble it was saved from.
				game.Do("pick 1 " + Bubbles, "hit 153", "wait 1");
				Assert.True(Cell(game, 153) == "." && Cell(game, 148) != ".", game.Do("field"));
				Assert.Equal(switches, Switches(game));
			}
			using (GameSession game = Play(save))
			{
				string output = game.Do("hit 165", "wait 1", "print");
				Assert.Equal("LevelFailedIngame", GameSession.Value(output, "dialogs"));
			}
		}
	}

	[Fact]
	public void ABubbleBoughtByColourBurstsItsRunAndThawsTheFrozenOneBeside()
	{
		// Level 46's lowest row: a stone, a frozen bubble (123), then six of one colour (124..129).
		using (SaveFile save = Save(45, "0,0,0,0,0,0,0,0,0"))
		using (GameSession game = Play(save))
		{
			Assert.Equal("F", Cell(game, 123));
			string colour = Cell(game, 126);
			BuyColour(game, colour);
			string output = game.Do("print");
			Assert.Equal("94", GameSession.Value(output, "rubies"));
			Assert.Equal(colour, GameSession.Value(output, "current"));
			game.Do("hit 126");
			Assert.Equal(".", Cell(game, 126));
			Assert.Matches("^[2-6]$", Cell(game, 123));
		}
	}

	[Fact]
	public void ARainbowBurstingTwoColoursThawsTheFrozenBesideEachRun()
	{
		// Level 47: under the middle, a rainbow at 144 touches two colour runs; a frozen bubble
		// sits beside each (82 and 91), held up by other bubbles.
		using (SaveFile save = Save(46, "0,0,0,0,0,1,0,0,0"))
		using (GameSession game = Play(save))
		{
			Assert.Equal("FF", Cell(game, 82) + Cell(game, 91));
			game.Do("pick 1 " + Bubbles, "hit 144");
			Assert.True(Cell(game, 144) == "." && Regex.IsMatch(Cell(game, 82) + Cell(game, 91), "^[2-6]{2}$"), game.Do("field"));
		}
	}

	[Fact]
	public void ATouchArmsABombThatCountsDownUntilDeleteBombDefusesIt()
	{
		// Level 41: a bomb at the right end of row 100 (116), whose other cells are one colour but
		// a death bubble; the cell under the bomb (132) is open.
		using (SaveFile save = Save(40, "0,0,0,0,0,0,0,0,0"))
		using (GameSession game = Play(save))
		{
			string armed = Arm(game);
			Assert.Matches("^B(9|10)$", armed);
			game.Do("fire 400 500");
			Assert.Equal("B" + (int.Parse(armed.Substring(1)) - 1), Cell(game, 116));
			// Delete bomb sits on the second page of the HUD's boosters; bought for 800 coins.
			string output = game.Do("click " + Hud + "NextBoost", "pick 2 " + Boosters, "click Canvas/BoosterOffer(Clone)/buttonBuy", "pick 2 " + Boosters, "print");
			Assert.Equal("SAVE_DEATH 0, DELETE_BOMB 2", GameSession.Value(output, "hud boosters"));
			Assert.Equal("S", Cell(game, 116));
		}
	}

	[Fact]
	public void ADeleteBombOwnedAtTheLevelStartDefusesTheBombAsTheLevelOpens()
	{
		using (SaveFile save = Save(40, "0,0,0,0,1,0,0,0,0"))
		using (GameSession game = Play(save))
		{
			Assert.Equal("S", Cell(game, 116));
			string output = game.Do("print");
			Assert.Equal("FULLBOARD 0, THREE_BUBBLE 0, FULL_POINTER 0", GameSession.Value(output, "hud boosters"));
			Assert.Equal("1:0 2:0 3:0 4:0 5:0 6:0 7:0 8:0 9:0", GameSession.Value(output, "boosters"));
			// Left and played again, its two bombs back: the delete bomb's button offers one.
			game.Do("key escape", "wait 1", "click Canvas/LevelExit(Clone)/buttonExit", "wait 2", "key escape", "wait 1",
				"click Canvas/LevelFailed(Clone)/buttonRetryIdle", "wait 1", "click Canvas/LevelStart(Clone)/buttonPlay", "wait 6");
			output = game.Do("click " + Hud + "NextBoost", "pick 2 " + Boosters, "print");
			Assert.Equal("BoosterOffer", GameSession.Value(output, "dialogs"));
		}
	}

	/// <summary>Level 41: bursts the bomb's row beside it (a bought bubble of its colour into 132); the bomb's token.</summary>
	static string Arm(GameSession game)
	{
		Assert.Equal("B", Cell(game, 116));
		BuyColour(game, Cell(game, 115));
		game.Do("hit 132");
		return Cell(game, 116);
	}

	[Fact]
	public void AnArmedBombExplodesWhenItsCounterRunsOut()
	{
		using (SaveFile save = Save(40, "0,0,0,0,0,0,0,0,0"))
		using (GameSession game = Play(save))
		{
			int counter = int.Parse(Arm(game).Substring(1));
			for (int shot = 1; shot < counter; shot++)
				game.Do("fire 400 500");
			Assert.Equal("B1", Cell(game, 116));
			Assert.Equal("", GameSession.Value(game.Do("print"), "dialogs"));
			string output = game.Do("fire 400 500", "wait 1", "print");
			Assert.Equal("LevelFailedIngame", GameSession.Value(output, "dialogs"));
			Assert.Equal(".", Cell(game, 116));
		}
	}

	[Theory]
	[InlineData(103, "I")]
	[InlineData(124, "T")]
	public void InfectAndTurbidSpreadByOneEachTurn(int passed, string letter)
	{
		using (SaveFile save = Save(passed, "0,0,0,0,0,0,0,0,0"))
		using (GameSession game = Play(save))
		{
			int before = game.Do("field").Split(' ').Count(c => c == letter);
			game.Do("fire 400 500");
			Assert.Equal(before + 1, game.Do("field").Split(' ').Count(c => c == letter));
		}
	}

	[Fact]
	public void ATurbidBlownByAnOrdinaryShotGivesTheShotBack()
	{
		// Level 125: a turbid bubble at 127 between two of its colour (126, 128), their run open
		// from below at 179; the shooter's first bubble is of that colour.
		using (SaveFile save = Save(124, "0,0,0,0,0,0,0,0,0"))
		using (GameSession game = Play(save))
		{
			Assert.Equal("T", Cell(game, 127));
			string output = game.Do("print");
			Assert.Equal(Cell(game, 126), GameSession.Value(output, "current"));
			// The free shot comes a moment after the turbid bubble goes.
			game.Do("hit 179", "wait 1");
			Assert.Equal(".", Cell(game, 127));
			Assert.Equal(GameSession.Value(output, "shots"), GameSession.Value(game.Do("print"), "shots"));
		}
	}

	[Fact]
	public void ALockReleasedByABurstKeepsItsColour()
	{
		using (SaveFile save = Save(85, "0,0,0,0,0,0,0,0,0"))
		using (GameSession game = Play(save))
		{
			// Level 86: a lock at 140 in the lowest row holds the rows down to it (linked, no match).
			string colour = Cell(game, 140).Substring(1), field = game.Do("field");
			Assert.Matches("^L[2-6]$", Cell(game, 140));
			// Two of its colour under it burst with it: the lock stays, unlocked, in its colour.
			BuyColour(game, colour);
			game.Do("hit 157");
			BuyColour(game, colour);
			game.Do("hit 156");
			Assert.True(Cell(game, 140) == colour && Cell(game, 156) + Cell(game, 157) == "..", field + game.Do("field"));
		}
	}

	[Fact]
	public void ATouchedMysticTurnsIntoASpecialOrABoostBall()
	{
		// Level 111: a mystic bubble at 155 in the lowest row.
		using (SaveFile save = Save(110, "0,0,0,0,0,0,0,0,0"))
		using (GameSession game = Play(save))
		{
			Assert.Equal("M", Cell(game, 155));
			game.Do("hit 155", "wait 1");
			string turned = Cell(game, 155), output = game.Do("print");
			Assert.True(Regex.IsMatch(turned, "^(P|S|I|B9|D)$") || turned == "."
				&& Regex.IsMatch(GameSession.Value(output, "current") + GameSession.Value(output, "next"), "BALL|RAINBOW"), turned + output);
		}
	}

	[Fact]
	public void ExtraBubblesAreBoughtForRubies()
	{
		// Short of rubies, a touch opens the bank, and the button stays there for the next touch.
		using (SaveFile save = Save(35, "0,0,0,0,0,0,0,0,0", 5))
		using (GameSession game = Play(save))
		{
			for (int touch = 0; touch < 2; touch++)
			{
				string output = game.Do("click LevelManager/shotManager/BuyExtraBubbles", "print", "key escape", "wait 1");
				Assert.Equal("Bank", GameSession.Value(output, "dialogs"));
			}
		}
		using (SaveFile save = Save(35, "0,0,0,0,0,0,0,0,0"))
		using (GameSession game = Play(save))
		{
			int shots = int.Parse(GameSession.Value(game.Do("print"), "shots"));
			string output = game.Do("click LevelManager/shotManager/BuyExtraBubbles", "wait 1", "print");
			Assert.Equal("91", GameSession.Value(output, "rubies"));
			Assert.Equal(shots + 10, int.Parse(GameSession.Value(output, "shots")));
			// Bought, the button goes down and a touch finds it no more.
			Assert.StartsWith("nothing to touch", game.Do("click LevelManager/shotManager/BuyExtraBubbles"));
			Assert.Equal("91", GameSession.Value(game.Do("print"), "rubies"));
		}
	}
}
