// Stand-in for the Unity engine's Rigidbody2D: the body's state and the forces put on it; PhysicsWorld moves it each frame.
namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		// Degrees per second, as in Unity.
		public float angularVelocity { get; set; }
		public float gravityScale { get; set; }
		public float mass { get; set; }
		public bool isKinematic { get; set; }

		// Continuous forces and torques waiting for the next physics step.
		internal Vector2 pendingForce;
		internal float pendingTorque;

		public Rigidbody2D()
		{
			gravityScale = 1f;
			mass = 1f;
		}

		// An impulse changes the velocity at once; a force is kept for the next step. A kinematic
		// body takes no force.
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (isKinematic)
				return;
			if (mode == ForceMode2D.Impulse)
			{
				velocity = velocity + force / mass;
			}
			else
			{
				pendingForce = pendingForce + force;
			}
		}

		// The body's inertia is taken as its mass.
		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
		{
			if (isKinematic)
				return;
			if (mode == ForceMode2D.Impulse)
			{
				angularVelocity += torque / mass * (180f / Mathf.PI);
			}
			else
			{
				pendingTorque += torque;
			}
		}
	}
}
