// Stand-in for TouchScript.Gestures.PanGesture (TouchScript ~5): press then move → Began, Changed each move, Ended on release;
// deltas in world units (through the object's camera) and in the parent's local space.
using UnityEngine;

namespace TouchScript.Gestures
{
	public class PanGesture : Gesture
	{
		Vector2 beganFrom;

		public Vector3 LocalDeltaPosition { get; private set; }

		protected override void Pressed()
		{
			beganFrom = ScreenPosition;
			LocalDeltaPosition = Vector3.zero;
		}

		protected override void Moved(float distance)
		{
			if (State == GestureState.Possible) {
				if (distance <= MovementThreshold)
					return;
				SetDeltas(beganFrom, ScreenPosition);
				State = GestureState.Began;
			} else {
				SetDeltas(PreviousScreenPosition, ScreenPosition);
				State = GestureState.Changed;
			}
		}

		protected override void Released(float distance)
		{
			if (State == GestureState.Possible)
				return;
			LocalDeltaPosition = Vector3.zero;
			State = GestureState.Ended;
		}

		void SetDeltas(Vector2 from, Vector2 to)
		{
			Vector3 a = ScreenToWorld(from);
			Vector3 b = ScreenToWorld(to);
			Transform parent = transform.parent;
			LocalDeltaPosition = parent == null ? b - a : parent.InverseTransformPoint(b) - parent.InverseTransformPoint(a);
		}
	}
}
