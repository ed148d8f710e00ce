using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the boosters. Each booster is a single instance made by its own class; the ids are the
/// shop item ids, and the unlock level comes from the shop data.
/// </summary>
public class Booster
{
	public enum Type
	{
		FULLBOARD,
		THREE_BUBBLE,
		FULL_POINTER,
		SAVE_DEATH,
		DELETE_BOMB,
		RAINBOWBALL,
		FIREBALL,
		LIGHTBALL,
		AQUABALL,
		DELETE_DEATH,
		DELETE_INFECTION
	}

	// Shop item ids; the shop data uses the same ids.
	public const int ITEM_FULLBOARD = 1;
	public const int ITEM_THREE_BUBBLE = 2;
	public const int ITEM_FULL_POINTER = 3;
	public const int ITEM_SAVE_DEATH = 4;
	public const int ITEM_DELETE_BOMB = 5;
	public const int ITEM_RAINBOW = 6;
	public const int ITEM_FIREBALL = 7;
	public const int ITEM_LIGHTBALL = 8;
	public const int ITEM_AQUABALL = 9;
	public const int ITEM_LIFE = 20;
	public const int ITEM_OPEN_EPISODE = 21;
	public const int ITEM_PROGRESSIV_ACTION = 22;
	public const int ITEM_SAVE_BOMB = 23;
	public const int ITEM_EXTRA_BUBBLES = 24;
	public const int ITEM_FORTUNE = 25;

	/// <summary>
	/// Every booster, in shop id order. The save stores the counts by index in this order, so a
	/// new booster goes at the end.
	/// </summary>
	public static Booster[] list;

	/// <summary>
	/// Bubble pictures named "color" plus the colour id, used by the colour buttons in the game.
	/// </summary>
	public static Sprite[] mainTexture;

	public int id;
	public Type type;
	public int count;
	public int levelNeed;
	/// <summary>
	/// Stars needed besides the level; 0 means none.
	/// </summary>
	public int star;
	public string title;
	public string hintText;
	public GameObject icon;
	public BoosterIcon item;
	public bool isBubble;
	public bool chooseOnLevelStart;
	/// <summary>
	/// false makes the button usable once per level.
	/// </summary>
	public bool repeat = true;
	public List<TaskManager.Type> disabledOnLevels;

	/// <summary>
	/// Bubbles on the field this booster works on (bombs, death bubbles).
	/// </summary>
	protected int _countBubble;

	/// <summary>
	/// Runs after the shop data, the config icons and the localization are ready, because each
	/// booster reads them when its class is first used.
	/// </summary>
	public static void Initialize()
	{
		list = new Booster[] {
			BoosterFullBoard.instance,
			BoosterFullBubble.instance,
			BoosterFullPointer.instance,
			BoosterSaveLive.instance,
			BoosterDeleteBomb.instance,
			BoosterRainbow.instance,
			BoosterFireBall.instance,
			BoosterLightBall.instance,
			BoosterAquaBall.instance
		};

		mainTexture = new Sprite[GBB.COLORS.Length];
		for (int i = 0; i < GBB.COLORS.Length; i++)
		{
			mainTexture[i] = Resources.Load<Sprite>("Bubbles/color" + GBB.COLORS[i]);
		}
	}

	/// <summary>
	/// The booster with this shop id, or null.
	/// </summary>
	public static Booster GetBoosterByType(int id)
	{
		foreach (Booster booster in list)
		{
			if (booster.id == id)
				return booster;
		}
		return null;
	}

	/// <summary>
	/// The boosters offered on the level start dialog, locked ones included: the ones that are not
	/// bubbles (the dialog lists the bubbles in a row of their own, and Play takes only non-bubbles).
	/// </summary>
	public static List<Booster> GetStartBoosters()
	{
		List<Booster> result = new List<Booster>();
		foreach (Booster booster in list)
		{
			if (!booster.isBubble)
				result.Add(booster);
		}
		return result;
	}

	/// <summary>
	/// Unlocked boosters that are not bubbles. With onlyAllowed, those not allowed on the task type
	/// are left out; without it they stay in the list and the caller shows them deactivated.
	/// </summary>
	public static List<Booster> GetUnlockedBoosters(TaskManager.Type taskType, bool onlyAllowed = true)
	{
		List<Booster> result = new List<Booster>();
		foreach (Booster booster in list)
		{
			if (booster.isBubble || !booster.IsUnlocked())
				continue;
			if (onlyAllowed && !booster.AllowedOnLevel(taskType))
				continue;
			result.Add(booster);
		}
		return result;
	}

	/// <summary>
	/// Bubble boosters: only the unlocked ones with onlyUnlocked (in the game), all of them without
	/// (the level start dialog shows the locked ones with a lock).
	/// </summary>
	public static List<Booster> GetUnlockedBubble(bool onlyUnlocked)
	{
		List<Booster> result = new List<Booster>();
		foreach (Booster booster in list)
		{
			if (!booster.isBubble)
				continue;
			if (onlyUnlocked && !booster.IsUnlocked())
				continue;
			result.Add(booster);
		}
		return result;
	}

	/// <summary>
	/// Unlocked from the level it is needed on (the next level to play counts, so its tutorial can
	/// show it). Its stars are not asked: the level start sells it and the game shows it by the
	/// level alone, so one bought before the stars is used.
	/// </summary>
	private bool IsUnlocked()
	{
		return Main.user.levelsHistory.Count + 1 >= levelNeed;
	}

	public bool AllowedOnLevel(TaskManager.Type taskType)
	{
		return disabledOnLevels == null || !disabledOnLevels.Contains(taskType);
	}

	/// <summary>
	/// The picture of the booster's icon.
	/// </summary>
	public Sprite GetIcon()
	{
		return icon.GetComponent<Image>().sprite;
	}

	public void SetIcon(Image image)
	{
		image.sprite = GetIcon();
	}

	/// <summary>
	/// Shows the new count on the booster's button, if it has one, and saves it.
	/// </summary>
	public void UpdateCount()
	{
		if (item != null)
		{
			item.UpdateCount();
			item.UpdateCost();
		}
		LocalStorage.Save();
	}

	/// <summary>
	/// Called by each booster as a charge is spent: records the use.
	/// </summary>
	public virtual void activate()
	{
		EventAnalysis.flurryController.Events(EventAnalysis._Boost_Use, "level", Level.Instance.current.id.ToString(), "boost", type.ToString());
	}

	/// <summary>
	/// The button works only while there are bubbles on the field for the booster to act on.
	/// </summary>
	internal virtual void UpdateState()
	{
		if (item == null)
		{
			return;
		}
		if (_countBubble > 0)
		{
			item.button.interactable = true;
			DisplayUtils.CancelDesaturateImage(item.boosterIcon);
		}
		else
		{
			item.button.interactable = false;
			DisplayUtils.DesaturateImage(item.boosterIcon);
		}
	}
}
