/*
 * Runs a short pop-in character moment. Up to three times, it slides the swiper view in from a
 * randomly chosen edge, parks it for three seconds and slides it back out. After the last exit it
 * deactivates the view and raises finishedSwiper. RunSwiper resets the state and starts the first
 * launch, Update moves the view every frame in both directions, and Invoke chains Wait and
 * PickLaunchSpot between the moves. SwiperView calls KillVO when pressed and MoveSwiperOff once
 * its caught animation completes, which sends the view out and ends the run after that exit.
 */
using UnityEngine;

public class SwiperMoment : MonoBehaviour
{
	public delegate void FinishedSwiper();
	public event FinishedSwiper finishedSwiper;

	[SerializeField] private UIRoot uiRoot;
	[SerializeField] private UIWidget container;
	[SerializeField] private SwiperView swiperView;
	[SerializeField] private Transform stickerBar;
	private int currSpot;
	/// <summary>
	/// Holds the x position for each of the three launch spots, indexed by currSpot and built from
	/// the screen height in RunSwiper.
	/// </summary>
	private float[] xSpots;
	private float xVel;
	private float yVel;
	private int numLaunched;
	private float screenHeight;
	private float screenWidth;
	private bool moveOn;
	private bool moveOff;

	public void RunSwiper(){
		// Cancels a pending Wait or PickLaunchSpot from an earlier run so it cannot advance the
		// counters reset below.
		CancelInvoke();
		NGUITools.SetActive(swiperView.gameObject, true);

		screenHeight = uiRoot.manualHeight;
		screenWidth = uiRoot.pixelSizeAdjustment * Screen.width;
		AudioManager.Play("Audio/SFX/SwiperMoment/GBW_SW_01", SoundType.VO);

		numLaunched = 0;
		// -1 matches no spot, so the first random pick accepts any of the three.
		currSpot = -1;
		xSpots = new float[]{ screenHeight * 0.75f, screenHeight * 0.4f, -container.height * 0.5f};
		TrackingManager.TrackCustomEvent("swiper_impression");
		PickLaunchSpot();
		SaveLoadData.SaveData();
	}

	void PickLaunchSpot(){
		// Three completed exits end the run; MoveSwiperOff pushes numLaunched past this limit to
		// end it early.
		if(numLaunched >= 3){
			swiperView.Kill();
			Kill();
			return;
		}

		int spot;
		// Rerolls until the spot differs from the previous launch, so the same edge is never used
		// twice in a row.
		do{
			spot = Random.Range(0, 3);
		}while(spot == currSpot);
		currSpot = spot;

		container.transform.SetRotationEulerAngles(new Vector3(0, 0, 0));

		Vector3 pos = Vector3.zero;
		pos.x = xSpots[currSpot];
		// Each spot starts just off screen and sets the velocity that Update applies going in and
		// reverses coming out; with screenHeight 768 and container height 200, spot 0 starts at y
		// -868 and rises 1000 units per second.
		if(currSpot == 0){
			pos.y = -(screenHeight + container.height * 0.5f);
			xVel = 0;
			yVel = 1000;
		}else if(currSpot == 1){
			container.transform.SetRotationEulerAngles(new Vector3(0, 0, 180));
			pos.y = container.height * 0.5f;
			xVel = 0;
			yVel = -1000;
		}else{
			container.transform.SetRotationEulerAngles(new Vector3(0, 0, -90));
			pos.y = -(screenHeight * 0.5f);
			xVel = 1000;
			yVel = 0;
		}

		transform.localPosition = pos;

		swiperView.Idle();

		moveOn = true;
	}

	void Update(){
		if(moveOn){
			Vector3 pos = transform.localPosition;
			pos.x += xVel * Time.deltaTime;
			pos.y += yVel * Time.deltaTime;
			bool finished = false;
			if(currSpot == 0){
				if(stickerBar.localPosition.y > 0){
					// When the sticker bar sits above zero the stop is 131 units higher: with
					// height 768 and container 200 it is -537 instead of -668.
					if(pos.y >= -(screenHeight - container.height * 0.5f - 131)){ 
						pos.y = -(screenHeight - container.height * 0.5f - 131);
						finished = true;
					}
				}else{
					if(pos.y >= -(screenHeight - container.height * 0.5f)){ 
						pos.y = -(screenHeight - container.height * 0.5f);
						finished = true;
					}
				}
			}else if(currSpot == 1){
				if(pos.y <= -(container.height * 0.5f)){ 
					pos.y = -(container.height * 0.5f);
					finished = true;
				}
			}else{
				if(pos.x >= container.height * 0.5f){ 
					pos.x = container.height * 0.5f;
					finished = true;
				}
			}
			transform.localPosition = pos;

			if(finished){
				moveOn = false;
				// The view stays parked for three seconds before Wait decides whether to leave.
				Invoke("Wait", 3);
			}
		}

		if(moveOff){
			Vector3 pos = transform.localPosition;
			// Subtracting the same velocity retraces the entry path back to the start position of
			// that spot.
			pos.x -= xVel * Time.deltaTime;
			pos.y -= yVel * Time.deltaTime;
			bool finished = false;
			if(currSpot == 0){
				if(pos.y <= -(screenHeight + container.height * 0.5f)){
					finished = true;
				}
			}else if(currSpot == 1){
				if(pos.y >= container.height * 0.5f){
					finished = true;
				}
			}else{
				if(pos.x <= -(container.height * 0.5f)){
					finished = true;
				}
			}
			transform.localPosition = pos;

			if(finished){
				moveOff = false;
				// The next launch comes 1.5 s later and checks the counter, so the third exit ends
				// the run.
				Invoke("PickLaunchSpot", 1.5f);
				numLaunched++;
			}
		}

		swiperView.moving = (moveOn || moveOff);
	}

	void Wait () {
		// After a press canTouch is false, so the view stays parked until SwiperView calls
		// MoveSwiperOff.
		if(!swiperView.canTouch){
			return;
		}

		moveOn = false;
		moveOff = true;
	}

	void Kill(){
		AudioManager.StopSound("GBW_SW_01");
		NGUITools.SetActive(swiperView.gameObject, false);
		// Subscribers are called once and then dropped, so a later run has no listeners unless
		// they subscribe again.
		if(finishedSwiper != null){ 
			finishedSwiper();
			finishedSwiper = null;
		}
	}

	public void KillVO(){
		AudioManager.StopSound("GBW_SW_01");
		moveOn = false;
		moveOff = false;
	}

	public void MoveSwiperOff(){
		// Any value of 3 or more makes the next PickLaunchSpot end the run instead of launching
		// again.
		numLaunched = 50;
		moveOff = true;
	}
}
