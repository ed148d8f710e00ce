/// <summary>
/// Bubble specs numbered 0 to 17 in declared order, NONE first and ANY last.
/// </summary>
public enum BubbleSpec
{
	NONE,
	BASE,
	STONE,
	SPIDER,
	DEATH,
	INFECT,
	BOMB,
	FREEZ,
	COLORSWICH,
	LOCK,
	MYSTIC,
	RAINBOW,
	FIREBALL,
	AQUABALL,
	LIGHTBALL,
	PARTCHAIN,
	TURBID,
	ANY
}
