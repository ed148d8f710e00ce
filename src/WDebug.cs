using UnityEngine;

/// <summary>
/// The game's log, written to the engine log.
/// </summary>
public static class WDebug
{
	public static void Log(object message)
	{
		Debug.Log(message);
	}

	public static void LogError(object message)
	{
		Debug.LogError(message);
	}
}
