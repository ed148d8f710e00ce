/// <summary>
/// Challenge outcome: COMPLETE is zero and the default, and LOSE is one.
/// </summary>
public enum StateChallange
{
	COMPLETE,
	LOSE
}
