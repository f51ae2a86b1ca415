// Stand-in for UnityEngine.Renderer and MeshRenderer (Unity 4): materials, sorting and world bounds; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats = new Material[0];

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set
			{
				Material[] m = mats.Length == 0 ? new Material[1] : (Material[])mats.Clone();
				m[0] = value;
				mats = m;
			}
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])mats.Clone(); }
			set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		internal static Bounds WorldBounds(Transform t, Vector3 center, Vector3 extents)
		{
			Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 c = center + new Vector3((i & 1) == 0 ? -extents.x : extents.x, (i & 2) == 0 ? -extents.y : extents.y, (i & 4) == 0 ? -extents.z : extents.z);
				b.Encapsulate(t.TransformPoint(c));
			}
			return b;
		}
	}

	public class MeshRenderer : Renderer { }
}
