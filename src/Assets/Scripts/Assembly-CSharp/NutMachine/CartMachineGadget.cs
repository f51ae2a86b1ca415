/*
 * Drives a cart gadget drawn with a base skeleton and an overlay skeleton. RunAcorn picks a drop,
 * high or low animation and a matching callback. Drop and high end in ResetAnimation, which
 * updates the acorn, passes it to the owning machine and plays a reset animation, while low goes
 * straight to FinishAnimation. The looping sound starts at once for high and low, but 0.45 seconds
 * late for drop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine;
using Rewards;

namespace NutMachine
{
	public class CartMachineGadget : MachineGadget 
	{		
		public override void Start()
		{
			if(skeletonAnimation != null)
				skeletonAnimation.timeScale = 0.35f;
			
			if(overlaySkeletonAnimation != null)
				overlaySkeletonAnimation.timeScale = 0.35f;

			player.yPositionModifier = -30f;
		}
		
		public void Awake()
		{
			idleAnimationName = null;
			// Keys are plist animation names and values are Spine animation names; each value is
			// also a key of SpineAnimationLoops, so the two maps must change together.
			PlistToSpineAnimationNames = new Dictionary<string, string>
			{
				{"i1toi2", "i1toi2"},
				{"i2toi1", "i2toi1"},
				{"front_i1toi2", "i1toi_overlay"},
				{"front_i2toi1", "i2toi_overlay"}			
			};
			
			SpineAnimationLoops = new Dictionary<string, bool>
			{
				{"i1toi2", false},
				{"i2toi1", false},
				{"i1toi_overlay", false},
				{"i2toi_overlay", false}				
			};
		}
		
	    /// <summary>
	    /// Both skeletons are reinitialized and returned to their setup pose before their looping
	    /// idle tracks start, so neither layer keeps a pose from an earlier animation.
	    /// </summary>
	    public override void Idle()
	    {
	        skeletonAnimation.Initialize();
	        overlaySkeletonAnimation.Initialize();

	        skeletonAnimation.skeleton.SetToSetupPose();
	        skeletonAnimation.state.SetAnimation(0, "idle_1", true);
	        overlaySkeletonAnimation.skeleton.SetToSetupPose();
	        overlaySkeletonAnimation.state.SetAnimation(0, "idle_1_overlay", true);
	    }

		public override bool RunAcorn( Acorn theAcorn, NutMachine machine )
		{
			if ( IsPlaying )
				return false;
			
			IsPlaying = true;		
			currentAcorn = theAcorn;		
			owner = machine;
			player.Machine = this;
			
			if ( currentAcorn.Position == 0 )
			{
				player.LoadPlist( "Minigames/NutMachine/Animations/" + dropPlist + ".plist" );
				player.Callback = new AnimationPlayer.callback(ResetAnimationDrop);
				animationDelay = true;
				// StartCoroutine looks AnimationDelay up by name, so renaming it breaks this call
				// at runtime rather than at compile time.
				StartCoroutine ("AnimationDelay");
			}
			else if ( currentAcorn.Height > 20f )
			{
				player.LoadPlist("Minigames/NutMachine/Animations/" + highPlist + ".plist");
				player.Callback = new AnimationPlayer.callback(ResetAnimationHigh);
				AudioManager.PlayLoop(sfxAudioFile, SoundType.SFX, 1);
			}
			else
			{
				player.LoadPlist("Minigames/NutMachine/Animations/" + lowPlist + ".plist");
				player.Callback = new AnimationPlayer.callback(FinishAnimation);
				AudioManager.PlayLoop(sfxAudioFile, SoundType.SFX, 1);
			}
			
			theAcorn.Sprite.transform.parent = transform.gameObject.GetComponentInParents<UIWidgetContainer>().transform;
			
			player.ReplaceAnimationItem( "root_acorn", theAcorn.Sprite );
			player.Play();
			
			return true;
		}

		private IEnumerator AnimationDelay()
		{
			yield return new WaitForSeconds(0.45f);
			animationDelay = false;
			AudioManager.PlayLoop(sfxAudioFile, SoundType.SFX, 1);
		}

		public override void UpdateAcornAttributes()
		{
			if ( currentAcorn == null )
				return;	
			
			if ( currentAcorn.Height < 20f )
			{							               
				currentAcorn.Height = -100f; 
			}
			else
			{
				currentAcorn.Height = 100f; 
				currentAcorn.Position++;		
			}		
		}

		public void ResetAnimationDrop()
		{
			ResetAnimation("drop");
		}

		public void ResetAnimationHigh()
		{
			ResetAnimation("high");
		}

		public void ResetAnimation(string howToReset)
		{
			UpdateAcornAttributes();
			// Attributes are updated before RunMachine, so the owner receives the acorn's new
			// Height and Position.
			owner.RunMachine(currentAcorn);
				
			currentAcorn = null;
			// Kept true so that RunAcorn keeps refusing acorns while the reset animation plays.
			IsPlaying = true;
			
			player.Callback = new AnimationPlayer.callback(FinishAnimation);
			// For example, howToReset "high" loads the Animations folder path followed by
			// resetPlist, "high" and ".plist".
			player.LoadPlist("Minigames/NutMachine/Animations/" + resetPlist + howToReset + ".plist");
			player.Play();
		}
	}
}
