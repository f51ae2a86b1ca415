using UnityEngine;

// A character of the lantern payoff show (Spine): back to its idle loop.
public class SpinePayoffView : MonoBehaviour
{
	public SkeletonAnimation skeletonAnimation;
	public string idleAnimation = "idle";

	public void IdleCallback()
	{
		skeletonAnimation.state.SetAnimation(0, idleAnimation, true);
	}
}
