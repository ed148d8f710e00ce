/// <summary>
/// Not a shop item, so it is not in Booster.list; only its bee count is used.
/// </summary>
public class BoosterAddBonus : Booster
{
	/// <summary>
	/// Bee bonuses placed when the help booster is applied.
	/// </summary>
	public static int COUNT_BEE = 3;
}
