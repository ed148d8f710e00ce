// Stand-in for the Unity engine's UnityEvent<T0>: a list of one-argument listeners that Invoke runs in order.
namespace UnityEngine.Events
{
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			AddCall(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			RemoveCall(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (var call in GetCalls())
				((UnityAction<T0>)call)(arg0);
		}
	}
}
