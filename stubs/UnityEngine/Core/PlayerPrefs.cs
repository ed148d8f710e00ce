// Stand-in for the Unity engine's PlayerPrefs: typed values in memory, read from the JSON file at
// FilePath on first use after the path is set, and written there by Save() and at Application.Quit.
// The file holds { "key": { "type": "int" | "float" | "string", "value": ... }, ... }.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string s_FilePath;
		static Dictionary<string, object> s_Values;

		// Where the values are kept (null: memory only). Setting it drops the values in memory.
		public static string FilePath
		{
			get { return s_FilePath; }
			set
			{
				s_FilePath = value;
				s_Values = null;
			}
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values == null)
					s_Values = Load();
				return s_Values;
			}
		}

		static Dictionary<string, object> Load()
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			if (string.IsNullOrEmpty(s_FilePath) || !File.Exists(s_FilePath))
				return values;
			JsonObject root = JsonNode.Parse(File.ReadAllText(s_FilePath)) as JsonObject;
			if (root == null)
				return values;
			foreach (KeyValuePair<string, JsonNode> entry in root)
			{
				JsonObject item = entry.Value as JsonObject;
				if (item == null || item["value"] == null)
					continue;
				string type = (string)item["type"];
				if (type == "int")
					values[entry.Key] = (int)item["value"];
				else if (type == "float")
					values[entry.Key] = (float)item["value"];
				else
					values[entry.Key] = (string)item["value"];
			}
			return values;
		}

		// Drops the values in memory; the next use reads the file again.
		internal static void Unload()
		{
			s_Values = null;
		}

		public static void Save()
		{
			// With no FilePath set, Save writes nothing and the values stay only in memory. Unity
			// instead always keeps PlayerPrefs in the platform's own storage and has no path to
			// set.
			if (string.IsNullOrEmpty(s_FilePath) || s_Values == null)
				return;
			JsonObject root = new JsonObject();
			foreach (KeyValuePair<string, object> entry in s_Values)
			{
				JsonObject item = new JsonObject();
				if (entry.Value is int)
				{
					item["type"] = "int";
					item["value"] = (int)entry.Value;
				}
				else if (entry.Value is float)
				{
					item["type"] = "float";
					item["value"] = (float)entry.Value;
				}
				else
				{
					item["type"] = "string";
					item["value"] = (string)entry.Value;
				}
				root[entry.Key] = item;
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(s_FilePath));
			Directory.CreateDirectory(dir);
			File.WriteAllText(s_FilePath, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? "";
		}
	}
}
