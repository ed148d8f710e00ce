/*
 * Holds the level being played, its score, and the rules for stars and coin rewards. Initialize
 * picks the LevelInfo from LevelsData. InitializeLevel then runs LoadLevel on stored or supplied
 * JSON, which fills the LevelInfo and shuffles GBB.COLORS. It then turns each field entry into a
 * BubbleInfo, records the colours used in colorLevel, sets up the shot manager and hands the
 * bubbles to GameAreaPlay. GetColor and GetColorInLevel draw colours from cumulative percentage
 * tables.
 */
using UnityEngine;
using System.Collections.Generic;

class Level
{
	public LevelInfo current;

	private int _score;
	public int Score
	{
		get
		{
			return _score;
		}
		set
		{
			_score = value;
			// Every write, including += from other managers and the reset in LoadLevel, raises
			// OnScoresChange.
			GameEvents.OnScoresChange.Invoke();
		}
	}
		

	private static Level _level = null;
	public static Level Instance
	{
		get {
			if (_level == null) {
				_level = new Level ();
				return _level;
			}
			return _level;
		}
	}

	public static int moves;
	public static int time;

	public List<int> colorLevel;

	public void Initialize(int level) {
		current = LevelsData.getLevel(level);
		current.taskType = TaskManager.Type.REACH_SCORE;
	}

	public void InitializeLevel() {
		LoadLevel(LevelsData.getLevelData (current.id), current.id);
	}

	public void InitializeLevel(JSONObject json){
		LoadLevel (json, current.id);
	}
		
	/// <summary>
	/// Thresholds are strict: with stars {1000, 2000, 3000}, 3000 gives 2 stars and 3001 gives 3.
	/// scoresStars[0] is never read, so every score earns at least 1.
	/// </summary>
	internal int GetStarsCount(long scores, LevelInfo level = null){
		if (level == null)
			level = current;
		if (scores > level.scoresStars [2])
			return 3;
		if( scores > level.scoresStars [1])
			return 2;
		return 1;
	}

	/// <summary>
	/// Only levels outside every episode (episodeId -1) pay these coins, tiered by the same star
	/// thresholds.
	/// </summary>
	internal int GetDialyBonusCoins(long scores, LevelInfo level = null){
		if (level == null)
			level = current;
		if (level.episodeId != -1)
			return 0;
		if (scores > level.scoresStars [2])
			return 4000;
		if ( scores > level.scoresStars [1])
			return 2000;
		return 1000;
	}

	/// <summary>
	/// Pays only episode levels. The first call for a level stores a PlayerPrefs key whatever the
	/// score, so that call pays 250/150/50 and later calls pay 50/25/10.
	/// </summary>
	internal int GetCoinsLevel(long scores, LevelInfo level = null){
		if (level == null)
			level = current;
		if (level.episodeId == -1)
			return 0;
		bool isComplite = PlayerPrefs.HasKey ("complite_level_" + level.id);
		if (isComplite == false)
			PlayerPrefs.SetInt ("complite_level_" + level.id, 1);
		if (scores > level.scoresStars [2])
			return isComplite ? 50 : 250;
		if (scores > level.scoresStars [1])
			return isComplite ? 25 : 150;
		return isComplite ? 10 : 50;
	}
		
	public static int GetOffset(){
		return 0;
	}

	public static void OnMoveEndHandler() {
		// moves -= 1 runs before Clamp, so moves is lowered and then floored at 0.
		moves = Mathf.Clamp(moves -= 1, 0, int.MaxValue);
	}

	private void LoadLevel (JSONObject json, int id) {
		LevelInfo l = LevelsData.getLevel (id);
		current = l;
		l.id = id;

		// One slot more than the field entries. Field bubbles fill slots 1..n in order, and slot 0
		// later gets an empty NONE bubble.
		l.bubbleInfo = new BubbleInfo[json ["field"].list.Count + 1]; 
		BubbleInfo bubble = null;
		JSONObject field = json ["field"];

		if (json.HasField ("bonus"))
			l.bonus = true;

		l.countInStash = (int)json ["shot"].n;
		l.scoresStars = new long[]{(long)json ["point1"].n, (long)json ["point2"].n, (long)json ["point3"].n};

		// p1..p3 are percentages turned into cumulative bounds; 40, 30 and 20 give {40, 70, 90,
		// 100}.
		if (json.HasField ("p1"))
			l.probability = new int[] {(int)json ["p1"].n, (int)(json ["p1"].n + json ["p2"].n), (int)(json ["p1"].n + json ["p2"].n + json ["p3"].n), 100};
		if (json.HasField ("ps1")) 
			l.probabilityShot = new int[] {(int)json ["ps1"].n, (int)(json ["ps1"].n + json ["ps2"].n), (int)(json ["ps1"].n + json ["ps2"].n + json ["ps3"].n), 100};
		if (json.HasField ("ss"))
			l.scaleScore = json ["ss"].n;
		Score = 0;

		// episodeId becomes the 1-based index of the first episode whose last level is at least
		// the id, or -1 if the id passes every end. An empty list leaves it unchanged.
		for (int i = 0; i < Map.Instance.episodeEndLevels.Count; i++) {
			if (l.id <= Map.Instance.episodeEndLevels [i]) {
				l.episodeId = i + 1;
				break;
			} else {
				l.episodeId = -1;
			}
		}

		// Five random swaps with slot 0 change which colour indices 0-3 stand for. PURPLE..BLUE
		// and GetColor use those indices, so the shuffle must come before the field loop.
		for (int k = 0; k < 5; k++) {
			// The float range below Length, cast to int, gives 0 to Length-1.
			int rnd = (int)Random.Range (0f, GBB.COLORS.Length - 0.1f);
			int tmp = GBB.COLORS [rnd];
			GBB.COLORS [rnd] = GBB.COLORS [0];
			GBB.COLORS [0] = tmp;
		}

		int slot = 1;
		// Collects each distinct colour placed. EMPTY, BOMB, STONE, DEATH, INFECT and MYSTIC add
		// none.
		colorLevel = new List<int> ();
		foreach (JSONObject row in json["field"].list) {
			bubble = new BubbleInfo ();
			switch ((BubbleType)row.n) {
			case BubbleType.EMPTY:
				bubble.bubbleSpecial = BubbleSpec.NONE;
				break;
			case BubbleType.RANDOM:
				bubble.bubbleSpecial = BubbleSpec.BASE;
				bubble.color = GetColor ();
				if (colorLevel.Contains (bubble.color) == false)
					colorLevel.Add (bubble.color);
				break;
			case BubbleType.PURPLE:
				bubble.bubbleSpecial = BubbleSpec.BASE;
				bubble.color = GBB.COLORS [0];
				if (colorLevel.Contains (bubble.color) == false)
					colorLevel.Add (bubble.color);
				break;
			case BubbleType.GREEN:
				bubble.bubbleSpecial = BubbleSpec.BASE;
				bubble.color = GBB.COLORS [1];
				if (colorLevel.Contains (bubble.color) == false)
					colorLevel.Add (bubble.color);
				break;
			case BubbleType.YELLOW:
				bubble.bubbleSpecial = BubbleSpec.BASE;
				bubble.color = GBB.COLORS [2];
				if (colorLevel.Contains (bubble.color) == false)
					colorLevel.Add (bubble.color);
				break;
			case BubbleType.BLUE:
				bubble.bubbleSpecial = BubbleSpec.BASE;
				bubble.color = GBB.COLORS [3];
				if (colorLevel.Contains (bubble.color) == false)
					colorLevel.Add (bubble.color);
				break;
			case BubbleType.BOMB:
				bubble.bubbleSpecial = BubbleSpec.BOMB;
				bubble.color = -1;
				bubble.counter = 10000;
				break;
			case BubbleType.STONE:
				bubble.bubbleSpecial = BubbleSpec.STONE;
				bubble.color = -1;
				break;
			case BubbleType.SPIDER:
				bubble.bubbleSpecial = BubbleSpec.SPIDER;
				bubble.color = GetColor ();
				if (colorLevel.Contains (bubble.color) == false)
					colorLevel.Add (bubble.color);
				break;
			case BubbleType.DEATH:
				bubble.bubbleSpecial = BubbleSpec.DEATH;
				bubble.color = -100;
				break;
			case BubbleType.INFECT:
				bubble.bubbleSpecial = BubbleSpec.INFECT;
				bubble.color = -1;
				bubble.counter = 10000;
				break;
			case BubbleType.FREEZ:
				bubble.bubbleSpecial = BubbleSpec.FREEZ;
				bubble.color = GetColor ();
				if (colorLevel.Contains (bubble.color) == false)
					colorLevel.Add (bubble.color);
				break;
			case BubbleType.COLORSWICH:
				bubble.bubbleSpecial = BubbleSpec.COLORSWICH;
				bubble.color = GetColor ();
				if (colorLevel.Contains (bubble.color) == false)
					colorLevel.Add (bubble.color);
				break;
			case BubbleType.MYSTIC:
				bubble.bubbleSpecial = BubbleSpec.MYSTIC;
				bubble.color = -1;
				break;
			case BubbleType.LOCK:
				bubble.bubbleSpecial = BubbleSpec.LOCK;
				bubble.color = GetColor ();
				if (colorLevel.Contains (bubble.color) == false)
					colorLevel.Add (bubble.color);
				break;
			case BubbleType.TURBID:
				bubble.bubbleSpecial = BubbleSpec.TURBID;
				bubble.color = GetColor ();
				bubble.counter = 10000;
				if (colorLevel.Contains (bubble.color) == false)
					colorLevel.Add (bubble.color);
				break;
			default:
				bubble.bubbleSpecial = BubbleSpec.BASE;
				bubble.color = GetColor ();
				if (colorLevel.Contains (bubble.color) == false)
					colorLevel.Add (bubble.color);
				break;
			}
			l.bubbleInfo [slot++] = bubble;
		}
			
		LevelManager.Instance.shotManager.Initialization(l.countInStash);
		LevelManager.Instance.allowPlay = true;

		BubbleInfo binfo = new BubbleInfo ();
		binfo.bubbleSpecial = BubbleSpec.NONE;
		l.bubbleInfo [0] = binfo;

		GameAreaPlay.Instance.Init(l.bubbleInfo);
	}

	public int GetColor(){
		return GBB.COLORS [GetProbabilityIndex (current.probability)];
	}

	/// <summary>
	/// Draws from the shot table. A colour that is absent from the field falls back to
	/// colorLevel[0], the first colour placed.
	/// </summary>
	public int GetColorInLevel() {
		var color = GBB.COLORS [GetProbabilityIndex (current.probabilityShot)];
		if (colorLevel.Contains(color))
			return color;
		return colorLevel[0];
	}
		
	/// <summary>
	/// probabil must hold ascending cumulative bounds. p is 0..99, so p 60 with {25,50,75,100}
	/// gives index 2. If no bound exceeds p, the result is 0.
	/// </summary>
	private int GetProbabilityIndex(int[] probabil){
		var p = Random.Range (0, 100);
		for (var i = 0; i < 4; i++) {
			if (p < probabil [i])
				return i;
		}
		return 0;
	}
}
