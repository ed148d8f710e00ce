// Stand-in for the Unity engine's Input: the host sets the pointer, buttons, keys, touches and
// acceleration; a press or release (and a touch) is seen during the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static Vector3 s_MousePosition;
		static Vector3 s_Acceleration;
		static readonly bool[] held = new bool[3];
		static readonly bool[] pendingDown = new bool[3];
		static readonly bool[] pendingUp = new bool[3];
		static readonly bool[] down = new bool[3];
		static readonly bool[] up = new bool[3];
		static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly HashSet<string> buttons = new HashSet<string>();
		static Touch[] pendingTouches = new Touch[0];
		static Touch[] touches = new Touch[0];

		public static Vector3 mousePosition
		{
			get { return s_MousePosition; }
		}

		public static Vector3 acceleration
		{
			get { return s_Acceleration; }
		}

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static bool GetMouseButton(int button)
		{
			return held[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return down[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return up[button];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static bool GetButton(string buttonName)
		{
			return buttons.Contains(buttonName);
		}

		// Host setters.
		public static void SetMousePosition(Vector3 position)
		{
			s_MousePosition = position;
		}

		// Pressing (true) or releasing (false) a mouse button (0 left, 1 right, 2 middle).
		public static void SetMouseButton(int button, bool isDown)
		{
			if (isDown && !held[button])
				pendingDown[button] = true;
			if (!isDown && held[button])
				pendingUp[button] = true;
			held[button] = isDown;
		}

		// The key is down during the next frame.
		public static void PressKey(KeyCode key)
		{
			pendingKeys.Add(key);
		}

		// A virtual button (e.g. "Up") held or let go.
		public static void SetButton(string buttonName, bool isDown)
		{
			if (isDown)
				buttons.Add(buttonName);
			else
				buttons.Remove(buttonName);
		}

		public static void SetAcceleration(Vector3 value)
		{
			s_Acceleration = value;
		}

		// These touches are seen during the next frame.
		public static void SetTouches(params Touch[] value)
		{
			pendingTouches = value ?? new Touch[0];
		}

		internal static void BeginFrame()
		{
			for (int i = 0; i < held.Length; i++)
			{
				down[i] = pendingDown[i];
				up[i] = pendingUp[i];
				pendingDown[i] = false;
				pendingUp[i] = false;
			}
			keysDown.Clear();
			keysDown.UnionWith(pendingKeys);
			pendingKeys.Clear();
			touches = pendingTouches;
			pendingTouches = new Touch[0];
		}

		internal static void Clear()
		{
			s_MousePosition = Vector3.zero;
			s_Acceleration = Vector3.zero;
			for (int i = 0; i < held.Length; i++)
			{
				held[i] = down[i] = up[i] = pendingDown[i] = pendingUp[i] = false;
			}
			pendingKeys.Clear();
			keysDown.Clear();
			buttons.Clear();
			pendingTouches = new Touch[0];
			touches = new Touch[0];
		}
	}
}
