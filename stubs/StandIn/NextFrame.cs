// Stand-in helper shared by the outside-code stand-ins (ads, HTTPRequest): runs queued calls on the
// engine's next frame, the way an SDK answers later on the main thread. The runner is a hidden
// GameObject kept across scene loads; Engine.Reset destroys it and so drops anything still queued.
using System;
using System.Collections.Concurrent;
using UnityEngine;

internal class NextFrame : MonoBehaviour
{
	private static NextFrame instance;

	private readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();

	/// <summary>
	/// The live runner, created on first use. Call from the main thread.
	/// </summary>
	public static NextFrame Runner
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("StandInNextFrame");
				UnityEngine.Object.DontDestroyOnLoad(go);
				instance = go.AddComponent<NextFrame>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Queues a call for the next frame (from the main thread).
	/// </summary>
	public static void Run(Action action)
	{
		Runner.Enqueue(action);
	}

	/// <summary>
	/// Queues on this runner; safe from any thread.
	/// </summary>
	public void Enqueue(Action action)
	{
		queue.Enqueue(action);
	}

	private void Update()
	{
		// Calls queued while these run wait for the following frame.
		int count = queue.Count;
		Action action;
		while (count-- > 0 && queue.TryDequeue(out action))
		{
			action();
		}
	}
}
