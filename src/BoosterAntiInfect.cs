/// <summary>
/// Not a shop item, so it is not in Booster.list; only its counter is used.
/// </summary>
public class BoosterAntiInfect : Booster
{
	/// <summary>
	/// How many times an infection spread to a neighbour.
	/// </summary>
	public static int CountInfect = 0;
}
