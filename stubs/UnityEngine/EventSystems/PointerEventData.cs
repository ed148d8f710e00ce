// Stand-in for the Unity engine's PointerEventData: the argument of a pointer click on a UI element.
namespace UnityEngine.EventSystems
{
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}
	}
}
