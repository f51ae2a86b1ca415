/*
 * Moves an acorn through a car gadget. RunAcorn claims the gadget, picks a drop, high or low
 * animation from the acorn's Position and Height, puts the acorn's sprite into the animation and
 * plays it. A one-shot sound follows 0.35 seconds later, and UpdateAcornAttributes rewrites Height
 * and Position for the next step.
 */
using UnityEngine;
using Spine;
using Rewards;

namespace NutMachine
{
	public class CarMachineGadget : MachineGadget 
	{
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
			
			theAcorn.Sprite.transform.parent = transform.parent.transform;
			
			player.ReplaceAnimationItem( "root_acorn", theAcorn.Sprite );
			player.Play();
			// Invoke finds RunAudio by its name, so renaming that method silences the sound
			// without a compile error.
			Invoke ("RunAudio", 0.35f);
			
			return true;
		}
		
		private void RunAudio()
		{
			AudioManager.Play(sfxAudioFile, SoundType.SFX, 1);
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
	}
}
