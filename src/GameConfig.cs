/*
 * Holds global tuning values, plus static copies of assets that are set in the Inspector. Awake
 * copies the Inspector fields into the static fields, so static code such as the booster
 * constructors can read them without a GameConfig reference. The boosters read BOOSTER_ICON_* when
 * their class is first used, so that first use must come after this Awake, or they copy null.
 * GetCostSkip turns a level number into a skip cost from a small table.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameConfig : MonoBehaviour
{
	public static int LIFE_RESTORE_TIME = 1800;

	public static int LEVELS_COUNT = 125;

	public static int MAP_SIZE = 167;

	public static int SCROLL_SIZE = 20730;

	public static bool EnableChallenge = false;

    public static bool EnableTreasure = true;

    public static bool EnableUpdateCost = true;

	public static int COUNT_BUBBLE_FINAL = 9;

	/// <summary>
	/// Each key is the lowest level at which its cost applies, and the keys are listed in rising
	/// order for GetCostSkip.
	/// </summary>
	private static Dictionary<int, int> levelSkipInfo = new Dictionary<int, int> {
		{ 0, 9 },
		{ 26, 19 },
		{ 56, 29 }
	};

    public static int CostProgressivMove = 18;

    public static int NumberShowFirst = 10;

    public static int NumberShowSecond = 5;

    public static bool ShowFirstBoost = true;

	public static bool ShowSecondBoost = true;

	public static int SHOW_CHARTBOOST_LEVEL = 8;

    public static int SHOW_RATEUS = 13;

    public static int SHOW_START_DG = 3;

    public static int SHOW_DAILY_BONUS = 15;

	public static float GRAVITY = 1.3f;

	public static float MASS = 1.5f;

	/// <summary>
	/// The instance fields from here on are set in the Inspector. Static code sees them only after
	/// Awake copies them.
	/// </summary>
	public GameObject shadow;

	public GameObject scoresAnimationGraphic;

	public GameObject boosterIconAddBlocker;

	public GameObject boosterIconAntiDeath;

	public GameObject boosterIconAntiFrozen;

	public GameObject boosterIconAntiInfect;

	public GameObject boosterIconFullBoard;

	public GameObject boosterIconFullBubble;

	public GameObject boosterIconFullPointer;

	public GameObject boosterIconSaveLife;

    public GameObject boosterIconDeleteBomb;

    public GameObject boosterIconAddBubble;

   public GameObject boosterIconClearLine;

    public GameObject boosterIconAddBonus;

	public GameObject boosterIconAquaBall;

	public GameObject boosterIconRainbowBall;

	public GameObject boosterIconLightBall;

	public GameObject boosterIconFireBall;

	public Transform mainCanvas;

	public Sprite[] typeGoods;

	public Sprite[] allCoins;

	public Sprite[] allRuby;

	/// <summary>
	/// These static fields are filled by Awake from the Inspector fields above.
	/// </summary>
	public static Sprite[] TYPE_GOODS;

	public static Sprite[] COINS;

	public static Sprite[] RUBYS;

	public static bool OnMap = false;

	public static GameObject SHADOW;
	
	public static GameObject SCORES_ANIMATION_GRAPHIC;

	public static GameObject COMBO_GRAPHIC;

	public static GameObject BOOSTER_ICON_ADD_BLOCKER;

	public static GameObject BOOSTER_ICON_ANTIDEATH;

	public static GameObject BOOSTER_ICON_ANTIFROZEN;

	public static GameObject BOOSTER_ICON_ANTIINFECT;

	public static GameObject BOOSTER_ICON_FULLBOARD;

	public static GameObject BOOSTER_ICON_FULLBUBBLE;

	public static GameObject BOOSTER_ICON_FULLPOINTER;

	public static GameObject BOOSTER_ICON_SAVELIFE;

	public static GameObject BOOSTER_ICON_DELETE_BOMB;

    public static GameObject BOOSTER_ICON_ADD_BUBBLE;

	public static GameObject BOOSTER_ICON_ADD_BONUS;

	public static GameObject BOOSTER_ICON_CLEAR_LINE;

	public static GameObject BOOSTER_ICON_RAINBOW;

	public static GameObject BOOSTER_ICON_FIREBALL;

	public static GameObject BOOSTER_ICON_LIGHTBALL;

	public static GameObject BOOSTER_ICON_AQUABALL;

	public static Transform MAIN_CANVAS;

    /// <summary>
    /// Only the last created GameConfig's values are kept, because each Awake overwrites the same
    /// static fields.
    /// </summary>
    private void Awake()
	{
		BOOSTER_ICON_ADD_BLOCKER = boosterIconAddBlocker;
		BOOSTER_ICON_ANTIDEATH = boosterIconAntiDeath;
		BOOSTER_ICON_ANTIFROZEN = boosterIconAntiFrozen;
		BOOSTER_ICON_ANTIINFECT = boosterIconAntiInfect;
		BOOSTER_ICON_FULLBOARD = boosterIconFullBoard;
		BOOSTER_ICON_FULLBUBBLE = boosterIconFullBubble;
		BOOSTER_ICON_FULLPOINTER = boosterIconFullPointer;
		BOOSTER_ICON_SAVELIFE = boosterIconSaveLife;
        BOOSTER_ICON_DELETE_BOMB = boosterIconDeleteBomb;
        BOOSTER_ICON_CLEAR_LINE = boosterIconClearLine;
        BOOSTER_ICON_ADD_BONUS = boosterIconAddBonus;
        BOOSTER_ICON_ADD_BUBBLE = boosterIconAddBubble;
        BOOSTER_ICON_AQUABALL = boosterIconAquaBall;
		BOOSTER_ICON_FIREBALL = boosterIconFireBall;
		BOOSTER_ICON_LIGHTBALL = boosterIconLightBall;
		BOOSTER_ICON_RAINBOW = boosterIconRainbowBall;
		MAIN_CANVAS = mainCanvas;
		TYPE_GOODS = typeGoods;
		COINS = allCoins;
		RUBYS = allRuby;
		SHADOW = shadow;
		SCORES_ANIMATION_GRAPHIC = scoresAnimationGraphic;
	}

	/// <summary>
	/// The table's entries are walked in the order listed, keeping the value of the last key not
	/// above level and stopping at the first key above it. For level 30: key 0 gives 9, key 26
	/// gives 19, and key 56 stops the walk, so the result is 19. Level 100 gives 29, and any
	/// negative level gives 0.
	/// </summary>
	public static int GetCostSkip(int level)
	{
		int costSkip = 0;
		foreach (KeyValuePair<int, int> pair in levelSkipInfo)
		{
			if (pair.Key <= level)
			{
				costSkip = pair.Value;
				continue;
			}
			// Because the keys rise, the first key above level ends the search.
			break;
		}
		return costSkip;
	}
}
