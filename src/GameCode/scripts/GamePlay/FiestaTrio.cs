/*
 * Slides an animated trio widget up from its starting height, plays a one-shot animation with
 * music, then slides it back down and notifies listeners. MoveOn starts the rise, and Update moves
 * the container each frame. When the top is reached, Update starts the non-looping "play"
 * animation and subscribes MoveOff to its completion. MoveOff starts the descent, and when it
 * arrives Update raises donePlaying once.
 */
using UnityEngine;

public class FiestaTrio : MonoBehaviour {

	[SerializeField]
	private UIWidget container;
	
	[SerializeField]
	private SkeletonAnimation skeletonAnimation;
	
	[SerializeField]
	private RendererDepthAdjustment depthAdjustment;
	
	private bool moveDown;
	private bool moveUp;
	
	private float moveOnStopPoint;
	private float moveOffStopPoint;
	
	private const float FIESTA_MOVE_SPEED = 125.0f;
	
	public delegate void DonePlaying();
	public event DonePlaying donePlaying;
	
	
	private void Awake()
	{
		//Pick the skeleton data for the screen resolution
		string resolution = (Screen.width >= 1920 || Screen.height >= 1920) ? "RD" : "HD";
		// If either side is at least 1920, the RD data is used: a 1080x1920 portrait screen loads
		// RD, while 1280x720 loads HD.
		skeletonAnimation.skeletonDataAsset = Resources.Load("Animations/SpineSkeleton/FiestaTrio/" + resolution + "/Data/fiesta_trio") as SkeletonDataAsset;
		skeletonAnimation.Initialize();
		
		//Initialize render queue
		depthAdjustment.Initialize();
		depthAdjustment.SetDefaultQueue(Depth.PritevioGeneral);
		skeletonAnimation.Initialize();
		
		//Determine positions we are moving inside and outside of screen
		moveOffStopPoint = transform.localPosition.y;
		// The top stop is the start height mirrored and scaled by 0.8. For example, a start of y =
		// -500 gives moveOffStopPoint -500 and moveOnStopPoint 400.
		moveOnStopPoint = -transform.localPosition.y * 0.80f;
	}
	
	
	public void MoveOn()
	{
		depthAdjustment.SetDefaultQueue(Depth.PritevioGeneral);
		moveUp = true;
		moveDown = false;
		skeletonAnimation.skeleton.SetToSetupPose();
		skeletonAnimation.state.SetAnimation(0, "default", true);
	}
	
	public void MoveOff(object sender, Spine.CompleteArgs e)
	{
		//Unregister the callback
		skeletonAnimation.state.Complete -= this.MoveOff;

		//Move off
		moveUp = false;
		moveDown = true;
		skeletonAnimation.skeleton.SetToSetupPose();
		skeletonAnimation.state.SetAnimation(0, "default", true);
	}
	
	
	private void Update()
	{
		if(moveUp == true)
		{
			var nextPosition = transform.localPosition;
			// The speed is 375 units per second (125 × 3), scaled by frame time. The step is
			// clamped below so it never overshoots the stop point.
			nextPosition.y += (FIESTA_MOVE_SPEED * 3.0f) * Time.deltaTime;
			var willKeepMovingUp = true;
			if(nextPosition.y >= moveOnStopPoint) {
				willKeepMovingUp = false;
				nextPosition.y = moveOnStopPoint;
			}
			
			// Move widgets
			var deltaY = nextPosition.y - transform.localPosition.y;
			// The next position is measured from this transform but applied by moving the
			// container. The stop check therefore only advances if moving the container also moves
			// this transform.
			NGUIMath.MoveWidget(container, 0.0f, deltaY);
			
			if(willKeepMovingUp == false) {
				moveUp = false;
				AudioManager.Play("Audio/MUSIC/FiestaTrio/fiesta_trio", SoundType.MUSIC);
				skeletonAnimation.skeleton.SetToSetupPose();
				skeletonAnimation.state.SetAnimation(0, "play", false);
				// MoveOff unsubscribes itself, so it runs once for each completion of this
				// non-looping animation.
				skeletonAnimation.state.Complete += this.MoveOff;
			}
		}
		if(moveDown == true)
		{
			var nextPosition = transform.localPosition;
			nextPosition.y -= (FIESTA_MOVE_SPEED * 3.0f) * Time.deltaTime;
			var willKeepMovingDown = true;
			if(nextPosition.y <= moveOffStopPoint) {
				willKeepMovingDown = false;
				nextPosition.y = moveOffStopPoint;
			}
			
			// Move widgets
			var deltaY = nextPosition.y - transform.localPosition.y;
			NGUIMath.MoveWidget(container, 0.0f, deltaY);
			
			if(willKeepMovingDown == false) {
				moveDown = false;
				skeletonAnimation.skeleton.SetToSetupPose();
				skeletonAnimation.state.SetAnimation(0, "default", true);
				
				//If this has been set, then invoke it
				if(donePlaying != null)
				{
					donePlaying();
					// The handler is cleared after a single call, so callers must subscribe again
					// before each run.
					donePlaying = null;
				}
			}
		}
	}
}
