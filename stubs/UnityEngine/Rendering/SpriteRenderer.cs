// Stand-in for the Unity engine's SpriteRenderer: keeps its sprite and tint.
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; }

		public SpriteRenderer()
		{
			color = Color.white;
		}
	}
}
