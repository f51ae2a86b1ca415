/*
 * Drives a character's Spine skeleton on track 0. Init loads the RD or HD skeleton data, and
 * InitDepth sets the render queue. IsPlaying and IsIdle together describe the state. WrongAnswer
 * and Celebrate refuse to start while a non-idle animation plays, but LipFlap, Gesture and Walk
 * interrupt anything. WrongAnswer, Gesture and Celebrate() queue the idle loop after their
 * one-shot animation. Celebrate(true) queues lip-flap instead and hooks ReturnToLipFlap to slow it
 * down. Show and Hide change only the tint.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace NutMachine
{
	public class Tico : MonoBehaviour {
		//-------------------------------------------------------------------------------
		//---------------------------------ENUMS-----------------------------------------
		//-------------------------------------------------------------------------------
		private enum Animation {
			/// <summary>
			/// Every value has an entry in animationDictionary, so lookups by these keys cannot
			/// miss.
			/// </summary>
			IDLE, LIP_FLAP, WRONG_ANSWER, GESTURE_1, GESTURE_2, CELEBRATE, WALK, TURN
		}
		//-------------------------------------------------------------------------------
		//---------------------------------FIELDS----------------------------------------
		//-------------------------------------------------------------------------------
		/// private --------------------------------------------------------------------
		private Dictionary<Animation, string> animationDictionary = new Dictionary<Animation, string>() {
			{ Animation.IDLE, "idle" },
			{ Animation.LIP_FLAP, "if" },
			{ Animation.WRONG_ANSWER, "wa" },
			{ Animation.GESTURE_1, "g1" },
			{ Animation.GESTURE_2, "g2" },
			{ Animation.CELEBRATE, "celebrate" },
			{ Animation.WALK, "walk" },
			{ Animation.TURN, "turn" }
		};
		/// serializedField ------------------------------------------------------------
		[SerializeField] private SkeletonAnimation skeletonAnimation;
		/// <summary>
		/// Show and Hide set this tint to white or clear.
		/// </summary>
		[SerializeField] private DepthAdjustment skeletonAnimationDepthAdjustment;
		[SerializeField] private BoxCollider boxCollider;

		//-------------------------------------------------------------------------------
		//--------------------------------GETTERS----------------------------------------
		//-------------------------------------------------------------------------------
		public bool IsPlaying { get; set; }
		/// <summary>
		/// IsIdle true with IsPlaying true means the idle loop is running. IsPlaying false means
		/// stopped.
		/// </summary>
		public bool IsIdle { get; set; }
		/// <summary>
		/// Width and Height come from the collider's local size, not from the drawn skeleton.
		/// </summary>
		public float Width { get { return boxCollider.size.x; } }
		public float Height { get { return boxCollider.size.y; } }
		
		//-------------------------------------------------------------------------------
		//---------------------------------METHODS---------------------------------------
		//-------------------------------------------------------------------------------
		/// public ---------------------------------------------------------------------

		public void Show() {
			skeletonAnimationDepthAdjustment.color = Color.white;
			skeletonAnimationDepthAdjustment.UpdateColor();
		}
		
		public void Hide() {
			// Color.clear has zero alpha. The character disappears, but its animation and flags
			// carry on unchanged.
			skeletonAnimationDepthAdjustment.color = Color.clear;
			skeletonAnimationDepthAdjustment.UpdateColor();
		}
		
		public void Init() {
			// The cast with as yields null if the loaded asset is not a SkeletonDataAsset.
			if(NutMachineView.IsRD) {
				skeletonAnimation.skeletonDataAsset = Resources.Load("Minigames/NutMachine/SkeletonData/tico SkeletonData_RD") as SkeletonDataAsset;
			}
			else {
				skeletonAnimation.skeletonDataAsset = Resources.Load("Minigames/NutMachine/SkeletonData/tico SkeletonData_HD") as SkeletonDataAsset;
			}

			// Initialize runs after the asset is assigned so the skeleton is built from it. Both
			// flags then start as stopped.
			skeletonAnimation.Initialize();
			IsPlaying = false;
			IsIdle = false;
		}
		
		public void InitDepth() {
			skeletonAnimationDepthAdjustment.Initialize();
			// Set after Initialize so the queue applies to the initialized adjustment.
			skeletonAnimationDepthAdjustment.SetDefaultQueue(3009);
		}
		
		public void Idle() {
			IsIdle = true;
			IsPlaying = true;
			
			skeletonAnimation.Initialize();
			skeletonAnimation.skeleton.SetToSetupPose();
			skeletonAnimation.state.SetAnimation(0, animationDictionary[Animation.IDLE], true);
			// Every action except LipFlap and its callback plays at this .4 speed.
			skeletonAnimation.timeScale = .4f;
		}

		public void LipFlap() {
			skeletonAnimation.Initialize();
			// Removing both End handlers stops a pending Celebrate(true) callback from changing
			// the speed later. Removing a handler that is not attached does nothing.
			skeletonAnimation.state.End -= new EventHandler<Spine.StartEndArgs>(ReturnToIdle);
			skeletonAnimation.state.End -= new EventHandler<Spine.StartEndArgs>(ReturnToLipFlap);
			// Drops any queued idle or lip-flap entry so only the new loop remains.
			skeletonAnimation.state.ClearTracks();

			IsIdle = false;
			IsPlaying = true;
			
			skeletonAnimation.skeleton.SetToSetupPose();
			skeletonAnimation.state.SetAnimation(0, animationDictionary[Animation.LIP_FLAP], true);
			// 4/30 ≈ 0.133, a third of the usual .4.
			skeletonAnimation.timeScale = 4f/30f;
		}

		public void WrongAnswer() {
			// Starts only when stopped or idle. During a gesture (IsPlaying true, IsIdle false)
			// the call is ignored.
			if(IsPlaying && !IsIdle) {
				return;
			}
			
			skeletonAnimation.Initialize();
			skeletonAnimation.state.End -= new EventHandler<Spine.StartEndArgs>(ReturnToIdle);

			// Coming from idle, the looping idle track is cleared first. When stopped, there is
			// nothing to clear.
			if(IsPlaying && IsIdle) {
				skeletonAnimation.state.ClearTracks();
				IsIdle = false;
			}
			
			IsIdle = false;
			IsPlaying = true;
			
			skeletonAnimation.skeleton.SetToSetupPose();
			skeletonAnimation.state.SetAnimation(0, animationDictionary[Animation.WRONG_ANSWER], false);
			// No End handler is attached here, so IsIdle stays false while the queued idle plays.
			// The flags change only when Idle or StopAllAnimations is called.
			skeletonAnimation.state.AddAnimation(0, animationDictionary[Animation.IDLE], true, 0);
			skeletonAnimation.timeScale = .4f;
		}

		/// <summary>
		/// There is no guard, so a gesture interrupts whatever is playing, including WrongAnswer or
		/// Celebrate.
		/// </summary>
		public void Gesture(int gestureType) {
			skeletonAnimation.Initialize();
			skeletonAnimation.state.End -= new EventHandler<Spine.StartEndArgs>(ReturnToIdle);

			if(IsPlaying && IsIdle) {
				skeletonAnimation.state.ClearTracks();
				IsIdle = false;
			}
			
			IsIdle = false;
			IsPlaying = true;
			
			skeletonAnimation.skeleton.SetToSetupPose();

			// Only 1 and 2 set an animation. Any other value, such as 3, just queues idle behind
			// what track 0 already holds.
			switch(gestureType) {
			case 1:
				skeletonAnimation.state.SetAnimation(0, animationDictionary[Animation.GESTURE_1], false);
				break;
			
			case 2:
				skeletonAnimation.state.SetAnimation(0, animationDictionary[Animation.GESTURE_2], false);
				break;
			}
			skeletonAnimation.state.AddAnimation(0, animationDictionary[Animation.IDLE], true, 0);
			skeletonAnimation.timeScale = .4f;
		}

		public void Celebrate() {
			Celebrate(false);
		}

		public void Celebrate(bool lipFlapAfter) {
			if(IsPlaying && !IsIdle) {
				return;
			}
			
			skeletonAnimation.Initialize();
			skeletonAnimation.state.End -= new EventHandler<Spine.StartEndArgs>(ReturnToIdle);

			// As in WrongAnswer, the looping idle is cleared only when coming from idle.
			if(IsPlaying && IsIdle) {
				skeletonAnimation.state.ClearTracks();
				IsIdle = false;
			}
			
			IsIdle = false;
			IsPlaying = true;
			
			skeletonAnimation.skeleton.SetToSetupPose();
			skeletonAnimation.state.SetAnimation(0, animationDictionary[Animation.CELEBRATE], false);
			skeletonAnimation.timeScale = .4f;

			// Queues the lip-flap loop instead of idle. ReturnToLipFlap runs on the next End event
			// and drops the speed from .4 to lip-flap's 4/30.
			if(lipFlapAfter) {
				skeletonAnimation.state.AddAnimation(0, animationDictionary[Animation.LIP_FLAP], true, 0);
				skeletonAnimation.state.End += new EventHandler<Spine.StartEndArgs>(ReturnToLipFlap);
			}
			else {
				skeletonAnimation.state.AddAnimation(0, animationDictionary[Animation.IDLE], true, 0);
			}
		}

		public void Walk(string whatToDo) {
			skeletonAnimation.Initialize();
			skeletonAnimation.state.End -= new EventHandler<Spine.StartEndArgs>(ReturnToIdle);

			// Walking always interrupts. StopAllAnimations clears the tracks and resets both flags
			// before the new animation.
			if(IsPlaying) {
				StopAllAnimations();
			}
			
			IsIdle = false;
			IsPlaying = true;
			
			skeletonAnimation.skeleton.SetToSetupPose();

			// Matching is exact and case-sensitive. "LEFT" uses normal scale and "RIGHT" mirrors
			// on x, both looping walk. Anything else plays turn once, keeps the current scale and
			// queues nothing after it.
			if(whatToDo == "LEFT") {
				transform.localScale = Vector3.one;
				skeletonAnimation.state.SetAnimation(0, animationDictionary[Animation.WALK], true);
			}
			else if(whatToDo == "RIGHT") {
				transform.localScale = new Vector3(-1, 1, 1);
				skeletonAnimation.state.SetAnimation(0, animationDictionary[Animation.WALK], true);
			}
			else {
				skeletonAnimation.state.SetAnimation(0, animationDictionary[Animation.TURN], false);
			}
			skeletonAnimation.timeScale = .4f;
		}
		
		public void StopAllAnimations() {
			skeletonAnimation.Initialize();
			skeletonAnimation.state.ClearTracks();
			// With both flags false, WrongAnswer and Celebrate will start again.
			IsPlaying = false;
			IsIdle = false;
		}
		
		public void Clear() {
			StopAllAnimations();
		}

		//-------------------------------------------------------------------------------
		//---------------------------------CALLBACKS-------------------------------------
		//-------------------------------------------------------------------------------
		/// private --------------------------------------------------------------------
		private void ReturnToLipFlap(object sender, Spine.StartEndArgs e) {
			// Removes itself, so it acts only on the first End after Celebrate(true), and leaves
			// the flags at playing, not idle.
			skeletonAnimation.state.End -= new EventHandler<Spine.StartEndArgs>(ReturnToIdle);
			skeletonAnimation.state.End -= new EventHandler<Spine.StartEndArgs>(ReturnToLipFlap);

			IsIdle = false;
			IsPlaying = true;
			skeletonAnimation.timeScale = 4f/30f;
		}

		/// <summary>
		/// Resets the flags and removes itself before Idle, which sets IsIdle and IsPlaying to true
		/// and restarts the idle loop.
		/// </summary>
		private void ReturnToIdle(object sender, Spine.StartEndArgs e) {
			skeletonAnimation.Initialize();
			IsIdle = false;
			IsPlaying = false;
			skeletonAnimation.state.End -= new EventHandler<Spine.StartEndArgs>(ReturnToIdle);
			Idle();
		}
	}
}
