/// <summary>
/// Daily window states FREE, ADS and PAY, numbered 0 to 2.
/// </summary>
public enum TypeDailyWindowState
{
	FREE,
	ADS,
	PAY
}
