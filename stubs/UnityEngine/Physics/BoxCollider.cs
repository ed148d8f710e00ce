// Stand-in for the Unity engine's BoxCollider: a 3D box (centre, size) placed, turned and scaled by its transform.
using System;

namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; }

		public BoxCollider()
		{
			size = new Vector3(1f, 1f, 1f);
		}

		internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Quaternion rot = transform.rotation;
			Vector3 scale = transform.lossyScale;
			Vector3 c = transform.TransformPoint(center);
			Vector3[] axes = { rot * new Vector3(1f, 0f, 0f), rot * new Vector3(0f, 1f, 0f), rot * new Vector3(0f, 0f, 1f) };
			float[] half = { size.x * 0.5f * Math.Abs(scale.x), size.y * 0.5f * Math.Abs(scale.y), size.z * 0.5f * Math.Abs(scale.z) };
			Vector3 p = ray.origin - c;
			Vector3 d = ray.direction;
			float tMin = float.NegativeInfinity;
			float tMax = float.PositiveInfinity;
			Vector3 n = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				float e = Vector3.Dot(axes[i], p);
				float f = Vector3.Dot(axes[i], d);
				if (Math.Abs(f) < 1E-08f)
				{
					if (Math.Abs(e) > half[i]) return false;
					continue;
				}
				float t1 = (-half[i] - e) / f;
				float t2 = (half[i] - e) / f;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tMin)
				{
					tMin = t1;
					n = f > 0f ? -axes[i] : axes[i];
				}
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) return false;
			}
			if (tMin < 0f || tMin > maxDistance) return false;
			hit.point = ray.GetPoint(tMin);
			hit.normal = n;
			hit.distance = tMin;
			hit.collider = this;
			return true;
		}
	}
}
