// Stand-in for TouchScript.Gestures.RotateGesture (TouchScript ~5): a two-finger gesture; the player's single pointer never starts it.
namespace TouchScript.Gestures
{
	public class RotateGesture : Gesture
	{
		public float DeltaRotation { get; protected set; }
	}
}
