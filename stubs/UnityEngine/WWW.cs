// Stand-in for UnityEngine.WWW (Unity 4): reads local files (file:// URLs or plain paths) at once; anything else fails with an error.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		byte[] data = new byte[0];
		public string url { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public byte[] bytes { get { return data; } }
		public string text { get { return Encoding.UTF8.GetString(data); } }

		public WWW(string url)
		{
			this.url = url;
			string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url;
			if (path.Contains("://")) error = "Could not resolve host";
			else if (!File.Exists(path)) error = "Couldn't open file " + path;
			else data = File.ReadAllBytes(path);
		}

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(data);
				return t;
			}
		}
		public void Dispose() { }
	}
}
