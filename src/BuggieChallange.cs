using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The timed challenge: on reaching a challenge's start level, the player has Hours hours to
/// complete Duration more levels, and wins its boosters. Each challenge is played once. The
/// running challenge is kept in PlayerPrefs ("challange_id", "challange_start_time",
/// "challange_start_level"; "challange_done_&lt;id&gt;" once played). Off while
/// GameConfig.EnableChallenge is false.
/// </summary>
public class BuggieChallange
{
	private static BuggieChallange _instance;

	public static BuggieChallange Instance
	{
		get
		{
			if (_instance == null)
				_instance = new BuggieChallange();
			return _instance;
		}
	}

	private List<ChallangeItem> challanges = new List<ChallangeItem> {
		new ChallangeItem(1, 20, 5, 24, new int[] { Booster.ITEM_FIREBALL, Booster.ITEM_LIGHTBALL }, new int[] { 1, 1 }),
		new ChallangeItem(2, 40, 7, 48, new int[] { Booster.ITEM_AQUABALL, Booster.ITEM_FULL_POINTER }, new int[] { 2, 2 }),
		new ChallangeItem(3, 70, 10, 72, new int[] { Booster.ITEM_RAINBOW, Booster.ITEM_FULLBOARD }, new int[] { 2, 3 })
	};

	private ChallangeItem current;
	private int startTime;
	private int startLevel;
	private SimpleTimer _challangeTimer;

	/// <summary>
	/// Counts down the running challenge's time.
	/// </summary>
	public SimpleTimer ChallangeTimer
	{
		get { return _challangeTimer; }
	}

	private BuggieChallange()
	{
		int id = PlayerPrefs.GetInt("challange_id", 0);
		current = challanges.Find(item => item.Id == id);
		startTime = PlayerPrefs.GetInt("challange_start_time", 0);
		startLevel = PlayerPrefs.GetInt("challange_start_level", 0);
	}

	/// <summary>
	/// True when finishing the level with this number of completed levels starts a challenge.
	/// </summary>
	public bool CheckChallage(int level)
	{
		if (!GameConfig.EnableChallenge || current != null)
			return false;
		ChallangeItem item = challanges.Find(c => c.StartLevel == level);
		return item != null && PlayerPrefs.GetInt("challange_done_" + item.Id, 0) == 0;
	}

	public void StartChallage(int level)
	{
		current = challanges.Find(c => c.StartLevel == level);
		startTime = Main.GetUnixTime();
		startLevel = level;
		PlayerPrefs.SetInt("challange_id", current.Id);
		PlayerPrefs.SetInt("challange_start_time", startTime);
		PlayerPrefs.SetInt("challange_start_level", startLevel);
		StartTimer(current.Hours * 3600);
	}

	/// <summary>
	/// After a restart the countdown is set again from the saved start time; when the time is up
	/// without the goal reached, the challenge is lost.
	/// </summary>
	public void CheckTimeGift()
	{
		if (current == null)
			return;
		int left = current.Hours * 3600 - (Main.GetUnixTime() - startTime);
		if (left > 0)
		{
			if (_challangeTimer == null)
				StartTimer(left);
			return;
		}
		if (!isCompliteChallange())
		{
			EventAnalysis.ChallangeAnalytics(StateChallange.LOSE.ToString(), startLevel, Progress(), Main.GetUnixTime() - startTime);
			Finish();
		}
	}

	/// <summary>
	/// Levels done against the goal, e.g. "3/5".
	/// </summary>
	public string GetLevelInfo()
	{
		return Mathf.Min(Main.user.levelsHistory.Count - startLevel, current.Duration) + "/" + current.Duration;
	}

	/// <summary>
	/// Shows the running challenge's goal and progress.
	/// </summary>
	public void InitInfo()
	{
		if (!isAvailableChallange())
			return;
		Alert.Instance.ShowMessage(Localization.t("challange_descr", current.Duration, current.Hours, GetLevelInfo()), Localization.t("challange_title"));
	}

	public bool isAvailableChallange()
	{
		return GameConfig.EnableChallenge && current != null;
	}

	public bool isCompliteChallange()
	{
		return current != null && Main.user.levelsHistory.Count - startLevel >= current.Duration;
	}

	/// <summary>
	/// Gives the prize boosters of a completed challenge and shows the first of them.
	/// </summary>
	public void ShowGift()
	{
		Booster first = null;
		for (int i = 0; i < current.PrizeBoosters.Length; i++)
		{
			Booster booster = Booster.GetBoosterByType(current.PrizeBoosters[i]);
			booster.count += current.CountBoosters[i];
			booster.UpdateCount();
			if (first == null)
				first = booster;
		}
		EventAnalysis.ChallangeAnalytics(StateChallange.COMPLETE.ToString(), startLevel, Progress(), Main.GetUnixTime() - startTime);
		Finish();
		BoosterBought.Instance.InitInfo(first);
	}

	private float Progress()
	{
		return Mathf.Min(Main.user.levelsHistory.Count - startLevel, current.Duration) / (float)current.Duration;
	}

	private void StartTimer(int seconds)
	{
		_challangeTimer = SimpleTimer.SetTimeout(OnTimeOver, seconds);
		_challangeTimer.IsGlobal = true;
	}

	private void OnTimeOver()
	{
		_challangeTimer = null;
		CheckTimeGift();
	}

	/// <summary>
	/// Marks the challenge played and clears it.
	/// </summary>
	private void Finish()
	{
		PlayerPrefs.SetInt("challange_done_" + current.Id, 1);
		PlayerPrefs.DeleteKey("challange_id");
		SimpleTimer.RemoveTimer(_challangeTimer);
		_challangeTimer = null;
		current = null;
		StatusBar.Instance.challangeSetting.CloseChallage();
	}
}
