// Stand-in for the Unity engine's RaycastHit: a 3D ray's hit on a collider.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }

		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}
}
