// Stand-in for NGUI 3.x UIRoot: scales its transform by 2/manualHeight so NGUI pixels fit an orthographic camera of size 1; Broadcast.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 800;

	public int activeHeight { get { return manualHeight > 0 ? manualHeight : Screen.height; } }

	// NGUI pixels per screen pixel
	public float pixelSizeAdjustment { get { return (float)activeHeight / Screen.height; } }

	public static float GetPixelSizeAdjustment(GameObject go)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		return root != null ? root.pixelSizeAdjustment : 1f;
	}

	void Awake() { UpdateScale(); }
	void Start() { UpdateScale(); }
	void Update() { UpdateScale(); }

	void UpdateScale()
	{
		float s = 2f / activeHeight;
		Vector3 ls = transform.localScale;
		if (ls.x != s || ls.y != s || ls.z != s) transform.localScale = new Vector3(s, s, s);
	}

	// sends the message to every active object under every UIRoot
	public static void Broadcast(string funcName)
	{
		foreach (UIRoot r in FindObjectsOfType<UIRoot>())
			r.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
	}
}
