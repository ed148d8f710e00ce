// Stand-in for the Unity engine's 2D physics step and mouse events, run once a frame before Update:
// Rigidbody2D bodies move by velocity, gravity and forces (kinematic ones by velocity only); touching
// colliders get OnCollisionEnter2D / OnTriggerEnter2D once when they start to touch; the collider
// under the pointer gets OnMouseDown, and the pressed one OnMouseUp.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class PhysicsWorld
	{
		public static readonly Vector2 Gravity = new Vector2(0f, -9.81f);
		// Share of the speed into a surface that a body keeps, bouncing off it.
		const float Bounce = 0.3f;

		struct Pair
		{
			public Collider2D a, b;
		}

		sealed class PairComparer : IEqualityComparer<Pair>
		{
			public bool Equals(Pair x, Pair y)
			{
				return (ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b)) || (ReferenceEquals(x.a, y.b) && ReferenceEquals(x.b, y.a));
			}

			public int GetHashCode(Pair p)
			{
				return RuntimeHelpers.GetHashCode(p.a) ^ RuntimeHelpers.GetHashCode(p.b);
			}
		}

		struct Contact
		{
			public Collider2D a, b;
			public bool trigger;
			public Vector2 point, normal, relativeVelocity;
		}

		static HashSet<Pair> touching = new HashSet<Pair>(new PairComparer());
		static readonly List<GameObject> pressed = new List<GameObject>();

		static PhysicsWorld()
		{
			Engine.Resetting += Clear;
		}

		static void Clear()
		{
			touching.Clear();
			pressed.Clear();
		}

		internal static void Step()
		{
			try
			{
				MoveBodies(Time.deltaTime);
				Contacts();
				MouseEvents();
			}
			catch (System.Exception e)
			{
				Engine.ReportException(e, null, "the physics step");
			}
		}

		// The body of a collider: on its object or a parent (never added to a blank object).
		static Rigidbody2D Body(Component c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				Rigidbody2D body = (Rigidbody2D)t.gameObject.FindComponent(typeof(Rigidbody2D));
				if (body != null && !body.IsDead)
					return body;
			}
			return null;
		}

		static bool IsDynamic(Rigidbody2D body)
		{
			return body != null && !body.isKinematic;
		}

		static void MoveBodies(float dt)
		{
			foreach (Rigidbody2D body in Engine.FindLive<Rigidbody2D>())
			{
				if (!body.isKinematic)
				{
					Vector2 accel = Gravity * body.gravityScale + body.pendingForce / body.mass;
					body.velocity = body.velocity + accel * dt;
					body.angularVelocity += body.pendingTorque / body.mass * (180f / Mathf.PI) * dt;
				}
				body.pendingForce = Vector2.zero;
				body.pendingTorque = 0f;
				Transform t = body.transform;
				if (body.velocity.sqrMagnitude > 0f)
					t.position = t.position + (Vector3)(body.velocity * dt);
				if (body.angularVelocity != 0f)
					t.rotation = Quaternion.Euler(0f, 0f, body.angularVelocity * dt) * t.rotation;
			}
		}

		static void Contacts()
		{
			Collider2D[] all = Physics2D.LiveColliders(~0);
			List<Collider2D> moving = new List<Collider2D>();
			foreach (Collider2D c in all)
			{
				if (IsDynamic(Body(c)))
					moving.Add(c);
			}
			HashSet<Pair> now = new HashSet<Pair>(new PairComparer());
			List<Contact> started = new List<Contact>();
			foreach (Collider2D a in moving)
			{
				foreach (Collider2D b in all)
				{
					if (ReferenceEquals(a, b) || !a.IsLive || !b.IsLive)
						continue;
					Pair pair = new Pair { a = a, b = b };
					if (now.Contains(pair))
						continue;
					Rigidbody2D ra = Body(a), rb = Body(b);
					if (ra == rb || Physics2D.GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer))
						continue;
					Vector2 normal, point;
					float depth;
					if (!Overlap(a, b, out normal, out point, out depth))
						continue;
					now.Add(pair);
					bool trigger = a.isTrigger || b.isTrigger;
					Vector2 relative = ra.velocity - (rb != null ? rb.velocity : Vector2.zero);
					if (!trigger)
						Separate(ra, rb, normal, depth);
					if (!touching.Contains(pair))
						started.Add(new Contact { a = a, b = b, trigger = trigger, point = point, normal = normal, relativeVelocity = relative });
				}
			}
			touching = now;
			foreach (Contact c in started)
			{
				if (c.trigger)
				{
					Send(c.a, "OnTriggerEnter2D", c.b);
					Send(c.b, "OnTriggerEnter2D", c.a);
				}
				else
				{
					Send(c.a, "OnCollisionEnter2D", new Collision2D(c.b, new[] { new ContactPoint2D(c.point, c.normal) }, c.relativeVelocity));
					Send(c.b, "OnCollisionEnter2D", new Collision2D(c.a, new[] { new ContactPoint2D(c.point, -c.normal) }, -c.relativeVelocity));
				}
			}
		}

		// Pushes the dynamic body (or both) out along the normal (from b to a) and takes away the
		// speed into the surface, keeping a little of it as a bounce.
		static void Separate(Rigidbody2D ra, Rigidbody2D rb, Vector2 normal, float depth)
		{
			bool bothMove = IsDynamic(rb);
			float shareA = bothMove ? 0.5f : 1f;
			ra.transform.position = ra.transform.position + (Vector3)(normal * depth * shareA);
			if (bothMove)
				rb.transform.position = rb.transform.position - (Vector3)(normal * depth * 0.5f);
			Vector2 vb = rb != null ? rb.velocity : Vector2.zero;
			float into = Vector2.Dot(ra.velocity - vb, normal);
			if (into >= 0f)
				return;
			if (bothMove)
			{
				float j = -(1f + Bounce) * into / (1f / ra.mass + 1f / rb.mass);
				ra.velocity = ra.velocity + normal * (j / ra.mass);
				rb.velocity = rb.velocity - normal * (j / rb.mass);
			}
			else
			{
				ra.velocity = ra.velocity - normal * ((1f + Bounce) * into);
			}
		}

		// The message goes to the scripts of the collider's object and of its body's object.
		static void Send(Collider2D target, string message, object value)
		{
			if (target.IsDead)
				return;
			GameObject go = target.gameObject;
			SendTo(go, message, value);
			Rigidbody2D body = Body(target);
			if (body != null && body.gameObject != go)
				SendTo(body.gameObject, message, value);
		}

		static void SendTo(GameObject go, string message, object value)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.IsDead)
					Engine.CallMessage(mb, message, value, value != null);
			}
		}

		// Whether a and b overlap; the normal points from b to a, depth is how far they overlap.
		internal static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal, out Vector2 point, out float depth)
		{
			CircleCollider2D ca = a as CircleCollider2D, cb = b as CircleCollider2D;
			BoxCollider2D ba = a as BoxCollider2D, bb = b as BoxCollider2D;
			normal = point = Vector2.zero;
			depth = 0f;
			if (ca != null && cb != null)
				return CircleCircle(ca.WorldCenter, ca.WorldRadius, cb.WorldCenter, cb.WorldRadius, out normal, out point, out depth);
			if (ca != null && bb != null)
				return CircleBox(ca, bb, out normal, out point, out depth);
			if (ba != null && cb != null)
			{
				bool hit = CircleBox(cb, ba, out normal, out point, out depth);
				normal = -normal;
				return hit;
			}
			if (ba != null && bb != null)
				return BoxBox(ba.bounds, bb.bounds, out normal, out point, out depth);
			return false;
		}

		static bool CircleCircle(Vector2 pa, float ra, Vector2 pb, float rb, out Vector2 normal, out Vector2 point, out float depth)
		{
			Vector2 d = pa - pb;
			float dist = d.magnitude;
			normal = dist > 1E-6f ? d / dist : new Vector2(0f, 1f);
			depth = ra + rb - dist;
			point = pb + normal * rb;
			return depth > 0f;
		}

		// Normal from the box to the circle.
		static bool CircleBox(CircleCollider2D circle, BoxCollider2D box, out Vector2 normal, out Vector2 point, out float depth)
		{
			Vector2 c, ux, uy;
			float hx, hy;
			box.WorldBox(out c, out ux, out uy, out hx, out hy);
			Vector2 rel = circle.WorldCenter - c;
			float r = circle.WorldRadius;
			Vector2 lo = new Vector2(Vector2.Dot(rel, ux), Vector2.Dot(rel, uy));
			Vector2 q = new Vector2(Mathf.Clamp(lo.x, -hx, hx), Mathf.Clamp(lo.y, -hy, hy));
			Vector2 ln;
			float dist = (lo - q).magnitude;
			if (dist > 1E-6f)
			{
				ln = (lo - q) / dist;
				depth = r - dist;
			}
			else
			{
				// The centre is inside: out through the nearest face.
				float dx = hx - Mathf.Abs(lo.x), dy = hy - Mathf.Abs(lo.y);
				ln = dx < dy ? new Vector2(lo.x < 0f ? -1f : 1f, 0f) : new Vector2(0f, lo.y < 0f ? -1f : 1f);
				depth = r + Mathf.Min(dx, dy);
			}
			normal = ux * ln.x + uy * ln.y;
			point = c + ux * q.x + uy * q.y;
			return depth > 0f;
		}

		static bool BoxBox(Bounds a, Bounds b, out Vector2 normal, out Vector2 point, out float depth)
		{
			float ox = Mathf.Min(a.max.x, b.max.x) - Mathf.Max(a.min.x, b.min.x);
			float oy = Mathf.Min(a.max.y, b.max.y) - Mathf.Max(a.min.y, b.min.y);
			point = new Vector2((Mathf.Max(a.min.x, b.min.x) + Mathf.Min(a.max.x, b.max.x)) / 2f, (Mathf.Max(a.min.y, b.min.y) + Mathf.Min(a.max.y, b.max.y)) / 2f);
			if (ox < oy)
			{
				normal = new Vector2(a.center.x < b.center.x ? -1f : 1f, 0f);
				depth = ox;
			}
			else
			{
				normal = new Vector2(0f, a.center.y < b.center.y ? -1f : 1f);
				depth = oy;
			}
			return ox > 0f && oy > 0f;
		}

		// OnMouseDown to the 3D collider hit by the camera ray and to the nearest 2D collider under the
		// pointer; OnMouseUp to the objects that got the press.
		static void MouseEvents()
		{
			if (Input.GetMouseButtonUp(0))
			{
				foreach (GameObject go in pressed.ToArray())
				{
					if (!go.IsDead && go.activeInHierarchy)
						SendTo(go, "OnMouseUp", null);
				}
				pressed.Clear();
			}
			if (!Input.GetMouseButtonDown(0))
				return;
			Camera camera = Camera.main;
			if (camera == null)
				return;
			pressed.Clear();
			RaycastHit hit;
			if (Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit))
				pressed.Add(hit.collider.gameObject);
			Vector2 p = camera.ScreenToWorldPoint(Input.mousePosition);
			Collider2D nearest = null;
			foreach (Collider2D c in Physics2D.LiveColliders(Physics2D.DefaultRaycastLayers))
			{
				float d;
				Vector2 point, normal;
				if (c.Cast(p, 0f, new Vector2(0f, 1f), 0f, out d, out point, out normal) && (nearest == null || c.transform.position.z < nearest.transform.position.z))
					nearest = c;
			}
			if (nearest != null)
				pressed.Add(nearest.gameObject);
			foreach (GameObject go in pressed.ToArray())
				SendTo(go, "OnMouseDown", null);
		}
	}
}
