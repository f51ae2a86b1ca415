// Stand-in for UnityEngine.Material and UnityEngine.Shader (Unity 4): a main texture, a colour and a render queue; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		/// <summary>
		/// Any name gives a shader here, cached per name, where Unity returns null for an unknown
		/// name.
		/// </summary>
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
	}

	public class Material : Object
	{
		int queue = -1;

		internal Material() : this((Shader)null) { }
		public Material(Shader shader)
		{
			name = shader != null ? shader.name : "";
		}
		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			color = source.color;
			queue = source.queue;
		}

		public Texture mainTexture { get; set; }
		public Color color { get; set; } = Color.white;
		public int renderQueue
		{
			get { return queue >= 0 ? queue : 2000; }
			set { queue = value; }
		}
	}
}
