// The start's commands for the map: scroll it (the player's drag), tap a booster icon of the level
// start dialog; and in print: that dialog's boosters and stars, the chips in view, the gates and
// balloons in view, the unlocked episodes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static partial class Program
{
	static partial void MapCommands(Dictionary<string, Func<string, string>> commands)
	{
		// scroll Y: drags the map to the normalised scroll position Y (0 bottom .. 1 top).
		commands["scroll"] = arg =>
		{
			global::Map.Instance.scrollRect.normalizedPosition = new Vector2(0f, float.Parse(arg, CultureInfo.InvariantCulture));
			Engine.Run(0.1f);
			return "";
		};
		// booster N: taps the N-th booster icon of the level start dialog (its start boosters, then
		// its bubbles).
		commands["booster"] = arg =>
		{
			List<LevelStartBoosterIcon> icons = LevelStartIcons();
			int n = int.Parse(arg, CultureInfo.InvariantCulture);
			if (n < 1 || n > icons.Count)
				return "no booster " + arg + "\n";
			icons[n - 1].button.OnPointerClick(null);
			Engine.Run(0.5f);
			return "";
		};
	}

	static partial void PrintMap(StringBuilder sb)
	{
		if (DialogManager.showList.Count > 0 && DialogManager.showList[DialogManager.showList.Count - 1] is LevelStart)
		{
			List<string> icons = new List<string>();
			foreach (LevelStartBoosterIcon icon in LevelStartIcons())
				icons.Add(icon.booster.type + (icon.lock_ico.enabled ? " locked" : " " + icon.booster.count));
			sb.AppendLine("level start boosters: " + string.Join(", ", icons));
			int stars = 0;
			foreach (GameObject star in new[] { LevelStart.Instance.star1, LevelStart.Instance.star2, LevelStart.Instance.star3 })
				stars += star.activeSelf ? 1 : 0;
			sb.AppendLine("level start stars: " + stars);
		}
		global::Map map = global::Map.Instance;
		if (map == null || !map.gameObject.activeInHierarchy)
			return;
		List<string> chips = new List<string>();
		foreach (LevelChip chip in map.levelChipsList)
		{
			if (chip.gameObject.activeInHierarchy)
				chips.Add(chip.id + ":" + ChipState(chip));
		}
		sb.AppendLine("chips: " + string.Join(" ", chips));
		List<string> gates = new List<string>();
		foreach (EpisodeUnlockItem gate in map.episodes)
		{
			if (gate.gameObject.activeInHierarchy)
				gates.Add(gate.name);
		}
		sb.AppendLine("gates: " + string.Join(" ", gates));
		List<string> balloons = new List<string>();
		foreach (Balloon balloon in UnityEngine.Object.FindObjectsOfType<Balloon>())
			balloons.Add(balloon.name + " " + balloon.textMash.text);
		sb.AppendLine("balloons: " + string.Join(", ", balloons));
		sb.AppendLine("unlocked episodes: " + string.Join(" ", global::Main.user.unlockedEpisodes));
	}

	static List<LevelStartBoosterIcon> LevelStartIcons()
	{
		List<LevelStartBoosterIcon> icons = new List<LevelStartBoosterIcon>();
		foreach (GameObject row in new[] { LevelStart.Instance.boosters, LevelStart.Instance.boosterBubble })
		{
			foreach (Transform child in row.transform)
			{
				if (child.gameObject.activeInHierarchy)
					icons.Add(child.GetComponent<LevelStartBoosterIcon>());
			}
		}
		return icons;
	}

	/// <summary>A chip as the player sees it: done with its stars (*), next, or locked (grey).</summary>
	static string ChipState(LevelChip chip)
	{
		if (chip.chipGreen.gameObject.activeSelf)
			return "next";
		if (chip.levelChip.material == Framework.DESATURATION)
			return "locked";
		int stars = 0;
		foreach (SpriteRenderer star in chip.starsList)
			stars += star.gameObject.activeSelf ? 1 : 0;
		return new string('*', stars);
	}
}
