using System;
using System.Collections.Generic;
using System.Text.Json;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

/// <summary>
/// One session of the game, as a launch on a device: the start (example/) with its engine, game and
/// stand-ins loaded afresh in an assembly context of their own, so nothing static carries over from
/// another session. Commands are the start's typed commands; a test's own call into the session's
/// stand-ins (a store purchase, a push) goes through Call.
/// </summary>
public sealed class GameSession : IDisposable
{
	/// <summary>Loads the start, the game and the stand-ins itself; the framework comes from the default context.</summary>
	sealed class SessionContext : AssemblyLoadContext
	{
		public SessionContext() : base("game-" + Guid.NewGuid().ToString("N"), true)
		{
		}

		protected override Assembly Load(AssemblyName name)
		{
			string file = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
			return name.Name == "Example" || name.Name == "Game" || name.Name == "Stubs" ? LoadFromAssemblyPath(file) : null;
		}
	}

	readonly AssemblyLoadContext context = new SessionContext();
	readonly Type program;

	public GameSession(string savePath)
	{
		program = context.LoadFromAssemblyName(new AssemblyName("Example")).GetType("Program");
		// The same random draws on every run (a level's colours, the wheel, the ads' order).
		program.GetField("Seed").SetValue(null, 7);
		program.GetMethod("Begin").Invoke(null, new object[] { savePath });
	}

	/// <summary>Runs the commands and returns what they printed; no exception may occur in the game.</summary>
	public string Do(params string[] commands)
	{
		string output = "";
		foreach (string command in commands)
			output += (string)program.GetMethod("Execute").Invoke(null, new object[] { command });
		Assert.False(output.Contains("exception:"), output);
		return output;
	}

	/// <summary>Calls a static method of a type of the session (game, start or stand-ins).</summary>
	public object Call(string typeName, string method, params object[] args)
	{
		foreach (Assembly assembly in context.Assemblies)
		{
			Type type = assembly.GetType(typeName);
			if (type != null)
				return type.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
		}
		throw new ArgumentException("no type " + typeName);
	}

	/// <summary>The value printed after "name: " by the last print in the output.</summary>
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
		program.GetMethod("End").Invoke(null, null);
		context.Unload();
	}
}

/// <summary>A save file of its own for a test, deleted afterwards.</summary>
public sealed class SaveFile : IDisposable
{
	public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "bubbles-" + Guid.NewGuid().ToString("N") + ".json");

	public GameSession Launch()
	{
		return new GameSession(Path);
	}

	/// <summary>
	/// A save file as the device holds it after some play: the game's "save" (the player's JSON)
	/// and other PlayerPrefs ints; the first launch is over.
	/// </summary>
	public static SaveFile With(string user, params (string key, int value)[] prefs)
	{
		SaveFile save = new SaveFile();
		Dictionary<string, object> all = new Dictionary<string, object>
		{
			["FirstInstallGame"] = new { type = "int", value = 0 },
			["save"] = new { type = "string", value = user },
		};
		foreach (var pref in prefs)
			all[pref.key] = new { type = "int", value = pref.value };
		File.WriteAllText(save.Path, JsonSerializer.Serialize(all));
		return save;
	}

	public void Dispose()
	{
		File.Delete(Path);
		File.Delete(Path + ".language");
		File.Delete(Path + ".facebook");
		File.Delete(Path + ".server");
	}
}
