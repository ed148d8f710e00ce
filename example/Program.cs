// The start: a console program doing the Unity player's part. It loads the first scene, runs the
// frames, and reads typed commands from standard input (one a line):
//   wait N            run the game for N seconds
//   click PATH        click the object at PATH (a button, a toggle, or a touch on an object's enabled collider: OnMouseEnter/Down/Up)
//   aim X Y           hold the pointer down at screen point X Y;  release   lets it go
//   key escape        press a key
//   print             print what is on screen and the player's state
//   quit              quit the game (it saves)
// Usage: dotnet Example.dll [save.json]   (default: save.json beside the program)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static partial class Program
{
	public static int Main(string[] args)
	{
		Begin(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "save.json"));
		string line;
		while (!Engine.IsQuit && (line = Console.ReadLine()) != null)
			Console.Write(Execute(line));
		End();
		return 0;
	}

	/// <summary>The commands each part of the game adds (a verb and what it does with its argument).</summary>
	static readonly Dictionary<string, Func<string, string>> Commands = new Dictionary<string, Func<string, string>>();

	static partial void PlayCommands(Dictionary<string, Func<string, string>> commands);
	static partial void MapCommands(Dictionary<string, Func<string, string>> commands);
	static partial void ShopCommands(Dictionary<string, Func<string, string>> commands);
	static partial void FriendsCommands(Dictionary<string, Func<string, string>> commands);
	static partial void SettingsCommands(Dictionary<string, Func<string, string>> commands);
	static partial void PrintPlay(StringBuilder sb);
	static partial void PrintMap(StringBuilder sb);
	static partial void PrintShop(StringBuilder sb);
	static partial void PrintFriends(StringBuilder sb);
	static partial void PrintSettings(StringBuilder sb);

	/// <summary>A host setting for repeatable runs (the tests'): the random source's seed.</summary>
	public static int? Seed;

	/// <summary>Launches the game with its save file and runs its first seconds.</summary>
	public static void Begin(string prefsPath)
	{
		Debug.Writer = TextWriter.Null;
		Commands.Clear();
		PlayCommands(Commands);
		MapCommands(Commands);
		ShopCommands(Commands);
		FriendsCommands(Commands);
		SettingsCommands(Commands);
		Scenes.Start(prefsPath);
		if (Seed.HasValue)
			UnityEngine.Random.InitState(Seed.Value);
		Engine.Run(3f);
	}

	/// <summary>Quits the game if it still runs (it saves) and stops the server stand-in.</summary>
	public static void End()
	{
		if (!Engine.IsQuit)
			Application.Quit();
		GameServer.Stop();
	}

	/// <summary>Runs one typed command and returns what it printed.</summary>
	public static string Execute(string line)
	{
		StringBuilder output = new StringBuilder();
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return "";
		string arg = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
			case "wait":
				Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
				break;
			case "click":
				GameObject clicked = Find(arg);
				if (clicked == null)
					output.AppendLine("no object at " + arg);
				else if (!Click(clicked))
					output.AppendLine("nothing to touch at " + arg);
				break;
			case "aim":
				string[] xy = arg.Split(' ');
				Input.SetMousePosition(new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0f));
				Input.SetMouseButton(0, true);
				Engine.Run(0.1f);
				break;
			case "release":
				Input.SetMouseButton(0, false);
				Engine.Run(0.1f);
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
				Engine.Run(0.1f);
				break;
			case "print":
				output.Append(Screen());
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				Func<string, string> command;
				if (Commands.TryGetValue(words[0], out command))
					output.Append(command(arg));
				else
					output.AppendLine("unknown command: " + words[0]);
				break;
		}
		foreach (Exception e in Engine.Exceptions)
			output.AppendLine("exception: " + e);
		Engine.Exceptions.Clear();
		return output.ToString();
	}

	/// <summary>The live object at a path of names from a root, or null; nothing is made.</summary>
	public static GameObject Find(string path)
	{
		List<GameObject> found = FindAll(path);
		return found.Count > 0 ? found[0] : null;
	}

	/// <summary>Every live object at a path of names from a root (rows may share a name).</summary>
	public static List<GameObject> FindAll(string path)
	{
		string[] names = path.Split('/');
		List<GameObject> found = new List<GameObject>();
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			if (t.parent == null && t.name == names[0])
				Below(t, names, 1, found);
		}
		return found;
	}

	static void Below(Transform t, string[] names, int index, List<GameObject> found)
	{
		if (index == names.Length)
		{
			if (t.gameObject.activeInHierarchy)
				found.Add(t.gameObject);
			return;
		}
		foreach (Transform child in t)
		{
			if (child.name == names[index])
				Below(child, names, index + 1, found);
		}
	}

	/// <summary>
	/// A click on a button or toggle, or a touch on an object whose enabled collider a touch finds
	/// (enter, down, up); false when the object is none of them.
	/// </summary>
	public static bool Click(GameObject go)
	{
		Button button = Held<Button>(go);
		Toggle toggle = Held<Toggle>(go);
		Collider2D collider2D = Held<Collider2D>(go);
		Collider collider = Held<Collider>(go);
		if (button != null)
			button.OnPointerClick(null);
		else if (toggle != null)
			toggle.OnPointerClick(null);
		else if (collider2D != null && collider2D.enabled || collider != null && collider.enabled)
		{
			// The pointer enters the object (and the map, when the object is on it), presses and
			// lets go.
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				if (Held<CheckMap>(t.gameObject) != null)
					Held<CheckMap>(t.gameObject).Enter(null);
			}
			foreach (string message in new[] { "OnMouseEnter", "OnMouseDown", "OnMouseUp" })
				go.SendMessage(message);
		}
		else
			return false;
		Engine.Run(0.5f);
		return true;
	}

	/// <summary>The component the object holds, or null (GetComponent would add one to a blank object).</summary>
	public static T Held<T>(GameObject go) where T : Component
	{
		foreach (T c in go.GetComponentsInChildren<T>(true))
		{
			if (c.gameObject == go)
				return c;
		}
		return null;
	}

	/// <summary>What the player sees: the open dialogs, the texts on screen, and their state.</summary>
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		List<string> open = new List<string>();
		foreach (Dialog d in DialogManager.showList)
			open.Add(d.dialogName);
		sb.AppendLine("dialogs: " + string.Join(", ", open));
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
		{
			if (text.isActiveAndEnabled && text.text.Length > 0)
				sb.AppendLine("text " + PathOf(text.transform) + ": " + text.text.Replace("\n", " "));
		}
		AppUser user = global::Main.user;
		sb.AppendLine(string.Format("lives: {0}", user.lives));
		sb.AppendLine(string.Format("coins: {0}", user.coins));
		sb.AppendLine(string.Format("rubies: {0}", user.ruby));
		sb.AppendLine(string.Format("levels passed: {0}", user.levelsHistory.Count));
		sb.AppendLine(string.Format("stars: {0}", user.Stars));
		sb.AppendLine(string.Format("game: {0}", Globals.gameType));
		if (Globals.gameType == GameType.InGame && Level.Instance.current != null)
		{
			sb.AppendLine(string.Format("level: {0}", Level.Instance.current.id));
			sb.AppendLine(string.Format("score: {0}", Level.Instance.Score));
			sb.AppendLine(string.Format("shots: {0}", LevelManager.Instance.shotManager.CurrentCountBubbles));
			sb.AppendLine(string.Format("bubbles: {0}", GameAreaPlay.Instance.bubblesArray.Count));
		}
		PrintPlay(sb);
		PrintMap(sb);
		PrintShop(sb);
		PrintFriends(sb);
		PrintSettings(sb);
		return sb.ToString();
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
