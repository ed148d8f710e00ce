// Stand-in for the Unity engine's CircleCollider2D: a circle (radius scaled by the larger of the transform's lossy x/y scale).
using System;

namespace UnityEngine
{
	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; }

		public CircleCollider2D()
		{
			radius = 0.5f;
		}

		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
			}
		}

		public override Bounds bounds
		{
			get
			{
				float r = WorldRadius;
				return new Bounds(WorldCenter, new Vector3(2f * r, 2f * r, 0f));
			}
		}

		internal override bool Cast(Vector2 origin, float castRadius, Vector2 dir, float maxDistance,
			out float distance, out Vector2 point, out Vector2 normal)
		{
			Vector2 c = WorldCenter;
			float r = WorldRadius;
			float reach = r + castRadius;
			Vector2 f = origin - c;
			distance = 0f;
			point = Vector2.zero;
			normal = Vector2.zero;
			if (f.sqrMagnitude <= reach * reach)
			{
				if (LeavesContact(f, reach, dir)) return false;
				normal = f.sqrMagnitude > 1E-12f ? f.normalized : -dir;
				point = c + normal * r;
				return true;
			}
			float t;
			if (!RayCircle(origin, dir, c, reach, out t) || t > maxDistance) return false;
			Vector2 centre = origin + dir * t;
			normal = (centre - c) / reach;
			point = c + normal * r;
			distance = t;
			return true;
		}
	}
}
