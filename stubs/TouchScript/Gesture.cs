// Stand-in for TouchScript.Gestures.Gesture (TouchScript ~5): the gesture state machine, fed by the player's pointer (ScaleGesture: both pointers).
// A press belongs to the gestures on the object under the pointer (Engine.PointerTarget, else the nearest gesture collider
// holding the pointer) and on that object's parents.
using System;
using System.Collections.Generic;
using TouchScript.Behaviors;
using TouchScript.Events;
using UnityEngine;

namespace TouchScript.Gestures
{
	public abstract class Gesture : MonoBehaviour
	{
		public enum GestureState { Possible, Began, Changed, Ended, Cancelled, Failed, Recognized = Ended }

		// screen pixels the pointer may move before a tap fails and a pan begins
		protected const float MovementThreshold = 15f;

		public event EventHandler<GestureStateChangeEventArgs> StateChanged;

		GestureState state = GestureState.Possible;
		bool pressed;
		Vector2 pressPosition;

		public GestureState State {
			get { return state; }
			protected set {
				state = value;
				if (StateChanged != null)
					StateChanged(this, new GestureStateChangeEventArgs(value));
				Transformer2D transformer = GetComponent<Transformer2D>();
				if (transformer != null && transformer.enabled && (value == GestureState.Began || value == GestureState.Changed))
					transformer.Apply(this);
			}
		}

		public Vector2 ScreenPosition { get; protected set; }
		public Vector2 PreviousScreenPosition { get; protected set; }

		protected virtual void Update()
		{
			// a second finger (the player's pinch) is the two-finger gestures' own: the one-finger ones let go
			if (Engine.Pointer2Down) {
				if (pressed) {
					if (state == GestureState.Began || state == GestureState.Changed)
						State = GestureState.Cancelled;
					EndPress();
				}
				return;
			}
			Vector2 position = Input.mousePosition;
			if (!pressed) {
				if (Input.GetMouseButtonDown(0) && Pointer.Owns(this)) {
					pressed = true;
					pressPosition = position;
					ScreenPosition = PreviousScreenPosition = position;
					Pressed();
				}
				return;
			}
			if (position != ScreenPosition) {
				PreviousScreenPosition = ScreenPosition;
				ScreenPosition = position;
				Moved((position - pressPosition).magnitude);
			}
			if (pressed && !Input.GetMouseButton(0)) {
				Released((position - pressPosition).magnitude);
				EndPress();
			}
		}

		protected virtual void OnDisable()
		{
			EndPress();
		}

		protected void EndPress()
		{
			pressed = false;
			state = GestureState.Possible;
		}

		// hooks for the single pointer: pressed on this gesture's object, moved (distance from the press point), released
		protected virtual void Pressed() { }
		protected virtual void Moved(float distance) { }
		protected virtual void Released(float distance) { }

		// the pointer position in this object's world, through the camera that draws the object
		protected Vector3 ScreenToWorld(Vector2 screen)
		{
			Camera camera = Pointer.CameraFor(gameObject);
			if (camera == null)
				return new Vector3(screen.x, screen.y, transform.position.z);
			Vector3 world = camera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, transform.position.z - camera.transform.position.z));
			world.z = transform.position.z;
			return world;
		}
	}

	// finds, once per press, which object the pointer pressed
	static class Pointer
	{
		static int frame = -1;
		static GameObject target;

		public static bool Owns(Gesture gesture)
		{
			if (frame != Time.frameCount) {
				frame = Time.frameCount;
				target = Engine.PointerTarget != null ? Engine.PointerTarget : HitGestureCollider();
			}
			return target != null && (target.transform == gesture.transform || target.transform.IsChildOf(gesture.transform));
		}

		static GameObject HitGestureCollider()
		{
			Vector2 screen = Input.mousePosition;
			GameObject best = null;
			float bestZ = float.MaxValue;
			HashSet<GameObject> seen = new HashSet<GameObject>();
			foreach (Gesture gesture in UnityEngine.Object.FindObjectsOfType<Gesture>()) {
				if (!gesture.enabled || !seen.Add(gesture.gameObject))
					continue;
				Camera camera = CameraFor(gesture.gameObject);
				if (camera == null)
					continue;
				Vector3 world = camera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0f));
				foreach (Collider collider in gesture.GetComponentsInChildren<Collider>())
					Consider(collider.gameObject, collider.enabled, collider.bounds, world, ref best, ref bestZ);
				foreach (Collider2D collider in gesture.GetComponentsInChildren<Collider2D>())
					Consider(collider.gameObject, collider.enabled, collider.bounds, world, ref best, ref bestZ);
			}
			return best;
		}

		static void Consider(GameObject owner, bool enabled, Bounds bounds, Vector3 world, ref GameObject best, ref float bestZ)
		{
			if (!enabled || world.x < bounds.min.x || world.x > bounds.max.x || world.y < bounds.min.y || world.y > bounds.max.y)
				return;
			if (bounds.center.z < bestZ) {
				bestZ = bounds.center.z;
				best = owner;
			}
		}

		// the main camera if it draws the object's layer, else the first enabled camera that does, else the main camera
		public static Camera CameraFor(GameObject target)
		{
			int layer = 1 << target.layer;
			Camera main = Camera.main;
			if (main != null && (main.cullingMask & layer) != 0)
				return main;
			foreach (Camera camera in Camera.allCameras)
				if (camera.enabled && (camera.cullingMask & layer) != 0)
					return camera;
			return main;
		}
	}
}
