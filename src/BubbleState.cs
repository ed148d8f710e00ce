/// <summary>
/// Three bubble states, with unlock as zero and so the default.
/// </summary>
public enum BubbleState
{
	unlock,
	locks,
	link
}
