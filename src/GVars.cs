using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Play statistics of the level (launched, killed and free bubbles, bad shots) and a vector
/// helper for the field effects.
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

	/// <summary>
	/// The average of the points; the origin for an empty array.
	/// </summary>
	public static Vector3 CenterOfVectors(Vector3[] vectors) {
		Vector3 sum = Vector3.zero;
		if (vectors == null || vectors.Length == 0) {
			return sum;
		}
		foreach (Vector3 v in vectors) {
			sum += v;
		}
		return sum / vectors.Length;
	}
}
