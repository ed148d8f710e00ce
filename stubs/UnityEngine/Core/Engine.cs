// Stand-in for the Unity player's frame loop and scene loading: the small host API that the start
// program and the tests drive the engine with (settings, scene registry, Frame, Run, Reset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// Settings of the host. Reset() puts all of them but ResourcesPath back to these defaults.
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static SystemLanguage SystemLanguage = SystemLanguage.English;
		public static bool InternetReachable = true;
		public static int ScreenWidth = 1280;
		public static int ScreenHeight = 720;
		public static string DeviceId = "device-0001";

		// Set by Application.Quit.
		public static bool IsQuit;
		// Every url that Application.OpenURL was given.
		public static readonly List<string> OpenedUrls = new List<string>();
		// Exceptions thrown by the game's callbacks and coroutines; like Unity, the frame goes on.
		public static readonly List<Exception> Exceptions = new List<Exception>();

		// Raised every frame after the pending Start calls and before Update (physics, mouse events).
		public static event Action BeforeUpdate;
		// Raised by Reset() before the world is cleared.
		public static event Action Resetting;

		public static int FrameCount
		{
			get { return frameCount; }
		}

		internal static int frameCount;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly HashSet<Object> pendingDestroySet = new HashSet<Object>(ReferenceEqualityComparer.Instance);
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<KeyValuePair<string, AsyncOperation>> pendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		internal class Invocation
		{
			public MonoBehaviour owner;
			public string methodName;
			public float due;
		}

		// A fresh world: every object gone (without callbacks), no scenes, time 0, input cleared,
		// coroutines and invokes dropped, PlayerPrefs reloaded from its file on next use, settings
		// (except ResourcesPath) back to their defaults.
		public static void Reset()
		{
			if (Resetting != null)
				Resetting();
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			pendingStarts.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroy.Clear();
			pendingDestroySet.Clear();
			scenes.Clear();
			pendingLoads.Clear();
			completeTransforms.Clear();
			frameCount = 0;
			Time.time = 0f;
			Input.Clear();
			Resources.ClearCache();
			PlayerPrefs.Unload();
			IsQuit = false;
			OpenedUrls.Clear();
			Exceptions.Clear();
			SystemLanguage = SystemLanguage.English;
			InternetReachable = true;
			ScreenWidth = 1280;
			ScreenHeight = 720;
			DeviceId = "device-0001";
			Application.targetFrameRate = -1;
			Screen.sleepTimeout = -2;
		}

		// Objects whose children the start built whole: Find/FindChild below them answers null for a
		// missing child instead of making a blank one (a scene lists every child it holds).
		internal static readonly HashSet<Transform> completeTransforms = new HashSet<Transform>();

		public static void MarkComplete(Transform transform)
		{
			completeTransforms.Add(transform);
		}

		// A blank object as the start builds a scene with it: the scene holds every component that the
		// code asks of it (GetComponent adds one it lacks) and every child (Find below it makes one).
		public static GameObject NewBlank(string name)
		{
			return SceneContent.NewBlank(name, null);
		}

		// build() makes the scene's objects; Application.LoadLevelAsync and LoadScene use it by name.
		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		// Loads a registered scene now: every object not kept by DontDestroyOnLoad is destroyed,
		// then the scene is built.
		public static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' is not registered");
				return;
			}
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.m_Parent == null && !go.isTemplate && !go.dontDestroyOnLoad && !go.destroyed)
					DestroyNow(go);
			}
			try
			{
				build();
			}
			catch (Exception e)
			{
				ReportException(e, null, "building scene " + name);
			}
		}

		internal static void QueueLoad(string name, AsyncOperation op)
		{
			pendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
		}

		// One frame of 1/60 s: scene loads, Start, the physics step and mouse events, BeforeUpdate, Update, Invoke, coroutines,
		// LateUpdate, end-of-frame coroutines, then the destroys.
		public static void Frame()
		{
			frameCount++;
			Time.time = (float)(frameCount / 60.0);
			Input.BeginFrame();
			RunLoads();
			RunStarts();
			PhysicsWorld.Step();
			if (BeforeUpdate != null)
			{
				try
				{
					BeforeUpdate();
				}
				catch (Exception e)
				{
					ReportException(e, null, "BeforeUpdate");
				}
			}
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.running && mb.started && !mb.IsDead)
					Call(mb, "Update");
			}
			RunInvokes();
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.done && !co.WaitsForEndOfFrame && co.IsReady())
					co.Step();
			}
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.running && mb.started && !mb.IsDead)
					Call(mb, "LateUpdate");
			}
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.done && co.WaitsForEndOfFrame)
					co.Step();
			}
			RunDestroys();
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.IsDead);
			coroutines.RemoveAll(c => c.done || c.owner.IsDead);
			invokes.RemoveAll(i => i.owner.IsDead);
		}

		// Frames until that much game time has passed (stops early once the game quits).
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds * 60.0 - 1E-3);
			for (int i = 0; i < frames && !IsQuit; i++)
				Frame();
		}

		// The host sends the game to the background (true) or back (false): OnApplicationPause.
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.awakened && !mb.IsDead)
					CallMessage(mb, "OnApplicationPause", paused, true);
			}
		}

		internal static void Quit()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.awakened && !mb.IsDead)
					Call(mb, "OnApplicationQuit");
			}
			PlayerPrefs.Save();
			IsQuit = true;
		}

		static void RunLoads()
		{
			foreach (KeyValuePair<string, AsyncOperation> load in pendingLoads.ToArray())
			{
				AsyncOperation op = load.Value;
				op.m_Progress = 0.9f;
				if (!op.allowSceneActivation)
					continue;
				pendingLoads.Remove(load);
				LoadScene(load.Key);
				op.m_Progress = 1f;
				op.m_IsDone = true;
			}
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 100 && pendingStarts.Count > 0; pass++)
			{
				MonoBehaviour[] batch = pendingStarts.ToArray();
				pendingStarts.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					if (mb.started || !mb.running || mb.IsDead)
						continue;
					mb.started = true;
					Call(mb, "Start");
				}
			}
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in invokes.ToArray())
			{
				if (Time.time + 1E-4f < inv.due)
					continue;
				invokes.Remove(inv);
				if (!inv.owner.IsDead)
					CallMessage(inv.owner, inv.methodName, null, false);
			}
		}

		static void RunDestroys()
		{
			for (int pass = 0; pass < 10 && pendingDestroy.Count > 0; pass++)
			{
				Object[] batch = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				pendingDestroySet.Clear();
				foreach (Object o in batch)
					DestroyNow(o);
			}
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static void ScheduleDestroy(Object o)
		{
			if (!o.IsDead && pendingDestroySet.Add(o))
				pendingDestroy.Add(o);
		}

		// Destroys at once: OnDisable and OnDestroy, then the object equals null.
		internal static void DestroyNow(Object o)
		{
			if (o.IsDead)
				return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				CollectTree(go, tree);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.running)
						{
							mb.running = false;
							Call(mb, "OnDisable");
						}
					}
				}
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.awakened)
							Call(mb, "OnDestroy");
					}
				}
				foreach (GameObject g in tree)
				{
					g.destroyed = true;
					foreach (Component c in g.components.ToArray())
					{
						c.destroyed = true;
						c.OnRemoved();
					}
				}
				go.transform.SetParentRaw(null);
				return;
			}
			if (o is Transform)
			{
				Debug.LogError("Destroying the Transform of '" + o.name + "' is not allowed; destroy its GameObject");
				return;
			}
			Component comp = o as Component;
			if (comp != null)
			{
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null && mb.running)
				{
					mb.running = false;
					Call(mb, "OnDisable");
				}
				if (mb != null && mb.awakened)
					Call(mb, "OnDestroy");
				comp.destroyed = true;
				comp.gameObject.components.Remove(comp);
				comp.OnRemoved();
				return;
			}
			o.destroyed = true;
		}

		static void CollectTree(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.transform.m_Children)
				CollectTree(child.gameObject, tree);
		}

		// Components of type T (or GameObjects) on active objects, in creation order.
		internal static IEnumerable<T> FindLive<T>() where T : Object
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				if (go is T)
					yield return (T)(Object)go;
				foreach (Component c in go.components.ToArray())
				{
					if (c is T && !c.IsDead)
						yield return (T)(Object)c;
				}
			}
		}

		// Methods of that name declared in the script's class or its bases (any visibility), most
		// derived first.
		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!methods.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				methods[type] = byName;
			}
			MethodInfo[] found;
			if (!byName.TryGetValue(name, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters)
							list.Add(m);
					}
				}
				found = list.ToArray();
				byName[name] = found;
			}
			return found;
		}

		// Calls the script's parameterless method of that name, if it has one.
		internal static bool Call(MonoBehaviour mb, string name)
		{
			return CallMessage(mb, name, null, false);
		}

		// Calls the method of that name: with the value when it takes one parameter that accepts it,
		// or without. A method that returns an IEnumerator runs as a coroutine (e.g. IEnumerator Start).
		internal static bool CallMessage(MonoBehaviour mb, string name, object value, bool hasValue)
		{
			MethodInfo target = null;
			object[] args = null;
			foreach (MethodInfo m in Methods(mb.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (hasValue && ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
				{
					target = m;
					args = new object[] { value };
					break;
				}
				if (ps.Length == 0 && target == null)
					target = m;
			}
			if (target == null)
				return false;
			try
			{
				object result = target.Invoke(mb, args);
				IEnumerator routine = result as IEnumerator;
				if (routine != null)
					mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				ReportException(e.InnerException ?? e, mb, name);
			}
			return true;
		}

		internal static void ReportException(Exception e, Object context, string where)
		{
			Exceptions.Add(e);
			string who = ReferenceEquals(context, null) ? "" : " of " + context.GetType().Name + " on '" + context.name + "'";
			Debug.LogError("Exception in " + where + who + ": " + e);
		}
	}
}
