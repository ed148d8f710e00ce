// Stand-in for the Unity engine's coroutine types: YieldInstruction, WaitForSeconds, WaitForEndOfFrame,
// Coroutine (a running IEnumerator of a MonoBehaviour) and AsyncOperation (a scene load in progress).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal float m_Progress;
		internal bool m_IsDone;

		// While false, a scene load stops at progress 0.9 and the scene is not built.
		public bool allowSceneActivation { get; set; }

		public float progress
		{
			get { return m_Progress; }
		}

		public bool isDone
		{
			get { return m_IsDone; }
		}

		public AsyncOperation()
		{
			allowSceneActivation = true;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;

		// What the coroutine waits for, and when it yielded.
		object wait;
		int waitFrame;
		float waitUntil;

		static readonly Dictionary<Type, PropertyInfo> isDoneProperties = new Dictionary<Type, PropertyInfo>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
			stack.Push(routine);
		}

		internal bool WaitsForEndOfFrame
		{
			get { return wait is WaitForEndOfFrame; }
		}

		// Runs the routine until its next yield (a nested IEnumerator runs to its end first).
		internal void Step()
		{
			while (!done)
			{
				if (owner.IsDead)
				{
					done = true;
					return;
				}
				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					done = true;
					Engine.ReportException(e, owner, "coroutine");
					return;
				}
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						done = true;
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					stack.Push((IEnumerator)y);
					continue;
				}
				wait = y;
				waitFrame = Engine.frameCount;
				if (y is WaitForSeconds)
					waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		// Whether the yielded value lets the coroutine go on now (not for WaitForEndOfFrame).
		internal bool IsReady()
		{
			object y = wait;
			if (y == null)
				return Engine.frameCount > waitFrame;
			if (y is WaitForSeconds)
				return Engine.frameCount > waitFrame && Time.time + 1E-4f >= waitUntil;
			if (y is WaitForEndOfFrame)
				return false;
			if (y is Coroutine)
				return ((Coroutine)y).done;
			if (y is AsyncOperation)
				return ((AsyncOperation)y).isDone;
			PropertyInfo isDone = IsDoneProperty(y.GetType());
			if (isDone != null)
				return (bool)isDone.GetValue(y);
			return Engine.frameCount > waitFrame;
		}

		// A WWW (or anything else with a bool isDone) is waited on until it is done.
		static PropertyInfo IsDoneProperty(Type t)
		{
			PropertyInfo p;
			if (!isDoneProperties.TryGetValue(t, out p))
			{
				p = t.GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
				if (p != null && (p.PropertyType != typeof(bool) || !p.CanRead))
					p = null;
				isDoneProperties[t] = p;
			}
			return p;
		}
	}
}
