// Stand-in for the Unity engine's UnityEvent: a list of listeners that Invoke runs in order.
namespace UnityEngine.Events
{
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			AddCall(call);
		}

		public void RemoveListener(UnityAction call)
		{
			RemoveCall(call);
		}

		public void Invoke()
		{
			foreach (var call in GetCalls())
				((UnityAction)call)();
		}
	}
}
