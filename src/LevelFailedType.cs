/// <summary>
/// Level failure reasons; NoBalls is zero, so the default is NoBalls, not None.
/// </summary>
public enum LevelFailedType
{
	NoBalls,
	Explosion,
	TouchDeath,
	NoScore,
	None
}
