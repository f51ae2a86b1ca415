/*
 * Plays the swiper's Spine animation and handles a tap on it. A press plays a caught animation and
 * tells SwiperMoment to stop now and move off later. It also flies a copy of the star texture to
 * starTarget and then credits one star. Touched, OnFinishedPosition and OnFinishedAlpha form a
 * tween chain, each started by the previous tween's finish callback, while FixedUpdate spins the
 * copy during the first leg.
 */
using UnityEngine;
using Spine;

public class SwiperView : MonoBehaviour {

	private const float TIME_TO_TARGET = 1f;
	private const float TIME_TO_DISAPPEAR = 0.5f;
	private const float ROTATION_DEGREE = 15f;
	private const float END_SCALE = 0.5f;
	private const float END_LARGE_SCALE = 0.75f;
	
	[SerializeField] private SwiperMoment swiperMoment;
	[SerializeField] private SkeletonAnimation skeletonAnimation;
	[SerializeField] private RendererDepthAdjustment depthAdjustment;
	[SerializeField] private UITexture starTexture;
	[SerializeField] private Transform starTarget;

	public bool canTouch;
	public bool moving;

	private bool _startRotation;
	private GameObject starClone;

	void Awake () {
		// Uses the RD skeleton data when either screen side is 1920 pixels or more, otherwise HD.
		string device = ((Screen.width >= 1920) || (Screen.height >= 1920)) ? "RD" : "HD";
		skeletonAnimation.skeletonDataAsset = (Resources.Load("Animations/SpineSkeleton/Swiper Moment/" + device + "/Data/Swiper_Moment") as SkeletonDataAsset);
		skeletonAnimation.Initialize();

		depthAdjustment.Initialize();
		depthAdjustment.SetDefaultQueue(3089);
		
		skeletonAnimation.Initialize();
		NGUITools.SetActive(gameObject, false);
	}

	public void Idle () {
		skeletonAnimation.skeleton.SetToSetupPose();
		skeletonAnimation.state.SetAnimation(0, "idle", false);
		canTouch = true;
	}

	public void Kill () {
		skeletonAnimation.state.ClearTracks();
		skeletonAnimation.skeleton.SetToSetupPose();
	}

	/// <summary>
	/// Unsubscribes on the first Complete, which is the caught animation finishing, so the looping
	/// idle that follows does not call MoveSwiperOff again.
	/// </summary>
	public void MoveOff (object sender, CompleteArgs e) {
		skeletonAnimation.state.Complete -= MoveOff;
		swiperMoment.MoveSwiperOff();
	}

	public void OnPress (bool pressed)
	{
		// Presses are ignored while SwiperMoment is sliding the view, and after one press until
		// Idle runs again.
		if(!canTouch ||moving){ return;	}
		if (pressed)
		{
			canTouch = false;
			TrackingManager.TrackCustomEvent("swiper_click");
			skeletonAnimation.skeleton.SetToSetupPose();
			skeletonAnimation.state.SetAnimation(0, "caught", false);
			skeletonAnimation.state.AddAnimation(0, "idle", true, 0.0f);
			skeletonAnimation.state.Complete += MoveOff;
			// Starts the star flight 10/60 of a second after the press.
			Invoke("Touched", 10 / 60f);

			swiperMoment.KillVO();
			
			AudioManager.Play("Audio/SFX/SwiperMoment/SWIPER413GRAB_OHMAN",SoundType.VO);
			AudioManager.Play("Audio/SFX/SwiperMoment/SwiperSnapFingers_SFX_01",SoundType.SFX);
		}
	}

	public void Touched()
	{
		starClone = NGUITools.AddChild(starTarget.gameObject, starTexture.gameObject);
		NGUITools.SetActive(starClone, true);
		UIWidget widget = starClone.GetComponent<UIWidget>();
		widget.SetAnchor((Transform)null);
		widget.alpha = 1;

		// Copies world position and scale so the copy starts over the original star; because it is
		// a child of starTarget, tweening to local zero lands it on starTarget.
		starClone.transform.position = starTexture.transform.position;
		starClone.transform.localScale = starTexture.transform.localScale;
		NGUITools.BringForward(starClone);

		_startRotation = true;
		TweenPosition tween = TweenPosition.Begin(starClone, TIME_TO_TARGET, new Vector3(0, 0, 0));
		TweenScale.Begin(starClone, TIME_TO_TARGET, new Vector3(END_SCALE, END_SCALE, END_SCALE));
		// The final true argument makes the callback fire only once.
		EventDelegate.Add(tween.onFinished, OnFinishedPosition, true);
	}

	private void OnFinishedPosition()
	{
		_startRotation = false;
		starClone.transform.localEulerAngles = Vector3.zero;
		TweenAlpha tweenAlpha = TweenAlpha.Begin(starClone, TIME_TO_DISAPPEAR, 0);
		TweenScale.Begin(starClone, TIME_TO_DISAPPEAR, new Vector3(END_LARGE_SCALE, END_LARGE_SCALE, END_LARGE_SCALE));
		EventDelegate.Add(tweenAlpha.onFinished, OnFinishedAlpha, true);
	}

	private void OnFinishedAlpha()
	{
		Destroy(starClone);
		starClone = null;

		StarManager.UpdateStar(1);
	}

	void FixedUpdate()
	{
		// The spin is applied per fixed step, so its speed is 15 degrees times the physics rate.
		if (_startRotation && starClone != null) { starClone.transform.Rotate(transform.forward, ROTATION_DEGREE); }
	}
}
