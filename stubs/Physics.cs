// Stand-in of the Unity engine (UnityEngine): a small physics of spheres and axis-aligned boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ForceMode { Impulse = 1 }
	public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
		internal virtual float Distance(Vector3 p) { return float.MaxValue; }
		internal virtual bool Overlaps(Collider other) { return false; }
		internal virtual float Intersect(Ray ray, out Vector2 uv) { uv = new Vector2(); return -1; }
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		internal float WorldRadius {
			get {
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Math.Abs(s.x), Mathf.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		internal override float Distance(Vector3 p) { return Vector3.Distance(p, WorldCenter) - WorldRadius; }
		internal override bool Overlaps(Collider other) { return other.Distance(WorldCenter) < WorldRadius; }

		internal override float Intersect(Ray ray, out Vector2 uv) {
			uv = new Vector2();
			Vector3 oc = ray.origin - WorldCenter;
			float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - WorldRadius * WorldRadius;
			float d = b * b - c;
			if (d < 0 || c < 0) return -1;
			return -b - (float)Math.Sqrt(d);
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal Vector3 Min { get { return transform.TransformPoint(center) - Half; } }
		internal Vector3 Max { get { return transform.TransformPoint(center) + Half; } }
		Vector3 Half {
			get {
				Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
				return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			}
		}

		internal override float Distance(Vector3 p) {
			Vector3 min = Min, max = Max;
			Vector3 q = new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
			return Vector3.Distance(p, q);
		}

		internal override bool Overlaps(Collider other) {
			BoxCollider b = other as BoxCollider;
			if (b == null) return other.Overlaps(this);
			Vector3 a0 = Min, a1 = Max, b0 = b.Min, b1 = b.Max;
			return a0.x < b1.x && b0.x < a1.x && a0.y < b1.y && b0.y < a1.y && a0.z < b1.z && b0.z < a1.z;
		}

		// Slab test; uv is where the point lies across the face the ray entered.
		internal override float Intersect(Ray ray, out Vector2 uv) {
			uv = new Vector2();
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			Vector3 min = Min, max = Max;
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			float tmin = float.MinValue, tmax = float.MaxValue;
			int face = 0;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-8f) {
					if (o[i] < lo[i] || o[i] > hi[i]) return -1;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > tmin) { tmin = t1; face = i; }
				if (t2 < tmax) tmax = t2;
			}
			if (tmin > tmax || tmin < 0) return -1;
			int u = face == 0 ? 2 : 0, v = face == 1 ? 2 : 1;
			uv = new Vector2((o[u] + d[u] * tmin - lo[u]) / (hi[u] - lo[u]), (o[v] + d[v] * tmin - lo[v]) / (hi[v] - lo[v]));
			return tmin;
		}
	}

	/// <summary>
	/// Step applies only gravity, drag, velocity and a pending MovePosition. angularVelocity,
	/// constraints and the two sleep thresholds are stored but never read, unlike Unity, where they
	/// shape the motion.
	/// </summary>
	public class Rigidbody : Component {
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1;
		public float drag;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		public float sleepVelocity;
		public float sleepAngularVelocity;
		internal Vector3? moveTo;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void MovePosition(Vector3 p) { moveTo = p; }

		public void AddForce(Vector3 force, ForceMode mode) { velocity += force / mass; }
	}

	/// <summary>
	/// An empty component: no spring pulls on anything, unlike Unity's SpringJoint.
	/// </summary>
	public class SpringJoint : Component { }

	public struct RaycastHit {
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Vector2 textureCoord;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Reset() {
			gravity = new Vector3(0, -9.81f, 0);
			touching = new HashSet<(Collider, Collider)>();
		}

		static List<Collider> Colliders() {
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in World.objects) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) {
					Collider col = c as Collider;
					if (col != null && col.Live) list.Add(col);
				}
			}
			return list;
		}

		internal static void Step(float dt) {
			List<Collider> colliders = Colliders();
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (GameObject go in World.objects) {
				Rigidbody rb = go.rigidbody;
				if (rb != null && go.activeInHierarchy) bodies.Add(rb);
			}
			foreach (Rigidbody rb in bodies) {
				if (rb.moveTo.HasValue) {
					rb.position = rb.moveTo.Value;
					rb.moveTo = null;
					continue;
				}
				if (rb.useGravity) rb.velocity += gravity * dt;
				rb.velocity *= Mathf.Max(0, 1 - rb.drag * dt);
				SphereCollider s = rb.GetComponent<SphereCollider>();
				// This is the only contact response. A falling sphere whose centre is over a solid
				// box and whose bottom dips below the box's top loses its downward speed, but it
				// is not pushed out. Nothing else collides or bounces, unlike Unity.
				if (s != null && rb.velocity.y < 0) {
					foreach (Collider c in colliders) {
						BoxCollider box = c as BoxCollider;
						if (box == null || box.isTrigger || box.gameObject == rb.gameObject) continue;
						Vector3 p = s.WorldCenter, min = box.Min, max = box.Max;
						if (p.x >= min.x && p.x <= max.x && p.z >= min.z && p.z <= max.z && p.y - s.WorldRadius < max.y && p.y > min.y) {
							rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);
						}
					}
				}
				rb.position += rb.velocity * dt;
			}
			// Triggers: a rigidbody's collider that starts to overlap another collider.
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
			foreach (Rigidbody rb in bodies) {
				foreach (Collider a in rb.GetComponents<Collider>()) {
					if (!a.Live) continue;
					foreach (Collider b in colliders) {
						if (b.gameObject == a.gameObject || !(a.isTrigger || b.isTrigger) || !a.Overlaps(b)) continue;
						now.Add((a, b));
						if (!touching.Contains((a, b))) entered.Add((a, b));
					}
				}
			}
			touching = now;
			// Only OnTriggerEnter is sent. There is no OnTriggerStay, OnTriggerExit or
			// OnCollisionEnter as in Unity.
			foreach ((Collider a, Collider b) in entered) {
				if (!a.Live || !b.Live) continue;
				World.SendToObject(a.gameObject, "OnTriggerEnter", b);
				World.SendToObject(b.gameObject, "OnTriggerEnter", a);
			}
		}

		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.MaxValue, ~(1 << 2)); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, ~(1 << 2)); }

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) {
			hit = new RaycastHit();
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in Colliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector2 uv;
				float t = c.Intersect(ray, out uv);
				if (t >= 0 && t <= best) {
					best = t;
					found = true;
					hit = new RaycastHit { point = ray.GetPoint(t), distance = t, collider = c, textureCoord = uv };
				}
			}
			return found;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) {
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Colliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Distance(position) < radius) list.Add(c);
			}
			return list.ToArray();
		}
	}
}
