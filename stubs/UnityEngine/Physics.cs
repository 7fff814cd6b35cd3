// Stand-in for the Unity engine: plain physics. Bodies move under gravity and forces, solid
// colliders (spheres and axis-aligned boxes) are pushed apart, and collision and trigger messages,
// raycasts and sphere overlaps work on them. No real physics engine.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component {
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		public Vector3 velocity, angularVelocity;
		Vector3 acceleration, velocityChange, angularAcceleration, angularChange;

		/// <summary>
		/// The centre of mass is always the transform position here; Unity works it out from the
		/// attached colliders.
		/// </summary>
		public Vector3 worldCenterOfMass => transform.position;
		public Vector3 position { get => transform.position; set => transform.position = value; }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
			if (mode == ForceMode.Force) acceleration += force / mass;
			else if (mode == ForceMode.Acceleration) acceleration += force;
			else if (mode == ForceMode.Impulse) velocityChange += force / mass;
			else velocityChange += force;
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) {
			// Torque is divided by mass in every mode here; Unity scales torque by the inertia
			// tensor, and for Acceleration and VelocityChange it ignores mass entirely.
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) angularAcceleration += torque / mass;
			else angularChange += torque / mass;
		}

		internal void Integrate(float dt) {
			if (!isKinematic) {
				velocity += acceleration * dt + velocityChange + (useGravity ? Physics.gravity * dt : Vector3.zero);
				velocity *= Mathf.Clamp01(1 - drag * dt);
				angularVelocity += angularAcceleration * dt + angularChange;
				angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
				transform.position += velocity * dt;
				if (angularVelocity.sqrMagnitude > 0)
					transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
			}
			acceleration = velocityChange = angularAcceleration = angularChange = Vector3.zero;
		}
	}

	public abstract class Collider : Component {
		public bool isTrigger, enabled = true;
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
		internal bool Alive => enabled && !destroyed && gameObject.activeInHierarchy;
		internal Vector3 Center(Vector3 local) => transform.TransformPoint(local);
		internal abstract Bounds WorldBounds { get; }
		internal abstract Vector3 ClosestPoint(Vector3 p);
		internal abstract bool Ray(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal);
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		internal Vector3 C => Center(center);
		internal float R { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
		internal override Bounds WorldBounds => new Bounds(C, Vector3.one * 2 * R);

		internal override Vector3 ClosestPoint(Vector3 p) {
			Vector3 d = p - C;
			return d.magnitude <= R ? p : C + d.normalized * R;
		}

		internal override bool Ray(Vector3 o, Vector3 dir, out float distance, out Vector3 normal) {
			Vector3 m = o - C;
			float b = Vector3.Dot(m, dir), c = m.sqrMagnitude - R * R, disc = b * b - c;
			distance = -b - Mathf.Sqrt(Mathf.Max(disc, 0));
			normal = (o + dir * distance - C).normalized;
			return c > 0 && disc >= 0 && distance >= 0;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center, size = Vector3.one;
		/// <summary>
		/// The box stays aligned to the world axes whatever the transform's rotation; a Unity
		/// BoxCollider turns with its transform.
		/// </summary>
		internal override Bounds WorldBounds { get { Vector3 s = transform.lossyScale; return new Bounds(Center(center), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z))); } }

		internal override Vector3 ClosestPoint(Vector3 p) {
			Bounds b = WorldBounds;
			return new Vector3(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y), Mathf.Clamp(p.z, b.min.z, b.max.z));
		}

		internal override bool Ray(Vector3 o, Vector3 dir, out float distance, out Vector3 normal) {
			Bounds b = WorldBounds;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++) {
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? dir.x : i == 1 ? dir.y : dir.z;
				float lo = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z, hi = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
				if (Mathf.Abs(di) < 1e-8f) {
					if (oi < lo || oi > hi) { distance = 0; return false; }
					continue;
				}
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				if (t1 > t2) (t1, t2) = (t2, t1);
				if (t1 > near) {
					near = t1;
					normal = Vector3.zero;
					if (i == 0) normal.x = -Mathf.Sign(di); else if (i == 1) normal.y = -Mathf.Sign(di); else normal.z = -Mathf.Sign(di);
				}
				far = Mathf.Min(far, t2);
			}
			distance = near;
			return near <= far && near > 0;
		}
	}

	public struct ContactPoint {
		public Vector3 point, normal;
	}

	public class Collision {
		public Collider collider;
		public ContactPoint[] contacts;
		public Rigidbody rigidbody => collider.attachedRigidbody;
		public Transform transform => rigidbody ? rigidbody.transform : collider.transform;
		public GameObject gameObject => collider.gameObject;
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point, normal;
		public float distance;
		public Transform transform => collider?.transform;
		public Rigidbody rigidbody => collider?.attachedRigidbody;
	}

	public static class Physics {
		public const int DefaultRaycastLayers = ~4;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		const float Skin = 0.01f;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(), inTrigger = new HashSet<(Collider, Collider)>();
		static HashSet<(BoxCollider2D, BoxCollider2D)> touching2D = new HashSet<(BoxCollider2D, BoxCollider2D)>();

		internal static void Reset() {
			gravity = new Vector3(0, -9.81f, 0);
			touching.Clear();
			inTrigger.Clear();
			touching2D.Clear();
		}

		static Collider[] Colliders() => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled).ToArray();

		/// <summary>How far a overlaps b, and the way that pushes a out of b.</summary>
		static float Overlap(Collider a, Collider b, out Vector3 normal) {
			if (a is SphereCollider sa && b is SphereCollider sb) {
				Vector3 d = sa.C - sb.C;
				normal = d.sqrMagnitude > 0 ? d.normalized : Vector3.up;
				return sa.R + sb.R - d.magnitude;
			}
			if (a is BoxCollider && b is SphereCollider) {
				float depth = Overlap(b, a, out normal);
				normal = -normal;
				return depth;
			}
			Bounds bb = b.WorldBounds;
			if (a is SphereCollider s) {
				Vector3 c = s.C, q = b.ClosestPoint(c), d = c - q;
				if (d.sqrMagnitude > 0) {
					normal = d.normalized;
					return s.R - d.magnitude;
				}
				return BoxDepth(new Bounds(c, Vector3.one * 2 * s.R), bb, out normal);
			}
			return BoxDepth(a.WorldBounds, bb, out normal);
		}

		static float BoxDepth(Bounds a, Bounds b, out Vector3 normal) {
			Vector3 d = a.center - b.center, o = a.extents + b.extents;
			float x = o.x - Mathf.Abs(d.x), y = o.y - Mathf.Abs(d.y), z = o.z - Mathf.Abs(d.z);
			if (x <= y && x <= z) { normal = new Vector3(Mathf.Sign(d.x), 0, 0); return x; }
			if (y <= z) { normal = new Vector3(0, Mathf.Sign(d.y), 0); return y; }
			normal = new Vector3(0, 0, Mathf.Sign(d.z));
			return z;
		}

		static bool Dynamic(Rigidbody r) => r && !r.isKinematic;

		/// <summary>One fixed step: move the bodies, push solids apart, then send the messages.</summary>
		internal static void Step(float dt) {
			foreach (Rigidbody r in GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()).ToArray()) r.Integrate(dt);
			Collider[] cs = Colliders();
			var touchNow = new Dictionary<(Collider, Collider), Vector3>();
			var triggerNow = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cs.Length; i++)
				for (int j = i + 1; j < cs.Length; j++) {
					Collider a = cs[i], b = cs[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (ra == rb && (ra || a.transform.root == b.transform.root)) continue;
					if (a.isTrigger || b.isTrigger) {
						if ((ra || rb) && Overlap(a, b, out _) > 0) triggerNow.Add((a, b));
						continue;
					}
					if (!Dynamic(ra) && !Dynamic(rb)) continue;
					float depth = Overlap(a, b, out Vector3 n);
					if (depth <= -Skin) continue;
					touchNow[(a, b)] = n;
					if (depth <= 0) continue;
					if (Dynamic(ra) && Dynamic(rb)) {
						// Two bodies: halves of the way out, and the speed into each other shared by mass.
						float closing = Vector3.Dot(ra.velocity - rb.velocity, n);
						Vector3 impulse = n * (Mathf.Min(closing, 0) / (1 / ra.mass + 1 / rb.mass));
						ra.velocity -= impulse / ra.mass;
						rb.velocity += impulse / rb.mass;
						ra.transform.position += n * depth / 2;
						rb.transform.position -= n * depth / 2;
					}
					else if (Dynamic(ra)) Push(ra, n, depth);
					else Push(rb, -n, depth);
				}
			foreach (var pair in touchNow) {
				(Collider a, Collider b) = pair.Key;
				string m = touching.Contains(pair.Key) ? "OnCollisionStay" : "OnCollisionEnter";
				Vector3 point = b.ClosestPoint(a.WorldBounds.center);
				Send(a, m, new Collision { collider = b, contacts = new[] { new ContactPoint { point = point, normal = pair.Value } } });
				Send(b, m, new Collision { collider = a, contacts = new[] { new ContactPoint { point = point, normal = -pair.Value } } });
			}
			foreach ((Collider a, Collider b) in touching.Where(p => !touchNow.ContainsKey(p))) {
				Send(a, "OnCollisionExit", new Collision { collider = b, contacts = new ContactPoint[0] });
				Send(b, "OnCollisionExit", new Collision { collider = a, contacts = new ContactPoint[0] });
			}
			touching = new HashSet<(Collider, Collider)>(touchNow.Keys);
			foreach ((Collider a, Collider b) in triggerNow) {
				string m = inTrigger.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
				Send(a, m, b);
				Send(b, m, a);
			}
			foreach ((Collider a, Collider b) in inTrigger.Where(p => !triggerNow.Contains(p))) {
				Send(a, "OnTriggerExit", b);
				Send(b, "OnTriggerExit", a);
			}
			inTrigger = triggerNow;
			Step2D();
		}

		static void Push(Rigidbody r, Vector3 n, float depth) {
			r.transform.position += n * depth;
			float into = Vector3.Dot(r.velocity, n);
			if (into < 0) r.velocity -= n * into;
		}

		static void Send(Collider to, string message, object arg) {
			if (to.Alive) to.gameObject.SendMessage(message, arg);
		}

		/// <summary>
		/// Only BoxCollider2D pairs are tested, with no Rigidbody2D needed, no pushing apart and
		/// only OnCollisionEnter2D sent; Unity needs a Rigidbody2D on one side and also sends the
		/// Stay and Exit messages.
		/// </summary>
		static void Step2D() {
			BoxCollider2D[] bs = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<BoxCollider2D>()).ToArray();
			var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			for (int i = 0; i < bs.Length; i++)
				for (int j = i + 1; j < bs.Length; j++) {
					Vector2 d = bs[i].Center - bs[j].Center, e = (bs[i].Size + bs[j].Size) / 2;
					if (Mathf.Abs(d.x) < e.x && Mathf.Abs(d.y) < e.y) now.Add((bs[i], bs[j]));
				}
			foreach ((BoxCollider2D a, BoxCollider2D b) in now.Where(p => !touching2D.Contains(p)).ToArray()) {
				if (a.gameObject.activeInHierarchy) a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = b });
				if (b.gameObject.activeInHierarchy) b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = a });
			}
			touching2D = now;
		}

		static bool InMask(Collider c, int layerMask) => (layerMask & (1 << c.gameObject.layer)) != 0;

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Raycast(origin, direction, out _, maxDistance, layerMask);

		/// <summary>The nearest solid collider on the ray; one the ray starts inside is not hit.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			hitInfo = new RaycastHit { distance = float.PositiveInfinity };
			Vector3 dir = direction.normalized;
			// Triggers are always skipped here; by default Unity's raycasts hit trigger colliders
			// as well.
			foreach (Collider c in Colliders())
				if (!c.isTrigger && InMask(c, layerMask) && c.Ray(origin, dir, out float d, out Vector3 n) && d <= maxDistance && d < hitInfo.distance)
					hitInfo = new RaycastHit { collider = c, distance = d, point = origin + dir * d, normal = n };
			if (hitInfo.collider) return true;
			hitInfo = new RaycastHit();
			return false;
		}

		/// <summary>
		/// Triggers are left out here too, where Unity's default settings include them.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0) =>
			Colliders().Where(c => !c.isTrigger && InMask(c, layerMask) && (c.ClosestPoint(position) - position).magnitude <= radius).ToArray();
	}

	public class BoxCollider2D : Component {
		public Vector2 size = Vector2.one, offset;
		internal Vector2 Center => (Vector2)transform.position + offset;
		internal Vector2 Size => new Vector2(size.x * transform.lossyScale.x, size.y * transform.lossyScale.y);
	}

	public class Collision2D {
		public BoxCollider2D collider;
		public GameObject gameObject => collider.gameObject;
	}
}
