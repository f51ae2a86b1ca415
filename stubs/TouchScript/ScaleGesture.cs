// Stand-in for TouchScript.Gestures.ScaleGesture (TouchScript ~5): a two-finger gesture; the player's single pointer never starts it.
namespace TouchScript.Gestures
{
	public class ScaleGesture : Gesture
	{
		public float LocalDeltaScale { get; protected set; } = 1f;
	}
}
