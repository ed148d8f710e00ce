// Stand-in for the Unity engine's ICanvasRaycastFilter: lets a UI element refuse a pointer ray at a screen point.
namespace UnityEngine
{
	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}
}
