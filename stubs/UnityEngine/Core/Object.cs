// Stand-in for the Unity engine's Object: the base of every engine object and asset. It has a name,
// Destroy (done at the end of the frame), Instantiate (a deep copy of an object tree), and it equals
// null once destroyed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string m_Name;
		internal bool destroyed;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		// True once the object is gone (destroyed itself, or its GameObject was).
		internal virtual bool IsDead
		{
			get { return destroyed; }
		}

		public static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null))
				Engine.ScheduleDestroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
				go = ((Component)target).gameObject;
			if (go != null)
				go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, position, rotation);
		}

		// Components of type T on active objects, in creation order.
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (T found in Engine.FindLive<T>())
				return found;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return new List<T>(Engine.FindLive<T>()).ToArray();
		}

		internal Object ShallowCopy()
		{
			Object copy = (Object)MemberwiseClone();
			copy.destroyed = false;
			return copy;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = ReferenceEquals(x, null) || x.IsDead;
			bool yNull = ReferenceEquals(y, null) || y.IsDead;
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return exists != null;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}
	}
}
