/// <summary>
/// Four game branches, with MAIN as zero and so the default value.
/// </summary>
public enum GameBranches
{
	MAIN,
	Frozen,
	Island,
	Land
}
