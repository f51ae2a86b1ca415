// Stand-in for UnityEngine.Renderer, MeshRenderer, SpriteRenderer and Sprite (Unity 4): materials, sorting and world bounds; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		bool instanced;

		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }

		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set
			{
				Material[] m = mats.Length == 0 ? new Material[1] : (Material[])mats.Clone();
				m[0] = value;
				mats = m;
				instanced = false;
			}
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])mats.Clone(); }
			set { mats = value == null ? new Material[0] : (Material[])value.Clone(); instanced = false; }
		}
		// Unity: the first read of .material(s) gives this renderer its own copies.
		public Material material
		{
			get { Instance(); return mats.Length > 0 ? mats[0] : null; }
			set { sharedMaterial = value; instanced = true; }
		}
		public Material[] materials
		{
			get { Instance(); return (Material[])mats.Clone(); }
			set { sharedMaterials = value; instanced = true; }
		}

		void Instance()
		{
			if (instanced) return;
			instanced = true;
			mats = (Material[])mats.Clone();
			for (int i = 0; i < mats.Length; i++)
				if (mats[i] != null)
				{
					Material m = new Material(mats[i]);
					m.name = mats[i].name + " (Instance)";
					mats[i] = m;
				}
		}

		internal virtual Bounds LocalBounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds();
			}
		}

		// World-space box around the local bounds through the transform.
		public Bounds bounds
		{
			get
			{
				Bounds lb = LocalBounds;
				return WorldBounds(transform, lb.center, lb.extents);
			}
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

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		internal override Bounds LocalBounds { get { return sprite != null ? sprite.bounds : new Bounds(); } }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }
		public Bounds bounds
		{
			get
			{
				Vector2 size = new Vector2(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit);
				Vector2 c = new Vector2(size.x * 0.5f - pivot.x / pixelsPerUnit, size.y * 0.5f - pivot.y / pixelsPerUnit);
				return new Bounds(c, size);
			}
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite s = new Sprite();
			s.texture = texture;
			s.rect = rect;
			s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			s.pixelsPerUnit = pixelsPerUnit;
			s.name = texture != null ? texture.name : "";
			return s;
		}
	}
}
