// Stand-in for UnityEngine 3D physics (Unity 4): Collider, BoxCollider, SphereCollider, MeshCollider, Rigidbody, RaycastHit and Physics.Raycast against the colliders of active objects (no simulation).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalExtents { get { return Vector3.zero; } }

		// World axis-aligned box around the collider through its transform.
		public Bounds bounds { get { return Renderer.WorldBounds(transform, LocalCenter, LocalExtents); } }

		// Hits the collider's box in its own space (rotation and scale included); distance in world units.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(ray.origin);
			Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
			Bounds box = new Bounds(LocalCenter, LocalExtents * 2f);
			float len = d.magnitude;
			if (len < 1e-12f) return false;
			float tl;
			if (!box.IntersectRay(new Ray(o, d), out tl)) return false;
			float dist = tl / len;
			if (dist > distance) return false;
			hitInfo.point = ray.GetPoint(dist);
			hitInfo.distance = dist;
			hitInfo.normal = -ray.direction;
			hitInfo.collider = this;
			return true;
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalExtents
		{
			get { Vector3 s = size * 0.5f; return new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)); }
		}
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalExtents { get { return new Vector3(radius, radius, radius); } }
	}

	// A mesh collider takes the bounds of the object's mesh (its MeshFilter's).
	public sealed class MeshCollider : Collider
	{
		Mesh mesh;
		public bool convex { get; set; }
		public bool smoothSphereCollisions { get; set; }
		public Mesh sharedMesh
		{
			get
			{
				if (mesh != null) return mesh;
				MeshFilter f = GetComponent<MeshFilter>();
				return f != null ? f.sharedMesh : null;
			}
			set { mesh = value; }
		}
		internal override Vector3 LocalCenter { get { Mesh m = sharedMesh; return m != null ? m.bounds.center : Vector3.zero; } }
		internal override Vector3 LocalExtents { get { Mesh m = sharedMesh; return m != null ? m.bounds.extents : Vector3.zero; } }
	}

	public sealed class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		public const int IgnoreRaycastLayer = 4;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float distance) { RaycastHit h; return Raycast(ray, out h, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float distance, int layerMask) { RaycastHit h; return Raycast(ray, out h, distance, layerMask); }

		// The nearest enabled collider of an active object on a layer in the mask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			RaycastHit[] all = RaycastAll(ray, distance, layerMask);
			hitInfo = all.Length > 0 ? all[0] : new RaycastHit();
			return all.Length > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		// All hits, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Object o in Engine.FindAll(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				RaycastHit h;
				if (c.Raycast(ray, out h, distance)) hits.Add(h);
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}
		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance) { return RaycastAll(ray, distance, DefaultRaycastLayers); }
	}
}
