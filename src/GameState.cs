/// <summary>
/// Six game states from IDLE (zero) to SHUFFELING, numbered by order.
/// </summary>
public enum GameState
{
	IDLE,
	BUSY,
	SWAPPING,
	FALLING,
	CHECKING_COMBINATIONS,
	SHUFFELING
}
