/*
 * Runs a pinata popup. ShowPinata resets the Spine skeleton, hides the star, saves data, schedules
 * a reminder voice line and starts sliding the pinata down. Update moves it until it reaches its
 * bound, then enables the collider so presses count. Each press plays the next of four hit
 * animations. The fourth press schedules LaunchStar and hooks MoveOff to that animation's
 * completion, so the pinata slides back up and deactivates. LaunchStar grows and fades in a star.
 * SendStar then clones it under starTarget and spins and tweens the clone to the target.
 * OnFinishedAlpha destroys the clone, adds one star and fires finishedPinata.
 */
using UnityEngine;
using System.Collections;

public class PinataView : MonoBehaviour 
{
	const float TIME_TO_TARGET = 1f;
	const float TIME_TO_DISAPPEAR = 0.5f;
	const float ROTATION_DEGREE = 15f;
	const float END_SCALE = 0.5f;
	const float END_LARGE_SCALE = 0.75f;

	[SerializeField]
	SkeletonAnimation skeletonAnimation;
	[SerializeField]
	RendererDepthAdjustment depthAdjustment;
	[SerializeField]
	UIWidget container;
	[SerializeField]
	GameObject pinataObject;
	[SerializeField]
	UITexture starTexture;
	[SerializeField]
	Transform starTarget;

	public delegate void FinishedPinata();
	public event FinishedPinata finishedPinata;

	bool _startRotation = false;
	bool moveOn = false;
	bool moveOff = false;
	float pinataSpeed = 0f;
	int animIdx = 0;
	string currAnim = string.Empty;
	GameObject starClone;
	TweenScale tweener;

	void Awake()
	{
		// Picks the RD skeleton data when either screen side is at least 1920 pixels, otherwise
		// HD. For example, 1920x1080 loads RD and 1280x720 loads HD.
		string resolution = (Screen.width >= 1920 || Screen.height >= 1920) ? "RD" : "HD";
		skeletonAnimation.skeletonDataAsset = Resources.Load("Animations/SpineSkeleton/Pinata/" + resolution + "/Data/Pinata") as SkeletonDataAsset;
		skeletonAnimation.Initialize();
		depthAdjustment.Initialize();
		depthAdjustment.SetDefaultQueue(3089);
		
		skeletonAnimation.Initialize();
	}
	
	public void ShowPinata()
	{
		TrackingManager.TrackCustomEvent("pinata_impression");

		skeletonAnimation.skeleton.SetToSetupPose();
 		skeletonAnimation.state.SetAnimation(0, "idle", false);
		// Together with animIdx = 0, this restarts the four-hit sequence in OnPress for every
		// showing.
		currAnim = string.Empty;
		animIdx = 0;
		
		_startRotation = false;
		collider.enabled = false;
		// Clears any ReminderTO or LaunchStar still pending from an earlier showing before the new
		// reminder is scheduled.
		CancelInvoke();
		NGUITools.SetActive(pinataObject, true);
		starTexture.alpha = 0f;
		SaveLoadData.SaveData();
		Invoke("ReminderTO", 10f);
		MoveOn();
	}
	
	void MoveOn()
	{
		AudioManager.Play("Audio/SFX/Pinata/Pinata_Drop Down_SFX_01", SoundType.SFX);
		AudioManager.Play("Audio/VO/Pinata/GBW_PE_01", SoundType.VO);

		// The speed is in units per second and negative, so the pinata moves down. For example, a
		// container 800 high gives -600 per second and a stop at y = -400.
		pinataSpeed = container.height * -0.75f;
		moveOn = true;
	}
	
	void MoveOff(object sender, Spine.CompleteArgs e)
	{
		// Unsubscribes itself so the slide-off starts once per fourth hit. CancelInvoke then drops
		// the pending reminder.
		skeletonAnimation.state.Complete -= new System.EventHandler<Spine.CompleteArgs>(MoveOff);
		CancelInvoke();
		
		pinataSpeed = container.height * 0.75f;
		moveOff = true;
	}
	
	void ReminderTO()
	{
		AudioManager.Play("Audio/VO/Pinata/GBW_PE_04", SoundType.VO);
	}

	void Update()
	{
		if(moveOn || moveOff)
		{
			Vector3 localPos = transform.localPosition;
			localPos.y += pinataSpeed * Time.deltaTime;

			bool moving = true;

			// The bound is checked against the position before this frame's step. The pinata can
			// therefore pass the bound by one step and is snapped back onto it on the next frame.
			if(pinataSpeed < 0f)
			{
				if(transform.localPosition.y <= -(container.height * 0.5f))
				{
					moving = false;
					localPos.y = -(container.height * 0.5f);
				}
			}

			if(pinataSpeed > 0f)
			{
				if(transform.localPosition.y >= (container.height * 0.5f))
				{
					moving = false;
					localPos.y = (container.height * 0.5f);
				}
			}

			transform.localPosition = localPos;

			if(!moving)
			{
				// Arriving at the lower bound makes the pinata pressable. Arriving at the upper
				// bound disables it and hides the object. Both flags are then cleared so Update
				// stops moving it.
				if(moveOn)
				{
					collider.enabled = true;
				}
				
				if(moveOff)
				{
					collider.enabled = false;
					NGUITools.SetActive(pinataObject, false);
				}
				
				moveOn = false;
				moveOff = false;
			}
		}
	}
	
	//ON CURR ANIM COMPLETE
	void SetHit2(object sender, Spine.CompleteArgs e)
	{
		skeletonAnimation.state.Complete -= new System.EventHandler<Spine.CompleteArgs>(SetHit2);
		CancelInvoke();

		// Restarts the ten-second reminder after the first hit.
		Invoke("ReminderTO", 10f);
		collider.enabled = true;
		currAnim = string.Empty;
	}
	
	//ON CURR ANIM COMPLETE
	void SetHit3(object sender, Spine.CompleteArgs e)
	{
		skeletonAnimation.state.Complete -= new System.EventHandler<Spine.CompleteArgs>(SetHit3);
		// The voice line plays on the second hit.
		AudioManager.Play("Audio/VO/Pinata/GBW_PE_03", SoundType.VO);
		collider.enabled = true;
		currAnim = string.Empty;
	}
	
	//ON CURR ANIM COMPLETE
	void SetHit4(object sender, Spine.CompleteArgs e)
	{
		skeletonAnimation.state.Complete -= new System.EventHandler<Spine.CompleteArgs>(SetHit4);
		collider.enabled = true;
		currAnim = string.Empty;
	}
	
	//LAUNCH STAR
	void LaunchStar()
	{
		TrackingManager.TrackCustomEvent("pinata_click");
		
		CancelInvoke();
		currAnim = string.Empty;
		
		AudioManager.StopSoundOfType(SoundType.VO);
		AudioManager.Play("Audio/VO/Pinata/GBW_PE_02", SoundType.VO);
		
		starTexture.alpha = 0f;
		// The star starts almost invisible in size and alpha, and both grow over 0.75 seconds.
		starTexture.transform.localScale = new Vector3(0.01f, 0.01f);
		
		TweenAlpha.Begin(starTexture.gameObject, 0.75f, 1f);
		tweener = TweenScale.Begin(starTexture.gameObject, 0.75f, new Vector3(0.71428573f, 0.71428573f));
		
		StartCoroutine("SendStar");
	}
	
	IEnumerator SendStar()
	{
		// Waits frame by frame until the scale tween has turned itself off, so the clone copies
		// the finished scale.
		while(tweener.enabled)
		{
			yield return null;
		}
		
		// The clone is parented to starTarget with its anchor removed. The copied world position
		// and scale then place it exactly over the original.
		starClone = NGUITools.AddChild(starTarget.gameObject, starTexture.gameObject);
		starClone.GetComponent<UIWidget>().SetAnchor((Transform)null);
		starClone.transform.position = starTexture.transform.position;
		starClone.transform.localScale = starTexture.transform.localScale;
		NGUITools.BringForward(starClone);
		
		yield return null;
		// The original is hidden one frame after the clone is created and brought forward, so the
		// star stays visible throughout.
		starTexture.alpha = 0f;
		yield return new WaitForSeconds(1.25f);
		
		_startRotation = true;
		// Tweening the local position to zero moves the clone onto starTarget's origin over one
		// second, while FixedUpdate spins it.
		TweenPosition _tweenPosition = TweenPosition.Begin(starClone, TIME_TO_TARGET, Vector3.zero);
		TweenScale.Begin(starClone, TIME_TO_TARGET, new Vector3(END_SCALE, END_SCALE, END_SCALE));
		EventDelegate.Add(_tweenPosition.onFinished, OnFinishedPosition, true);
	}
	
	void OnFinishedPosition()
	{
		_startRotation = false;
		starClone.transform.localEulerAngles = Vector3.zero;
		TweenAlpha _tweenAlpha = TweenAlpha.Begin(starClone, TIME_TO_DISAPPEAR, 0f);
		TweenScale.Begin(starClone, TIME_TO_DISAPPEAR, new Vector3(END_LARGE_SCALE, END_LARGE_SCALE, END_LARGE_SCALE));
		EventDelegate.Add(_tweenAlpha.onFinished, OnFinishedAlpha, true);
	}
	
	void OnFinishedAlpha()
	{
		Destroy(starClone);
		starClone = null;
		StarManager.UpdateStar(1);
		
		if(finishedPinata != null)
		{
			finishedPinata();
			// The handler list is cleared after firing, so a listener runs once and has to
			// subscribe again for the next pinata.
			finishedPinata = null;
		}
	}
	
	void FixedUpdate()
	{
		if(_startRotation && starClone != null)
		{
			// Turns the clone 15 degrees every physics step around the pinata's forward axis.
			starClone.transform.Rotate(transform.forward, ROTATION_DEGREE);
		}
	}
	
	public void OnPress(bool pressed)
	{
		if(pressed)
		{
			// After the fourth hit, further presses are ignored until ShowPinata resets animIdx.
			if(animIdx >= 4)
			{
				return;
			}
			
			if(animIdx != 0)
			{
				AudioManager.StopSoundOfType(SoundType.SFX);
			}
			
			// The test comes before animIdx is incremented. Presses one to three (animIdx 0, 1, 2)
			// play the short break sound, and the fourth press plays the final one.
			if(animIdx < 3)
			{
				AudioManager.Play("Audio/SFX/Pinata/Pinata_Break_SFX_01a", SoundType.SFX);
			}
			else
			{
				AudioManager.Play("Audio/SFX/Pinata/Pinata_Break_SFX_01", SoundType.SFX);
			}
			
			CancelInvoke();
			Invoke("ReminderTO", 10f);
			
			if(currAnim != string.Empty)
			{
				skeletonAnimation.state.ClearTracks();
				currAnim = string.Empty;
			}
			
			animIdx++;
			currAnim = "hit" + animIdx;

			// The collider is disabled during the hit and turned back on by the matching SetHit
			// handler.
			collider.enabled = false;
			skeletonAnimation.skeleton.SetToSetupPose();

			if(currAnim == "hit1")
			{
				skeletonAnimation.state.SetAnimation(0, "hit1", false);
				//ON CURR ANIM COMPLETE
				skeletonAnimation.state.Complete += new System.EventHandler<Spine.CompleteArgs>(SetHit2);
				// Calling the handler straight away also unsubscribes it. The collider is
				// therefore re-enabled at once, and the next press is accepted without waiting for
				// the animation to end.
				SetHit2(null, null);
			}
			else if(currAnim == "hit2")
			{
				skeletonAnimation.state.SetAnimation(0, "hit2", false);
				//ON CURR ANIM COMPLETE
				skeletonAnimation.state.Complete += new System.EventHandler<Spine.CompleteArgs>(SetHit3);
				SetHit3(null, null);
			}
			else if(currAnim == "hit3")
			{
				skeletonAnimation.state.SetAnimation(0, "hit3", false);
				//ON CURR ANIM COMPLETE
				skeletonAnimation.state.Complete += new System.EventHandler<Spine.CompleteArgs>(SetHit4);
				SetHit4(null, null);
			}
			else if(currAnim == "hit4")
			{
				// The last hit starts the star launch two thirds of a second later. The slide-off
				// waits for this animation to complete.
				skeletonAnimation.state.SetAnimation(0, "hit4", false);
				//ON CURR ANIM COMPLETE
				skeletonAnimation.state.Complete += new System.EventHandler<Spine.CompleteArgs>(MoveOff);
				//LAUNCH STAR
				Invoke("LaunchStar", 0.666666666666666667f);
			}
		}
	}
}
