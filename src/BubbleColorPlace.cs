/// <summary>
/// Pairs an int Index with an int Color; both default to zero.
/// </summary>
internal struct BubbleColorPlace
{
	public int Index;

	public int Color;
}
