// Stand-in for the Unity engine's Screen: its size is a setting of the host (Engine.ScreenWidth/Height).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width
		{
			get { return Engine.ScreenWidth; }
		}

		public static int height
		{
			get { return Engine.ScreenHeight; }
		}

		public static int sleepTimeout { get; set; } = -2;
	}
}
