// Stand-in for the Unity engine's ForceMode2D: a continuous force or an instant impulse.
namespace UnityEngine
{
	public enum ForceMode2D
	{
		Force = 0,
		Impulse = 1
	}
}
