// Stand-in for UnityEngine.Material and UnityEngine.Shader (Unity 4): named properties (textures, colours, floats) and a render queue; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			Shader s;
			if (!found.TryGetValue(name, out s))
			{
				s = new Shader();
				s.name = name;
				found[name] = s;
			}
			return s;
		}
		public int renderQueue { get { return 2000; } }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		int queue = -1;

		public Shader shader { get; set; }

		internal Material() : this((Shader)null) { }
		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
			foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
			foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
			foreach (var kv in source.offsets) offsets[kv.Key] = kv.Value;
			foreach (var kv in source.scales) scales[kv.Key] = kv.Value;
			queue = source.queue;
		}

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public int renderQueue
		{
			get { return queue >= 0 ? queue : shader != null ? shader.renderQueue : 2000; }
			set { queue = value; }
		}

		public void SetTexture(string name, Texture t) { textures[name] = t; }
		public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }
		public void SetColor(string name, Color c) { colors[name] = c; }
		public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }
	}
}
