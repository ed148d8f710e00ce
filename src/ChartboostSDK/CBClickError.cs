/*
 * Declares the four click error kinds in the ChartboostSDK namespace.
 */
namespace ChartboostSDK
{
	public enum CBClickError
	{
		UriInvalid,
		UriUnrecognized,
		AgeGateFailure,
		Internal
	}
}
