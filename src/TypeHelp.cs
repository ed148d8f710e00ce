/// <summary>
/// Help kinds, with Life as zero by default and NoHelp last at 3.
/// </summary>
public enum TypeHelp
{
	Life,
	Episode,
	InviteFriend,
	NoHelp
}
