/// <summary>
/// Goods kinds: coins is zero and the default, and rubys is one.
/// </summary>
public enum TypeGoods
{
	coins,
	rubys
}
