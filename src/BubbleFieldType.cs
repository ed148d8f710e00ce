/// <summary>
/// Bubble field kinds; EMPTY is zero, the default for unset values.
/// </summary>
public enum BubbleFieldType
{
	EMPTY,
	STANDART,
	SPECIAL
}
