// Stand-in for the Unity engine's Debug: messages go to a text writer (standard error unless set).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Debug
	{
		public static TextWriter Writer = Console.Error;

		public static void Log(object message)
		{
			Writer.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Writer.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Writer.WriteLine("Error: " + message);
		}
	}
}
