// Stand-in for the engine's physics, kept plain: sphere and box colliders on the XZ plane,
// trigger enter and exit between active colliders each fixed step, the layer collision settings,
// OverlapSphere with a layer mask and a raycast for a camera ray.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Behaviour
	{
		public bool isTrigger;
		public Vector3 center;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		internal bool Active { get { return enabled && !destroyed && gameObject.activeFlag && gameObject.inScene && !gameObject.destroyed; } }
		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		internal virtual bool Overlaps(Vector3 point, float radius) { return false; }
		internal virtual bool Overlaps(Collider other) { return false; }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal float WorldRadius
		{
			// Only the x and z scale count here, whereas Unity scales a sphere collider's radius
			// by the largest of all three axes.
			get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z)); }
		}
		internal override bool Overlaps(Vector3 point, float r)
		{
			Vector3 c = WorldCenter;
			float dx = c.x - point.x, dz = c.z - point.z, reach = WorldRadius + r;
			return dx * dx + dz * dz <= reach * reach;
		}
		internal override bool Overlaps(Collider other)
		{
			return other is SphereCollider ? Overlaps(other.WorldCenter, ((SphereCollider)other).WorldRadius) : other.Overlaps(this);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal Rect Area
		{
			get
			{
				Vector3 c = WorldCenter, s = Vector3.Scale(size, transform.lossyScale);
				float w = Mathf.Abs(s.x), d = Mathf.Abs(s.z);
				// The box stays aligned to the world axes whatever the transform's rotation,
				// whereas Unity's box colliders turn with their object.
				return new Rect(c.x - w / 2, c.z - d / 2, w, d);
			}
		}
		internal override bool Overlaps(Vector3 point, float r)
		{
			Rect a = Area;
			float nx = Mathf.Clamp(point.x, a.xMin, a.xMax) - point.x, nz = Mathf.Clamp(point.z, a.yMin, a.yMax) - point.z;
			return nx * nx + nz * nz <= r * r;
		}
		internal override bool Overlaps(Collider other)
		{
			if (other is SphereCollider) return Overlaps(other.WorldCenter, ((SphereCollider)other).WorldRadius);
			Rect a = Area, b = ((BoxCollider)other).Area;
			return a.xMin <= b.xMax && b.xMin <= a.xMax && a.yMin <= b.yMax && b.yMin <= a.yMax;
		}
	}

	/// <summary>
	/// This stub has no mass, velocity or forces, unlike Unity's Rigidbody; here it only decides
	/// which other object also gets trigger messages.
	/// </summary>
	public class Rigidbody : Component
	{
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider.transform; } }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class LayerMask
	{
		/// <summary>The layer names the project's settings hold; the host fills them.</summary>
		public static string[] layerNames = new string[32];
		public static int NameToLayer(string layerName) { return System.Array.IndexOf(layerNames, layerName); }
	}

	public static class Physics
	{
		static bool[,] ignored = new bool[32, 32];
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
		}

		internal static void Reset()
		{
			ignored = new bool[32, 32];
			touching.Clear();
		}

		static Collider[] ActiveColliders(IEnumerable<GameObject> objects)
		{
			return objects.ToArray().Where(go => go.activeFlag).SelectMany(go => go.components.OfType<Collider>()).Where(c => c.Active).ToArray();
		}

		// Trigger messages go to both objects, and to the object of an attached rigidbody.
		internal static void Step(IEnumerable<GameObject> objects)
		{
			Collider[] all = ActiveColliders(objects);
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
				{
					Collider a = all[i], b = all[j];
					if (a.gameObject == b.gameObject || ignored[a.gameObject.layer, b.gameObject.layer]) continue;
					// Pairs trigger here without any rigidbody, whereas Unity sends trigger
					// messages only when one of the two colliders has a rigidbody. This stub also
					// never sends OnTriggerStay, which Unity does.
					if (!(a.isTrigger || b.isTrigger) || !a.Overlaps(b)) continue;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
					now.Add(pair);
					if (!touching.Contains(pair) && !touching.Contains(new KeyValuePair<Collider, Collider>(b, a))) Send("OnTriggerEnter", a, b);
				}
			foreach (KeyValuePair<Collider, Collider> pair in touching)
			{
				if (now.Contains(pair) || now.Contains(new KeyValuePair<Collider, Collider>(pair.Value, pair.Key))) continue;
				// The engine says nothing when a collider is switched off or destroyed.
				if (pair.Key.Active && pair.Value.Active) Send("OnTriggerExit", pair.Key, pair.Value);
			}
			touching = now;
		}

		static void Send(string message, Collider a, Collider b)
		{
			Deliver(message, a, b);
			Deliver(message, b, a);
		}
		static void Deliver(string message, Collider to, Collider other)
		{
			if (!to.Active || !other.Active) return;
			to.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = to.attachedRigidbody;
			if (body != null && body.gameObject != to.gameObject && body.gameObject.activeFlag)
				body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return ActiveColliders(Engine.SceneObjects()).Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Overlaps(position, radius)).ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, -1); }

		// The ray is followed to the height of each collider's centre and tested there.
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			bool found = false;
			if (Mathf.Abs(ray.direction.y) < 1e-5f) return false;
			foreach (Collider c in ActiveColliders(Engine.SceneObjects()))
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t = (c.WorldCenter.y - ray.origin.y) / ray.direction.y;
				if (t < 0 || t > distance || (found && t >= hit.distance)) continue;
				Vector3 point = ray.origin + ray.direction * t;
				if (!c.Overlaps(point, 0)) continue;
				hit = new RaycastHit { collider = c, point = point, distance = t };
				found = true;
			}
			return found;
		}
	}
}
