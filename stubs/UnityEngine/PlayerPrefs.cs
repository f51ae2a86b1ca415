// Stand-in for UnityEngine.PlayerPrefs (Unity 4): key/value settings kept in Engine.DataPath/playerprefs.txt, written on every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Engine.DataPath, "playerprefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null && loadedFrom == FilePath) return values;
				values = new Dictionary<string, object>();
				loadedFrom = FilePath;
				if (!File.Exists(FilePath)) return values;
				foreach (string line in File.ReadAllLines(FilePath))
				{
					string[] p = line.Split('\t');
					if (p.Length != 3) continue;
					string key = Unescape(p[1]);
					if (p[0] == "i") values[key] = int.Parse(p[2], CultureInfo.InvariantCulture);
					else if (p[0] == "f") values[key] = float.Parse(p[2], CultureInfo.InvariantCulture);
					else values[key] = Unescape(p[2]);
				}
				return values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : kv.Value is int ? ((int)kv.Value).ToString(CultureInfo.InvariantCulture) : Escape((string)kv.Value);
				b.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(v).Append('\n');
			}
			Directory.CreateDirectory(Engine.DataPath);
			File.WriteAllText(FilePath, b.ToString());
		}

		/// <summary>
		/// Every change is written to the file at once through Save, and each SetString also prints
		/// a saved message; Unity keeps changes in memory until Save is called or the application
		/// quits.
		/// </summary>
		static void Set(string key, object value, bool tell)
		{
			Values[key] = value;
			Save();
			if (tell) Engine.Print("[saved] " + key);
		}

		public static void SetString(string key, string value) { Set(key, value ?? "", true); }

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
	}
}
