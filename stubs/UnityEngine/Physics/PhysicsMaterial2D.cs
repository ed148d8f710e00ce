// Stand-in for the Unity engine's PhysicsMaterial2D: a blank asset (bounce and friction come with the collision step).
namespace UnityEngine
{
	public class PhysicsMaterial2D : Object
	{
		public PhysicsMaterial2D()
		{
		}
	}
}
