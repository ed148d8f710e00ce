/*
 * Holds static game-wide state read and written across classes: the random generator, the current
 * game state, tap and shot counters, level-end analytics values and flags for level start and
 * ending.
 */
using UnityEngine;

public class Globals {
    public static GameType gameType;

	public static MTRandom rand = new MTRandom(12345);
    private static GameState _state = GameState.IDLE;
    public static bool bombBlowing;
    public static GameState state {
        get {
            return _state;
        }
        // Every assignment raises GameEvents.OnStateChange, even when the new value equals the old
        // one.
        set {
            _state = value;
            GameEvents.OnStateChange();
        }
    }

    public static bool PaySession = false;

    public static int CountTaps = 0;
    public static int CountShots = 0;

    public static bool unic_start = false;

    public static int start_load = 0;
    static bool _inputBlocked = false;
    public static bool tutorialTapStep = false;
    public static bool inputBlocked {
        get {
			// Input is blocked unless the state is IDLE and no ending has begun; it is also
			// blocked when both moves and time are used up, when the first shown dialog is not the
			// tutorial, or during a tutorial tap step.
			return state != GameState.IDLE || endGameInitialized || gameEndingStarted || ((Level.moves <=0 && Level.time <= 0 ||  (DialogManager.showList.Count > 0 && DialogManager.showList[0] != Tutorial.Instance || tutorialTapStep )) ) ;
        }
        set {
            _inputBlocked = value;
        }
    }
	public static int activeBallsCount = 0;
	public static int EndLevel = 1;
	public static int EndLevelBuys = 0;
	public static int EndLevelAds = 0;
	public static int StartLevelTime = 0;

	public static bool ShowAnimation = true;
	public static bool endGameInitialized = false;
	public static bool gameEndingStarted = false;
	public static bool initialized = false;
	public static bool isUserMove = false;

	public static bool gameStarted = false;
}
