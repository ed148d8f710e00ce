/*
 * Offers two event mechanisms: static delegate fields that code subscribes to and invokes
 * directly, and a registry keyed by name and used through addListener, removeListener and
 * Dispatch. Initialize gives most delegate fields an empty handler, so invoking them does not
 * throw before anyone subscribes or after all subscribers leave. Initialize must run before those
 * fields are invoked. The string constants are names intended as registry keys. Any string works
 * as a key.
 */
using System;
using System.Collections.Generic;


internal class GameEvents
{
	public delegate void GameEvent();

	public delegate void TaskEventType(Task sender);

	public static string SUCCESSFUL_MATCH = "SUCCESSFUL_MATCH";

	public static string FAIL_MATCH = "FAIL_MATCH";

	public static string LOAD_SAVE = "LOAD_SAVE";

	public static string INITIALIZATION = "INITIALIZATION";

	public static string LOAD_BRANCH = "LOAD_BRANCH";

	public static string FINISH_INIT = "FINISH_INIT";

	public static string ENTER_MAP = "ENTER_MAP";

	public static string ENTER_GAME = "ENTER_GAME";

	public static string DESTROY_SCENES = "DESTROY_SCENES";

	public static string CHANGE_BRANCH = "CHANGE_BRANCH";

	public static string CLOSE_LAST_WINDOW = "CLOSE_LAST_WINDOW";

	public static string UNLOCK_LOCATION = "UNLOCK_LOCATION";

	public static string EPISODE_COMPLITE = "EPISODE_COMPLITE";

	public static string FAIR_TIME_ENDED = "FAIR_TIME_ENDED";

	public static string COMPLETE_BRANCH = "COMPLETE_BRANCH";

	public static string CLOSE_CHALLENGE = "CLOSE_CHALLENGE";

	public static string DAILY_BONUS_READY = "DAILY_BONUS_READY";

	public static string LOAD_LEVEL = "LOAD_LEVEL";

	public static string SHOT_BUBBLE = "SHOT_BUBBLE";

	/// <summary>
	/// Each entry starts with an empty handler, so removing every real handler leaves a callable
	/// delegate in place.
	/// </summary>
	private static Dictionary<string, Action> eventsList = new Dictionary<string, Action>();

	public static Action OnFirstConnect;

	public static Action OnLevelStartAniamtionEnd;

	public static Action OnSoundSettingsChanged;

	public static Action OnScreenSizeChanged;

	public static GameEvent OnDailyBonusClaimed;

	public static GameEvent EnterLobby;

	public static GameEvent OnStateChange;

	public static GameEvent OnLivesUpdated;

	public static GameEvent OnFieldInitialized;

	public static GameEvent OnScoresChange;

	public static GameEvent OnGameInitialized;

	public static TaskEventType OnTaskDone;

	public static GameEvent OnLocanizationChanged;

	public static GameEvent OnUsedAddMoves;

	public static GameEvent AddTimeBombMovies;

	public static GameEvent OnMovesAnimationEnd;

	public static GameEvent OnAddMovesAnimationPlay;

	public static GameEvent EndGameDialogClosed;

	public static GameEvent RealiseBubble;

	public static GameEvent StartFreeShot;

	public static Action<int> MessageChange;

	public static Action<int> StarsChange;

	public static Action<int> CoinsChange;

	public static Action<int> RubyChange;

	public static Action<int> LevelComplete;

	public static GameEvent ChangePay;

	public static Action<float> ScrollMap;

	/// <summary>
	/// Each empty anonymous handler is a separate delegate that no other code holds, so later
	/// unsubscribes cannot remove it. OnTaskDone and OnLocanizationChanged get no empty handler
	/// here and stay null until something subscribes.
	/// </summary>
	public static void Initialize()
	{
		GameEvents.OnFirstConnect += delegate
		{

		};
		GameEvents.OnStateChange += delegate
		{

		};
		GameEvents.OnFieldInitialized += delegate
		{

		};
		GameEvents.OnScoresChange += delegate
		{

		};
		GameEvents.OnGameInitialized += delegate
		{

		};
        GameEvents.OnUsedAddMoves += delegate
        {

        };
		GameEvents.ChangePay += delegate
		{

		};
		GameEvents.RealiseBubble += delegate
		{

		};
		GameEvents.StartFreeShot += delegate
		{

		};
		GameEvents.AddTimeBombMovies += delegate
		{

		};
		GameEvents.OnMovesAnimationEnd += delegate
		{

		};
		GameEvents.OnAddMovesAnimationPlay += delegate
		{

		};
		GameEvents.OnDailyBonusClaimed += delegate
		{

		};
		GameEvents.OnLivesUpdated += delegate
		{

		};
		GameEvents.EnterLobby += delegate
		{

		};
		GameEvents.OnScreenSizeChanged += delegate
		{

		};
		GameEvents.OnSoundSettingsChanged += delegate
		{

		};
		GameEvents.EndGameDialogClosed += delegate
		{

		};
		GameEvents.OnLevelStartAniamtionEnd += delegate
		{

		};
		GameEvents.MessageChange += delegate
		{

		};
		GameEvents.StarsChange += delegate
		{

		};
		GameEvents.CoinsChange += delegate
		{

		};
		GameEvents.RubyChange += delegate
		{

		};
		GameEvents.LevelComplete += delegate
		{

		};
		GameEvents.ScrollMap += delegate
		{

		};
	}

	/// <summary>
	/// A new name gets an empty delegate combined with the handler. Adding the same handler twice
	/// makes it run twice per Dispatch.
	/// </summary>
	public static void addListener(string eventName, Action handler)
	{
		if (GameEvents.eventsList.ContainsKey(eventName))
		{
			GameEvents.eventsList[eventName] += handler;
		}
		else
		{
			Action action = delegate
			{

			};
			action += handler;
			GameEvents.eventsList.Add(eventName, action);
		}
	}

	/// <summary>
	/// Names not in the registry are ignored, and entries are never removed, even once they are
	/// empty.
	/// </summary>
	public static void removeListener(string eventName, Action handler)
	{
		if (GameEvents.eventsList.ContainsKey(eventName))
		{
			GameEvents.eventsList[eventName] -= handler;
		}
	}

	/// <summary>
	/// Unknown names do nothing. Otherwise the handlers run in the order they were added.
	/// </summary>
	public static void Dispatch(string eventName)
	{
		if (GameEvents.eventsList.ContainsKey(eventName))
		{
			GameEvents.eventsList[eventName]();
		}
	}
}
