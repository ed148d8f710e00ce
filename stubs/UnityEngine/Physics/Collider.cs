// Stand-in for the Unity engine's Collider: a 3D shape that Physics.Raycast can hit.
namespace UnityEngine
{
	public class Collider : Behaviour
	{
		internal bool IsLive
		{
			get { return this != null && enabled && gameObject.activeInHierarchy; }
		}

		// The ray's first entry into this shape within maxDistance (a ray starting inside does not hit, as in Unity).
		internal virtual bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			return false;
		}
	}
}
