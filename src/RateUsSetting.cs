/// <summary>
/// The app's package id on the Android market, for the rate-us link.
/// </summary>
public static class RateUsSetting
{
    public static string getAndroidID()
    {
        return "YOUR_ANDROID_PACKAGE_ID";
    }
}
