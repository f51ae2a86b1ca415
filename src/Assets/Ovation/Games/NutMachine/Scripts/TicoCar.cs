/*
 * Drives a car's Spine skeleton using the same IsPlaying/IsIdle scheme as the character. Init
 * loads RD or HD data, sets .4 speed and marks IsWithTico. ChangeImage shows the "default" or
 * "default2" pose once. Wave plays the entrance and hands over to the idle loop through
 * ReturnToIdle. Payoff plays one of three payoffs with the idle loop queued behind it, and
 * PayoffIdle marks the car idle on the next End event. Wave and Payoff refuse to start while a
 * non-idle animation plays.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace NutMachine
{
	public class TicoCar : MonoBehaviour {
		//-------------------------------------------------------------------------------
		//---------------------------------ENUMS-----------------------------------------
		//-------------------------------------------------------------------------------
		private enum Animation {
			/// <summary>
			/// Every value has an entry in animationDictionary, so lookups cannot miss.
			/// </summary>
			DEFAULT_TICO, DEFAULT_NO_TICO, ENTER, IDLE, PAYOFF_1, PAYOFF_2, PAYOFF_3
		}
		//-------------------------------------------------------------------------------
		//---------------------------------FIELDS----------------------------------------
		//-------------------------------------------------------------------------------
		/// private --------------------------------------------------------------------
		private Dictionary<Animation, string> animationDictionary = new Dictionary<Animation, string>() {
			{ Animation.DEFAULT_TICO, "default" },
			{ Animation.DEFAULT_NO_TICO, "default2" },
			{ Animation.ENTER, "enter" },
			{ Animation.IDLE, "payoff_idle" },
			{ Animation.PAYOFF_1, "payoff_1" },
			{ Animation.PAYOFF_2, "payoff_2" },
			{ Animation.PAYOFF_3, "payoff_3" }
		};
		/// serializedField ------------------------------------------------------------
		[SerializeField] private SkeletonAnimation skeletonAnimation;
		[SerializeField] private DepthAdjustment skeletonAnimationDepthAdjustment;
		[SerializeField] private BoxCollider boxCollider;

		//-------------------------------------------------------------------------------
		//--------------------------------GETTERS----------------------------------------
		//-------------------------------------------------------------------------------
		public bool IsPlaying { get; set; }
		public bool IsIdle { get; set; }
		/// <summary>
		/// Records which default pose ChangeImage last chose. Init sets it to true.
		/// </summary>
		public bool IsWithTico { get; set; }
		public float Width { get { return boxCollider.size.x; } }
		public float Height { get { return boxCollider.size.y; } }
		
		//-------------------------------------------------------------------------------
		//---------------------------------METHODS---------------------------------------
		//-------------------------------------------------------------------------------
		/// public ---------------------------------------------------------------------
		public void Init() {
			if(NutMachineView.IsRD) {
				skeletonAnimation.skeletonDataAsset = Resources.Load("Minigames/NutMachine/SkeletonData/tico_car SkeletonData_RD") as SkeletonDataAsset;
			}
			else {
				skeletonAnimation.skeletonDataAsset = Resources.Load("Minigames/NutMachine/SkeletonData/tico_car SkeletonData_HD") as SkeletonDataAsset;
			}

			skeletonAnimation.Initialize();
			// No other method here changes timeScale, so every car animation runs at .4.
			skeletonAnimation.timeScale = .4f;
			IsPlaying = false;
			IsIdle = false;
			IsWithTico = true;
		}
		
		public void InitDepth() {
			skeletonAnimationDepthAdjustment.Initialize();
			// 3014 is the starting queue. SetDefaultRenderQueue can replace it later.
			skeletonAnimationDepthAdjustment.SetDefaultQueue(3014);
		}

		public void SetDefaultRenderQueue(int queue) {
			skeletonAnimationDepthAdjustment.SetDefaultQueue(queue);
		}

		/// <summary>
		/// There is no guard and no flag change. It restarts track 0 with a one-shot pose, cutting
		/// off anything playing.
		/// </summary>
		public void ChangeImage(bool isWithTico) {
			skeletonAnimation.Initialize();
			IsWithTico = isWithTico;

			if(isWithTico) {
				skeletonAnimation.skeleton.SetToSetupPose();
				skeletonAnimation.state.SetAnimation(0, animationDictionary[Animation.DEFAULT_TICO], false);
			}
			else {
				skeletonAnimation.skeleton.SetToSetupPose();
				skeletonAnimation.state.SetAnimation(0, animationDictionary[Animation.DEFAULT_NO_TICO], false);
			}
		}

		public void Wave() {
			// Starts only when stopped or idle, as in Payoff.
			if(IsPlaying && !IsIdle) {
				return;
			}

			IsIdle = false;
			IsPlaying = true;
			skeletonAnimation.Initialize();
			skeletonAnimation.skeleton.SetToSetupPose();
			skeletonAnimation.state.SetAnimation(0, animationDictionary[Animation.ENTER], false);
			// On the entrance's End event, ReturnToIdle removes itself and calls Idle, so the car
			// settles into the looping payoff_idle with IsIdle true.
			skeletonAnimation.state.End += ReturnToIdle;
		}

		public void Idle() {
			IsIdle = true;
			IsPlaying = true;
			
			skeletonAnimation.Initialize();
			skeletonAnimation.skeleton.SetToSetupPose();
			// Uses the payoff_idle loop, which is also what Payoff queues.
			skeletonAnimation.state.SetAnimation(0, animationDictionary[Animation.IDLE], true);
		}

		public void Payoff(int payoffType) {
			if(IsPlaying && !IsIdle) {
				return;
			}
			
			skeletonAnimation.Initialize();
			// Removes a pending Wave handler so this payoff's End event does not restart the idle
			// through Idle.
			skeletonAnimation.state.End -= new EventHandler<Spine.StartEndArgs>(ReturnToIdle);
			
			IsIdle = false;
			IsPlaying = true;
			
			skeletonAnimation.skeleton.SetToSetupPose();

			// Only 1 to 3 set an animation. Any other value, such as 4, only queues the idle loop
			// behind what track 0 holds.
			switch(payoffType) {
			case 1:
				skeletonAnimation.state.SetAnimation(0, animationDictionary[Animation.PAYOFF_1], false);
				break;

			case 2:
				skeletonAnimation.state.SetAnimation(0, animationDictionary[Animation.PAYOFF_2], false);
				break;
				
			case 3:
				skeletonAnimation.state.SetAnimation(0, animationDictionary[Animation.PAYOFF_3], false);
				break;
			}

			skeletonAnimation.state.AddAnimation(0, animationDictionary[Animation.IDLE], true, 0);
			// Until PayoffIdle runs, IsIdle is false, so further Wave and Payoff calls are
			// ignored.
			skeletonAnimation.state.End += PayoffIdle;
		}
		
		public void StopAllAnimations() {
			skeletonAnimation.Initialize();
			// Both flags become false, so Wave and Payoff are accepted again.
			skeletonAnimation.state.ClearTracks();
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
		private void PayoffIdle(object sender, Spine.StartEndArgs e) {
			// Removes itself so it runs once per Payoff, then marks the car as idling while
			// payoff_idle loops.
			skeletonAnimation.state.End -= new EventHandler<Spine.StartEndArgs>(PayoffIdle);
			IsIdle = true;
			IsPlaying = true;
		}

		private void ReturnToIdle(object sender, Spine.StartEndArgs e) {
			// Removes itself before Idle so a later End event does not restart the idle again.
			skeletonAnimation.state.End -= new EventHandler<Spine.StartEndArgs>(ReturnToIdle);
			Idle();
		}
	}
}
