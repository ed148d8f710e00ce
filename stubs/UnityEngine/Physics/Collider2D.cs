// Stand-in for the Unity engine's Collider2D: a 2D shape in world space taken from its transform; shapes answer the Physics2D casts.
using System;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }

		// World-space axis-aligned box around the shape.
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		// Counted by queries (and later by contacts) only while enabled on an active object.
		internal bool IsLive
		{
			get { return this != null && enabled && gameObject.activeInHierarchy; }
		}

		// Sweeps a circle of the given radius from origin along the unit direction dir.
		// On a hit gives the travelled distance, the contact point on this shape and the surface normal there.
		// A circle already overlapping the shape hits at distance 0.
		internal virtual bool Cast(Vector2 origin, float radius, Vector2 dir, float maxDistance,
			out float distance, out Vector2 point, out Vector2 normal)
		{
			distance = 0f;
			point = Vector2.zero;
			normal = Vector2.zero;
			return false;
		}

		internal Vector2 WorldCenter
		{
			get { return transform.TransformPoint(new Vector3(offset.x, offset.y, 0f)); }
		}

		// Ray against a circle of radius r at c (origin outside it); t of the first touch.
		internal static bool RayCircle(Vector2 o, Vector2 d, Vector2 c, float r, out float t)
		{
			Vector2 f = o - c;
			float b = Vector2.Dot(f, d);
			float cc = f.sqrMagnitude - r * r;
			float disc = b * b - cc;
			t = 0f;
			if (disc < 0f) return false;
			t = -b - (float)Math.Sqrt(disc);
			return t >= 0f;
		}
	}
}
