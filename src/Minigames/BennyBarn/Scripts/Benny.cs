/*
 * Drives the Spine skeleton of the Benny character and pairs its gestures with voice-over lines.
 * Awake chooses RD or HD skeleton data and initializes it, and Start hooks the animation state's
 * start and complete events. The gesture methods set track 0 and a timeScale taken from the two
 * lookup tables. IsPlaying and IsIdle act as a small lock: a gesture is refused while a non-idle
 * animation holds the character, and after Awake only Idle or StopAllAnimations release it. The
 * sound wrappers queue lines on AudioManager with done callbacks that return Benny to idle or lip
 * flap and pass control on to BennyBarnGame, and Clear halts both audio and animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BennyBarn {
public class Benny : MonoBehaviour {
	[SerializeField]
	private SkeletonAnimation skeletonAnimation;
	
	[SerializeField]
	private RendererDepthAdjustment rendererDepthAdjustment;
		
	[HideInInspector]
	public BennyBarnGame bennyBarnGame;
	
	private const float SPINE_DEFAULT_FRAMERATE = 30.0f;

	public bool IsPlaying { get; private set; }
	public bool IsIdle { get; private set; }
	
	private enum Animation {
		IDLE,
		LIP_FLAP,
		WAVE,
		WAVE_2,
	}
	
	private Dictionary<Animation, string> AnimationNames = new Dictionary<Animation, string> {
		{
			Animation.IDLE, "idle"
		},
		{
			Animation.LIP_FLAP, "if"
		},
		{
			Animation.WAVE, "g1"
		},
		{
			Animation.WAVE_2, "g2"
		}
	};
	
	/// <summary>
	/// Despite the name, these values are used as timeScale multipliers. Idle at 0.2 plays at one
	/// fifth speed, so a clip authored as 1 second lasts 5 seconds.
	/// </summary>
	private Dictionary<Animation, float> AnimationFrameRates = new Dictionary<Animation, float> {
		{
			Animation.IDLE, 0.2f
		},
		{
			Animation.LIP_FLAP, 0.3f
		},
		{
			Animation.WAVE, 0.35f
		},
		{
			Animation.WAVE_2, 0.35f
		}
	};
	
    public void Awake() {
		this.IsPlaying = false;
		this.IsIdle = false;
		
		// The asset must be assigned before Initialize below, which builds the skeleton from
		// whichever asset was chosen.
		if (BennyBarnGame.IsRD) {
			this.skeletonAnimation.skeletonDataAsset = 
				Resources.Load ("Minigames/BennyBarn/SkeletonData/Benny SkeletonData_RD") as SkeletonDataAsset;
		} else {
			this.skeletonAnimation.skeletonDataAsset = 
				Resources.Load ("Minigames/BennyBarn/SkeletonData/Benny SkeletonData_HD") as SkeletonDataAsset;
		}
		
		this.skeletonAnimation.Initialize ();
	}

    public void Start()
	{
		this.rendererDepthAdjustment.SetDefaultQueue (2499);
		// Subscribed in Start, after Initialize in Awake has set up the state these events belong
		// to.
		this.skeletonAnimation.state.Start += this.HandleStart;
		this.skeletonAnimation.state.Complete += this.HandleComplete;
	}
	
	public void HandleStart(object sender, Spine.StartEndArgs e) {
		// Resets every bone and slot to the setup pose whenever a track entry starts, so parts
		// keyed only by the previous animation do not stay where it left them.
		this.skeletonAnimation.skeleton.SetToSetupPose ();
	}
	
	public void HandleComplete(object sender, Spine.CompleteArgs e) {
		Spine.TrackEntry trackEntry = this.skeletonAnimation.state.GetCurrent (e.TrackIndex);
		// A looping entry that finishes a cycle is set again on track 0. This restarts it and
		// fires HandleStart, resetting the pose on each cycle; non-looping entries are left alone.
		if (trackEntry.loop) {
			this.skeletonAnimation.state.SetAnimation (0, trackEntry.Animation, true);
		}		
	}
	
	public void Idle() {
		this.IsIdle = true; this.IsPlaying = true;
		this.skeletonAnimation.state.SetAnimation (0, AnimationNames[Animation.IDLE], true);		
		this.skeletonAnimation.timeScale = AnimationFrameRates[Animation.IDLE];		
	}
	
	public void LipFlap() {
		// Refused while a non-idle gesture is marked as playing, accepted when stopped or idling.
		// After Idle, LipFlap plays; after LipFlap, Wave1 returns without changing anything.
		if (this.IsPlaying && !this.IsIdle) {
			return;
		}
		else if (this.IsPlaying && this.IsIdle) {
			this.IsIdle = false;
		}
		
		this.IsIdle = false; this.IsPlaying = true;
		this.skeletonAnimation.state.SetAnimation (0, AnimationNames[Animation.LIP_FLAP], true);	
		this.skeletonAnimation.timeScale = AnimationFrameRates[Animation.LIP_FLAP];
	}
	
	public void Wave1() {
		if (this.IsPlaying && !this.IsIdle) {
			return;
		}
		if (this.IsPlaying && this.IsIdle) {
			this.IsIdle = false;
		}
		
		this.IsIdle = false; this.IsPlaying = true;
		// Plays once because loop is false; callers queue the lip flap behind it with
		// AddAnimation.
		this.skeletonAnimation.state.SetAnimation (0, AnimationNames[Animation.WAVE], false);	
		this.skeletonAnimation.timeScale = AnimationFrameRates[Animation.WAVE];
	}
	
	public void Wave2() {
		if (this.IsPlaying && !this.IsIdle) {
			return;
		}
		if (this.IsPlaying && this.IsIdle) {
			this.IsIdle = false;
		}
		
		this.IsIdle = false; this.IsPlaying = true;
		this.skeletonAnimation.state.SetAnimation (0, AnimationNames[Animation.WAVE_2], false);	
		this.skeletonAnimation.timeScale = AnimationFrameRates[Animation.WAVE_2];
	}
	
	public void StopAllAnimations() {
		this.IsPlaying = false;
		this.IsIdle = false;
		// Idle is set non-looping with timeScale 0, so the skeleton holds still on that animation,
		// and both flags are cleared so the next gesture is accepted.
		this.skeletonAnimation.state.SetAnimation (0, AnimationNames[Animation.IDLE], false);	
		this.skeletonAnimation.timeScale = 0;
	}
	
	// Callbacks run when a queued sound has finished playing.
	# region Sound Queue Callbacks
	private void PresentationPritevioTutorial () {
		// Each of these is passed to AudioManager.Enqueue as an OnDonePlaying. It returns Benny to
		// idle before the game moves to the named step.
		this.Idle ();
		this.bennyBarnGame.Presentation ("PRITEVIO_TUTORIAL");
	}
	
	private void PresentationPritevioTutorial1 () {
		this.Idle ();
		this.bennyBarnGame.Presentation ("PRITEVIO_TUTORIAL_1");
	}
		
	private void EndGamePayoff () { 
		this.Idle();
		this.bennyBarnGame.EndGame("PAYOFF");
	}
	
	private void IntroFirstTimeContinued() {		
		// Starts the lip flap before Intro queues the next line.
		this.LipFlap ();
		this.Intro ("FIRST_TIME_CONTINUED");
	}
	
	private void GameplayTimeout1 () {
		this.Idle ();
		this.bennyBarnGame.Gameplay ("TIMEOUT1");
	}
	#endregion
	
	#region Sound Wrappers
	// Intro
	public void Intro (string whatToPlay) {
		if (whatToPlay == "FIRST_TIME") {
			// [0.00 Wave1] 
			this.Wave1 ();
			// Queued on track 0 behind the wave with no extra delay, so the looping lip flap takes
			// over when the wave ends.
			this.skeletonAnimation.state.AddAnimation (0, AnimationNames[Animation.LIP_FLAP], true, 0.0f);
			
			AudioManager.Enqueue ("GBW_WH_01", SoundType.VO, 1.0f, new OnDonePlaying (this.IntroFirstTimeContinued));
				
		} else if (whatToPlay == "FIRST_TIME_CONTINUED") {
			// [0.00 Wave2]
			this.Wave2 ();
			this.skeletonAnimation.state.AddAnimation (0, AnimationNames[Animation.LIP_FLAP], true, 0.0f);
			
			AudioManager.Enqueue (0.2f, SoundType.VO);	
			
			AudioManager.Enqueue ("GBW_WH_02", SoundType.VO, 1.0f, new OnDonePlaying (this.PresentationPritevioTutorial1));
										
		} else if (whatToPlay == "SUBSEQUENT") {
			// [0.00 Wave2]
			this.Wave2 ();
			this.skeletonAnimation.state.AddAnimation (0, AnimationNames[Animation.LIP_FLAP], true, 0.0f);			
					
			// GBW_WH_07_ALT is chosen when RandomBool returns true, otherwise GBW_WH_07.
			AudioManager.Enqueue ("GBW_WH_07" + (Utilities.RandomBool() ? "_ALT" : string.Empty), SoundType.VO, 1.0f, new OnDonePlaying (this.GameplayTimeout1));
						
		} else {
			// An unknown key returns before PlayQueuedSounds, so nothing queued here is started.
			return;
		}
		
		AudioManager.PlayQueuedSounds ();
	}	
	// End Intro
	
	// Tutorial	
	public void Tutorial (string whatToPlay) {
		if (whatToPlay == "DEFAULT") {
			// This first entry takes a float instead of a sound name and carries LipFlap as its
			// done callback, so the lip flap starts once it finishes, ahead of GBW_WH_03.
			AudioManager.Enqueue (0.5f, SoundType.VO, new OnDonePlaying (this.LipFlap));
			
			AudioManager.Enqueue ("GBW_WH_03", SoundType.VO, 1.0f, new OnDonePlaying (this.PresentationPritevioTutorial));						
		} else {
			return;
		}
		
		AudioManager.PlayQueuedSounds ();	
	}
	// End Tutorial
	
	// Thank
	public void Thank (string whatToPlay) {
		// [0.00 Wave1] 
		this.Wave1 ();
		// The wave and lip flap are set before the key is checked, so an unknown key still
		// animates Benny but plays no line.
		this.skeletonAnimation.state.AddAnimation (0, AnimationNames[Animation.LIP_FLAP], true, 0.0f);
		
		if (whatToPlay == "TYPE1") {
			AudioManager.Enqueue ("GBW_WH_182", SoundType.VO, 1.0f, new OnDonePlaying (this.EndGamePayoff));
			
		} else if (whatToPlay == "TYPE2") {
			AudioManager.Enqueue ("GBW_WH_183", SoundType.VO, 1.0f, new OnDonePlaying (this.EndGamePayoff));
			
		} else if (whatToPlay == "TYPE3") {
			AudioManager.Enqueue ("GBW_WH_184", SoundType.VO, 1.0f, new OnDonePlaying (this.EndGamePayoff));
			
		} else if (whatToPlay == "TYPE4") {
			AudioManager.Enqueue ("GBW_WH_185", SoundType.VO, 1.0f, new OnDonePlaying (this.EndGamePayoff));
			
		} else if (whatToPlay == "TYPE5") {
			// If the first draw is true the suffix is _ALT; otherwise a second draw picks no
			// suffix or _ALT2, giving three possible lines.
			AudioManager.Enqueue ("GBW_WH_186" + (Utilities.RandomBool() ? "_ALT" : Utilities.RandomBool() ? string.Empty : "_ALT2"), SoundType.VO, 1.0f, new OnDonePlaying (this.EndGamePayoff));
			
		} else if (whatToPlay == "TYPE6") { 
			AudioManager.Enqueue ("GBW_WH_187" + (Utilities.RandomBool() ? "_ALT" : string.Empty), SoundType.VO, 1.0f, new OnDonePlaying (this.EndGamePayoff));
			
		} else if (whatToPlay == "TYPE7") {
			AudioManager.Enqueue ("GBW_WH_188", SoundType.VO, 1.0f, new OnDonePlaying (this.EndGamePayoff));
			
		} else if (whatToPlay == "TYPE8") {
			AudioManager.Enqueue ("GBW_WH_189", SoundType.VO, 1.0f, new OnDonePlaying (this.EndGamePayoff));
			
		} else {
			return;
		}
		
		AudioManager.PlayQueuedSounds ();
	} 
	// End Thank
	
	// Clear
	public void Clear () {
		// Clears the voice-over queue and any playing VO, then stops coroutines and animation,
		// leaving both flags false so the next gesture is accepted.
		AudioManager.StopAndClearQueue ();		
		AudioManager.StopSoundOfType (SoundType.VO);
		
		this.StopAllCoroutines ();
		this.StopAllAnimations ();		
	}
	// End Clear
	#endregion
}

} // namespace BennyBarn
