/// <summary>
/// Not a shop item, so it is not in Booster.list; only its counter is used.
/// </summary>
public class BoosterAddBlocker : Booster
{
	/// <summary>
	/// Blockers still standing; each destroyed one lowers it.
	/// </summary>
	public static int CountBlockers = 0;
}
