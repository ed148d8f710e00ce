// Stand-in for the Unity engine's MeshRenderer: a renderer with nothing of its own.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
