// Stand-in for the scene content that no scene holds here: Find that finds nothing makes blank
// active objects at that path, a blank object's GetComponent adds the component it lacks, and an
// added component's serialized reference fields that are still null get a blank child object (or a
// blank asset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class SceneContent
	{
		// How deep blank children for serialized fields are made (a field's component has fields too).
		const int MaxFieldDepth = 3;
		static int fieldDepth;

		static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

		// Whether GetComponent may add a component of this type to a blank object.
		internal static bool CanAdd(Type type)
		{
			return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface
				&& !type.ContainsGenericParameters && !typeof(Transform).IsAssignableFrom(type)
				&& type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour);
		}

		// Sprites, clips, materials, textures and the like: a blank one can be made.
		internal static bool IsAssetType(Type type)
		{
			return typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && !type.IsAbstract
				&& !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject) && type != typeof(TextAsset);
		}

		internal static Object MakeAsset(Type type, string name)
		{
			try
			{
				Object asset = (Object)Activator.CreateInstance(type, true);
				asset.name = name;
				return asset;
			}
			catch (MissingMethodException)
			{
				return null;
			}
		}

		internal static GameObject NewBlank(string name, Transform parent)
		{
			GameObject go = new GameObject(name);
			go.blank = true;
			if (parent != null)
				go.transform.SetParentRaw(parent);
			return go;
		}

		// GameObject.Find: an active object by name (roots first), or by path from any active object.
		internal static GameObject FindOrCreate(string path)
		{
			if (string.IsNullOrEmpty(path))
				return null;
			bool fromRoot = path.StartsWith("/");
			string[] parts = path.Trim('/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				return null;
			List<GameObject> active = ActiveObjects();
			GameObject firstHead = null;
			foreach (GameObject go in active)
			{
				if (go.name != parts[0] || (fromRoot && go.transform.m_Parent != null))
					continue;
				if (firstHead == null)
					firstHead = go;
				Transform found = FindPath(go.transform, parts, 1, true);
				if (found != null)
					return found.gameObject;
			}
			Transform head = firstHead != null ? firstHead.transform : NewBlank(parts[0], null).transform;
			return CreatePath(head, parts, 1).gameObject;
		}

		// Transform.Find/FindChild: a child by name or path (inactive ones too), made when missing.
		internal static Transform FindOrCreateBelow(Transform from, string path)
		{
			if (path == null)
				return null;
			string[] parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				return from;
			Transform found = FindPath(from, parts, 0, false);
			if (found != null || Engine.completeTransforms.Contains(from))
				return found;
			return CreatePath(from, parts, 0);
		}

		static Transform FindPath(Transform from, string[] parts, int index, bool activeOnly)
		{
			if (index == parts.Length)
				return from;
			foreach (Transform child in from.m_Children)
			{
				if (child.gameObject.name != parts[index] || child.gameObject.destroyed)
					continue;
				if (activeOnly && !child.gameObject.activeSelf)
					continue;
				Transform found = FindPath(child, parts, index + 1, activeOnly);
				if (found != null)
					return found;
			}
			return null;
		}

		// Follows the path by the first child of each name, making blank active objects where missing.
		static Transform CreatePath(Transform from, string[] parts, int index)
		{
			Transform cur = from;
			for (int i = index; i < parts.Length; i++)
			{
				Transform next = null;
				foreach (Transform child in cur.m_Children)
				{
					if (child.gameObject.name == parts[i] && !child.gameObject.destroyed)
					{
						next = child;
						break;
					}
				}
				cur = next ?? NewBlank(parts[i], cur).transform;
			}
			return cur;
		}

		// Active objects, roots first, then level by level.
		static List<GameObject> ActiveObjects()
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject go in Engine.objects)
			{
				if (go.transform.m_Parent == null && go.activeInHierarchy)
					result.Add(go);
			}
			for (int i = 0; i < result.Count; i++)
			{
				foreach (Transform child in result[i].transform.m_Children)
				{
					if (child.gameObject.activeSelf && !child.gameObject.destroyed)
						result.Add(child.gameObject);
				}
			}
			return result;
		}

		// Public or [SerializeField], not static, not [NonSerialized], declared in a component class.
		static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (serializedFields.TryGetValue(type, out fields))
				return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
						list.Add(f);
				}
			}
			fields = list.ToArray();
			serializedFields[type] = fields;
			return fields;
		}

		// Fills the null serialized reference fields of a component that was just added.
		internal static void FillSerializedFields(Component c)
		{
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				if (f.GetValue(c) != null)
					continue;
				Type ft = f.FieldType;
				object value = null;
				if (ft.IsArray)
					value = Array.CreateInstance(ft.GetElementType(), 0);
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
					value = Activator.CreateInstance(ft);
				else if (ft == typeof(GameObject) || typeof(Transform).IsAssignableFrom(ft) || (CanAdd(ft) && !ft.IsAssignableFrom(c.GetType())))
				{
					if (fieldDepth >= MaxFieldDepth)
						continue;
					fieldDepth++;
					try
					{
						value = BlankChildFor(c, f.Name, ft);
					}
					finally
					{
						fieldDepth--;
					}
				}
				else if (IsAssetType(ft))
					value = MakeAsset(ft, f.Name);
				if (value != null)
					f.SetValue(c, value);
			}
		}

		// A child named after the field (an existing one is used), holding that component type.
		static object BlankChildFor(Component owner, string name, Type type)
		{
			Transform child = null;
			foreach (Transform t in owner.transform.m_Children)
			{
				if (t.gameObject.name == name && !t.gameObject.destroyed)
				{
					child = t;
					break;
				}
			}
			if (child == null)
				child = NewBlank(name, owner.transform).transform;
			if (type == typeof(GameObject))
				return child.gameObject;
			if (typeof(Transform).IsAssignableFrom(type))
				return child;
			return child.gameObject.FindComponent(type) ?? child.gameObject.AddComponent(type);
		}

		// A component class by its name (or full name) in the loaded assemblies.
		internal static Type FindComponentType(string className)
		{
			Type found;
			if (componentTypes.TryGetValue(className, out found))
				return found;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				string an = asm.GetName().Name;
				if (an.StartsWith("System") || an.StartsWith("Microsoft") || an == "mscorlib" || an == "netstandard")
					continue;
				Type[] types;
				try
				{
					types = asm.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t != null && (t.Name == className || t.FullName == className) && CanAdd(t))
					{
						componentTypes[className] = t;
						return t;
					}
				}
			}
			return null;
		}
	}
}
