/// <summary>
/// Carries one notification's delay, repeat count, message, id and Notifications.Type.
/// </summary>
public struct Notify
{
	public int delaySeconds;

	public int repeatCount;

	public string alertMessage;

	public string notifId;

	public Notifications.Type type;
}
