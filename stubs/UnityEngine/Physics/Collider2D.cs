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
		// A circle already overlapping the shape hits at distance 0, but one only touching it (overlapping by
		// no more than ContactSkin) that moves away from it or along it does not hit it, as in Unity.
		internal virtual bool Cast(Vector2 origin, float radius, Vector2 dir, float maxDistance,
			out float distance, out Vector2 point, out Vector2 normal)
		{
			distance = 0f;
			point = Vector2.zero;
			normal = Vector2.zero;
			return false;
		}

		// How far a circle may overlap a shape and still count as touching it (Unity's default contact offset).
		internal const float ContactSkin = 0.01f;

		// Whether a circle whose centre lies at away from the nearest point of a shape's surface (reach the
		// circle's radius plus the shape's own) only touches it and moves away from it or along it.
		internal static bool LeavesContact(Vector2 away, float reach, Vector2 dir)
		{
			return away.sqrMagnitude > 1E-12f && reach - away.magnitude <= ContactSkin && Vector2.Dot(away, dir) >= 0f;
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
