// Stand-in for NGUI 3.x NGUITools: helpers for children, components, activity, depth, broadcast and random numbers.
using UnityEngine;

public static class NGUITools
{
	// a new empty child: local identity transform, the parent's layer
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// a copy of the prefab under the parent, at the parent's origin
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// a new child holding a T, named after the type without its "UI" prefix
	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		string n = typeof(T).Name;
		go.name = n.StartsWith("UI") ? n.Substring(2) : n;
		return go.AddComponent<T>();
	}

	public static T AddMissingComponent<T>(this GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		return comp != null ? comp : go.AddComponent<T>();
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go == null ? null : FindInParents<T>(go.transform);
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static GameObject GetRoot(GameObject go)
	{
		Transform t = go.transform;
		while (t.parent != null) t = t.parent;
		return t.gameObject;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	// a game object leaves its parent at once, and is destroyed at the end of the frame
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	// puts every widget of the object in front of the others of its panel
	public static void BringForward(GameObject go)
	{
		UIWidget[] mine = go.GetComponentsInChildren<UIWidget>(true);
		if (mine.Length == 0) return;
		UIPanel panel = FindInParents<UIPanel>(go);
		UIWidget[] all = panel != null ? panel.GetComponentsInChildren<UIWidget>(true) : Object.FindObjectsOfType<UIWidget>();
		int max = int.MinValue, min = int.MaxValue;
		foreach (UIWidget w in all) if (System.Array.IndexOf(mine, w) < 0 && w.depth > max) max = w.depth;
		foreach (UIWidget w in mine) if (w.depth < min) min = w.depth;
		if (max == int.MinValue || min > max) return;
		int shift = max - min + 1;
		foreach (UIWidget w in mine) w.depth += shift;
	}

	// SendMessage to every active object of the scene
	public static void Broadcast(string funcName)
	{
		foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
			go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
	}

	// min and max both included
	public static int RandomRange(int min, int max)
	{
		if (min == max) return min;
		return Random.Range(min, max + 1);
	}
}
