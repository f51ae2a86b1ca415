/*
 * Launches an acorn with a spoonboard gadget that plays at normal speed. RunAcorn refuses while
 * busy, otherwise picks a drop, high or low animation, swaps the acorn sprite into root_acorn,
 * plays it and schedules the looping sound 0.8 seconds later. UpdateAcornAttributes sets every
 * acorn to Height 0 and advances its Position.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine;
using Rewards;

namespace NutMachine
{
	public class SpoonboardMachineGadget : MachineGadget 
	{		
		public override void Start()
		{
			if(skeletonAnimation != null)
				skeletonAnimation.timeScale = 1f;
			
			if(overlaySkeletonAnimation != null)
				overlaySkeletonAnimation.timeScale = 1f;
		}
		
		public void Awake()
		{
			idleAnimationName = "idle";
			// The plist idle names and transitions map to different Spine names, such as i1toi2 to
			// toidle2, and only idle and idle2 loop.
			PlistToSpineAnimationNames = new Dictionary<string, string>
			{
				{"idle1", "idle"},
				{"idle2", "idle2"},
				{"i1toi2", "toidle2"},
				{"i2toi1", "toidle1"}
			};
			
			SpineAnimationLoops = new Dictionary<string, bool>
			{
				{"idle", true},
				{"idle2", true},
				{"toidle2", false},
				{"toidle1", false}	
			};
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
			
			// Invoke looks RunAudio up by name, and the delay means the launch plays without sound
			// for its first 0.8 seconds.
			Invoke ("RunAudio", 0.8f);
			
			return true;
		}

		private void RunAudio()
		{
			AudioManager.PlayLoop(sfxAudioFile, SoundType.SFX, 1);
		}
		
		public override void UpdateAcornAttributes()
		{
			if ( currentAcorn == null )
				return;	
			
			currentAcorn.Height = 0f; 
			currentAcorn.Position++;		
		}
	}
}
