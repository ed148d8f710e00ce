// Stand-in for the Unity engine's GameObject: active state, layer, tag, a RectTransform and a list of
// components. On a blank object (one the stand-in made because the scene would have held it),
// GetComponent<T>() that finds nothing adds a T.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		readonly RectTransform m_Transform;
		bool m_ActiveSelf = true;

		// Made by the stand-in (Find that found nothing, a serialized field, a prefab): GetComponent adds.
		internal bool blank;
		// A prefab from Resources: not in the scene, never awake; Instantiate copies it.
		internal bool isTemplate;
		internal bool dontDestroyOnLoad;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new RectTransform();
			AttachComponent(m_Transform);
			Engine.Register(this);
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				GameObject g = this;
				while (true)
				{
					if (g.destroyed || !g.m_ActiveSelf)
						return false;
					Transform p = g.m_Transform.m_Parent;
					if (p == null)
						return !g.isTemplate;
					g = p.gameObject;
				}
			}
		}

		internal void SetActiveRaw(bool value)
		{
			m_ActiveSelf = value;
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			bool before = activeInHierarchy;
			m_ActiveSelf = value;
			if (before != activeInHierarchy)
				RefreshTree();
		}

		// Runs the life-cycle changes (Awake, OnEnable, OnDisable) of this object and all below it.
		// As a scene loads, every field is filled before the first Awake of the tree runs.
		internal void RefreshTree()
		{
			FillTree();
			RefreshStates();
		}

		void FillTree()
		{
			if (!activeInHierarchy)
				return;
			foreach (Component c in components.ToArray())
			{
				if (c.pendingFill)
				{
					c.pendingFill = false;
					SceneContent.FillSerializedFields(c);
				}
			}
			foreach (Transform child in m_Transform.m_Children.ToArray())
				child.gameObject.FillTree();
		}

		void RefreshStates()
		{
			foreach (Component c in components.ToArray())
				c.RefreshState();
			foreach (Transform child in m_Transform.m_Children.ToArray())
				child.gameObject.RefreshStates();
		}

		internal void AttachComponent(Component c)
		{
			c.m_GameObject = this;
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
				Engine.behaviours.Add(mb);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent: '" + componentType + "' is not a component type that can be added");
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(componentType))
				return m_Transform;
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (req.m_Type0 != null && FindComponent(req.m_Type0) == null)
					AddComponent(req.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			AttachComponent(c);
			// On an inactive object (a scene being built) the fields are filled when it first wakes,
			// after the start has assigned what the scene would hold.
			if (activeInHierarchy)
				SceneContent.FillSerializedFields(c);
			else
				c.pendingFill = true;
			c.RefreshState();
			return c;
		}

		// The class is found by name among the loaded assemblies.
		public Component AddComponent(string className)
		{
			Type t = SceneContent.FindComponentType(className);
			if (t == null)
			{
				Debug.LogError("AddComponent: class '" + className + "' not found");
				return null;
			}
			return AddComponent(t);
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			object c = GetComponent(typeof(T));
			return c is T ? (T)c : default(T);
		}

		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			if (c == null && blank && !destroyed && SceneContent.CanAdd(type))
				c = AddComponent(type);
			return c;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> results = new List<T>();
			CollectInChildren(results, includeInactive);
			return results.ToArray();
		}

		public void GetComponentsInChildren<T>(List<T> results)
		{
			results.Clear();
			CollectInChildren(results, false);
		}

		void CollectInChildren<T>(List<T> results, bool includeInactive)
		{
			if (includeInactive || activeInHierarchy)
			{
				foreach (Component c in components)
				{
					if (c is T)
						results.Add((T)(object)c);
				}
			}
			foreach (Transform child in m_Transform.m_Children)
				child.gameObject.CollectInChildren(results, includeInactive);
		}

		// Calls the method of that name on every MonoBehaviour of this object, whatever its visibility.
		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, false);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, true);
		}

		void SendMessage(string methodName, object value, bool hasValue)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.IsDead)
					continue;
				if (Engine.CallMessage(mb, methodName, value, hasValue))
					received = true;
			}
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// An active object by name, or by path ("a/b/c") from any active object. When none is found,
		// a blank active object is made at that path (as the scene would have held it).
		public static GameObject Find(string name)
		{
			return SceneContent.FindOrCreate(name);
		}
	}
}
