// Stand-in for the Unity engine's ScrollRect: the scroll position as a plain value; nothing scrolls by itself.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public Vector2 normalizedPosition { get; set; }
	}
}
