// Stand-in for UnityEngine.WWW (Unity 4): reads local files (file:// URLs or plain paths) at once; anything else fails with an error.
using System;
using System.IO;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		public string error { get; private set; }
		public bool isDone { get { return true; } }

		public WWW(string url)
		{
			string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url;
			if (path.Contains("://")) error = "Could not resolve host";
			else if (!File.Exists(path)) error = "Couldn't open file " + path;
		}

		public void Dispose() { }
	}
}
