/*
 * Runs an acorn through a corkscrew gadget whose skeletons play at 0.3 speed. RunAcorn claims the
 * gadget, chooses a drop, high or low animation from the acorn's Position and Height, swaps the
 * acorn sprite into the animation and starts a looping sound, with FinishAnimation as the
 * callback. UpdateAcornAttributes advances the acorn only when its Height is 20 or more.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine;
using Rewards;

namespace NutMachine
{
	public class CorkscrewMachineGadget : MachineGadget 
	{
		
		public override void Start()
		{
			if(skeletonAnimation != null)
				skeletonAnimation.timeScale = 0.3f;
			
			if(overlaySkeletonAnimation != null)
				overlaySkeletonAnimation.timeScale = 0.3f;	
		}
		
		public void Awake()
		{
			idleAnimationName = "on";
			// Maps the plist name Loop to the Spine animation default, which SpineAnimationLoops
			// marks as looping.
			PlistToSpineAnimationNames = new Dictionary<string, string>
			{
				{"Loop", "default"}
			};
			
			SpineAnimationLoops = new Dictionary<string, bool>
			{
				{"default", true}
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

			AudioManager.PlayLoop(sfxAudioFile, SoundType.SFX, 1);
			
			return true;
		}

		public override void UpdateAcornAttributes()
		{
			if ( currentAcorn == null )
				return;	
			
			// Example: Height 50 becomes 100 and Position goes up by one, while Height 15 becomes
			// -100 and Position stays the same.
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
	}
}
