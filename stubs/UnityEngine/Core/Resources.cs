// Stand-in for the Unity engine's Resources: a TextAsset from Engine.ResourcesPath/<path>.<any
// extension>; "Prefabs/<Name>" (and "Prefabs/Tutorial/<key>") gives a blank prefab holding the
// component whose class is named <Name> if there is one; sprites, clips, materials and textures are
// blank assets named by the path's last part. Prefabs and assets are made once per path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		// A prefab for "Prefabs/..." paths, else the text file's TextAsset, else null.
		public static Object Load(string path)
		{
			if (path.StartsWith("Prefabs/"))
				return LoadPrefab(path);
			return LoadText(path);
		}

		public static T Load<T>(string path) where T : Object
		{
			Type t = typeof(T);
			if (t == typeof(GameObject))
				return (T)(Object)LoadPrefab(path);
			if (t == typeof(TextAsset))
				return (T)(Object)LoadText(path);
			if (t == typeof(Object))
				return (T)Load(path);
			if (SceneContent.IsAssetType(t))
			{
				string key = t.FullName + ":" + path;
				Object asset;
				if (!cache.TryGetValue(key, out asset))
				{
					asset = SceneContent.MakeAsset(t, path.Substring(path.LastIndexOf('/') + 1));
					cache[key] = asset;
				}
				return (T)asset;
			}
			return null;
		}

		static TextAsset LoadText(string path)
		{
			string full = Path.Combine(Engine.ResourcesPath, path);
			string dir = Path.GetDirectoryName(full);
			string file = Path.GetFileName(full);
			if (!Directory.Exists(dir))
				return null;
			foreach (string candidate in Directory.GetFiles(dir, file + ".*"))
			{
				if (Path.GetFileNameWithoutExtension(candidate) == file)
				{
					TextAsset asset = new TextAsset(File.ReadAllText(candidate));
					asset.name = file;
					return asset;
				}
			}
			return null;
		}

		// A template outside the scene: never awake or updated; Instantiate copies it.
		static GameObject LoadPrefab(string path)
		{
			Object cached;
			if (cache.TryGetValue(path, out cached) && cached != null)
				return (GameObject)cached;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			GameObject prefab = new GameObject(name);
			prefab.isTemplate = true;
			prefab.blank = true;
			Type type = SceneContent.FindComponentType(name);
			if (type != null)
				prefab.AddComponent(type);
			cache[path] = prefab;
			return prefab;
		}

		internal static void ClearCache()
		{
			cache.Clear();
		}
	}
}
