// Stand-in for NGUI 3.0-3.4 Localization (Localization.instance, currentLanguage, Get, static Localize).
// Data: the text asset Resources "Localization" (src/Assets/Resources/Localization.txt), one CSV table:
//   first line:  KEY,English,German            (the language names, as Application.systemLanguage gives them)
//   other lines: key,English text,German text  (a field holding a comma or a quote is written "like ""this"", with commas")
// Empty lines and lines starting with // are skipped. A missing or empty text falls back to the first language, then to the key.
// Setting currentLanguage to a language the table lacks keeps the current one (English at first).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// A plain object here, created on first use; NGUI's Localization of these versions is a
/// MonoBehaviour.
/// </summary>
public class Localization
{
	static Localization mInstance;

	List<string> mLanguages;
	Dictionary<string, string[]> mTexts;
	int mIndex = 0;

	public static Localization instance { get { if (mInstance == null) mInstance = new Localization(); return mInstance; } }

	public string currentLanguage
	{
		get { Load(); return mLanguages.Count > 0 ? mLanguages[mIndex] : "English"; }
		set { Load(); int i = mLanguages.IndexOf(value); if (i >= 0) mIndex = i; }
	}

	public string Get(string key)
	{
		Load();
		string[] texts;
		if (key == null || !mTexts.TryGetValue(key, out texts)) return key;
		if (mIndex < texts.Length && texts[mIndex].Length > 0) return texts[mIndex];
		return texts.Length > 0 && texts[0].Length > 0 ? texts[0] : key;
	}

	public static string Localize(string key) { return instance.Get(key); }

	void Load()
	{
		if (mTexts != null) return;
		mLanguages = new List<string>();
		mTexts = new Dictionary<string, string[]>();
		TextAsset asset = Resources.Load("Localization") as TextAsset;
		if (asset == null) return;
		bool header = true;
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			if (line.Trim().Length == 0 || line.StartsWith("//")) continue;
			List<string> fields = Split(line);
			if (header) { header = false; for (int i = 1; i < fields.Count; ++i) mLanguages.Add(fields[i].Trim()); continue; }
			string[] texts = new string[mLanguages.Count];
			for (int i = 0; i < texts.Length; ++i) texts[i] = i + 1 < fields.Count ? fields[i + 1] : "";
			mTexts[fields[0]] = texts;
		}
		int en = mLanguages.IndexOf("English");
		mIndex = en >= 0 ? en : 0;
	}

	static List<string> Split(string line)
	{
		List<string> fields = new List<string>();
		StringBuilder sb = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; ++i)
		{
			char c = line[i];
			if (quoted)
			{
				if (c == '"' && i + 1 < line.Length && line[i + 1] == '"') { sb.Append('"'); ++i; }
				else if (c == '"') quoted = false;
				else sb.Append(c);
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { fields.Add(sb.ToString()); sb.Length = 0; }
			else sb.Append(c);
		}
		fields.Add(sb.ToString());
		return fields;
	}
}
