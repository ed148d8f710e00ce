// Stand-in for the Unity engine's Ray: an origin and a normalised direction.
namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 GetPoint(float distance)
		{
			return origin + direction * distance;
		}
	}
}
