using System;
using System.Collections.Generic;
using System.Linq;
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
			Assert.Contains("LevelCompleted", GameSession.Value(end, "dialogs"));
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
