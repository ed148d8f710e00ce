// Stand-in for the Unity engine's Texture2D: a blank image; every pixel reads as opaque white.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		public Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Color GetPixel(int x, int y)
		{
			return Color.white;
		}
	}
}
