// Stand-in for the Unity engine's ScrollRect: normalizedPosition follows the content's anchored
// position in the viewport and moves the content, as in Unity (0 shows the content's bottom or left
// edge, 1 its top or right, over the range content size - viewport size; the content is anchored by
// its lower left corner). The viewport is the ScrollRect's own rect unless set. Nothing scrolls by
// itself.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public RectTransform content { get; set; }

		public RectTransform viewport { get; set; }

		public Vector2 normalizedPosition
		{
			get
			{
				Vector2 range = Range();
				return new Vector2(Normalized(content.anchoredPosition.x, range.x), Normalized(content.anchoredPosition.y, range.y));
			}
			set
			{
				Vector2 range = Range();
				content.anchoredPosition = new Vector2(-value.x * range.x, -value.y * range.y);
			}
		}

		Vector2 Range()
		{
			RectTransform view = viewport != null ? viewport : (RectTransform)transform;
			return content.sizeDelta - view.sizeDelta;
		}

		// As Unity: a content no larger than the view is at 1 when it sits below the view's edge.
		static float Normalized(float position, float range)
		{
			return range > 0f ? -position / range : (position < 0f ? 1f : 0f);
		}
	}
}
