// Stand-in for the Unity engine's Time: game time advances by a fixed step of 1/60 s each frame.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime
		{
			get { return 1f / 60f; }
		}

		// Seconds of game time at the start of this frame.
		public static float time { get; internal set; }
	}
}
