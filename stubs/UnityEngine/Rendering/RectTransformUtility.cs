// Stand-in for the Unity engine's RectTransformUtility: a screen point in a rect's local space (the rect sits at its world position in screen pixels).
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 pos = rect.position;
			Vector3 scale = rect.lossyScale;
			float sx = scale.x != 0f ? scale.x : 1f;
			float sy = scale.y != 0f ? scale.y : 1f;
			localPoint = new Vector2((screenPoint.x - pos.x) / sx, (screenPoint.y - pos.y) / sy);
			return true;
		}
	}
}
