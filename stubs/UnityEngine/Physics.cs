// Stands in for the Unity engine (UnityEngine): a plain physics step. Rigidbodies move by their
// velocity and forces (no gravity, no collision response); overlapping bounds send trigger and
// collision messages; rays and spheres are tested against collider bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		internal Vector3 force;

		public void AddForce(Vector3 force) { this.force += force; }
	}

	public class PhysicMaterial : Object { }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial material;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (var t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>() != null)
						return t.GetComponent<Rigidbody>();
				return null;
			}
		}

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>Distance along the ray to this collider grown by radius, or -1 on a miss.</summary>
		internal virtual float Cast(Ray ray, float radius)
		{
			var b = bounds;
			Vector3 min = b.min - Vector3.one * radius, max = b.max + Vector3.one * radius;
			float near = 0, far = float.MaxValue;
			for (int axis = 0; axis < 3; axis++)
			{
				float o = Axis(ray.origin, axis), d = Axis(ray.direction, axis), lo = Axis(min, axis), hi = Axis(max, axis);
				if (Math.Abs(d) < 1e-8f)
				{
					if (o < lo || o > hi)
						return -1;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			// A ray that starts inside a box gets a hit at distance 0 here. Unity's Raycast does
			// not detect colliders that the ray starts inside.
			return near <= far ? near : -1;
		}

		internal static float Axis(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;

		/// <summary>
		/// The radius does not grow with the transform's scale in this stub, unlike Unity, where a
		/// scaled object's sphere is larger.
		/// </summary>
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * radius * 2); } }

		internal override float Cast(Ray ray, float castRadius)
		{
			Vector3 oc = ray.origin - bounds.center;
			float r = radius + castRadius, b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r, disc = b * b - c;
			if (disc < 0)
				return -1;
			float t = -b - (float)Math.Sqrt(disc);
			return t >= 0 ? t : (c <= 0 ? 0 : -1);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;

		/// <summary>
		/// Size is not scaled or turned with the transform here, unlike Unity, where
		/// BoxCollider.bounds is the world box after the object's scale and rotation.
		/// </summary>
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), size); } }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		/// <summary>Each new name gets the next free user layer.</summary>
		public static int NameToLayer(string layerName)
		{
			// A name that is not defined is added as a new layer in this stub. Unity's NameToLayer
			// gives -1 for it.
			if (!names.Contains(layerName))
				names.Add(layerName);
			return names.IndexOf(layerName);
		}

		public static int GetMask(params string[] layerNames)
		{
			return layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
		}
	}

	public static class Physics
	{
		static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

		static List<Collider> Colliders(int layerMask)
		{
			return Engine.SceneObjects().Where(go => go.activeInHierarchy && (layerMask & 1 << go.layer) != 0)
				.SelectMany(go => go.components).OfType<Collider>().Where(c => c.enabled).ToList();
		}

		internal static void Forget() { touching.Clear(); }

		internal static void Step(float dt)
		{
			foreach (var body in Engine.SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<Rigidbody>())
			{
				var v = (body.velocity + body.force * (dt / body.mass)) * Math.Max(0f, 1 - body.drag * dt);
				body.force = Vector3.zero;
				var c = body.constraints;
				body.velocity = new Vector3((c & RigidbodyConstraints.FreezePositionX) != 0 ? 0 : v.x,
					(c & RigidbodyConstraints.FreezePositionY) != 0 ? 0 : v.y, (c & RigidbodyConstraints.FreezePositionZ) != 0 ? 0 : v.z);
				body.transform.position += body.velocity * dt;
			}

			var colliders = Colliders(~0);
			var now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((ra == null && rb == null) || ra == rb || !a.bounds.Intersects(b.bounds))
						continue;
					var pair = Tuple.Create(a, b);
					now.Add(pair);
					if (touching.Contains(pair))
						continue;
					if (a.isTrigger || b.isTrigger)
					{
						Send(a, "OnTriggerEnter", b);
						Send(b, "OnTriggerEnter", a);
					}
					else
					{
						Send(a, "OnCollisionEnter", Contact(a, b));
						Send(b, "OnCollisionEnter", Contact(b, a));
					}
				}
			var live = new HashSet<Collider>(colliders);
			// Only trigger pairs get an exit message. No OnCollisionExit and no Stay messages are
			// ever sent here, though Unity sends them.
			foreach (var pair in touching.Where(p => !now.Contains(p) && live.Contains(p.Item1) && live.Contains(p.Item2)).ToList())
				if (pair.Item1.isTrigger || pair.Item2.isTrigger)
				{
					Send(pair.Item1, "OnTriggerExit", pair.Item2);
					Send(pair.Item2, "OnTriggerExit", pair.Item1);
				}
			touching = now;
		}

		/// <summary>The message goes to the collider's object and, when it differs, its rigidbody's.</summary>
		static void Send(Collider receiver, string message, object argument)
		{
			if (!receiver.gameObject.activeInHierarchy)
				return;
			Engine.SendToObject(receiver.gameObject, message, argument);
			var body = receiver.attachedRigidbody;
			if (body != null && body.gameObject != receiver.gameObject)
				Engine.SendToObject(body.gameObject, message, argument);
		}

		/// <summary>The collision as self sees it: the normal lies along the axis of least overlap, pointing at self.</summary>
		static Collision Contact(Collider self, Collider other)
		{
			Bounds a = self.bounds, b = other.bounds;
			int axis = 0;
			float least = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float overlap = Math.Min(Collider.Axis(a.max, i), Collider.Axis(b.max, i)) - Math.Max(Collider.Axis(a.min, i), Collider.Axis(b.min, i));
				if (overlap < least)
				{
					least = overlap;
					axis = i;
				}
			}
			var normal = new Vector3(axis == 0 ? 1 : 0, axis == 1 ? 1 : 0, axis == 2 ? 1 : 0);
			if (Collider.Axis(a.center, axis) < Collider.Axis(b.center, axis))
				normal = -normal;
			Rigidbody sa = self.attachedRigidbody, sb = other.attachedRigidbody;
			var relative = (sa != null ? sa.velocity : Vector3.zero) - (sb != null ? sb.velocity : Vector3.zero);
			var point = (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) / 2;
			return new Collision { collider = other, relativeVelocity = relative, contacts = new[] { new ContactPoint { point = point, normal = normal } } };
		}

		static IEnumerable<RaycastHit> Cast(Ray ray, float radius, float maxDistance, int layerMask)
		{
			foreach (var c in Colliders(layerMask))
			{
				float t = c.Cast(ray, radius);
				if (t >= 0 && t <= maxDistance)
					yield return new RaycastHit { collider = c, distance = t, point = radius > 0 ? c.bounds.ClosestPoint(ray.GetPoint(t)) : ray.GetPoint(t) };
			}
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			var hits = Cast(ray, 0, maxDistance, layerMask).OrderBy(h => h.distance).ToList();
			hitInfo = hits.FirstOrDefault();
			return hits.Count > 0;
		}

		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance)
		{
			return Cast(ray, radius, distance, ~0).ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Colliders(layerMask).Where(c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
		}
	}
}
