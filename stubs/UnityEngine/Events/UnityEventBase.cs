// Stand-in for the Unity engine's UnityEventBase: holds the listeners added at run time, in the order added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public abstract class UnityEventBase
	{
		// Run-time listeners are not serialized in Unity, so a copied object starts without them.
		[NonSerialized]
		private List<Delegate> m_Calls;

		private List<Delegate> Calls
		{
			get { return m_Calls ?? (m_Calls = new List<Delegate>()); }
		}

		public void RemoveAllListeners()
		{
			Calls.Clear();
		}

		protected void AddCall(Delegate call)
		{
			if (call != null)
				Calls.Add(call);
		}

		protected void RemoveCall(Delegate call)
		{
			Calls.RemoveAll(c => c.Equals(call));
		}

		// A snapshot, so listeners added or removed while the event runs take effect from the next Invoke.
		protected Delegate[] GetCalls()
		{
			return Calls.ToArray();
		}
	}
}
