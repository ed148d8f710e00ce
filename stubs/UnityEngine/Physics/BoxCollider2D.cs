// Stand-in for the Unity engine's BoxCollider2D: a box turned with its transform (z rotation) and scaled by its lossy scale.
using System;

namespace UnityEngine
{
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; }

		public BoxCollider2D()
		{
			size = new Vector2(1f, 1f);
		}

		// World centre, unit axes and half extents of the box.
		internal void WorldBox(out Vector2 c, out Vector2 ux, out Vector2 uy, out float hx, out float hy)
		{
			c = WorldCenter;
			Quaternion rot = transform.rotation;
			ux = ((Vector2)(rot * new Vector3(1f, 0f, 0f))).normalized;
			uy = ((Vector2)(rot * new Vector3(0f, 1f, 0f))).normalized;
			if (ux.sqrMagnitude < 0.5f) ux = new Vector2(1f, 0f);
			if (uy.sqrMagnitude < 0.5f) uy = new Vector2(-ux.y, ux.x);
			Vector3 s = transform.lossyScale;
			hx = size.x * 0.5f * Math.Abs(s.x);
			hy = size.y * 0.5f * Math.Abs(s.y);
		}

		public override Bounds bounds
		{
			get
			{
				Vector2 c, ux, uy;
				float hx, hy;
				WorldBox(out c, out ux, out uy, out hx, out hy);
				float ex = Math.Abs(ux.x) * hx + Math.Abs(uy.x) * hy;
				float ey = Math.Abs(ux.y) * hx + Math.Abs(uy.y) * hy;
				return new Bounds(c, new Vector3(2f * ex, 2f * ey, 0f));
			}
		}

		internal override bool Cast(Vector2 origin, float r, Vector2 dir, float maxDistance,
			out float distance, out Vector2 point, out Vector2 normal)
		{
			Vector2 c, ux, uy;
			float hx, hy;
			WorldBox(out c, out ux, out uy, out hx, out hy);
			distance = 0f;
			point = Vector2.zero;
			normal = Vector2.zero;

			// Work in the box's own frame.
			Vector2 rel = origin - c;
			Vector2 lo = new Vector2(Vector2.Dot(rel, ux), Vector2.Dot(rel, uy));
			Vector2 ld = new Vector2(Vector2.Dot(dir, ux), Vector2.Dot(dir, uy));
			Vector2 ln, lp;
			float best;

			Vector2 q = new Vector2(Mathf.Clamp(lo.x, -hx, hx), Mathf.Clamp(lo.y, -hy, hy));
			if ((lo - q).sqrMagnitude <= r * r)
			{
				if (LeavesContact(lo - q, r, ld)) return false;
				// Already overlapping.
				best = 0f;
				ln = (lo - q).sqrMagnitude > 1E-12f ? (lo - q).normalized : -ld;
				lp = q;
			}
			else
			{
				// The swept circle against the box grown by r: four faces and four rounded corners.
				best = float.PositiveInfinity;
				ln = Vector2.zero;
				lp = Vector2.zero;
				float t;
				if (ld.x < 0f) { t = (hx + r - lo.x) / ld.x; Face(t, lo.y + ld.y * t, hy, new Vector2(1f, 0f), ref best, ref ln); }
				if (ld.x > 0f) { t = (-hx - r - lo.x) / ld.x; Face(t, lo.y + ld.y * t, hy, new Vector2(-1f, 0f), ref best, ref ln); }
				if (ld.y < 0f) { t = (hy + r - lo.y) / ld.y; Face(t, lo.x + ld.x * t, hx, new Vector2(0f, 1f), ref best, ref ln); }
				if (ld.y > 0f) { t = (-hy - r - lo.y) / ld.y; Face(t, lo.x + ld.x * t, hx, new Vector2(0f, -1f), ref best, ref ln); }
				if (r > 0f)
				{
					for (int i = 0; i < 4; i++)
					{
						Vector2 corner = new Vector2((i & 1) == 0 ? -hx : hx, (i & 2) == 0 ? -hy : hy);
						if (RayCircle(lo, ld, corner, r, out t) && t < best)
						{
							best = t;
							ln = (lo + ld * t - corner) / r;
						}
					}
				}
				if (float.IsPositiveInfinity(best) || best > maxDistance) return false;
				Vector2 centre = lo + ld * best;
				lp = centre - ln * r;
				lp = new Vector2(Mathf.Clamp(lp.x, -hx, hx), Mathf.Clamp(lp.y, -hy, hy));
			}

			distance = best;
			point = c + ux * lp.x + uy * lp.y;
			normal = (ux * ln.x + uy * ln.y).normalized;
			return true;
		}

		static void Face(float t, float along, float half, Vector2 faceNormal, ref float best, ref Vector2 normal)
		{
			if (t >= 0f && t < best && along >= -half && along <= half)
			{
				best = t;
				normal = faceNormal;
			}
		}
	}
}
