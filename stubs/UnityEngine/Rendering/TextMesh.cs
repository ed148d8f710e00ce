// Stand-in for the Unity engine's TextMesh: keeps the text it would draw in the world.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text { get; set; }
	}
}
