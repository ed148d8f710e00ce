/// <summary>
/// Gift kinds: NONE is zero and the default, and COINS is one.
/// </summary>
public enum TypeGift
{
	NONE,
	COINS
}
