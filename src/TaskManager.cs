/*
 * Creates the level goal and drives what happens when a level ends: the result is decided,
 * analytics are sent, the end animation starts, and when it finishes the matching follow-up
 * dialogs appear. Only REACH_SCORE builds a task; other types leave currentTask unchanged but
 * still reset the score and ending flags.
 */
using UnityEngine;

public class TaskManager {
    static public Task currentTask = null;

	public static bool win = false;
	public enum Type {
		REACH_SCORE,
		BLOW_ALL_GLASSES,
        COLLECT_ITEMS,
		REACH_SCORE_TIME
	}

	public static void Initialize(Type type) {
		switch (type) {
            case Type.REACH_SCORE:
				TaskReachScore newTask = new TaskReachScore();
				newTask.Initialize(Level.Instance.current.scoresStars[0]);
				currentTask = newTask;
			    break;
		}


        // Assigning the score raises OnScoresChange, so a newly built task checks itself once
        // against 0 here.
        Scores.current = 0;

        Globals.endGameInitialized = false;
        Globals.gameEndingStarted = false;
        Globals.gameStarted = false;
	}

    internal static void OnGameWin() {
		BlowSpecialBalls();
	}

    static void BlowSpecialBalls()
    {
		// A score reaching the first star threshold wins, as TaskReachScore counts the task done;
		// a lower one clears a win left from an earlier level.
		if(Level.Instance.Score >= Level.Instance.current.scoresStars [0])
		{
			win = true;
		}
		else
		{
			win = false;
		}
		
		// NoScore is passed as the failure type even on a win.
		LevelEndAnimation.Instance.InitInfo (win, LevelFailedType.NoScore);


		// Play time is the current Unix time minus Globals.StartLevelTime, in seconds.
		EventAnalysis.LevelWinAnalytics(Level.Instance.current.id, 
		                                Level.Instance.Score, 
		                                Main.GetUnixTime () - Globals.StartLevelTime, 
		                                GameAreaPlay.Instance.CountWinBall, 
		                                Globals.EndLevelBuys,
		                                GameAreaPlay.Instance.CountMatchSuc,
		                                GameAreaPlay.Instance.CountMatchLose,
		                                GameAreaPlay.Instance.CountBallDrop);
		
    }


	/// <summary>
	/// The failure type defaults to NoBalls; win is cleared before the loss analytics and the end
	/// animation.
	/// </summary>
	internal static void OnGiveUp (LevelFailedType type = LevelFailedType.NoBalls)
	{
		win = false;
		
		EventAnalysis.LevelLooseAnalytics (Level.Instance.current.id, Level.Instance.Score, Main.GetUnixTime () - Globals.StartLevelTime,
		                                   Globals.EndLevelBuys, GameAreaPlay.Instance.GetMaxLine(), type.ToString(),
		                                   GameAreaPlay.Instance.GetCountLastLine (), GameAreaPlay.Instance.CountMatchSuc,
		                                   GameAreaPlay.Instance.CountMatchLose, GameAreaPlay.Instance.CountBallDrop);
		LevelEndAnimation.Instance.InitInfo (false, type);
		
	}
	
	/// <summary>
	/// Sends one show-ads event to two analytics services: Flurry takes alternating key and value
	/// strings, DevToDev takes triples of name, type tag and value.
	/// </summary>
	public static void AdsAnalytics(string where, string typeAds)
	{
		EventAnalysis.flurryController.Events(EventAnalysis._SHOW_ADS, new string[]{"type_ads", typeAds, "prize", where,
			"level" ,Level.Instance.current.id.ToString()
			,"install" , Main.user.DateInstall.ToString()	});
		
		EventAnalysis.DevToDevEvent(EventAnalysis._SHOW_ADS, new object[] { "Level", "i", Level.Instance.current.id,
			"Type_ads", "s", typeAds,
			"Prize", "s", where,
			"install", "i" , Main.user.DateInstall});
	}
	
	
    /// <summary>
    /// Unlike OnGiveUp, this sends no analytics and opens the in-game failure dialog with NoBalls.
    /// </summary>
    internal static void OnGameLoose() {
		LevelFailedIngame.Instance.InitInfo (LevelFailedType.NoBalls);
        win = false;
    }

	/// <summary>
	/// Runs after the end animation; FinishLevel fires and the map is shown before any dialog
	/// opens.
	/// </summary>
	internal static void OnAnimationEnd ()
	{
		FieldEvents.FinishLevel.Invoke ();
		StatusBar.Instance.ShowMap ();
		
		if (win) {
			// Example: not logged in at level 27, 27 > 15 and (27 - 7) % 10 == 0, so the
			// ask-friends dialog replaces the usual win dialogs; levels 17, 37 and so on behave
			// alike.
			if(!FB.IsLoggedIn && Level.Instance.current.id >15 && (Level.Instance.current.id - 7)%10 == 0)
			{
				AskFriendsNotConnect.Instance.InitInfo(TypeHelp.NoHelp);
			}else
			{
			// Level 13 opens both the rate dialog and a 10000-coin reward window.
			if(Level.Instance.current.id == 13)
			{
					RateUsWindow.Instance.InitInfo();

					RewardedWindow.Instance.InitInfo(RewarderType.COIN,10000,13 );
			}else			if (RateUsWindow.Instance.status == RateUsWindow.Status.Later && Level.Instance.current.id >= GameConfig.SHOW_RATEUS && (Level.Instance.current.id - GameConfig.SHOW_RATEUS)%5 ==0) {
				RateUsWindow.Instance.InitInfo ();
			} else {
				LevelCompleted.Instance.InitInfo ();
			}
			
			// Friend comparisons run only for a logged-in player whose level id equals the number
			// of levels in history.
			if (FB.IsLoggedIn && Level.Instance.current.id == Main.user.levelsHistory.Count)
			{
					for(int i = 0 ; i < ServerData.serverEntities.Count; i ++)
					{
						ServerEntity element = ServerData.serverEntities[i];
						// Shows the first friend whose history is exactly one level shorter than
						// the player's.
						if(element.levelsHistory.Count == Main.user.levelsHistory.Count - 1)
						{
							FriendOutdone.Instance.InitInfo(element);
							break;
						} 
					}
					
					
					for(int i = 0 ; i < ServerData.serverEntities.Count; i ++)
					{
						ServerEntity element = ServerData.serverEntities[i];
						// A friend needs a record for the player's latest level; the first whose
						// score there is not above the player's opens FriendBeaten.
						if(element.levelsHistory.Count >= Main.user.levelsHistory.Count)
						{
							
							if(element.levelsHistory[Main.user.levelsHistory.Count - 1].scores <= Main.user.levelsHistory[Main.user.levelsHistory.Count - 1])
							{
								FriendBeaten.Instance.InitInfo(Main.user.levelsHistory[Main.user.levelsHistory.Count - 1], element.levelsHistory[Main.user.levelsHistory.Count - 1].scores, element);
								
								break;
							}
							
							
						}
						
						
					}
				}
				
				
			}
	
		} else {
			
			LevelFailed.Instance.InitInfo ();
			// A Boosters offer appears on the second loss of a cycle that shows an offer, a Coins
			// offer otherwise.
			if (OfferPopup.Instance.ShowLevelLoose) {
				OfferPopup.Instance.countLoose ++;
				if (OfferPopup.Instance.countLoose == 2) {
					OfferPopup.Instance.countLoose = 0;
					OfferPopup.Instance.InitInfo (OfferPopup.TypeOffer.Boosters, EventAnalysis.LEVEL_FAILED);
				} else if (OfferPopup.Instance.countLoose != 2) {
					OfferPopup.Instance.InitInfo (OfferPopup.TypeOffer.Coins, EventAnalysis.LEVEL_FAILED);
				}
			}
			// The flag flips on each loss, so offers come on every other loss; if it starts true,
			// loss 1 shows Coins, loss 2 nothing, loss 3 Boosters, loss 4 nothing.
			OfferPopup.Instance.ShowLevelLoose = !OfferPopup.Instance.ShowLevelLoose;
        }
		
		
	}
}
