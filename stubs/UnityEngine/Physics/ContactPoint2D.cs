// Stand-in for the Unity engine's ContactPoint2D: where two 2D colliders touch and the normal there.
namespace UnityEngine
{
	public struct ContactPoint2D
	{
		public Vector2 point { get; private set; }
		public Vector2 normal { get; private set; }

		public ContactPoint2D(Vector2 point, Vector2 normal)
		{
			this.point = point;
			this.normal = normal;
		}
	}
}
