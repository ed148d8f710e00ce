using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>
/// Runs the start (example/) as the player does, in a process of its own with a fresh save file,
/// typing the given commands; each session of the game gets its own process, as on a device.
/// </summary>
public sealed class GameRun : IDisposable
{
	public readonly string SavePath = Path.Combine(Path.GetTempPath(), "bubbles-test-" + Guid.NewGuid().ToString("N") + ".json");

	/// <summary>Plays one session and returns what the start printed; no exception may occur.</summary>
	public string Play(params string[] commands)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\" \"" + SavePath + "\"")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			UseShellExecute = false,
		};
		using (Process process = Process.Start(info))
		{
			process.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			Assert.True(process.WaitForExit(120000), "the game did not quit");
			Assert.DoesNotContain("exception:", output);
			return output;
		}
	}

	/// <summary>The value printed after "name: " by the last print command.</summary>
	public static string Value(string output, string name)
	{
		string found = null;
		foreach (string line in output.Split('\n'))
		{
			if (line.StartsWith(name + ": "))
				found = line.Substring(name.Length + 2).Trim();
		}
		return found;
	}

	public void Dispose()
	{
		File.Delete(SavePath);
	}
}
