// Stand-in for the Unity engine's Animator: animates nothing; keeps the state last played and the triggers set.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		// Host API: the state name last given to Play (null before any).
		public string PlayedState { get; private set; }

		// Host API: every trigger set, in order.
		public readonly List<string> Triggers = new List<string>();

		public void Play(string stateName)
		{
			PlayedState = stateName;
		}

		public void SetTrigger(string name)
		{
			Triggers.Add(name);
		}
	}
}
