/*
 * Handles a pneumatic hand gadget whose skeletons play at 0.5 speed. RunAcorn chooses the drop,
 * high or low animation. Drop and high end in ResetAnimation, which updates the acorn, hands it to
 * the owning machine and plays the reset animation, while low goes straight to FinishAnimation.
 * The looping sound starts as soon as any of the three animations plays.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine;
using Rewards;

namespace NutMachine
{
	public class PneumaticHandMachineGadget : MachineGadget 
	{		
		public override void Start()
		{
			if(skeletonAnimation != null)
				skeletonAnimation.timeScale = 0.5f;
			
			if(overlaySkeletonAnimation != null)
				overlaySkeletonAnimation.timeScale = 0.5f;
		}
		
		public void Awake()
		{
			idleAnimationName = "idle_1";
			// Plist names map to Spine names: idle_1 and idle_2 loop, while the i1toi2 and i2toi1
			// transitions play once.
			PlistToSpineAnimationNames = new Dictionary<string, string>
			{
				{"idle1", "idle_1"},
				{"idle2", "idle_2"},
				{"i1toi2", "i1toi2"},
				{"i2toi1", "i2toi1"}
			};
			
			SpineAnimationLoops = new Dictionary<string, bool>
			{
				{"idle_1", true},
				{"idle_2", true},
				{"i1toi2", false},
				{"i2toi1", false}	
			};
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
				player.Callback = new AnimationPlayer.callback(ResetAnimation);
			}
			else if ( currentAcorn.Height > 20f )
			{
				player.LoadPlist("Minigames/NutMachine/Animations/" + highPlist + ".plist");
				player.Callback = new AnimationPlayer.callback(ResetAnimation);
			}

			else
			{
				player.LoadPlist("Minigames/NutMachine/Animations/" + lowPlist + ".plist");
				// Low acorns bypass ResetAnimation and its reset animation.
				player.Callback = new AnimationPlayer.callback(FinishAnimation);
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
				currentAcorn.Height = 100f; 
				currentAcorn.Position++;		
			}		
		}
		
		public void ResetAnimation()
		{
			UpdateAcornAttributes();
			// Called after UpdateAcornAttributes so the owner sees the acorn's new Height and
			// Position.
			owner.RunMachine(currentAcorn);
				
			currentAcorn = null;
			// Stays true so that RunAcorn keeps rejecting acorns while the reset animation plays.
			IsPlaying = true;
			
			player.Callback = new AnimationPlayer.callback(FinishAnimation);
			player.LoadPlist("Minigames/NutMachine/Animations/" + resetPlist + ".plist");
			player.Play();
		}
	}
}
