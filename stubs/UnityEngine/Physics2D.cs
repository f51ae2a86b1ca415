// Stand-in for UnityEngine 2D physics (Unity 4.3+): Rigidbody2D, Collider2D, CircleCollider2D, BoxCollider2D, PhysicsMaterial2D, Collision2D, ContactPoint2D and a minimal step:
// gravity, dynamic circles against circles and (rotated, scaled) boxes, impulses with restitution and friction, OnCollisionEnter2D / OnTriggerEnter2D / OnTriggerExit2D (no exit on destroy or disable).
// The step hooks itself into Engine.PhysicsStep (run after each round of FixedUpdate).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public sealed class PhysicsMaterial2D : Object
	{
		public float friction { get; set; } = 0.4f;
		public float bounciness { get; set; }
		public PhysicsMaterial2D() { }
		public PhysicsMaterial2D(string name) { this.name = name; }
	}

	public sealed class Rigidbody2D : Component
	{
		bool kinematic;

		public Vector2 velocity { get; set; }
		// degrees per second
		public float angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public float gravityScale { get; set; } = 1f;
		public bool fixedAngle { get; set; }
		public bool isKinematic
		{
			get { return kinematic; }
			// a kinematic body here stays where it is put (moved only through its transform)
			set { kinematic = value; if (value) { velocity = Vector2.zero; angularVelocity = 0f; } }
		}
		public PhysicsMaterial2D sharedMaterial { get; set; }

		public Vector2 position { get { return transform.position; } set { Physics2D.SetPosition(transform, value); } }
		public float rotation { get { return transform.eulerAngles.z; } set { Vector3 e = transform.eulerAngles; e.z = value; transform.eulerAngles = e; } }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public PhysicsMaterial2D sharedMaterial { get; set; }
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
		public Bounds bounds
		{
			get
			{
				Physics2D.Shape s = Physics2D.ShapeOf(this);
				Vector3 ext = s.circle ? new Vector3(s.r, s.r, 0f)
					: new Vector3(Mathf.Abs(s.ux.x) * s.hx + Mathf.Abs(s.uy.x) * s.hy, Mathf.Abs(s.ux.y) * s.hx + Mathf.Abs(s.uy.y) * s.hy, 0f);
				return new Bounds(new Vector3(s.c.x, s.c.y, transform.position.z), ext * 2f);
			}
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public Vector2 center { get; set; }
		public Vector2 offset { get { return center; } set { center = value; } }
		public float radius { get; set; } = 0.5f;
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 center { get; set; }
		public Vector2 offset { get { return center; } set { center = value; } }
		public Vector2 size { get; set; } = Vector2.one;
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
		public Vector2 normal;
		public Collider2D collider;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public Rigidbody2D rigidbody;
		public ContactPoint2D[] contacts;
		public Vector2 relativeVelocity;
		public bool enabled = true;
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics2D
	{
		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
		/// <summary>
		/// Both iteration counts are only stored and the step never reads them, where Unity's
		/// solver runs that many passes.
		/// </summary>
		public static int velocityIterations { get; set; } = 8;
		public static int positionIterations { get; set; } = 3;
		public static float velocityThreshold { get; set; } = 1f;
		public const int DefaultRaycastLayers = -5;

#pragma warning disable CA2255
		[ModuleInitializer]
		internal static void Hook() { Engine.PhysicsStep += Simulate; }
#pragma warning restore CA2255

		internal struct Shape
		{
			public bool circle;
			public Vector2 c;
			public float r;
			public Vector2 ux, uy;
			public float hx, hy;
		}

		internal static Shape ShapeOf(Collider2D col)
		{
			Transform t = col.transform;
			Shape s = new Shape();
			CircleCollider2D cc = col as CircleCollider2D;
			if (cc != null)
			{
				s.circle = true;
				s.c = t.TransformPoint(cc.center);
				Vector3 ls = t.lossyScale;
				s.r = Mathf.Abs(cc.radius) * Mathf.Max(Mathf.Abs(ls.x), Mathf.Abs(ls.y));
				return s;
			}
			BoxCollider2D bc = col as BoxCollider2D;
			Vector2 size = bc != null ? bc.size : Vector2.zero, off = bc != null ? bc.center : Vector2.zero;
			s.c = t.TransformPoint(off);
			Vector2 ex = (Vector2)t.TransformPoint(off + new Vector2(size.x * 0.5f, 0f)) - s.c;
			Vector2 ey = (Vector2)t.TransformPoint(off + new Vector2(0f, size.y * 0.5f)) - s.c;
			s.hx = ex.magnitude;
			s.hy = ey.magnitude;
			s.ux = s.hx > 1e-9f ? ex / s.hx : new Vector2(1f, 0f);
			Vector2 perp = new Vector2(-s.ux.y, s.ux.x);
			s.uy = Vector2.Dot(perp, ey) < 0f ? -perp : perp;
			return s;
		}

		// Circle a against shape b: normal from b towards a, depth (> 0 when overlapping), contact point on b.
		static bool CircleAgainst(Shape a, Shape b, out Vector2 normal, out float depth, out Vector2 point)
		{
			if (b.circle)
			{
				Vector2 d = a.c - b.c;
				float dist = d.magnitude;
				normal = dist > 1e-9f ? d / dist : new Vector2(0f, 1f);
				depth = a.r + b.r - dist;
				point = b.c + normal * b.r;
				return true;
			}
			Vector2 rel = a.c - b.c;
			float px = Vector2.Dot(rel, b.ux), py = Vector2.Dot(rel, b.uy);
			float qx = Mathf.Clamp(px, -b.hx, b.hx), qy = Mathf.Clamp(py, -b.hy, b.hy);
			if (qx == px && qy == py)
			{
				float dx = b.hx - Mathf.Abs(px), dy = b.hy - Mathf.Abs(py);
				if (dx < dy)
				{
					normal = b.ux * (px < 0f ? -1f : 1f);
					depth = a.r + dx;
					point = b.c + normal * b.hx + b.uy * py;
				}
				else
				{
					normal = b.uy * (py < 0f ? -1f : 1f);
					depth = a.r + dy;
					point = b.c + normal * b.hy + b.ux * px;
				}
				return true;
			}
			point = b.c + b.ux * qx + b.uy * qy;
			Vector2 diff = a.c - point;
			float dd = diff.magnitude;
			normal = dd > 1e-9f ? diff / dd : new Vector2(0f, 1f);
			depth = a.r - dd;
			return true;
		}

		// Overlap test of two colliders: normal from b towards a. Box against box is not handled (no contact).
		// shapes of colliders that do not move during a step (no dynamic body), computed once per step
		static readonly Dictionary<Collider2D, Shape> fixedShapes = new Dictionary<Collider2D, Shape>();
		static Shape Current(Collider2D c)
		{
			Shape s;
			return fixedShapes.TryGetValue(c, out s) ? s : ShapeOf(c);
		}

		static bool Test(Collider2D a, Collider2D b, out Vector2 normal, out float depth, out Vector2 point)
		{
			Shape sa = Current(a), sb = Current(b);
			if (sa.circle) return CircleAgainst(sa, sb, out normal, out depth, out point);
			if (sb.circle)
			{
				CircleAgainst(sb, sa, out normal, out depth, out point);
				normal = -normal;
				return true;
			}
			normal = Vector2.zero; depth = -1f; point = Vector2.zero;
			return false;
		}

		internal static void SetPosition(Transform t, Vector2 p)
		{
			Vector3 old = t.position;
			t.position = new Vector3(p.x, p.y, old.z);
		}

		static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }
		static Vector2 Cross(float w, Vector2 r) { return new Vector2(-w * r.y, w * r.x); }

		struct Pair : IEquatable<Pair>
		{
			public Collider2D a, b;
			public Pair(Collider2D x, Collider2D y)
			{
				if (x.GetInstanceID() < y.GetInstanceID()) { a = x; b = y; } else { a = y; b = x; }
			}
			public bool Equals(Pair o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b); }
			public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
			public override int GetHashCode() { return a.GetInstanceID() * 397 ^ b.GetInstanceID(); }
		}

		class Hit
		{
			public Collider2D a, b;
			public Vector2 normal, point, relVel;
			public bool trigger;
		}

		static HashSet<Pair> touching = new HashSet<Pair>();

		// enabled, active and not about to be destroyed
		static bool Alive(Collider2D c)
		{
			if (c == null || c.destroyPending || !c.enabled || c.gameObject == null || !c.gameObject.activeInHierarchy) return false;
			for (Transform t = c.transform; t != null; t = t.parent)
				if (t.gameObject.destroyPending) return false;
			return true;
		}

		static Vector2 VelocityOf(Rigidbody2D rb) { return rb != null && !rb.isKinematic ? rb.velocity : Vector2.zero; }

		// One step of dt seconds (Time.fixedDeltaTime).
		internal static void Simulate(float dt)
		{
			if (dt <= 0f) return;
			List<Collider2D> cols = new List<Collider2D>();
			foreach (Object o in Engine.FindAll(typeof(Collider2D)))
			{
				Collider2D c = (Collider2D)o;
				if (Alive(c)) cols.Add(c);
			}
			Dictionary<Collider2D, Rigidbody2D> bodyOf = new Dictionary<Collider2D, Rigidbody2D>();
			List<Rigidbody2D> dynamics = new List<Rigidbody2D>();
			foreach (Object o in Engine.FindAll(typeof(Rigidbody2D)))
			{
				Rigidbody2D rb = (Rigidbody2D)o;
				if (!rb.isKinematic) dynamics.Add(rb);
			}
			fixedShapes.Clear();
			foreach (Collider2D c in cols)
			{
				Rigidbody2D rb = c.attachedRigidbody;
				bodyOf[c] = rb;
				if (rb == null || rb.isKinematic) fixedShapes[c] = ShapeOf(c);
			}

			// substeps so that nothing moves more than a quarter of its size in one go
			int n = 1;
			foreach (Collider2D c in cols)
			{
				Rigidbody2D rb = bodyOf[c];
				if (rb == null || rb.isKinematic) continue;
				Shape s = ShapeOf(c);
				float size = s.circle ? s.r : Mathf.Min(s.hx, s.hy);
				Vector2 v = rb.velocity + gravity * rb.gravityScale * dt;
				if (size > 1e-6f) n = Math.Max(n, (int)Math.Ceiling(v.magnitude * dt / (size * 0.25f)));
			}
			n = Math.Min(n, 32);
			float h = dt / n;

			Dictionary<Pair, Hit> hits = new Dictionary<Pair, Hit>();
			for (int step = 0; step < n; step++)
			{
				foreach (Rigidbody2D rb in dynamics)
				{
					if (rb == null || rb.isKinematic) continue;
					Vector2 v = rb.velocity + gravity * rb.gravityScale * h;
					v *= 1f / (1f + rb.drag * h);
					rb.velocity = v;
					rb.angularVelocity *= 1f / (1f + rb.angularDrag * h);
					Transform t = rb.transform;
					SetPosition(t, (Vector2)t.position + v * h);
					if (!rb.fixedAngle && rb.angularVelocity != 0f)
						t.rotation = Quaternion.AngleAxis(rb.angularVelocity * h, Vector3.forward) * t.rotation;
				}
				foreach (Collider2D a in cols)
				{
					Rigidbody2D ra = bodyOf[a];
					if (ra == null || !Alive(a)) continue;
					foreach (Collider2D b in cols)
					{
						if (ReferenceEquals(a, b) || !Alive(b)) continue;
						Rigidbody2D rbb = bodyOf[b];
						if (ReferenceEquals(ra, rbb)) continue;
						bool bDynamic = rbb != null && !rbb.isKinematic;
						bool trigger = a.isTrigger || b.isTrigger;
						Pair key = new Pair(a, b);
						// a kinematic body starts no contacts, but stays inside the triggers it was in (no exit when it is frozen)
						if (ra.isKinematic && (bDynamic || !trigger || !touching.Contains(key))) continue;
						if (bDynamic && a.GetInstanceID() > b.GetInstanceID()) continue;   // dynamic pairs once
						Vector2 normal, point;
						float depth;
						if (!Test(a, b, out normal, out depth, out point)) continue;
						float keep = touching.Contains(key) && !trigger ? 1e-4f : 0f;
						if (depth <= -keep) continue;
						if (!hits.ContainsKey(key))
							hits[key] = new Hit { a = a, b = b, normal = normal, point = point, relVel = VelocityOf(ra) - VelocityOf(rbb), trigger = trigger };
						if (!trigger && depth > 0f && !ra.isKinematic) Resolve(a, ra, b, bDynamic ? rbb : null, normal, depth, point);
					}
				}
			}
			fixedShapes.Clear();
			Dispatch(hits);
		}

		static void Resolve(Collider2D a, Rigidbody2D ra, Collider2D b, Rigidbody2D rb, Vector2 n, float depth, Vector2 point)
		{
			float ima = ra.mass > 0f ? 1f / ra.mass : 0f, imb = rb != null && rb.mass > 0f ? 1f / rb.mass : 0f;
			if (ima + imb <= 0f) return;
			Shape sa = Current(a);
			float ra2 = sa.circle ? sa.r : Mathf.Min(sa.hx, sa.hy);
			// Inertia is that of a solid disc whose radius is the circle's radius or the smallest
			// half-extent of a box. Unity instead derives inertia from the collider's actual
			// shape.
			float iia = ra.fixedAngle || ra2 <= 0f || ra.mass <= 0f ? 0f : 1f / (0.5f * ra.mass * ra2 * ra2);
			float iib = 0f;
			if (rb != null && !rb.fixedAngle && rb.mass > 0f)
			{
				Shape sb = Current(b);
				float rb2 = sb.circle ? sb.r : Mathf.Min(sb.hx, sb.hy);
				if (rb2 > 0f) iib = 1f / (0.5f * rb.mass * rb2 * rb2);
			}

			// push apart
			float share = depth / (ima + imb);
			SetPosition(ra.transform, (Vector2)ra.transform.position + n * share * ima);
			if (rb != null) SetPosition(rb.transform, (Vector2)rb.transform.position - n * share * imb);

			Vector2 pa = (Vector2)ra.transform.position, pb = rb != null ? (Vector2)rb.transform.position : point;
			Vector2 rA = point - pa, rB = point - pb;
			float wa = ra.angularVelocity * Mathf.Deg2Rad, wb = rb != null ? rb.angularVelocity * Mathf.Deg2Rad : 0f;
			Vector2 va = ra.velocity, vb = rb != null ? rb.velocity : Vector2.zero;
			Vector2 rel = va + Cross(wa, rA) - vb - Cross(wb, rB);
			float vn = Vector2.Dot(rel, n);
			if (vn >= 0f) return;

			PhysicsMaterial2D ma = Material(a, ra), mb = Material(b, rb);
			float e = -vn > velocityThreshold ? Mathf.Max(ma != null ? ma.bounciness : 0f, mb != null ? mb.bounciness : 0f) : 0f;
			float mu = Mathf.Sqrt((ma != null ? ma.friction : 0.4f) * (mb != null ? mb.friction : 0.4f));

			float rnA = Cross(rA, n), rnB = Cross(rB, n);
			float k = ima + imb + rnA * rnA * iia + rnB * rnB * iib;
			float jn = -(1f + e) * vn / k;
			Vector2 P = n * jn;
			va += P * ima; wa += iia * Cross(rA, P);
			vb -= P * imb; wb -= iib * Cross(rB, P);

			rel = va + Cross(wa, rA) - vb - Cross(wb, rB);
			Vector2 tangent = rel - n * Vector2.Dot(rel, n);
			if (tangent.sqrMagnitude > 1e-12f)
			{
				tangent = tangent.normalized;
				float rtA = Cross(rA, tangent), rtB = Cross(rB, tangent);
				float kt = ima + imb + rtA * rtA * iia + rtB * rtB * iib;
				float jt = Mathf.Clamp(-Vector2.Dot(rel, tangent) / kt, -mu * jn, mu * jn);
				Vector2 T = tangent * jt;
				va += T * ima; wa += iia * Cross(rA, T);
				vb -= T * imb; wb -= iib * Cross(rB, T);
			}
			ra.velocity = va;
			ra.angularVelocity = wa * Mathf.Rad2Deg;
			if (rb != null) { rb.velocity = vb; rb.angularVelocity = wb * Mathf.Rad2Deg; }
		}

		static PhysicsMaterial2D Material(Collider2D c, Rigidbody2D rb)
		{
			if (c.sharedMaterial != null) return c.sharedMaterial;
			return rb != null ? rb.sharedMaterial : null;
		}

		/// <summary>
		/// Collisions get only OnCollisionEnter2D, and triggers get only enter and exit. Unity also
		/// sends OnCollisionStay2D, OnCollisionExit2D and OnTriggerStay2D.
		/// </summary>
		static void Dispatch(Dictionary<Pair, Hit> hits)
		{
			HashSet<Pair> now = new HashSet<Pair>(hits.Keys);
			List<Pair> ended = new List<Pair>();
			foreach (Pair p in touching) if (!now.Contains(p)) ended.Add(p);
			HashSet<Pair> before = touching;
			touching = now;

			foreach (KeyValuePair<Pair, Hit> kv in hits)
			{
				if (before.Contains(kv.Key)) continue;
				Hit hit = kv.Value;
				if (hit.trigger)
				{
					SendTrigger("OnTriggerEnter2D", hit.a, hit.b);
					SendTrigger("OnTriggerEnter2D", hit.b, hit.a);
				}
				else
				{
					SendCollision(hit.a, hit.b, hit.normal, hit.point, hit.relVel);
					SendCollision(hit.b, hit.a, -hit.normal, hit.point, -hit.relVel);
				}
			}
			foreach (Pair p in ended)
			{
				// no exit when either side was destroyed or switched off
				if (!Alive(p.a) || !Alive(p.b) || !(p.a.isTrigger || p.b.isTrigger)) continue;
				SendTrigger("OnTriggerExit2D", p.a, p.b);
				SendTrigger("OnTriggerExit2D", p.b, p.a);
			}
		}

		static void Targets(Collider2D self, Action<GameObject> send)
		{
			if (self == null || self.gameObject == null) return;
			send(self.gameObject);
			Rigidbody2D rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) send(rb.gameObject);
		}

		static void SendTrigger(string message, Collider2D self, Collider2D other)
		{
			if (!Alive(self) || other == null) return;
			Targets(self, g => g.SendMessage(message, other, SendMessageOptions.DontRequireReceiver));
		}

		static void SendCollision(Collider2D self, Collider2D other, Vector2 normal, Vector2 point, Vector2 relVel)
		{
			if (!Alive(self) || other == null) return;
			Collision2D c = new Collision2D();
			c.collider = other;
			c.rigidbody = other.attachedRigidbody;
			c.relativeVelocity = relVel;
			c.contacts = new ContactPoint2D[] { new ContactPoint2D { point = point, normal = normal, collider = other } };
			Targets(self, g => g.SendMessage("OnCollisionEnter2D", c, SendMessageOptions.DontRequireReceiver));
		}
	}
}
