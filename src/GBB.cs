using UnityEngine;

/// <summary>
/// Board constants and the state shared by the field code: the colour palette, the grid sizes, the
/// level count, the pop streak, the GUI-over-field flag and the cover prefabs of every bubble kind.
/// </summary>
public static class GBB
{
	/// <summary>
	/// The four colour ids a level uses. Colour codes start at 2 (BaseBubble.SetColor shows
	/// icons[color - 2], blow clips are "blow_" + (color - 1), ScoreEffects and LockBubble tint 2
	/// green, 3 blue, 4 purple, 5 yellow, 6 red); red is not played. Level.LoadLevel shuffles this
	/// array in place on every load.
	/// </summary>
	public static int[] COLORS = new int[] {2, 3, 4, 5};

	/// <summary>
	/// Cells of a full row; the rows between are one cell shorter.
	/// </summary>
	public static int gameAreaWidth = 17;

	/// <summary>
	/// Cells across the field, the bound of an in-line position (BubblesEventsController compares
	/// inlinePosition with it, and with one less on a short row).
	/// </summary>
	public static int gameAreaSize = 17;

	/// <summary>
	/// Bubble diameter in the container's units: a full row of 17 is 20 units wide, so its middle
	/// is at x 10 where LevelManager puts the top board, and the container at x -9.5 (scale 0.95)
	/// spans the walls at -9.5 to 9.5.
	/// </summary>
	public static float bubbleSize = 20f / 17f;

	/// <summary>
	/// Row step in bubble sizes for a hexagonal packing: sqrt(3)/2.
	/// </summary>
	public static float bubbleHeight = 0.8660254f;

	public static int LEVEL_COUNT = 130;

	/// <summary>
	/// Levels 126 to 130 are daily-bonus levels outside every episode; they earn no map stars.
	/// </summary>
	public static int COUNT_BONUS_LEVEL = 5;

	/// <summary>
	/// Colour groups killed in a row; a kill scores 10 + 5 * Streak per bubble.
	/// </summary>
	public static int Streak = 0;

	/// <summary>
	/// True while the pointer is over a GUI element, so the field ignores clicks.
	/// </summary>
	public static bool UseGUI = false;

	/// <summary>
	/// Physics layer of the bubbles placed on the field.
	/// </summary>
	public static int IgnoreLayerBubble = 23;

	public static PhysicsMaterial2D bouncyMaterial;

	/// <summary>
	/// A rainbow ball matches every colour; its own colour is outside the palette but above 0, so
	/// the match check runs for it.
	/// </summary>
	private const int RAINBOW_COLOR = 100;

	/// <summary>
	/// Cover prefab class for each BubbleSpec, by its value. PARTCHAIN (15) is the chain laid over
	/// a locked row; a spider carries a plain coloured cover.
	/// </summary>
	private static readonly string[] coverClasses = new string[] {
		"BaseBubble",		// NONE
		"BaseBubble",		// BASE
		"StoneBubble",		// STONE
		"BaseBubble",		// SPIDER
		"DeathBubble",		// DEATH
		"InfectBubble",		// INFECT
		"BombBubble",		// BOMB
		"FrozenBubble",		// FREEZ
		"ColorSwichBubble",	// COLORSWICH
		"LockBubble",		// LOCK
		"MysticBubble",		// MYSTIC
		"RainbowBubble",	// RAINBOW
		"FireBubble",		// FIREBALL
		"AquaBubble",		// AQUABALL
		"LightBubble",		// LIGHTBALL
		"LockChain",		// PARTCHAIN
		"TurbidBubble",		// TURBID
		"BaseBubble"		// ANY
	};

	/// <summary>
	/// Icon names for the colour codes 2 to 6, in icon order (icons[color - 2]).
	/// </summary>
	private static readonly string[] iconColors = new string[] {"green", "blue", "purple", "yellow", "red"};

	private static GameObject[] _baseFieldObject;

	/// <summary>
	/// Cover prefabs indexed by (int)BubbleSpec; index 15 is the lock chain. No scene assigns them,
	/// so they are made on first use from the prefab of each cover class, with a blank icon per
	/// colour as an inspector would have set them.
	/// </summary>
	public static GameObject[] BaseFieldObject {
		get {
			if (_baseFieldObject == null || _baseFieldObject[(int)BubbleSpec.BASE] == null) {
				_baseFieldObject = new GameObject[coverClasses.Length];
				for (int i = 0; i < coverClasses.Length; i++) {
					_baseFieldObject[i] = MakeCover(coverClasses[i]);
				}
			}
			return _baseFieldObject;
		}
	}

	private static GameObject MakeCover(string className) {
		GameObject prefab = Resources.Load<GameObject>("Prefabs/" + className);
		if (className == "LockChain") {
			// LockBubble fades the sprites found in the chain.
			if (prefab.GetComponent<SpriteRenderer>() == null) {
				prefab.AddComponent<SpriteRenderer>();
			}
			return prefab;
		}
		BaseBubble bubble = prefab.GetComponent<BaseBubble>();
		if (bubble.icons == null || bubble.icons.Length == 0) {
			bubble.icons = ColorSprites(className);
		}
		FrozenBubble frozen = bubble as FrozenBubble;
		if (frozen != null && (frozen.frozen == null || frozen.frozen.Length == 0)) {
			frozen.frozen = ColorSprites(className + "_frozen");
		}
		return prefab;
	}

	private static Sprite[] ColorSprites(string prefix) {
		Sprite[] sprites = new Sprite[iconColors.Length];
		for (int i = 0; i < iconColors.Length; i++) {
			sprites[i] = Resources.Load<Sprite>("Bubbles/" + prefix + "_" + iconColors[i]);
		}
		return sprites;
	}

	/// <summary>
	/// The colour a bubble of this kind gets when it is made, by the rules Level.LoadLevel uses:
	/// coloured kinds draw a field colour, stone, infect, bomb and mystic have none (-1), death has
	/// -100. Of the shot balls only the rainbow takes part in colour matching.
	/// </summary>
	public static int GetBaseColor(BubbleSpec spec) {
		switch (spec) {
		case BubbleSpec.BASE:
		case BubbleSpec.SPIDER:
		case BubbleSpec.FREEZ:
		case BubbleSpec.COLORSWICH:
		case BubbleSpec.LOCK:
		case BubbleSpec.TURBID:
			return Level.Instance.GetColor();
		case BubbleSpec.DEATH:
			return -100;
		case BubbleSpec.RAINBOW:
			return RAINBOW_COLOR;
		default:
			return -1;
		}
	}

	/// <summary>
	/// The starting counter of a bubble of this kind: bomb, infect and turbid bubbles start at
	/// 10000 (a bomb above 100 is not armed yet; arming sets 10, or 9 for one out of a mystic
	/// bubble), every other kind at 0.
	/// </summary>
	public static int GetBaseCounter(BubbleSpec spec) {
		switch (spec) {
		case BubbleSpec.BOMB:
		case BubbleSpec.INFECT:
		case BubbleSpec.TURBID:
			return 10000;
		default:
			return 0;
		}
	}
}
