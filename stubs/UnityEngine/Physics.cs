// Stand-in for UnityEngine 3D physics (Unity 4): Collider, BoxCollider, SphereCollider, MeshCollider, Rigidbody, RaycastHit and Physics.Raycast against the colliders of active objects (no simulation).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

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
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalExtents
		{
			get { Vector3 s = size * 0.5f; return new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)); }
		}
	}

	// A mesh collider takes the bounds of the object's mesh (its MeshFilter's).
	public sealed class MeshCollider : Collider
	{
		Mesh mesh;
		public bool convex { get; set; }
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
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		// The nearest enabled collider of an active object on a layer in the mask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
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
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}
	}
}
