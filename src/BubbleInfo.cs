using System;

/// <summary>
/// Data of one field cell or shot bubble. A new record is an empty cell: NONE, unlocked, no colour
/// (-1) and counter 0, so turn countdowns skip it. Records are shared by reference between the
/// field data and the bubble controllers, so changing one changes both.
/// </summary>
[Serializable]
public class BubbleInfo
{
	public BubbleSpec bubbleSpecial = BubbleSpec.NONE;

	public BubbleState bubbleState = BubbleState.unlock;

	public int color = -1;

	public int counter = 0;

	/// <summary>
	/// Run once by BubbleSpecialManager after the bubble is built, then cleared.
	/// </summary>
	public Action initCallback;
}
