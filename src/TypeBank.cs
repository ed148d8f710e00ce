/// <summary>
/// Bank kinds: Coins is zero and the default, and Rubys is one.
/// </summary>
public enum TypeBank
{
	Coins,
	Rubys
}
