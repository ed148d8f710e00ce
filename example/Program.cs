// The start: a console program doing the Unity player's part. It loads the first scene, runs the
// frames, and reads typed commands from standard input (one a line):
//   wait N            run the game for N seconds
//   click PATH        click the object at PATH (a button, a toggle, or OnMouseDown/Up on a collider)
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

public static class Program
{
	public static int Main(string[] args)
	{
		string prefs = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "save.json");
		Debug.Writer = TextWriter.Null;
		Scenes.Start(prefs);
		Engine.Run(3f);
		string line;
		while (!Engine.IsQuit && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				continue;
			string arg = words.Length > 1 ? words[1] : "";
			switch (words[0])
			{
				case "wait":
					Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
					break;
				case "click":
					Click(arg);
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
					Console.Write(Screen());
					break;
				case "quit":
					Application.Quit();
					break;
				default:
					Console.WriteLine("unknown command: " + words[0]);
					break;
			}
			foreach (Exception e in Engine.Exceptions)
				Console.WriteLine("exception: " + e);
			Engine.Exceptions.Clear();
		}
		if (!Engine.IsQuit)
			Application.Quit();
		GameServer.Stop();
		return 0;
	}

	/// <summary>The live object at a path of names from a root, or null; nothing is made.</summary>
	public static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			if (t.parent != null || t.name != names[0])
				continue;
			Transform found = Below(t, names, 1);
			if (found != null)
				return found.gameObject;
		}
		return null;
	}

	static Transform Below(Transform t, string[] names, int index)
	{
		if (index == names.Length)
			return t.gameObject.activeInHierarchy ? t : null;
		foreach (Transform child in t)
		{
			if (child.name != names[index])
				continue;
			Transform found = Below(child, names, index + 1);
			if (found != null)
				return found;
		}
		return null;
	}

	static void Click(string path)
	{
		GameObject go = Find(path);
		if (go == null)
		{
			Console.WriteLine("no object at " + path);
			return;
		}
		Button button = go.GetComponent<Button>();
		Toggle toggle = go.GetComponent<Toggle>();
		if (button != null)
			button.OnPointerClick(null);
		else if (toggle != null)
			toggle.OnPointerClick(null);
		else
		{
			// The pointer is over the map when the object is on it (the scene's pointer-enter event).
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				if (t.GetComponent<CheckMap>() != null)
					t.GetComponent<CheckMap>().Enter(null);
			}
			go.SendMessage("OnMouseDown");
			go.SendMessage("OnMouseUp");
		}
		Engine.Run(0.5f);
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
			if (text.gameObject.activeInHierarchy && text.text.Length > 0)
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
		return sb.ToString();
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
