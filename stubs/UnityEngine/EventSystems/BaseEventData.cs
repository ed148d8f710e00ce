// Stand-in for the Unity engine's BaseEventData: the event argument handed to UI event callbacks.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}
}
