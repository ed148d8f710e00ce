// Stand-in for the Unity engine's Texture: a blank image with a size.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}
}
