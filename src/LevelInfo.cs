/*
 * Data for one level: its id, star thresholds, bubble layout, shot count, cumulative colour tables
 * (equal quarters by default), episode number and score fields.
 */
using System;
using UnityEngine;

public class LevelInfo 
{
	public int id;

	public long[] scoresStars;

	public BubbleInfo[] bubbleInfo;

	public int countInStash;

	public int locked;

	public bool bonus;

	public int[] probability = new int[] {25,50,75,100};

	public int[] probabilityShot = new int[] {25,50,75,100};

	public float scaleScore = 1;

	public int skip = 1000;

	public int episodeId;

	public uint topScore;

	public int ballsCount;

	public TaskManager.Type taskType;

	public uint bestScore;

	public uint taskId = 1;

	public uint seed;

	public bool firstTime = true;

	public int lastScores;

}
