/*
 * Runs an acorn down a slide drawn as a looping underlay skeleton and a looping overlay skeleton.
 * RunAcorn claims the gadget and picks the drop animation for Position 0, or else high or low by
 * Height. It then swaps the acorn sprite into root_acorn, plays the animation and loops the sound,
 * leaving FinishAnimation as the callback. UpdateAcornAttributes passes on only acorns at Height
 * 20 or more.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine;
using Rewards;

namespace NutMachine
{
	public class SlideMachineGadget : MachineGadget 
	{		
		public void Awake()
		{
			idleAnimationName = null;
			// Back maps to underlay and front_Front maps to overlay, and SpineAnimationLoops marks
			// both as looping.
			PlistToSpineAnimationNames = new Dictionary<string, string>
			{
				{"Back", "underlay"},
				{"front_Front", "overlay"}
			};
			
			SpineAnimationLoops = new Dictionary<string, bool>
			{
				{"underlay", true},
				{"overlay", true}	
			};
		}

		/// <summary>
		/// Both skeletons are reinitialized and returned to their setup pose before their looping
		/// animations start on track 0, so neither layer keeps a pose from an earlier run.
		/// </summary>
		public override void Idle()
	    {
	        skeletonAnimation.Initialize();
	        overlaySkeletonAnimation.Initialize();

	        skeletonAnimation.skeleton.SetToSetupPose();
	        skeletonAnimation.state.SetAnimation(0, "underlay", true);
	        overlaySkeletonAnimation.skeleton.SetToSetupPose();
	        overlaySkeletonAnimation.state.SetAnimation(0, "overlay", true);
	    }

		public override bool RunAcorn( Acorn theAcorn, NutMachine machine )
		{
			if ( IsPlaying )
				return false;
			
			IsPlaying = true;		
			currentAcorn = theAcorn;		
			owner = machine;
			player.Callback = new AnimationPlayer.callback(FinishAnimation);
			player.Machine = this;
			
			if ( currentAcorn.Position == 0 )
			{
				player.LoadPlist( "Minigames/NutMachine/Animations/" + dropPlist + ".plist" );
			}
			else if ( currentAcorn.Height > 20f )
			{
				player.LoadPlist("Minigames/NutMachine/Animations/" + highPlist + ".plist");
			}
			else
			{
				player.LoadPlist("Minigames/NutMachine/Animations/" + lowPlist + ".plist");
			}
			
			theAcorn.Sprite.transform.parent = transform.gameObject.GetComponentInParents<UIWidgetContainer>().transform;
			
			player.ReplaceAnimationItem( "root_acorn", theAcorn.Sprite );
			player.Play();	

			AudioManager.PlayLoop(sfxAudioFile, SoundType.SFX, 1);
			
			return true;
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
				// Example: Height 30 leaves at 0 with Position increased by one, while Height 5
				// becomes -100 and does not advance.
				currentAcorn.Height = 0f; 
				currentAcorn.Position++;		
			}		
		}
	}
}
