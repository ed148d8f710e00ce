/// <summary>
/// Read-only record of one episode: coin reward, seconds until it opens, lock and local flags, and
/// icon id, all set once by the constructor.
/// </summary>
public class EpisodeInfo
{
	private bool locked;
	private bool local;
	private int coinGift;
	private int secondToOpen;
	private int id_ico;

	public bool isLocked { get { return locked; } }
	public bool isLocal { get { return local; } }
	public int GetCoins { get { return coinGift; } }
	public int GetSecondToOpen { get { return secondToOpen; } }
	public int GetIcon { get { return id_ico; } }

	public EpisodeInfo(int coins, int second, bool isLocked, bool isLocal, int id_icons)
	{
		local = isLocal;
		locked = isLocked;
		coinGift = coins;
		secondToOpen = second;
		id_ico = id_icons;
	}
}
