/// <summary>
/// Three game types: Map is zero and the default, then InGame and PreGame.
/// </summary>
public enum GameType
{
	Map,
	InGame,
	PreGame
}
