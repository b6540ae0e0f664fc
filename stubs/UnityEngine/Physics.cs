// Stand-in for UnityEngine's physics (Unity 4 API): rigidbodies integrated in the fixed step, sphere/box colliders, trigger and collision messages, sphere casts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Moves rigidbodies on a fixed step, then tests every collider pair that has at least one body
	/// along this step's motion, and sends only enter messages. Unlike Unity, nothing is ever
	/// rotated, colliders have no centre offset, and bodies that overlap are never pushed apart.
	/// </summary>
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezeRotation = 112,
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public float drag;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		[NonSerialized] internal Vector3 force;
		[NonSerialized] internal Vector3 previousPosition;

		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
		}

		// As Unity's ForceMode.Force: applied over the next fixed step, divided by the mass.
		public void AddForce(Vector3 force)
		{
			this.force += force / mass;
		}

		internal void Integrate(float dt)
		{
			if (isKinematic)
			{
				force = Vector3.zero;
				return;
			}
			velocity += (force + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
			velocity *= Mathf.Max(0f, 1f - drag * dt);
			force = Vector3.zero;
			transform.position += velocity * dt;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
					{
						return body;
					}
				}
				return null;
			}
		}

		/// <summary>Half extents in local space before scale; a sphere reports its radius on every axis.</summary>
		internal virtual Vector3 LocalHalfSize { get { return Vector3.zero; } }
		internal virtual bool IsSphere { get { return false; } }

		internal Vector3 WorldCenter
		{
			// Unlike Unity's BoxCollider and SphereCollider, there is no center offset here: the
			// shape always sits on the transform's position.
			get { return transform.position; }
		}

		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return LocalHalfSize.x * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}

		public Bounds bounds
		{
			get
			{
				if (IsSphere)
				{
					float r = WorldRadius;
					return new Bounds(WorldCenter, new Vector3(r, r, r) * 2f);
				}
				Vector3 half = Vector3.Scale(LocalHalfSize, transform.lossyScale);
				Quaternion rot = transform.rotation;
				Vector3 extents = Vector3.zero;
				for (int i = 0; i < 3; i++)
				{
					Vector3 axis = rot * new Vector3(i == 0 ? half.x : 0f, i == 1 ? half.y : 0f, i == 2 ? half.z : 0f);
					extents += new Vector3(Mathf.Abs(axis.x), Mathf.Abs(axis.y), Mathf.Abs(axis.z));
				}
				return new Bounds(WorldCenter, extents * 2f);
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 LocalHalfSize { get { return size * 0.5f; } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override Vector3 LocalHalfSize { get { return new Vector3(radius, radius, radius); } }
		internal override bool IsSphere { get { return true; } }
	}

	public class Collision
	{
		public Collider collider;
		public Rigidbody rigidbody;

		public GameObject gameObject
		{
			get { return collider.gameObject; }
		}
	}

	public struct RaycastHit
	{
		public float distance;
		public Collider collider;
	}

	public struct LayerMask
	{
		/// <summary>Unity's built-in layers and the project's own (set in its TagManager settings).</summary>
		static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Bullets", "GUI" };

		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(layerNames, layerName);
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static HashSet<long> ignoredPairs = new HashSet<long>();
		static HashSet<long> touching = new HashSet<long>();

		internal static void Reset()
		{
			ignoredPairs.Clear();
			touching.Clear();
		}

		static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
			ignoredPairs.Add(Key(collider1, collider2));
		}

		static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.activeInHierarchy)
				{
					foreach (Collider c in go.GetComponents<Collider>())
					{
						if (c.enabled)
						{
							list.Add(c);
						}
					}
				}
			}
			return list;
		}

		/// <summary>Moves the bodies one fixed step, then sends enter messages for pairs that started to touch.</summary>
		internal static void Simulate(float dt)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				Rigidbody body = go.activeInHierarchy ? go.GetComponent<Rigidbody>() : null;
				if (body != null)
				{
					body.previousPosition = body.transform.position;
					body.Integrate(dt);
				}
			}
			List<Collider> colliders = LiveColliders();
			int n = colliders.Count;
			// Per collider, once a step: its body, its motion this step, its centre and a reach that no
			// overlap test can exceed; pairs farther apart than their reaches and motion are skipped.
			Rigidbody[] bodyOf = new Rigidbody[n];
			Vector3[] motion = new Vector3[n], centre = new Vector3[n];
			float[] reach = new float[n];
			List<int> withBody = new List<int>();
			for (int i = 0; i < n; i++)
			{
				bodyOf[i] = colliders[i].attachedRigidbody;
				motion[i] = Motion(bodyOf[i]);
				centre[i] = colliders[i].WorldCenter;
				reach[i] = colliders[i].bounds.size.magnitude * 0.5f;
				if (bodyOf[i] != null)
				{
					withBody.Add(i);
				}
			}
			HashSet<long> now = new HashSet<long>();
			List<Collider[]> entered = new List<Collider[]>();
			int next = 0;
			for (int i = 0; i < n; i++)
			{
				while (next < withBody.Count && withBody[next] <= i)
				{
					next++;
				}
				// A pair needs at least one body: a collider without one is only paired with later ones that have one.
				int count = bodyOf[i] != null ? n - i - 1 : withBody.Count - next;
				for (int k = 0; k < count; k++)
				{
					int j = bodyOf[i] != null ? i + 1 + k : withBody[next + k];
					Collider a = colliders[i], b = colliders[j];
					Rigidbody ra = bodyOf[i], rb = bodyOf[j];
					if (ra == rb || ignoredPairs.Contains(Key(a, b)))
					{
						continue;
					}
					Vector3 relative = motion[i] - motion[j];
					if ((centre[i] - centre[j]).magnitude > reach[i] + reach[j] + relative.magnitude + 0.01f)
					{
						continue;
					}
					if (Overlapping(a, b, motion[i], motion[j]))
					{
						long key = Key(a, b);
						now.Add(key);
						if (!touching.Contains(key))
						{
							entered.Add(new Collider[] { a, b });
						}
					}
				}
			}
			touching = now;
			// Only OnTriggerEnter and OnCollisionEnter are sent. Unity also sends the Stay and
			// Exit messages, which scripts never receive from this stub.
			foreach (Collider[] pair in entered)
			{
				Collider a = pair[0], b = pair[1];
				if (a == null || b == null)
				{
					continue;
				}
				if (a.isTrigger || b.isTrigger)
				{
					SendTrigger(a, b);
					SendTrigger(b, a);
				}
				// As Unity: collision messages need a non-kinematic body on one side.
				else if (Moves(a) || Moves(b))
				{
					Collision forA = MakeCollision(b), forB = MakeCollision(a);
					// Unlike Unity, positions are left overlapping and there is no bounce or
					// friction; only the velocity component computed in Resolve changes.
					Resolve(a, b);
					Engine.Send(Receiver(a), "OnCollisionEnter", forA);
					Engine.Send(Receiver(b), "OnCollisionEnter", forB);
				}
			}
		}

		static Vector3 Motion(Rigidbody body)
		{
			return body == null ? Vector3.zero : body.transform.position - body.previousPosition;
		}

		static bool Moves(Collider c)
		{
			Rigidbody body = c.attachedRigidbody;
			return body != null && !body.isKinematic;
		}

		static GameObject Receiver(Collider c)
		{
			Rigidbody body = c.attachedRigidbody;
			return body != null ? body.gameObject : c.gameObject;
		}

		static void SendTrigger(Collider self, Collider other)
		{
			if (self == null || other == null)
			{
				return;
			}
			Engine.Send(self.gameObject, "OnTriggerEnter", other);
			GameObject bodyObject = Receiver(self);
			if (bodyObject != self.gameObject)
			{
				Engine.Send(bodyObject, "OnTriggerEnter", other);
			}
		}

		static Collision MakeCollision(Collider other)
		{
			return new Collision { collider = other, rigidbody = other.attachedRigidbody };
		}

		/// <summary>A plain response: a moving body that strikes a static or kinematic one loses its speed into the surface.</summary>
		static void Resolve(Collider a, Collider b)
		{
			bool aMoves = Moves(a), bMoves = Moves(b);
			if (aMoves == bMoves)
			{
				return;
			}
			Rigidbody body = (aMoves ? a : b).attachedRigidbody;
			Vector3 normal = ((aMoves ? a : b).WorldCenter - (aMoves ? b : a).WorldCenter).normalized;
			float into = Vector3.Dot(body.velocity, normal);
			if (into < 0f)
			{
				body.velocity -= normal * into;
			}
		}

		static bool Overlapping(Collider a, Collider b, Vector3 motionA, Vector3 motionB)
		{
			Vector3 relative = motionA - motionB;
			float smallest = Mathf.Max(0.05f, Mathf.Min(Smallest(a), Smallest(b)));
			int steps = Mathf.Clamp(Mathf.CeilToInt(relative.magnitude / smallest), 1, 64);
			for (int s = 0; s <= steps; s++)
			{
				Vector3 back = -relative * (1f - (float)s / steps);
				if (Overlap(a, back, b))
				{
					return true;
				}
			}
			return false;
		}

		static float Smallest(Collider c)
		{
			Vector3 size = c.bounds.size;
			return Mathf.Min(size.x, Mathf.Min(size.y, size.z));
		}

		static bool Overlap(Collider a, Vector3 offsetA, Collider b)
		{
			Vector3 ca = a.WorldCenter + offsetA, cb = b.WorldCenter;
			if (a.IsSphere && b.IsSphere)
			{
				float r = a.WorldRadius + b.WorldRadius;
				return (ca - cb).sqrMagnitude <= r * r;
			}
			if (a.IsSphere || b.IsSphere)
			{
				Collider sphere = a.IsSphere ? a : b;
				Bounds box = a.IsSphere ? b.bounds : a.bounds;
				Vector3 centre = a.IsSphere ? ca : cb;
				if (!a.IsSphere)
				{
					box.center = ca;
				}
				Vector3 closest = Vector3.Max(box.min, Vector3.Min(box.max, centre));
				return (closest - centre).sqrMagnitude <= sphere.WorldRadius * sphere.WorldRadius;
			}
			// Boxes are compared as world axis-aligned bounds, so two rotated boxes can count as
			// touching here where Unity's oriented test would keep them apart.
			Bounds ba = a.bounds;
			ba.center = ca;
			return ba.Intersects(b.bounds);
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = distance;
			bool hit = false;
			Vector3 dir = ray.direction.normalized;
			foreach (Collider c in LiveColliders())
			{
				if (((1 << c.gameObject.layer) & layerMask) == 0)
				{
					continue;
				}
				float t;
				if (c.IsSphere)
				{
					t = RaySphere(ray.origin, dir, c.WorldCenter, c.WorldRadius + radius);
				}
				else
				{
					Bounds b = c.bounds;
					// A box is swept as its world bounds grown by the radius on every side, square
					// corners included, so a cast can hit a box sooner than Unity's rounded sweep
					// would. The hit also carries no point or normal, which Unity fills in.
					b.Expand(radius * 2f);
					t = RayBox(ray.origin, dir, b);
				}
				if (t >= 0f && t <= best)
				{
					best = t;
					hit = true;
					hitInfo = new RaycastHit { distance = t, collider = c };
				}
			}
			return hit;
		}

		static float RaySphere(Vector3 origin, Vector3 dir, Vector3 centre, float r)
		{
			Vector3 m = origin - centre;
			float b = Vector3.Dot(m, dir), c = m.sqrMagnitude - r * r;
			// As Unity: a cast that starts inside (overlapping) a collider does not detect it.
			if (c <= 0f)
			{
				return -1f;
			}
			float disc = b * b - c;
			if (b > 0f || disc < 0f)
			{
				return -1f;
			}
			return -b - Mathf.Sqrt(disc);
		}

		static float RayBox(Vector3 origin, Vector3 dir, Bounds box)
		{
			float tMin = 0f, tMax = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float o = origin[i], d = dir[i], lo = box.min[i], hi = box.max[i];
				if (Mathf.Abs(d) < 1e-8f)
				{
					if (o < lo || o > hi)
					{
						return -1f;
					}
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
				tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
				if (tMin > tMax)
				{
					return -1f;
				}
			}
			// Starting inside the box: not detected, as above.
			return tMin > 0f ? tMin : -1f;
		}
	}
}
