/*
 * Base level goal with a done flag, target score and empty virtual hooks.
 */
using UnityEngine;

public class Task {
    public bool isDone;
    public long scores;


    virtual public void EndingStart() {
    }

    virtual public void CheckTaskDone() {

    }

    virtual internal void DestroyObject() {
    }
}
