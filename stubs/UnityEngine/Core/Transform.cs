// Stand-in for the Unity engine's Transform: parent and children, local and world position, rotation
// and scale (world = the parents' position, rotation and scale applied to the local values), and
// Find/FindChild by name or "a/b/c" path. A path that finds nothing makes blank active objects there,
// as the scene would have held them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_Parent != null)
					t = t.m_Parent;
				return t;
			}
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_Parent)
				return;
			if (parent != null && parent.IsChildOf(this))
			{
				Debug.LogError("SetParent: '" + name + "' cannot become a child of its own child '" + parent.name + "'");
				return;
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			SetParentRaw(parent);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = m_Parent == null ? Vector3.one : m_Parent.lossyScale;
				m_LocalScale = new Vector3(Divide(scale.x, ps.x), Divide(scale.y, ps.y), Divide(scale.z, ps.z));
			}
			if (wasActive != gameObject.activeInHierarchy)
				gameObject.RefreshTree();
		}

		internal void SetParentRaw(Transform parent)
		{
			if (m_Parent != null)
				m_Parent.m_Children.Remove(this);
			m_Parent = parent;
			if (parent != null)
				parent.m_Children.Add(this);
		}

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		// The world scale, from the parents' scales (rotation between them left out).
		public Vector3 lossyScale
		{
			get { return m_Parent == null ? m_LocalScale : Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		// A point in this transform's space, in world space.
		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = m_LocalPosition + m_LocalRotation * Scale(m_LocalScale, position);
			return m_Parent == null ? p : m_Parent.TransformPoint(p);
		}

		// A world point, in this transform's space.
		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
			Vector3 q = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(Divide(q.x, m_LocalScale.x), Divide(q.y, m_LocalScale.y), Divide(q.z, m_LocalScale.z));
		}

		// Turns by these Euler angles (degrees) about the local axes.
		public void Rotate(Vector3 eulerAngles)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulerAngles);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle));
		}

		// True when parent is this transform or one above it.
		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_Parent)
			{
				if (ReferenceEquals(t, parent))
					return true;
			}
			return false;
		}

		public void SetAsFirstSibling()
		{
			if (m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
				m_Parent.m_Children.Insert(0, this);
			}
		}

		// The child at that name or "a/b/c" path (inactive ones too); blank active objects are made
		// for the parts of the path that are missing.
		public Transform Find(string name)
		{
			return SceneContent.FindOrCreateBelow(this, name);
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		// The children at the time of the call.
		public IEnumerator GetEnumerator()
		{
			return m_Children.ToArray().GetEnumerator();
		}

		static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}
	}
}
