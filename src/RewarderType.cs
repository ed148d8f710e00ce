/// <summary>
/// Reward kinds: COIN is zero and the default, and CHEST is one.
/// </summary>
public enum RewarderType
{
	COIN,
	CHEST
}
