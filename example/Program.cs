// The start: a console program doing the Unity player's part. It runs the engine's frames and reads
// typed commands from standard input (one a line):
//   wait N            run the game for N seconds
//   quit              quit the game
// Usage: dotnet Example.dll [save.json]   (default: save.json beside the program)
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Engine.Reset();
		PlayerPrefs.FilePath = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "save.json");
		string line;
		while (!Engine.IsQuit && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			if (words[0] == "wait")
				Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
			else if (words[0] == "quit")
				Application.Quit();
			else
				Console.WriteLine("unknown command: " + words[0]);
		}
		return 0;
	}
}
