// Stand-in for UnityEngine.Resources and TextAsset (Unity 4): registered prefabs, data files under Engine.ResourcesRoot, and blank placeholders for art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] data = new byte[0];
		public TextAsset() { }
		internal TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }
		public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly string[] dataExtensions = { ".txt", ".xml", ".plist", ".bytes", ".json", ".csv" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			if (path == null) return null;
			path = path.Replace('\\', '/').Trim('/');
			string key = path + "|" + type.FullName;
			Object found;
			if (cache.TryGetValue(key, out found) && found != null) return found;
			found = Find(path, type);
			if (found != null) cache[key] = found;
			return found;
		}

		static Object Find(string path, Type type)
		{
			GameObject prefab = Prefab(path);
			if (prefab != null)
			{
				if (type == typeof(Object) || type == typeof(GameObject)) return prefab;
				if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
			}
			if (type == typeof(Object) || type == typeof(TextAsset))
			{
				string file = FindFile(path);
				if (file != null) return new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
			}
			bool untyped = type == typeof(Object);
			if (untyped) type = Guess(path);
			// For an asset that does not exist, Unity returns null. Here, when a type is given or
			// can be guessed from the path, a blank placeholder of that type is built instead, so
			// only GameObject, TextAsset, plain Object and unguessable untyped paths still give
			// null.
			if (type == null || type == typeof(GameObject) || type == typeof(TextAsset) || type == typeof(Object)) return null;
			return Placeholder(path, type, untyped);
		}

		static GameObject Prefab(string path)
		{
			Func<GameObject> build;
			string p = path.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase) ? path.Substring(0, path.Length - 7) : path;
			if (!Engine.prefabs.TryGetValue(p, out build)) return null;
			string key = p + "|prefab";
			Object done;
			if (cache.TryGetValue(key, out done)) return (GameObject)done;
			GameObject g = Engine.BuildAsset(build);
			cache[key] = g;
			return g;
		}

		// art the untyped Load(path) callers cast to: skeleton data, atlas objects, textures, fonts
		static Type Guess(string path)
		{
			string p = path.ToLowerInvariant();
			string last = p.Substring(p.LastIndexOf('/') + 1);
			if (p.Contains("skeletondata") || (p.Contains("spineskeleton") && p.Contains("/data/"))) return Engine.FindType("SkeletonDataAsset");
			if (p.Contains("/atlases/"))
			{
				if (last.StartsWith("bg_") || last.StartsWith("fg_") || last.Contains("transition")) return typeof(Texture2D);
				return Engine.FindType("UIAtlas");
			}
			if (p.StartsWith("fonts/")) return Engine.FindType("UIFont");
			if (p.StartsWith("textures/") || p.Contains("/textures/")) return typeof(Texture2D);
			return null;
		}

		static Object Placeholder(string path, Type type, bool asGameObject)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject g = Engine.BuildAsset(() => new GameObject(name, type));
				return asGameObject ? (Object)g : g.GetComponent(type);
			}
			if (type == typeof(Texture)) type = typeof(Texture2D);
			Object o;
			if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) o = (Object)Activator.CreateInstance(type, true);
			else if (type.GetConstructor(new Type[] { typeof(int), typeof(int) }) != null) o = (Object)Activator.CreateInstance(type, 2, 2);
			else o = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			o.name = name;
			return o;
		}

		// a data file, matching each part of the path without regard to case; the last part may leave out or repeat the extension
		static string FindFile(string path)
		{
			string dir = Engine.ResourcesRoot;
			if (!Directory.Exists(dir)) return null;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length - 1; i++)
			{
				string next = null;
				foreach (string d in Directory.GetDirectories(dir))
					if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { next = d; break; }
				if (next == null) return null;
				dir = next;
			}
			string last = parts[parts.Length - 1];
			string bare = last.EndsWith(".plist", StringComparison.OrdinalIgnoreCase) ? last.Substring(0, last.Length - 6) : last;
			foreach (string f in Directory.GetFiles(dir))
			{
				string n = Path.GetFileName(f);
				string ext = Path.GetExtension(n).ToLowerInvariant();
				string stem = Path.GetFileNameWithoutExtension(n);
				if (Array.IndexOf(dataExtensions, ext) < 0) continue;
				if (string.Equals(n, last, StringComparison.OrdinalIgnoreCase) || string.Equals(stem, last, StringComparison.OrdinalIgnoreCase) || string.Equals(stem, bare, StringComparison.OrdinalIgnoreCase))
					return f;
			}
			return null;
		}

		/// <summary>
		/// Nothing is unloaded here and the operation is returned already made; Unity frees assets
		/// no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		/// <summary>
		/// The body is empty, so the asset stays loaded; Unity unloads it from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
	}
}
