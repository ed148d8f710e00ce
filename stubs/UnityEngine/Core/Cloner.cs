// Stand-in for the copying that the Unity engine's Instantiate does: the object tree with all its
// components is copied, field by field, and references that point inside the tree are pointed at the
// copies. Run-time only state (delegates, [NonSerialized] fields, plain non-serializable objects)
// starts fresh in the copy, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Copies an object for Instantiate. A GameObject, or the GameObject of a given component, is
	/// rebuilt child by child with fresh components, while a map records each original and its
	/// copy. Fields are copied only after the whole tree exists, so references into the tree land
	/// on the copies and outside references stay shared. Field lists are cached per type, and any
	/// other Object is copied shallowly.
	/// </summary>
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> copiedFields = new Dictionary<Type, FieldInfo[]>();
		static readonly object Skip = new object();

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp != null)
				go = comp.gameObject;
			if (go == null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject root = CopyTree(go, null, map, sources);
			root.name = go.name + "(Clone)";
			Transform ot = go.transform;
			root.transform.m_LocalPosition = position ?? ot.position;
			root.transform.m_LocalRotation = rotation ?? ot.rotation;
			root.transform.m_LocalScale = ot.m_LocalScale;
			foreach (Component src in sources)
				CopyFields(src, (Component)map[src], map);
			// The copy joins the scene as a new object: Awake and OnEnable when active.
			root.RefreshTree();
			return comp != null ? (Object)map[comp] : root;
		}

		static GameObject CopyTree(GameObject src, GameObject parent, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject g = new GameObject(src.name);
			g.layer = src.layer;
			g.tag = src.tag;
			g.blank = src.blank;
			g.SetActiveRaw(src.activeSelf);
			map[src] = g;
			map[src.transform] = g.transform;

			Transform st = src.transform, dt = g.transform;
			dt.m_LocalPosition = st.m_LocalPosition;
			dt.m_LocalRotation = st.m_LocalRotation;
			dt.m_LocalScale = st.m_LocalScale;
			RectTransform srt = st as RectTransform, drt = dt as RectTransform;
			if (srt != null && drt != null)
			{
				drt.m_SizeDelta = srt.m_SizeDelta;
				drt.m_Pivot = srt.m_Pivot;
			}
			if (parent != null)
				dt.SetParentRaw(parent.transform);

			foreach (Component c in src.components)
			{
				if (c is Transform)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				Behaviour b = c as Behaviour;
				if (b != null)
					((Behaviour)copy).m_Enabled = b.m_Enabled;
				g.AttachComponent(copy);
				copy.pendingFill = c.pendingFill;
				map[c] = copy;
				sources.Add(c);
			}
			foreach (Transform child in st.m_Children)
			{
				if (!child.gameObject.destroyed)
					CopyTree(child.gameObject, g, map, sources);
			}
			return g;
		}

		// Every instance field of the class and its bases below the engine's own classes.
		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] fields;
			if (copiedFields.TryGetValue(type, out fields))
				return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private fields without [SerializeField] are copied here too, unlike Unity,
					// whose Instantiate leaves them at their initial values.
					if (!f.IsDefined(typeof(NonSerializedAttribute), false))
						list.Add(f);
				}
			}
			fields = list.ToArray();
			copiedFields[type] = fields;
			return fields;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				object v = CopyValue(f.GetValue(src), map);
				if (v != Skip)
					f.SetValue(dst, v);
			}
		}

		// The copy of one value, or Skip when the copy keeps its own fresh value.
		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null)
				return null;
			Object obj = v as Object;
			if (!ReferenceEquals(obj, null))
			{
				object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Type t = v.GetType();
			if (v is string || t.IsValueType)
				return v;
			if (v is Delegate)
				return Skip;
			Array array = v as Array;
			if (array != null)
			{
				Type et = t.GetElementType();
				if (typeof(Delegate).IsAssignableFrom(et))
					return Skip;
				Array na = Array.CreateInstance(et, array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					object e = CopyValue(array.GetValue(i), map);
					if (e != Skip)
						na.SetValue(e, i);
				}
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				if (typeof(Delegate).IsAssignableFrom(t.GetGenericArguments()[0]))
					return Skip;
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v)
				{
					object e = CopyValue(item, map);
					nl.Add(e == Skip ? null : e);
				}
				return nl;
			}
			// A [Serializable] class of the game or the stand-ins is copied deeply, like Unity's serializer.
			if (t.IsDefined(typeof(SerializableAttribute), false) && IsOwnAssembly(t.Assembly))
			{
				object mapped;
				if (map.TryGetValue(v, out mapped))
					return mapped;
				object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true)
					: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				map[v] = copy;
				CopyFields(v, copy, map);
				return copy;
			}
			return Skip;
		}

		static bool IsOwnAssembly(Assembly asm)
		{
			string an = asm.GetName().Name;
			return !(an.StartsWith("System") || an.StartsWith("Microsoft") || an == "mscorlib" || an == "netstandard");
		}
	}
}
