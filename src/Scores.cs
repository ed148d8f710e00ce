/*
 * Keeps the current score as static state; each assignment raises GameEvents.OnScoresChange, and
 * the per-move counters are zeroed on each game initialization.
 */
using UnityEngine;

public class Scores {
    static int lastScores, moveScores;
    public static void Initialize() {
        // Removing before adding keeps a single subscription if Initialize runs more than once.
        GameEvents.OnGameInitialized -= resetMoveScores;
        GameEvents.OnGameInitialized += resetMoveScores;
    }

    public static void resetMoveScores() {
        moveScores = 0;
        lastScores = 0;
    }

    static int _current = 0;
    public static int current {
        get {
            return _current;
        }
        set {
            _current = value;
            GameEvents.OnScoresChange();
        }
    }

    public static void ShowScore(int scores, bool showAnimation = true, bool combination =  true, bool isBlocker = false) {
        
    }
}
