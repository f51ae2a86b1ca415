// Stand-in for TouchScript.Gestures.TapGesture (TouchScript ~5): press and release with little movement → Recognized (= Ended).
namespace TouchScript.Gestures
{
	public class TapGesture : Gesture
	{
		protected override void Released(float distance)
		{
			if (distance <= MovementThreshold)
				State = GestureState.Recognized;
		}
	}
}
