// Stand-in for the Unity engine's MonoBehaviour: the base of the game's scripts. The engine calls
// Awake, OnEnable, Start, Update, LateUpdate, OnDisable and OnDestroy by name (any visibility), and
// runs its coroutines and Invoke calls.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awakened;
		internal bool started;
		// OnEnable has run and OnDisable not since.
		internal bool running;

		internal override void RefreshState()
		{
			if (IsDead)
				return;
			GameObject go = m_GameObject;
			if (!go.activeInHierarchy)
			{
				if (running)
				{
					running = false;
					Engine.Call(this, "OnDisable");
				}
				// As in Unity, a deactivated object's coroutines end.
				StopAllCoroutines();
				return;
			}
			if (!awakened)
			{
				awakened = true;
				Engine.Call(this, "Awake");
				if (IsDead || !go.activeInHierarchy)
					return;
			}
			bool shouldRun = m_Enabled && go.activeInHierarchy;
			if (shouldRun && !running)
			{
				running = true;
				if (!started)
					Engine.pendingStarts.Add(this);
				Engine.Call(this, "OnEnable");
			}
			else if (!shouldRun && running)
			{
				running = false;
				Engine.Call(this, "OnDisable");
			}
		}

		// The first step runs now; the rest run in the frames after, as the yielded values ask.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (IsDead || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine);
			Engine.coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.owner == this)
				routine.done = true;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in Engine.coroutines)
			{
				if (co.owner == this && co.routine == routine)
					co.done = true;
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in Engine.coroutines)
			{
				if (co.owner == this)
					co.done = true;
			}
		}

		// Calls the method of that name after time seconds of game time.
		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Invocation { owner = this, methodName = methodName, due = Time.time + time });
		}

		public void CancelInvoke()
		{
			Engine.invokes.RemoveAll(i => i.owner == this);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(i => i.owner == this && i.methodName == methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
