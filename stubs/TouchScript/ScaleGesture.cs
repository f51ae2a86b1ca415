// Stand-in for TouchScript.Gestures.ScaleGesture (TouchScript ~5): two fingers (the player's pointer and Engine.Pointer2) pressed on its object → Began,
// Changed while their distance changes (LocalDeltaScale = distance now / distance before), Ended when one is lifted.
using UnityEngine;

namespace TouchScript.Gestures
{
	public class ScaleGesture : Gesture
	{
		public float LocalDeltaScale { get; protected set; } = 1f;

		bool wasTwo, pinching;
		float distance;

		protected override void Update()
		{
			bool two = Engine.PointerDown && Engine.Pointer2Down;
			float now = (Engine.Pointer2Position - Engine.PointerPosition).magnitude;
			if (!pinching) {
				if (two && !wasTwo && now > 0f && Pointer.Owns(this)) {
					pinching = true;
					distance = now;
					LocalDeltaScale = 1f;
					State = GestureState.Began;
				}
			} else if (!two) {
				pinching = false;
				LocalDeltaScale = 1f;
				State = GestureState.Ended;
				EndPress();
			} else if (now != distance) {
				LocalDeltaScale = now / distance;
				distance = now;
				State = GestureState.Changed;
			}
			wasTwo = two;
		}

		protected override void OnDisable()
		{
			pinching = false;
			base.OnDisable();
		}
	}
}
