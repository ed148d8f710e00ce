/*
 * Plain data for one challenge: id, starting level, duration, hours, and the PrizeBoosters and
 * CountBoosters arrays, which are kept as the same array references the caller passed.
 */
using UnityEngine;

public class ChallangeItem {
	public int Id;
	public int StartLevel;
	public int Duration;
	public int Hours;
	public int[] PrizeBoosters;
	public int[] CountBoosters;

	public ChallangeItem(int id, int level, int duration, int hours, int[] prize, int[] count) {
        Id = id;
		StartLevel = level;
		Duration = duration;
		Hours = hours;
		PrizeBoosters = prize;
		CountBoosters = count;
	}
}
