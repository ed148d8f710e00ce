// Stand-in for the Unity engine's SystemInfo: the device id is a setting of the host (Engine.DeviceId).
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return Engine.DeviceId; }
		}
	}
}
