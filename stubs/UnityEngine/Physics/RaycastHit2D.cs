// Stand-in for the Unity engine's RaycastHit2D: a 2D query's hit; true as a bool only when something was hit.
namespace UnityEngine
{
	public struct RaycastHit2D
	{
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider2D collider { get; internal set; }

		public Transform transform { get { return collider != null ? collider.transform : null; } }

		public static implicit operator bool(RaycastHit2D hit)
		{
			return hit.collider != null;
		}
	}
}
