// Stand-in for the Unity engine's (legacy) Animation: animates nothing; keeps whether it was played.
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		// Host API: true once Play was called.
		public bool Played { get; private set; }

		public bool Play()
		{
			Played = true;
			return true;
		}
	}
}
