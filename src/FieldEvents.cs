/*
 * Holds static level-flow callbacks (level load, load finished, level finished, field move, an int
 * finish-line update and a bool completion) that any code can subscribe to or invoke. Initialize
 * gives each one an empty handler so later direct calls find a delegate.
 */
using System;
using UnityEngine;

internal class FieldEvents
{
    private static event Action _loadLevel;
    private static event Action _finishLoad;
    private static event Action _finishLevel;
    private static event Action _moveField;
    private static event Action<int> _updateFinishLine;
    private static event Action<bool> _levelComplite;
    
    /// <summary>
    /// The private events are still null when these fields are set, so each public field starts
    /// null until Initialize adds to it.
    /// </summary>
    public static Action LoadLevel = _loadLevel;
    public static Action FinishLoad = _finishLoad;
    public static Action FinishLevel = _finishLevel;
    public static Action MoveField = _moveField;
    public static Action<int> UpdateFinishLine = _updateFinishLine;
    public static Action<bool> LevelComplite = _levelComplite;
    
    public static void Initialize()
    {
        LoadLevel += () =>
        {
        };
        FinishLevel += () =>
        {

        };
        MoveField += () =>
        {

        };
        FinishLoad += () =>
        {

        };
        UpdateFinishLine += (sender) =>
        {

        };
        LevelComplite += (sender) =>
        {

		};
    }
}
