// Stand-in for NGUI 3.x UICamera: sits on a camera object; the first enabled one reads the player's pointer (Engine.PointerPosition,
// PointerDown, PointerTarget) each frame and sends OnPress / OnDragStart / OnDrag / OnDragOver / OnDragOut / OnDragEnd / OnClick / OnDrop
// by SendMessage to the object under the pointer (PointerTarget when set, else the hit BoxCollider: highest widget depth, then nearest).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 lastPos;
		public Vector2 delta;
		public GameObject pressed;
		public GameObject current;
		public GameObject last;
		public GameObject dragged;
		public bool dragStarted;
	}

	public static List<UICamera> list = new List<UICamera>();
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static GameObject hoveredObject;
	public static GameObject selectedObject;

	static UICamera mCurrent;
	static bool mWasDown;
	static Vector2 mTotalDelta;

	public LayerMask eventReceiverMask = -1;
	public bool allowMultiTouch = true;

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	// the camera sending the event; between events the first enabled one
	public static UICamera current
	{
		get { return mCurrent != null ? mCurrent : (list.Count > 0 ? list[0] : null); }
		set { mCurrent = value; }
	}

	public static Camera currentCamera { get { UICamera c = current; return c != null ? c.cachedCamera : null; } }
	public static Camera mainCamera { get { return list.Count > 0 ? list[0].cachedCamera : null; } }

	// the camera of the first UICamera that sees the object's layer
	public static Camera FindCameraFor(GameObject go)
	{
		foreach (UICamera c in list)
			if (c.Sees(go.layer)) return c.cachedCamera;
		return mainCamera;
	}

	bool Sees(int layer)
	{
		Camera cam = cachedCamera;
		int mask = eventReceiverMask.value & (cam != null ? cam.cullingMask : -1);
		return (mask & (1 << layer)) != 0;
	}

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }
	void OnDestroy() { list.Remove(this); }

	void Update()
	{
		if (list.Count == 0 || list[0] != this) return;
		mCurrent = this;
		try { ProcessPointer(); }
		finally { mCurrent = null; }
	}

	void ProcessPointer()
	{
		MouseOrTouch t = currentTouch;
		bool down = Engine.PointerDown;
		t.lastPos = t.pos;
		t.pos = Engine.PointerPosition;
		t.delta = mWasDown ? t.pos - t.lastPos : Vector2.zero;

		if (down && !mWasDown)
		{
			mTotalDelta = Vector2.zero;
			t.dragStarted = false;
			t.dragged = null;
			t.pressed = Under(null);
			t.current = t.last = t.pressed;
			hoveredObject = t.pressed;
			selectedObject = t.pressed;
			Notify(t.pressed, "OnPress", true);
		}
		else if (down && mWasDown && t.delta != Vector2.zero)
		{
			mTotalDelta += t.delta;
			// a drag starts past 5 pixels
			if (t.pressed != null && !t.dragStarted && mTotalDelta.magnitude > 5f)
			{
				t.dragStarted = true;
				t.dragged = t.pressed;
				t.last = null;
				Notify(t.pressed, "OnDragStart", null);
			}
			if (t.dragStarted)
			{
				t.current = Under(t.dragged);
				hoveredObject = t.current;
				if (t.current != t.last)
				{
					Notify(t.last, "OnDragOut", t.dragged);
					Notify(t.current, "OnDragOver", t.dragged);
					t.last = t.current;
				}
				Notify(t.dragged, "OnDrag", t.delta);
			}
		}
		else if (!down && mWasDown)
		{
			GameObject pressed = t.pressed;
			if (t.dragStarted)
			{
				t.current = Under(t.dragged);
				hoveredObject = t.current;
				Notify(t.last, "OnDragOut", t.dragged);
				Notify(t.dragged, "OnDragEnd", null);
			}
			Notify(pressed, "OnPress", false);
			// it hardly moved: a click on the pressed object
			if (pressed != null && !t.dragStarted) Notify(pressed, "OnClick", null);
			else if (t.dragStarted) Notify(t.current, "OnDrop", t.dragged);
			t.pressed = t.dragged = null;
			t.dragStarted = false;
		}
		mWasDown = down;
	}

	// PointerTarget when set (and not the dragged object itself) unless its collider is off, on a layer no camera sees or not visible, else the hit-test
	static GameObject Under(GameObject exclude)
	{
		GameObject target = Engine.PointerTarget;
		if (target != null && target != exclude && Touchable(target)) return target;
		return HitTest(currentTouch.pos, exclude);
	}

	static bool Touchable(GameObject go)
	{
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (!Visible(go)) return false;
		if (box == null) return true;
		if (!box.enabled) return false;
		foreach (UICamera uc in list) if (uc.Sees(go.layer)) return true;
		return false;
	}

	// a widget that is not drawn (alpha 0, itself or its panel) takes no touch; an object without one goes by the rect it is under
	static bool Visible(GameObject go)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null) return w.isVisible;
		UIRect r = NGUITools.FindInParents<UIRect>(go);
		return r == null || r.finalAlpha >= 0.001f;
	}

	static void Notify(GameObject go, string message, object arg)
	{
		if (go == null) return;
		go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}

	// the object under the screen point: active, enabled box colliders seen by a UICamera, visible, highest depth, then nearest
	public static GameObject HitTest(Vector2 screenPos, GameObject exclude)
	{
		GameObject best = null;
		int bestDepth = int.MinValue;
		float bestZ = float.MaxValue;
		BoxCollider[] boxes = FindObjectsOfType<BoxCollider>();
		foreach (UICamera uc in list)
		{
			Camera cam = uc.cachedCamera;
			if (cam == null) continue;
			Vector3 world = cam.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
			foreach (BoxCollider box in boxes)
			{
				GameObject go = box.gameObject;
				if (!box.enabled || go == exclude || !uc.Sees(go.layer)) continue;
				Vector3 local = box.transform.InverseTransformPoint(world) - box.center;
				if (Mathf.Abs(local.x) > box.size.x * 0.5f || Mathf.Abs(local.y) > box.size.y * 0.5f) continue;
				if (!Visible(go)) continue;
				int depth = RaycastDepth(go);
				float z = box.transform.position.z;
				if (depth > bestDepth || (depth == bestDepth && z < bestZ))
				{
					best = go;
					bestDepth = depth;
					bestZ = z;
				}
			}
			if (best != null) break;
		}
		return best;
	}

	// the widget on the object, else the lowest one below it, else the one above it
	static int RaycastDepth(GameObject go)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null) return w.raycastDepth;
		int depth = int.MaxValue;
		foreach (UIWidget c in go.GetComponentsInChildren<UIWidget>())
			if (c.enabled && c.raycastDepth < depth) depth = c.raycastDepth;
		if (depth != int.MaxValue) return depth;
		w = NGUITools.FindInParents<UIWidget>(go);
		return w != null ? w.raycastDepth : 0;
	}
}
