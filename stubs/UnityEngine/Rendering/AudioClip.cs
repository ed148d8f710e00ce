// Stand-in for the Unity engine's AudioClip: a blank sound asset known by name.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}
}
