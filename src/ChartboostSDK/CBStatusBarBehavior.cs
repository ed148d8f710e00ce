/*
 * Three status bar behaviour options, with Ignore as zero and the default.
 */
namespace ChartboostSDK
{
	public enum CBStatusBarBehavior
	{
		Ignore,
		RespectButtons,
		Respect
	}
}
