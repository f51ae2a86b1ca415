/*
 * Drives one Spine-animated character through static calls that go to the most recently awakened
 * instance. Awake picks the skeleton data by device class and then initializes the skeleton. Start
 * sets the render depth and the off-screen offset. Show and Hide move the object to the origin or
 * below it. PlayAnimation starts a clip on track 0 and hooks a completion handler that either
 * repeats a looping clip or falls back to looping lip flap.
 */
using UnityEngine;
using System.Collections.Generic;

namespace IsaGarden {
	public class IsaController : MonoBehaviour {
		/// <summary>
		/// Awake sets this and OnDestroy clears it. Every static method dereferences it, so a call
		/// made before Awake or after destruction throws a NullReferenceException.
		/// </summary>
		static IsaController Instance = null;

		public enum Animation { LIP_FLAP, GESTURE_1, GESTURE_2, IDLE, WRONG_ANSWER, CELEBRATE, NONE };
		/// <summary>
		/// CurrentAnimation reverses this map using string literals, so those literals must match
		/// the names here.
		/// </summary>
		public static Dictionary<Animation, string> AnimationNames = new Dictionary<Animation, string>() {
			{ Animation.LIP_FLAP, "Isa_if" },
			{ Animation.GESTURE_1, "Isa_gesture1"  },
			{ Animation.GESTURE_2, "Isa_gesture2"  },
			{ Animation.IDLE, "Isa_idle"  },
			{ Animation.WRONG_ANSWER, "Isa_wa" },
			{ Animation.CELEBRATE , "Isa_celebrate" },
			{ Animation.NONE , "NONE" }
		};

		public SkeletonAnimation isaSkeleton;
		private DepthAdjustment isaSkeletonDepthAdjustment;
		/// <summary>
		/// Start lowers this by 100 on tablets, so -315 becomes -415. A Hide call made before Start
		/// still uses -315.
		/// </summary>
		private float offScreenOffset = -315f;

		void OnDestroy() {
			// remove the reference to the shared material because it acts as a leak
			isaSkeleton.renderer.sharedMaterials = new Material[0];
			isaSkeleton = null;
			Instance = null;
		}

		void Awake() {
			Instance = this;
			if (GameManager.IsRD) {
				isaSkeleton.skeletonDataAsset = Resources.Load("Minigames/IsaGarden/SkeletonData/isa_ipadhd_SkeletonData") as SkeletonDataAsset;
			} else {
				isaSkeleton.skeletonDataAsset = Resources.Load("Minigames/IsaGarden/SkeletonData/isa_hd_SkeletonData") as SkeletonDataAsset;
			}
			// The asset is assigned before Initialize so the skeleton is built from the chosen
			// data.
			isaSkeleton.Initialize();
		}

		void Start() {
			isaSkeletonDepthAdjustment = GetComponentInChildren<DepthAdjustment>();
			isaSkeletonDepthAdjustment.Initialize();
			isaSkeletonDepthAdjustment.SetDefaultQueue(5000);

			if (GameManager.IsTablet) {
				offScreenOffset -= 100f;
			}
		}

		public static void Show(float duration) {
			NGUITools.BringForward(Instance.isaSkeleton.gameObject);
			// A zero duration snaps into place at once. Any other duration tweens over that many
			// seconds and follows the game's time scale.
			if (duration == 0f) {
				Instance.transform.localPosition = Vector3.zero;
			}
			else {
				TweenPosition.Begin(Instance.gameObject, duration, Vector3.zero).ignoreTimeScale = false;
			}
		}

		public static void Hide(float duration) {
			if (duration == 0f) {
				Instance.transform.localPosition = new Vector3(0f, Instance.offScreenOffset);
			}
			else {
				TweenPosition.Begin(Instance.gameObject, duration, new Vector3(0f, Instance.offScreenOffset)).ignoreTimeScale = false;
			}
		}

		public static Animation CurrentAnimation() {
			// Only track 0 is ever set here. An empty track or an unrecognized name returns NONE.
			if (Instance.isaSkeleton.state.GetCurrent(0) != null) {
				string animationName = Instance.isaSkeleton.state.GetCurrent(0).Animation.Name;
				if (animationName == "Isa_if") {
					return Animation.LIP_FLAP;
				}
				else if (animationName == "Isa_gesture1") {
					return Animation.GESTURE_1;
				}
				else if (animationName == "Isa_gesture2") {
					return Animation.GESTURE_2;
				}
				else if (animationName == "Isa_idle") {
					return Animation.IDLE;
				}
				else if (animationName == "Isa_wa") {
					return Animation.WRONG_ANSWER;
				}
				else if (animationName == "Isa_celebrate") {
					return Animation.CELEBRATE;
				}
				else {
					return Animation.NONE;
				}
			}
			else {
				return Animation.NONE;
			}
		}

		public static void PlayAnimation(Animation animation, bool loop) {
			// Asking for the clip that is already current does nothing, so it is not restarted and
			// its loop flag is not changed.
			if (CurrentAnimation() != animation) {
				Instance.isaSkeleton.skeleton.SetToSetupPose();
				Instance.isaSkeleton.state.SetAnimation(0, AnimationNames[animation], loop);
				// Removing the handler before adding it keeps a single subscription, however many
				// times the clip is switched.
				Instance.isaSkeleton.state.Complete -= Instance.IsaAnimationComplete;
				Instance.isaSkeleton.state.Complete += Instance.IsaAnimationComplete;
			}
		}

		void IsaAnimationComplete(object sender, Spine.CompleteArgs e) {
			isaSkeleton.state.Complete -= IsaAnimationComplete;
			isaSkeleton.skeleton.SetToSetupPose();

			Spine.TrackEntry trackEntry = isaSkeleton.state.GetCurrent(e.TrackIndex);
			// The looping branch restarts the clip without subscribing again. The other branch
			// goes through PlayAnimation, which subscribes again.
			if (trackEntry.Loop) {
				isaSkeleton.state.SetAnimation(e.TrackIndex, trackEntry.Animation, true);
			}
			else {
				PlayAnimation(Animation.LIP_FLAP, true);
			}
		}   
	}
}
