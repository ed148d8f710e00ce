/// <summary>
/// Ad networks with explicit codes: NONE -1, AdColony 2, Applovin 3, MediaBrix 4.
/// </summary>
public enum TypeAds
{
	NONE = -1,
	Test,
	Chartboost,
	Applovin = 3,
	AdColony = 2,
	MediaBrix = 4
}
