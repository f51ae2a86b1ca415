// The player's `show` command (active objects as an indented tree with label text, sprite and texture names, and the open popups) and its `[popup] NAME shown|hidden` lines.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

static class Show
{
	/// <summary>
	/// Each object in the tree is printed at depth 1 and its children one level deeper. The popup
	/// line is built from the names in shown whose object still exists: a destroyed object compares
	/// equal to null in Unity. It reads "none" when that list is empty, and it is only as current
	/// as the last WatchPopups call.
	/// </summary>
	public static void Print()
	{
		Engine.Print("[show]");
		foreach (GameObject g in Engine.SceneObjects())
			if (g.transform.parent == null && g.activeInHierarchy) Tree(g.transform, 1);
		List<string> open = new List<string>();
		foreach (KeyValuePair<GameObject, string> kv in shown) if (kv.Key != null) open.Add(kv.Value);
		Engine.Print("[show] popups: " + (open.Count == 0 ? "none" : string.Join(", ", open)));
	}

	static void Tree(Transform t, int depth)
	{
		StringBuilder b = new StringBuilder();
		// Two spaces per level, so a root at depth 1 gets two spaces and its children four.
		b.Append(' ', depth * 2).Append(t.name);
		foreach (Component c in t.GetComponents<Component>())
		{
			UILabel label = c as UILabel;
			UISprite sprite = c as UISprite;
			UITexture texture = c as UITexture;
			// Newlines are escaped so that each object stays on a single output line.
			if (label != null && label.enabled) b.Append("  label=\"").Append(label.text.Replace("\n", "\\n")).Append('"');
			if (sprite != null && sprite.enabled) b.Append("  sprite=").Append(sprite.spriteName);
			if (texture != null && texture.enabled) b.Append("  texture=").Append(texture.mainTexture == null ? "none" : texture.mainTexture.name);
		}
		UIPanel panel = t.GetComponent<UIPanel>();
		// A disabled panel or one with alpha 0 or below ends the branch: the object is marked
		// invisible and its children are not printed.
		if (panel != null && (!panel.enabled || panel.alpha <= 0f))
		{
			Engine.Print(b.Append("  (invisible)").ToString());
			return;
		}
		Engine.Print(b.ToString());
		foreach (Transform child in t)
			if (child.gameObject.activeSelf) Tree(child, depth + 1);
	}

	// popups: a PopupClass whose panel is enabled with alpha above 0 on an active object is shown
	static readonly Dictionary<GameObject, string> shown = new Dictionary<GameObject, string>();
	static Type popupType;
	static FieldInfo panelField;

	public static void WatchPopups()
	{
		if (popupType == null)
		{
			// typeof(void) marks that a search was done and found nothing, so the assembly scan
			// runs only once. If several assemblies define PopupClass, the last one wins.
			popupType = typeof(void);
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				if (a.GetType("PopupClass") != null) popupType = a.GetType("PopupClass");
			if (popupType != typeof(void)) panelField = popupType.GetField("_uiPanal", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		}
		if (popupType == typeof(void)) return;
		HashSet<GameObject> visible = new HashSet<GameObject>();
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(popupType))
		{
			Component popup = (Component)o;
			UIPanel panel = (panelField == null ? null : panelField.GetValue(popup) as UIPanel) ?? popup.GetComponent<UIPanel>();
			// A popup with no panel at all counts as visible.
			if (panel == null || (panel.enabled && panel.alpha > 0f)) visible.Add(popup.gameObject);
		}
		// The keys are copied first, because removing from the dictionary while enumerating it
		// would throw.
		foreach (GameObject g in new List<GameObject>(shown.Keys))
			if (!visible.Contains(g))
			{
				Engine.Print("[popup] " + shown[g] + " hidden");
				shown.Remove(g);
			}
		foreach (GameObject g in visible)
			if (!shown.ContainsKey(g))
			{
				// The name is stored without "(Clone)", so "Store(Clone)" prints as "Store".
				shown[g] = g.name.Replace("(Clone)", "");
				Engine.Print("[popup] " + shown[g] + " shown");
			}
	}
}
