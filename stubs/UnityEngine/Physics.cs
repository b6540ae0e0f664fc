// Stand-in for UnityEngine's physics (Unity 4 API): rigidbodies integrated in the fixed step, sphere/box colliders, trigger and collision messages, sphere casts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2,
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezePosition = 14,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezeRotation = 112,
		FreezeAll = 126,
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public bool detectCollisions = true;
		public float maxAngularVelocity = 7f;
		public RigidbodyConstraints constraints;
		[NonSerialized] internal Vector3 force;
		[NonSerialized] internal Vector3 torque;
		[NonSerialized] internal Vector3 previousPosition;

		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
		}

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: this.force += force / mass; break;
				case ForceMode.Acceleration: this.force += force; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}

		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
		{
			AddForce(new Vector3(x, y, z), mode);
		}

		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			AddForce(transform.TransformDirection(force), mode);
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: this.torque += torque / mass; break;
				case ForceMode.Acceleration: this.torque += torque; break;
				case ForceMode.Impulse: angularVelocity += torque / mass; break;
				case ForceMode.VelocityChange: angularVelocity += torque; break;
			}
		}

		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			AddTorque(transform.TransformDirection(torque), mode);
		}

		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}

		public void MoveRotation(Quaternion rotation)
		{
			transform.rotation = rotation;
		}

		public void Sleep()
		{
			velocity = Vector3.zero;
			angularVelocity = Vector3.zero;
		}

		public void WakeUp()
		{
		}

		internal void Integrate(float dt)
		{
			if (isKinematic)
			{
				force = torque = Vector3.zero;
				return;
			}
			velocity += (force + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
			velocity *= Mathf.Max(0f, 1f - drag * dt);
			angularVelocity += torque * dt;
			angularVelocity *= Mathf.Max(0f, 1f - angularDrag * dt);
			if (angularVelocity.magnitude > maxAngularVelocity)
			{
				angularVelocity = angularVelocity.normalized * maxAngularVelocity;
			}
			force = torque = Vector3.zero;
			velocity = Freeze(velocity, RigidbodyConstraints.FreezePositionX, RigidbodyConstraints.FreezePositionY, RigidbodyConstraints.FreezePositionZ);
			angularVelocity = Freeze(angularVelocity, RigidbodyConstraints.FreezeRotationX, RigidbodyConstraints.FreezeRotationY, RigidbodyConstraints.FreezeRotationZ);
			transform.position += velocity * dt;
			float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
			if (angle > 0f)
			{
				transform.rotation = Quaternion.AngleAxis(angle, angularVelocity) * transform.rotation;
			}
		}

		Vector3 Freeze(Vector3 v, RigidbodyConstraints x, RigidbodyConstraints y, RigidbodyConstraints z)
		{
			return new Vector3((constraints & x) != 0 ? 0f : v.x, (constraints & y) != 0 ? 0f : v.y, (constraints & z) != 0 ? 0f : v.z);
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
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual bool IsSphere { get { return false; } }

		internal Vector3 WorldCenter
		{
			get { return transform.TransformPoint(LocalCenter); }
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

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			return Vector3.Max(b.min, Vector3.Min(b.max, position));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 LocalHalfSize { get { return size * 0.5f; } }
		internal override Vector3 LocalCenter { get { return center; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Vector3 LocalHalfSize { get { return new Vector3(radius, radius, radius); } }
		internal override Vector3 LocalCenter { get { return center; } }
		internal override bool IsSphere { get { return true; } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		internal override Vector3 LocalHalfSize
		{
			get
			{
				float half = Mathf.Max(radius, height * 0.5f);
				return new Vector3(direction == 0 ? half : radius, direction == 1 ? half : radius, direction == 2 ? half : radius);
			}
		}

		internal override Vector3 LocalCenter { get { return center; } }
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public bool convex;
		internal override Vector3 LocalHalfSize { get { return sharedMesh == null ? Vector3.zero : sharedMesh.bounds.extents; } }
		internal override Vector3 LocalCenter { get { return sharedMesh == null ? Vector3.zero : sharedMesh.bounds.center; } }
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider thisCollider;
		public Collider otherCollider;
	}

	public class Collision
	{
		public Collider collider;
		public Rigidbody rigidbody;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;

		public GameObject gameObject
		{
			get { return collider.gameObject; }
		}

		public Transform transform
		{
			get { return collider.transform; }
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform
		{
			get { return collider == null ? null : collider.transform; }
		}

		public Rigidbody rigidbody
		{
			get { return collider == null ? null : collider.attachedRigidbody; }
		}
	}

	public struct LayerMask
	{
		/// <summary>Unity's built-in layers and the project's own (set in its TagManager settings).</summary>
		static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Bullets", "GUI" };

		public int value;

		public static implicit operator int(LayerMask mask)
		{
			return mask.value;
		}

		public static implicit operator LayerMask(int value)
		{
			return new LayerMask { value = value };
		}

		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(layerNames, layerName);
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < layerNames.Length ? layerNames[layer] : "";
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public const int DefaultRaycastLayers = ~(1 << 2);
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

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (ignore)
			{
				ignoredPairs.Add(Key(collider1, collider2));
			}
			else
			{
				ignoredPairs.Remove(Key(collider1, collider2));
			}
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
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				Rigidbody body = go.activeInHierarchy ? go.GetComponent<Rigidbody>() : null;
				if (body != null)
				{
					body.previousPosition = body.transform.position;
					body.Integrate(dt);
					bodies.Add(body);
				}
			}
			List<Collider> colliders = LiveColliders();
			HashSet<long> now = new HashSet<long>();
			List<Collider[]> entered = new List<Collider[]>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((ra == null && rb == null) || ra == rb || ignoredPairs.Contains(Key(a, b)))
					{
						continue;
					}
					Vector3 normal;
					if (Overlapping(a, b, Motion(ra), Motion(rb), out normal))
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
				else
				{
					Collision forA = MakeCollision(a, b), forB = MakeCollision(b, a);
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

		static Collision MakeCollision(Collider self, Collider other)
		{
			Rigidbody mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
			Vector3 normal = self.WorldCenter - other.WorldCenter;
			return new Collision {
				collider = other,
				rigidbody = theirs,
				relativeVelocity = (mine == null ? Vector3.zero : mine.velocity) - (theirs == null ? Vector3.zero : theirs.velocity),
				contacts = new ContactPoint[] { new ContactPoint { point = other.ClosestPointOnBounds(self.WorldCenter), normal = normal.normalized, thisCollider = self, otherCollider = other } },
			};
		}

		/// <summary>A plain response: a moving body that strikes a static or kinematic one loses its speed into the surface.</summary>
		static void Resolve(Collider a, Collider b)
		{
			Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
			bool aMoves = ra != null && !ra.isKinematic, bMoves = rb != null && !rb.isKinematic;
			if (aMoves == bMoves)
			{
				return;
			}
			Rigidbody body = aMoves ? ra : rb;
			Vector3 normal = ((aMoves ? a : b).WorldCenter - (aMoves ? b : a).WorldCenter).normalized;
			float into = Vector3.Dot(body.velocity, normal);
			if (into < 0f)
			{
				body.velocity -= normal * into;
			}
		}

		static bool Overlapping(Collider a, Collider b, Vector3 motionA, Vector3 motionB, out Vector3 normal)
		{
			Vector3 relative = motionA - motionB;
			float smallest = Mathf.Max(0.05f, Mathf.Min(Smallest(a), Smallest(b)));
			int steps = Mathf.Clamp(Mathf.CeilToInt(relative.magnitude / smallest), 1, 64);
			for (int s = 0; s <= steps; s++)
			{
				Vector3 back = -relative * (1f - (float)s / steps);
				if (Overlap(a, back, b, out normal))
				{
					return true;
				}
			}
			normal = Vector3.zero;
			return false;
		}

		static float Smallest(Collider c)
		{
			Vector3 size = c.bounds.size;
			return Mathf.Min(size.x, Mathf.Min(size.y, size.z));
		}

		static bool Overlap(Collider a, Vector3 offsetA, Collider b, out Vector3 normal)
		{
			Vector3 ca = a.WorldCenter + offsetA, cb = b.WorldCenter;
			normal = (ca - cb).normalized;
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
			Bounds ba = a.bounds;
			ba.center = ca;
			return ba.Intersects(b.bounds);
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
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
					b.Expand(radius * 2f);
					t = RayBox(ray.origin, dir, b);
				}
				if (t >= 0f && t <= best)
				{
					best = t;
					hit = true;
					Vector3 point = ray.origin + dir * t;
					hitInfo = new RaycastHit { point = point, distance = t, collider = c, normal = (point - c.WorldCenter).normalized };
				}
			}
			return hit;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return SphereCast(ray, 0f, out hitInfo, distance, layerMask);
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
