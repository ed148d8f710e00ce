/// <summary>
/// The AppLovin SDK key of the app.
/// </summary>
public static class ApplovinSetting
{
    public static string getID()
    {
        return "YOUR_APPLOVIN_SDK_KEY";
    }
}
