/// <summary>
/// Values are explicit, not in declared order: DEATH=7, SPIDER=8, ANY=18, and 12–13 unused.
/// </summary>
public enum BubbleType
{
	EMPTY,
	RANDOM,
	PURPLE,
	BLUE,
	GREEN,
	YELLOW,
	STONE,
	SPIDER = 8,
	DEATH = 7,
	INFECT = 9,
	BOMB = 11,
	FREEZ = 10,
	RAINBOW = 14,
	FIREBALL = 15,
	AQUABALL = 16,
	LIGHTBALL = 17,
	COLORSWICH = 19,
	LOCK = 20,
	MYSTIC = 21,
	TURBID = 22,
	ANY = 18
}
