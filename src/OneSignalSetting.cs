/// <summary>
/// The OneSignal app id (getKey) and the Google project number for push (getID).
/// </summary>
public static class OneSignalSetting
{
    public static string getID()
    {
        return "YOUR_GOOGLE_PROJECT_NUMBER";
    }

    public static string getKey()
    {
        return "YOUR_ONESIGNAL_APP_ID";
    }
}
