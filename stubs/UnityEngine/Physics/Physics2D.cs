// Stand-in for the Unity engine's Physics2D: casts against every live 2D collider in the world, and the table of ignored layer pairs.
namespace UnityEngine
{
	public static class Physics2D
	{
		// Every layer but "Ignore Raycast" (2).
		public const int DefaultRaycastLayers = ~(1 << 2);

		static readonly bool[,] ignoredLayers = new bool[32, 32];

		static Physics2D()
		{
			Engine.Resetting += ClearIgnoredLayers;
		}

		static void ClearIgnoredLayers()
		{
			System.Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			ignoredLayers[layer1, layer2] = ignore;
			ignoredLayers[layer2, layer1] = ignore;
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2)
		{
			return ignoredLayers[layer1, layer2];
		}

		// Enabled colliders on active objects whose layer is in the mask (triggers included, as Unity's queries do by default).
		internal static Collider2D[] LiveColliders(int layerMask)
		{
			Collider2D[] all = Object.FindObjectsOfType<Collider2D>();
			System.Collections.Generic.List<Collider2D> live = new System.Collections.Generic.List<Collider2D>();
			foreach (Collider2D c in all)
			{
				if (c.IsLive && (layerMask & (1 << c.gameObject.layer)) != 0)
				{
					live.Add(c);
				}
			}
			return live.ToArray();
		}

		// The nearest collider that a circle swept from origin along direction touches within distance.
		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction,
			float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit2D result = new RaycastHit2D();
			Vector2 dir = direction.normalized;
			if (dir.sqrMagnitude == 0f) return result;
			float best = float.PositiveInfinity;
			foreach (Collider2D c in LiveColliders(layerMask))
			{
				float d;
				Vector2 point, normal;
				if (c.Cast(origin, radius, dir, distance, out d, out point, out normal) && d < best)
				{
					best = d;
					result.collider = c;
					result.distance = d;
					result.point = point;
					result.normal = normal;
				}
			}
			return result;
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction,
			float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return CircleCast(origin, 0f, direction, distance, layerMask);
		}
	}
}
