using System;
using System.Diagnostics;

/// <summary>
/// The game's clock: the device time read once at start, then kept running by a stopwatch, so
/// changing the device clock while the game runs does not move it.
/// </summary>
public static class GlobalTime
{
	private static DateTime startTime;
	private static Stopwatch watch;

	public static void INIT()
	{
		startTime = DateTime.Now;
		watch = Stopwatch.StartNew();
	}

	public static DateTime CurrentTime
	{
		get { return startTime + watch.Elapsed; }
	}
}
