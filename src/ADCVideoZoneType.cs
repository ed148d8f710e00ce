/// <summary>
/// Three video zone kinds, with None as the default zero value.
/// </summary>
public enum ADCVideoZoneType
{
	None,
	Interstitial,
	V4VC
}
