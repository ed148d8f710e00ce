// The start's commands for playing a level: fire a shot (at a point, or at a field cell with hit)
// and wait until it has resolved, show the field; and in print the best scores, the loaded bubbles,
// the streak, the shooter's booster modes, praise shown, bonus pick-ups (place:type) and the HUD's
// booster and colour buttons.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static partial class Program
{
	static partial void PlayCommands(Dictionary<string, Func<string, string>> commands)
	{
		commands["fire"] = Fire;
		commands["field"] = arg => Field();
		commands["hit"] = arg => { WaitUntil(Ready); return Fire(CellPoint(int.Parse(arg, CultureInfo.InvariantCulture))); };
	}

	/// <summary>
	/// fire X Y: runs until the shooter takes a shot (the field is in, the last shot has settled),
	/// aims at screen point X Y, releases, and runs until the shot has flown and landed, the field
	/// has settled and the falling bubbles are gone (each wait at most 10 s). Says so when the
	/// release took no shot.
	/// </summary>
	static string Fire(string arg)
	{
		WaitUntil(Ready);
		int shots = Globals.CountShots;
		string output = Execute("aim " + arg) + Execute("release");
		WaitUntil(ShotResolved);
		return Globals.CountShots == shots ? output + "no shot taken\n" : output;
	}

	static void WaitUntil(Func<bool> done)
	{
		for (int i = 0; i < 100 && !Engine.IsQuit && !done(); i++)
			Engine.Run(0.1f);
	}

	/// <summary>A release takes a shot (or nothing more can happen to one).</summary>
	static bool Ready()
	{
		return ShotResolved() && (Held() || LevelManager.Instance.allowPlay && PointerController.Instance.allowShow);
	}

	/// <summary>The level is over or left, or a dialog holds the shooter.</summary>
	static bool Held()
	{
		return Globals.gameType != GameType.InGame || LevelManager.Instance.complete || DialogManager.showList.Count > 0;
	}

	/// <summary>The screen point "X Y" of a field cell (its index as field shows it: a row's first index plus its place).</summary>
	static string CellPoint(int index)
	{
		GameAreaPlay area = GameAreaPlay.Instance;
		Vector3 world = area.bubblesAreaContainer.transform.TransformPoint(BubbleController.GetIndexCoordinate(index));
		Vector3 screen = Camera.main.WorldToScreenPoint(world);
		return string.Format(CultureInfo.InvariantCulture, "{0:0} {1:0}", screen.x, screen.y);
	}

	static bool ShotResolved()
	{
		if (Held())
			return true;
		GameAreaPlay area = GameAreaPlay.Instance;
		return !LevelManager.Instance.shotController.inFire && !area.inPositionCorrection && area.realiseFinished
			&& UnityEngine.Object.FindObjectsOfType<BubbleFreeManager>().Length == 0;
	}

	/// <summary>
	/// The field, one line a row from the top: each cell's colour code (2..6), a letter for a
	/// special (S stone, D death, I infect, B bomb, F frozen, C colour switch, L lock, M mystic,
	/// T turbid, P spider; an armed bomb with its counter, B9; a colour switch or lock with its colour,
	/// C3, L3)
	/// or "." for an empty cell; with the row's screen height.
	/// </summary>
	static string Field()
	{
		StringBuilder sb = new StringBuilder();
		GameAreaPlay area = GameAreaPlay.Instance;
		int width = GBB.gameAreaWidth;
		int max = 0;
		foreach (int key in area.bubblesData.Keys)
		{
			if (area.bubblesData[key].bubbleSpecial != BubbleSpec.NONE && key > max)
				max = key;
		}
		int first = 1;
		while (first <= max)
		{
			int count = BubbleController.GetIndexPosition(first)["isLineSmall"] == 1 ? width - 1 : width;
			Vector3 world = area.bubblesAreaContainer.transform.TransformPoint(BubbleController.GetIndexCoordinate(first));
			Vector3 screen = Camera.main.WorldToScreenPoint(world);
			sb.Append(string.Format(CultureInfo.InvariantCulture, "row {0,3} y {1,4:0}: ", first, screen.y));
			if (count == width - 1)
				sb.Append(' ');
			for (int i = first; i < first + count; i++)
			{
				BubbleInfo info;
				sb.Append(area.bubblesData.TryGetValue(i, out info) ? Cell(info) : ".");
				sb.Append(' ');
			}
			sb.AppendLine();
			first += count;
		}
		return sb.ToString();
	}

	static string Cell(BubbleInfo info)
	{
		switch (info.bubbleSpecial)
		{
			case BubbleSpec.NONE: return ".";
			case BubbleSpec.BASE: return info.color.ToString(CultureInfo.InvariantCulture);
			case BubbleSpec.BOMB: return info.counter > 100 ? "B" : "B" + info.counter;
			case BubbleSpec.STONE: return "S";
			case BubbleSpec.SPIDER: return "P";
			case BubbleSpec.DEATH: return "D";
			case BubbleSpec.INFECT: return "I";
			case BubbleSpec.FREEZ: return "F";
			case BubbleSpec.COLORSWICH: return "C" + info.color.ToString(CultureInfo.InvariantCulture);
			case BubbleSpec.LOCK: return "L" + info.color.ToString(CultureInfo.InvariantCulture);
			case BubbleSpec.MYSTIC: return "M";
			case BubbleSpec.TURBID: return "T";
			default: return "?";
		}
	}

	static partial void PrintPlay(StringBuilder sb)
	{
		sb.AppendLine("best scores: " + string.Join(" ", global::Main.user.levelsHistory));
		if (Globals.gameType != GameType.InGame || Level.Instance.current == null)
			return;
		ShotManager shooter = LevelManager.Instance.shotManager;
		List<GameObject> loaded = shooter.CurrentBubbles;
		sb.AppendLine("current: " + Describe(loaded.Count > 0 ? loaded[0] : null));
		sb.AppendLine("next: " + Describe(loaded.Count > 1 ? loaded[1] : null));
		sb.AppendLine(string.Format("streak: {0}", GBB.Streak));
		sb.AppendLine(string.Format("loaded: {0}", loaded.Count));
		sb.AppendLine("full pointer: " + (LevelManager.Instance.shotController.pointerAllStepsShow ? "yes" : "no"));
		List<string> shown = new List<string>();
		foreach (GameObject greeting in UnityEngine.Object.FindObjectOfType<GreetingManager>().greetings)
			if (greeting.activeSelf)
				shown.Add(greeting.name);
		sb.AppendLine("praise: " + string.Join(" ", shown));
		List<string> pickups = new List<string>();
		foreach (KeyValuePair<int, GameObject> pair in BonusesObjectsController.Instance.currentBonuses)
			pickups.Add(pair.Key + ":" + pair.Value.GetComponent<BonusObjectManager>().type);
		pickups.Sort();
		sb.AppendLine("pickups: " + string.Join(" ", pickups));
		MainGame hud = UnityEngine.Object.FindObjectOfType<MainGame>();
		if (hud != null)
		{
			sb.AppendLine("hud boosters: " + Icons(hud.boostersHolder.transform));
			sb.AppendLine("hud bubbles: " + Icons(hud.boostersBubbleHolder.transform));
			List<string> colours = new List<string>();
			foreach (BubbleIcon icon in hud.boostersBubbleHolder.GetComponentsInChildren<BubbleIcon>())
				colours.Add(icon.BubbleColor.ToString(CultureInfo.InvariantCulture));
			sb.AppendLine("hud colours: " + string.Join(" ", colours));
		}
	}

	/// <summary>The booster buttons shown in a HUD holder, in order (the n-th for "pick n"): type and count.</summary>
	static string Icons(Transform holder)
	{
		List<string> icons = new List<string>();
		foreach (Transform child in holder)
		{
			BoosterIcon icon = Held<BoosterIcon>(child.gameObject);
			if (icon != null && icon.booster != null && child.gameObject.activeInHierarchy)
				icons.Add(icon.booster.type + " " + icon.booster.count);
		}
		return string.Join(", ", icons);
	}

	/// <summary>A loaded bubble: its colour code, or its special kind.</summary>
	static string Describe(GameObject bubble)
	{
		if (bubble == null)
			return "none";
		BubbleManager manager = bubble.GetComponent<BubbleManager>();
		BubbleInfo data = manager.bubbleController.bubbleData;
		return data.bubbleSpecial == BubbleSpec.BASE ? data.color.ToString(CultureInfo.InvariantCulture) : data.bubbleSpecial.ToString();
	}
}
