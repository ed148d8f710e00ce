using System.Collections.Generic;

/// <summary>
/// Play statistics of the level (launched, killed and free bubbles, bad shots).
/// </summary>
public static class GVars
{
	/// <summary>
	/// Counter name to total, e.g. "launchedBubbles".
	/// </summary>
	public static Dictionary<string, int> levelStats = new Dictionary<string, int>();

	public static void AddToLevelStats(string key, int value) {
		int current;
		levelStats.TryGetValue(key, out current);
		levelStats[key] = current + value;
	}
}
