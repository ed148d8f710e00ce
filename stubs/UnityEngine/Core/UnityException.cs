// Stand-in for the Unity engine's UnityException: the error the engine throws (e.g. an unreadable texture).
using System;

namespace UnityEngine
{
	public class UnityException : Exception
	{
		public UnityException()
		{
		}

		public UnityException(string message) : base(message)
		{
		}
	}
}
