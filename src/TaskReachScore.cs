/*
 * Goal met once the score reaches the target: the constructor subscribes CheckTaskDone to score
 * changes, which sets isDone, and DestroyObject unsubscribes it.
 */
using UnityEngine;

public class TaskReachScore : Task {
	
    public TaskReachScore() {
        GameEvents.OnScoresChange += CheckTaskDone;
    }

    private void CheckLevelFinished() {
        // Only when moves reach exactly 0 does the ending start, once, guarded by
        // Globals.endGameInitialized; isDone then picks win or loss.
        if (Level.moves == 0 && !Globals.endGameInitialized) {
            Globals.endGameInitialized = true; 
            if (isDone) {
                TaskManager.OnGameWin();
            } else {
                TaskManager.OnGameLoose();
            }
        }
    }

    internal void Initialize(long scores) {
        this.scores = scores;
    }

    override public void CheckTaskDone() {
        base.CheckTaskDone();
        if (Scores.current >= this.scores) {
            isDone = true;
        }
    }

    internal override void DestroyObject() {
        GameEvents.OnScoresChange -= CheckTaskDone;
        base.DestroyObject();
    }
}
