// Stand-in for the AdColony SDK (global AdColony): every zone has a video available.
public class AdColony
{
	public static bool IsVideoAvailable(string zoneId)
	{
		return true;
	}
}
