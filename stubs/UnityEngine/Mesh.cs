// Stand-in for UnityEngine.Mesh and UnityEngine.MeshFilter (Unity 4): vertex data and bounds; nothing is drawn.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];

		public Bounds bounds { get; set; }
		public Vector3[] vertices
		{
			get { return (Vector3[])verts.Clone(); }
			set { verts = value ?? new Vector3[0]; RecalculateBounds(); }
		}
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(verts[0], Vector3.zero);
			foreach (Vector3 v in verts) b.Encapsulate(v);
			bounds = b;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh shared;

		// Unity 4: reading .mesh gives the filter its own mesh (created if there is none).
		public Mesh mesh
		{
			get
			{
				if (shared == null) { shared = new Mesh(); shared.name = gameObject != null ? gameObject.name : ""; }
				return shared;
			}
			set { shared = value; }
		}
		public Mesh sharedMesh { get { return shared; } set { shared = value; } }
	}
}
