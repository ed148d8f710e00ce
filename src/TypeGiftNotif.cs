/// <summary>
/// Gift notification kinds numbered 0 to 6 in order, NONE first.
/// </summary>
public enum TypeGiftNotif
{
	NONE,
	COINS,
	RUBYS,
	WATER,
	LIGHT,
	FIRE,
	SHARP
}
