using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Facebook friends and the game server: the sign-in stand-in signs in Alex (100001) with the
/// friends Maria (100002, 18 levels), Jan (100003, 7), Emma (100004, 2) and Leo (100005, 1); the
/// server stand-in holds Alex's 30 rubies and four messages for him (a life, 100 coins, a request
/// for a life, a booster).
/// </summary>
public class FriendsTests
{
	const string Connect = "click Canvas/Welcome/btnFBHoriz";
	const string Scores = "Canvas/LevelCompleted(Clone)/Move/HighScores(Clone)/";

	/// <summary>A session on the map (the first launch, which plays level 1, is quit at once).</summary>
	static GameSession OnMap(SaveFile save)
	{
		save.Launch().Dispose();
		return save.Launch();
	}

	static string Server(GameSession game, string sid)
	{
		return (string)game.Call("GameServer", "State", sid);
	}

	[Fact]
	public void ConnectFromWelcomeReadsFriendsAndGivesThreePointersOncePerUser()
	{
		using (SaveFile save = new SaveFile())
		{
			using (GameSession game = OnMap(save))
			{
				string offline = game.Do("offline", Connect, "print");
				Assert.Equal("Alert", GameSession.Value(offline, "dialogs"));
				Assert.Contains("No internet connection", offline);
				Assert.Equal("off", GameSession.Value(offline, "facebook"));

				string online = game.Do("key escape", "online", Connect, "wait 1", "print");
				Assert.Equal("100001", GameSession.Value(online, "facebook"));
				Assert.Equal("100002/18 100003/7 100004/2 100005/1", GameSession.Value(online, "friends playing"));
				Assert.Equal("1:2/100002 2:3/100003 3:5/100004 4:4/100002", GameSession.Value(online, "messages"));
				Assert.Equal("100002 100003 100004 100005", GameSession.Value(online, "pictures"));
				Assert.Equal("30", GameSession.Value(online, "rubies"));
				Assert.Equal("3", GameSession.Value(online, "full pointers"));
				Assert.DoesNotContain("btnFBHoriz", online);
			}
			// The next start finds Alex signed in and connects him: the gift is not given again.
			using (GameSession game = save.Launch())
			{
				string again = game.Do("wait 1", "print");
				Assert.Equal("100001", GameSession.Value(again, "facebook"));
				Assert.Equal("100002/18 100003/7 100004/2 100005/1", GameSession.Value(again, "friends playing"));
				Assert.Equal("3", GameSession.Value(again, "full pointers"));
			}
		}
	}

	[Fact]
	public void RubiesGiftsLivesSentAndProgressAreKeptOnTheServer()
	{
		const string Heart = "itemsContainer/opponentItem(Clone)/buttonOpponentHeart";
		using (SaveFile save = new SaveFile())
		{
			using (GameSession game = OnMap(save))
			{
				// Four lives: the first launch was quit in the middle of level 1. Five cost 12 rubies.
				string bought = game.Do(Connect, "wait 1", "click Canvas/StatusBar/livesBlock", "click Canvas/GetMoreLives(Clone)/buttonMoreLives", "wait 1", "print");
				Assert.Equal("5", GameSession.Value(bought, "lives"));
				Assert.Equal("18", GameSession.Value(bought, "rubies"));
				Assert.StartsWith("coins 18;", Server(game, "100001"));

				// Maria's life is accepted; level 1 is won with 600 points and its first heart sends Maria a life.
				game.Do("click Canvas/StatusBar/messagesBlock/popupBG", "click Canvas/Messages(Clone)/messagesContainer/messageItem(Clone)/buttonAccept", "wait 1", "key escape");
				game.Do("click Canvas/Welcome/btnPlayHoriz", "wait 1", "key escape", "wait 1", "key escape", "wait 1", "click Canvas/LevelStart(Clone)/buttonPlay", "wait 4");
				game.Do("click Canvas/Tutorial(Clone)/tutorial1_0(Clone)/Horiz/buttonSkip", "click Canvas/Tutorial(Clone)/tutorial1_01(Clone)/Horiz/buttonSkip");
				Win(game, 600);
				game.Do("click Canvas/DailyWheel/btnSpin", "wait 14", "click Canvas/DailyWheel/Main/buttonClose", "click " + Scores + Heart, "wait 1");
			}
			// The next launch signs Alex in: the server still holds his 18 rubies, his inbox without
			// the accepted life and his score, and level 2's board offers a life to Jan, not Maria.
			using (GameSession game = save.Launch())
			{
				string back = game.Do("wait 1", "print");
				Assert.Equal("18", GameSession.Value(back, "rubies"));
				Assert.Equal("2:3/100003 3:5/100004 4:4/100002", GameSession.Value(back, "messages"));
				Assert.Contains("levels 600;", Server(game, "100001"));
				string sent = game.Do("click Canvas/Welcome/btnPlayHoriz", "wait 1", "key escape", "wait 1", "key escape", "wait 1", "pick 1 Canvas/LevelStart(Clone)/Move/HighScores(Clone)/" + Heart, "wait 1", "print");
				Assert.Equal("100003", GameSession.Value(sent, "last app request"));
			}
		}
	}

	/// <summary>
	/// Wins the level in play with a score: the test stands in for the shots that clear the field,
	/// setting the score and making the game's own win call.
	/// </summary>
	static string Win(GameSession game, int score)
	{
		object level = game.Call("Level", "get_Instance");
		level.GetType().GetProperty("Score").SetValue(level, score);
		game.Call("TaskManager", "OnGameWin");
		return game.Do("wait 6", "print");
	}

	/// <summary>
	/// The first launch, its level 1 (two tutorial steps skipped) won with 1000 points; the wheel that
	/// this first win opens is spun (it can be closed only then) and closed.
	/// </summary>
	static GameSession WonLevelOne(SaveFile save)
	{
		GameSession game = save.Launch();
		game.Do("click Canvas/Tutorial(Clone)/tutorial1_0(Clone)/Horiz/buttonSkip", "click Canvas/Tutorial(Clone)/tutorial1_01(Clone)/Horiz/buttonSkip");
		Win(game, 1000);
		game.Do("click Canvas/DailyWheel/btnSpin", "wait 14", "click Canvas/DailyWheel/Main/buttonClose");
		return game;
	}

	[Fact]
	public void HighScoresConnectShowsTheLeaderboardAndSendsLivesOnceADay()
	{
		using (SaveFile save = new SaveFile())
		using (GameSession game = WonLevelOne(save))
		{
			string board = game.Do("click " + Scores + "buttonConnect", "wait 1", "print");
			Assert.Equal("100001", GameSession.Value(board, "facebook"));
			Assert.Contains(Scores + "itemsContainer/opponentItem(Clone)/tf_opponentName: Alex", board);
			Assert.Contains(Scores + "itemsContainer/opponentItem(Clone)/tf_place: 5", board);
			Assert.Contains(Scores + "buttonSendAll/tf_buttonSend: Send to all", board);

			// The first row's heart sends a life to Maria, then "send all" to the others.
			game.Do("click " + Scores + "itemsContainer/opponentItem(Clone)/buttonOpponentHeart", "wait 1");
			Assert.Matches(" [0-9]+:2:100001$", Server(game, "100002"));
			string sent = game.Do("click " + Scores + "buttonSendAll", "wait 1", "print");
			Assert.Equal(3, GameSession.Value(sent, "last app request").Split(',').Length);
			Assert.Matches(" [0-9]+:2:100001$", Server(game, "100004"));
			Assert.DoesNotContain("Send to all", sent);
		}
	}

	[Fact]
	public void UprightTheLevelEndListsFriendsScoresAndARowSendsALife()
	{
		const string Upright = "Canvas/LevelCompleted(Clone)/HighScoresVertical(Clone)/";
		using (SaveFile save = new SaveFile())
		using (GameSession game = save.Launch())
		{
			// The first launch's level 1 (its tutorial skipped) is won upright with 600 points, below
			// every friend: signed out, the board offers no "send all"; the board's connect signs in.
			game.Do("click Canvas/Tutorial(Clone)/tutorial1_0(Clone)/Horiz/buttonSkip", "click Canvas/Tutorial(Clone)/tutorial1_01(Clone)/Horiz/buttonSkip", "screen 720 1280");
			Win(game, 600);
			Assert.DoesNotContain("Send to all", game.Do("click Canvas/DailyWheel/btnSpin", "wait 14", "click Canvas/DailyWheel/Main/buttonClose", "print"));
			string board = game.Do("click " + Upright + "buttonConnectIdle", "wait 1", "print");
			Assert.Contains(Upright + "buttonSendAll/tf_buttonSend: Send to all", board);
			Assert.Contains(Upright + "itemsContainer/opponentItem(Clone)/tf_opponentName: Rossi", board);
			Assert.Contains(Upright + "itemsContainer/opponentItem(Clone)/tf_opponentScore: 1450", board);
			Assert.DoesNotContain("HighScores(Clone)", board);

			// The first friend's heart sends Maria a life, then "send all" the others.
			string sent = game.Do("click " + Upright + "itemsContainer/opponentItem(Clone)/buttonOpponentHeart", "wait 1", "print");
			Assert.Equal("100002", GameSession.Value(sent, "last app request"));
			Assert.Matches(" [0-9]+:2:100001$", Server(game, "100002"));
			Assert.DoesNotContain("Send to all", game.Do("click " + Upright + "buttonSendAll", "wait 1", "print"));
			Assert.Matches(" [0-9]+:2:100001$", Server(game, "100004"));
		}
	}

	[Fact]
	public void WinningTheFurthestLevelPassesFriendsAndSendsTheProgress()
	{
		using (SaveFile save = new SaveFile())
		using (GameSession game = WonLevelOne(save))
		{
			game.Do("click " + Scores + "buttonConnect", "wait 1", "click Canvas/LevelCompleted(Clone)/buttonNextIdle", "wait 5", "click Canvas/Map/levelChips/levelChip_2", "wait 1", "click Canvas/LevelStart(Clone)/buttonPlay", "wait 3");
			string won = Win(game, 900);
			// Leo has passed one level (outdone); Jan scored 860 on level 2 (beaten): 110 coins each.
			Assert.Contains("FriendOutdone, FriendBeaten", GameSession.Value(won, "dialogs"));
			Assert.Contains("text Canvas/FriendBeaten(Clone)/friend_name: Novak", won);
			Assert.Contains("levels 1000,900;", Server(game, "100001"));
		}
	}

	[Fact]
	public void AskForLivesGoesToPlayingFriendsAndInvitesToTheOthers()
	{
		using (SaveFile save = new SaveFile())
		using (GameSession game = OnMap(save))
		{
			// "Select all" is ticked off, the four friends ticked one by one, and "select all" on again.
			string Ask = "click Canvas/AskForHelp(Clone)/";
			game.Do(Connect, "wait 1", "click Canvas/StatusBar/livesBlock", "click Canvas/GetMoreLives(Clone)/buttonAskIdle", Ask + "buttonCheckAll");
			for (int i = 1; i <= 4; i++)
				game.Do("pick " + i + " Canvas/AskForHelp(Clone)/itemFriend/itemsContainer/friendItem(Clone)/buttonPlusIdle");
			string ask = game.Do(Ask + "buttonCheckAll", Ask + "buttonSend", "wait 1", "print");
			Assert.Equal("100002,100003,100004,100005", GameSession.Value(ask, "last app request"));
			Assert.Matches(" [0-9]+:5:100001$", Server(game, "100003"));

			string invite = game.Do("click Canvas/AskForHelp(Clone)/Main/buttonClose", "click Canvas/StatusBar/buttonInviteFriends", "print");
			Assert.Contains("itemsContainerInvite/friendItem(Clone)/tf_positionName: Lee", invite);
			Assert.DoesNotContain("tf_positionName: Rossi", invite);
			// The other list opens with all its friends ticked.
			string sent = game.Do(Ask + "buttonSend", "wait 1", "print");
			Assert.Equal("inv_sam,inv_kim", GameSession.Value(sent, "last app request"));
			Assert.EndsWith("inbox ", Server(game, "inv_sam"));
		}
	}

	[Fact]
	public void MessagesAcceptALifeThenAllAndAnswerARequest()
	{
		using (SaveFile save = new SaveFile())
		using (GameSession game = OnMap(save))
		{
			string Messages = "Canvas/Messages(Clone)/";
			string one = game.Do(Connect, "wait 1", "click Canvas/StatusBar/messagesBlock/popupBG", "click " + Messages + "messagesContainer/messageItem(Clone)/buttonAccept", "wait 1", "print");
			Assert.Equal("5", GameSession.Value(one, "lives"));
			Assert.Equal("2:3/100003 3:5/100004 4:4/100002", GameSession.Value(one, "messages"));

			// Logged out, the inbox lists nothing; signed in again, it lists the rest.
			const string Settings = "click Canvas/StatusBar/settinsMenu/", Inbox = "click Canvas/StatusBar/messagesBlock/popupBG";
			string loggedOut = game.Do("click " + Messages + "Main/buttonClose", Settings + "buttonMenu", Settings + "buttonFB", "click Canvas/FacebookLogout(Clone)/buttonConnect", Inbox, "print");
			Assert.DoesNotContain("messageItem", loggedOut);
			game.Do("click " + Messages + "Main/buttonClose", Settings + "buttonFB", "wait 1", Inbox);
			string all = game.Do("click " + Messages + "buttonAcceptAll", "wait 1", "print");
			Assert.Equal("5100", GameSession.Value(all, "coins"));
			Assert.Equal("4", GameSession.Value(all, "full pointers"));
			Assert.EndsWith("inbox ", Server(game, "100001"));
			// Emma asked for a life: answering sends her one.
			Assert.EndsWith(":2:100001", Server(game, "100004"));
		}
	}

	[Fact]
	public void ThreeFriendsAnsweringUnlockTheEpisodeAfterLoggingOutAndIn()
	{
		using (SaveFile save = new SaveFile())
		{
			using (GameSession game = save.Launch())
				game.Call("CheatsAndHelpers", "SetLevelProgress", 15);
			using (GameSession game = save.Launch())
			{
				// At the end of episode 1 its gate asks the friends for help.
				game.Do(Connect, "wait 1", "scroll 0.1", "click Canvas/Map/scrollView/mapPic/episodes/EpisodeUnlock_1", "click Canvas/UnlockMoreLevelsAskFriends(Clone)/buttonEnter", "click Canvas/AskForHelp(Clone)/buttonSend", "wait 1");
				// Three friends accept the request on their own devices.
				foreach (string friend in new[] { "100002", "100003", "100004" })
				{
					string id = Regex.Match(Server(game, friend), "([0-9]+):1:100001").Groups[1].Value;
					using (HttpClient client = new HttpClient())
						client.PostAsync(game.Call("GameServer", "Start", 0) + "AcceptGift", new StringContent("{\"sid\":\"" + friend + "\",\"id\":" + id + "}")).Result.EnsureSuccessStatusCode();
				}
				const string Settings = "click Canvas/StatusBar/settinsMenu/";
				string loggedOut = game.Do("click Canvas/AskForHelp(Clone)/Main/buttonClose", Settings + "buttonMenu", Settings + "buttonFB", "click Canvas/FacebookLogout(Clone)/buttonConnect", "print");
				Assert.Equal("off", GameSession.Value(loggedOut, "facebook"));
				Assert.Equal("", GameSession.Value(loggedOut, "unlocked episodes"));

				string unlocked = game.Do(Settings + "buttonFB", "wait 1", "print");
				Assert.Equal("100001", GameSession.Value(unlocked, "facebook"));
				Assert.Equal("1", GameSession.Value(unlocked, "unlocked episodes"));
				// Their answers were spent on episode 1: at the end of episode 2 they open nothing.
				object user = game.Call("Map", "get_Instance").GetType().Assembly.GetType("Main").GetField("user").GetValue(null);
				System.Collections.IList levels = (System.Collections.IList)user.GetType().GetField("levelsHistory").GetValue(user);
				while (levels.Count < 35)
					levels.Add(1000L);
			}
			using (GameSession game = save.Launch())
				Assert.Equal("1", GameSession.Value(game.Do("wait 1", "print"), "unlocked episodes"));
		}
	}
}
