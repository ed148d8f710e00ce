// Stand-in for the Unity engine's Collision2D: what OnCollisionEnter2D receives (the other collider, contacts, relative velocity).
namespace UnityEngine
{
	public class Collision2D
	{
		public Collider2D collider { get; private set; }
		public ContactPoint2D[] contacts { get; private set; }
		public Vector2 relativeVelocity { get; private set; }

		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }

		// Made by the physics step (and by tests) for the receiving object; collider is the other one.
		public Collision2D(Collider2D collider, ContactPoint2D[] contacts, Vector2 relativeVelocity)
		{
			this.collider = collider;
			this.contacts = contacts ?? new ContactPoint2D[0];
			this.relativeVelocity = relativeVelocity;
		}
	}
}
