// Stand-in for the Unity engine's Physics: rays against every live 3D collider in the world.
namespace UnityEngine
{
	public static class Physics
	{
		// Every layer but "Ignore Raycast" (2).
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}

		// The nearest hit on an enabled collider of an active object whose layer is in the mask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.IsLive || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				RaycastHit h;
				if (c.Raycast(ray, maxDistance, out h) && (!found || h.distance < hitInfo.distance))
				{
					hitInfo = h;
					found = true;
				}
			}
			return found;
		}
	}
}
