/// <summary>
/// Daily gift kinds numbered 1 to 3, so zero names no member.
/// </summary>
public enum TypeDailyGift
{
	GOLD = 1,
	RUBY,
	BOOSTER
}
