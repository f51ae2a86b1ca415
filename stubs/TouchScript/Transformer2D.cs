// Stand-in for TouchScript.Behaviors.Transformer2D (TouchScript ~5): while enabled, applies its object's pan, scale and rotate gestures to its transform.
using TouchScript.Gestures;
using UnityEngine;

namespace TouchScript.Behaviors
{
	public class Transformer2D : MonoBehaviour
	{
		// called by a gesture on this object after its StateChanged handlers, when it began or changed
		internal void Apply(Gesture gesture)
		{
			if (gesture is PanGesture)
				transform.localPosition += ((PanGesture)gesture).LocalDeltaPosition;
			else if (gesture is ScaleGesture)
				transform.localScale *= ((ScaleGesture)gesture).LocalDeltaScale;
			else if (gesture is RotateGesture)
				transform.localRotation *= Quaternion.Euler(0f, 0f, ((RotateGesture)gesture).DeltaRotation);
		}
	}
}
