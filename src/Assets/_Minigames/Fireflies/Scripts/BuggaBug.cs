/*
 * Drives one letter firefly. It owns four AnimationPlayers (idle, glowing idle, correct and wrong)
 * that all animate the same container widget and label; each Play method stops all four first, so
 * only one runs at a time. GameUpdate moves the bug each tick toward moveLocation when
 * moveOverride is set, or otherwise, unless it is being dragged, around a circle of radius 50
 * centred on startLocation. GetTrail spawns BugGlow pieces behind it, and Cleanup destroys the
 * players and then the bug itself.
 */
using UnityEngine;

namespace FireFlies
{
	public class BuggaBug : MonoBehaviour
	{
		#region editor assigned
		public GameObject bugGlowPrefab;
		
		public FireFliesGame manager;
		
		public UIWidget container;
		
		public string letter;
		public UILabel label;
		
		public Vector2 startLocation;
		public Vector2 moveLocation;
		
		public bool isDragging;
		public bool moveOverride;
		public bool isDoneMoving;
		public bool moveOverrideSelfCancel;
		public bool alphafy;
		public bool glowing;
		public float scale;
		
		#endregion
		
		public delegate void AnimationCallback();
		public AnimationCallback animationCallback;
		
		private int level;
		private float time;
		private Vector2 velocity;
		private bool gravitateX;
		private bool gravitateY;
		/// <summary>
		/// Either -1 or 1, the sense in which the bug circles.
		/// </summary>
		private int direction;
		private float speed;
		private float initTimer;
		private float glowTime;
		
		private AnimationPlayer idleAnimation;
		private AnimationPlayer idleGlowAnimation;
		private AnimationPlayer correctLetterAnimation;
		private AnimationPlayer wrongLetterAnimation;
		
		public void Awake()
		{
			idleAnimation = AnimationPlayer.New();
			idleAnimation.LoadPlist( "Minigames/Fireflies/lrg_idle.plist" );
			idleAnimation.ReplaceAnimationItem( "root_lrg", container );
			idleAnimation.ReplaceAnimationItem( "root_textbox", label );
			// These offsets are added to every keyframe position of this player.
			idleAnimation.xPositionModifier = -113.5f;
			idleAnimation.yPositionModifier = -84f;
			
			idleGlowAnimation = AnimationPlayer.New();
			idleGlowAnimation.LoadPlist( "Minigames/Fireflies/lrg_idle_glow.plist" );
			idleGlowAnimation.ReplaceAnimationItem( "root_lrg", container );
			idleGlowAnimation.ReplaceAnimationItem( "root_textbox", label );
			idleGlowAnimation.xPositionModifier = -113.5f;
			idleGlowAnimation.yPositionModifier = -84f;
			
			correctLetterAnimation = AnimationPlayer.New();
			correctLetterAnimation.LoadPlist( "Minigames/Fireflies/lrg_ca.plist" );
			correctLetterAnimation.ReplaceAnimationItem( "root_lrg", container );
			correctLetterAnimation.ReplaceAnimationItem( "root_textbox", label );
			correctLetterAnimation.xPositionModifier = -113.5f;
			correctLetterAnimation.yPositionModifier = -84f;
			
			wrongLetterAnimation = AnimationPlayer.New();
			wrongLetterAnimation.LoadPlist( "Minigames/Fireflies/lrg_wa.plist" );
			wrongLetterAnimation.ReplaceAnimationItem( "root_lrg", container );
			wrongLetterAnimation.ReplaceAnimationItem( "root_textbox", label );
			wrongLetterAnimation.xPositionModifier = -113.5f;
			wrongLetterAnimation.yPositionModifier = -84f;
			
			SetLetter( "W" );
			
			// Random.Range(0, 2) yields 0 or 1, and 0 becomes -1.
			direction = Random.Range(0, 2);
			
			if ( direction == 0 ) { direction --; }
			
			container.alpha = 1f;
			
			// A random starting angle from 0 to 6.13 radians, almost one full turn, so bugs start
			// out of step.
			time = 0.01f * Random.Range( 0, 614 );
		}
		
		public void InitWithLetterAndLevel( string letter, int level )
		{
			SetLetter( letter );
			
			// Resets the glow timer and full scale, then starts idling.
			glowTime = 0f;
			
			scale = 1f;
			
			PlayIdle( null );
		}
		
		public BugGlow GetTrail( float delta )
		{
			glowTime += delta;
			
			Vector2 glowLocation = transform.localPosition;
			
			// The glow is placed 50*scale below and 10*scale right of the bug, under the bug's
			// parent so it stays behind as the bug moves.
			glowLocation.y += ( -50f * scale );
			glowLocation.x += ( 10f * scale );
			
			BugGlow bugGlow = NGUITools.AddChild( transform.parent.gameObject, bugGlowPrefab ).GetComponent< BugGlow >();
			
			// One depth below the bug's container, so the glow draws underneath it.
			bugGlow.glowSprite.depth = container.depth - 1;
			
			Vector3 bugScale = new Vector3( scale, scale, scale );
			
			// The same 0.2 floor that BugGlow keeps while shrinking.
			if ( bugScale.x < 0.2f )
			{
				bugScale.x = 0.2f;
			}
			if ( bugScale.y < 0.2f )
			{
				bugScale.y = 0.2f;
			}
			if ( bugScale.z < 0.2f )
			{
				bugScale.z = 0.2f;
			}
			
			bugGlow.transform.localScale = bugScale;
			bugGlow.transform.localPosition = glowLocation;
			
			return bugGlow;
		}
		
		public void SetGlowing( bool glowing )
		{
			
			// A pending callback fires once and is cleared before the animation switches.
			if ( animationCallback != null )
			{
				animationCallback();
				animationCallback = null;
			}
			
			if ( glowing )
			{
				PlayIdleGlow( null );
			} 
			else 
			{
				PlayIdle( null );
			}
			
		}
		
		public bool Matches( BuggaBug bug )
		{
			// Compares letters without regard to case.
			return bug.letter.ToLower() == letter.ToLower();
		}
		
		public void SetLetter( string letter )
		{
			this.letter = letter;
			
			label.text = letter;
		}
		
		public void Cleanup()
		{
			
			GameObject.Destroy( idleAnimation.gameObject );
			GameObject.Destroy( idleGlowAnimation.gameObject );
			GameObject.Destroy( correctLetterAnimation.gameObject );
			GameObject.Destroy( wrongLetterAnimation.gameObject );
			
			NGUITools.Destroy( gameObject );
		}
		
		public void ResetAfterWrong()
		{
			isDragging = false;
			glowing = true;
			SetGlowing( true );
		}
		
		public void StopAllAnimations()
		{
			// Callbacks are cleared before Stop, because Stop invokes Callback; otherwise
			// switching animations would fire the previous one's completion callback.
			idleAnimation.Callback = null;
			idleAnimation.Stop();
			idleGlowAnimation.Callback = null;
			idleGlowAnimation.Stop();
			correctLetterAnimation.Callback = null;
			correctLetterAnimation.Stop();
			wrongLetterAnimation.Callback = null;
			wrongLetterAnimation.Stop();
		}
		
		public void PlayIdle( AnimationPlayer.callback callback )
		{
			StopAllAnimations();
			idleAnimation.Callback = callback;
			idleAnimation.Play();
		}
	
		public void PlayIdleGlow( AnimationPlayer.callback callback )
		{
			StopAllAnimations();
			idleGlowAnimation.Callback = callback;
			idleGlowAnimation.Play();
		}
		
		public void PlayCorrectAnswer( AnimationPlayer.callback callback )
		{
			StopAllAnimations();
			correctLetterAnimation.Callback = callback;
			correctLetterAnimation.Play();
		}
		
		public void PlayWrongAnswer( AnimationPlayer.callback callback )
		{
			StopAllAnimations();
			wrongLetterAnimation.Callback = callback;
			wrongLetterAnimation.Play();
		}
		
		public void GameUpdate( float delta )
		{
			// Speed is in local units per call, doubled on tablets.
			speed = 1;
			
			if ( FireFliesGame.IsTablet )
			{
				speed *= 2f;
			}
			
			float moveAmount = 50f;
			
			if ( moveOverride )
			{
				Vector2 subtraction = new Vector2( moveLocation.x - transform.localPosition.x, moveLocation.y - transform.localPosition.y );
				float magnitude = subtraction.magnitude;
				
				speed = 3f;
				
				if ( FireFliesGame.IsTablet )
				{
					speed *= 2f;
				}
				
				// The normalized direction times speed, so the bug moves a fixed step toward
				// moveLocation each call.
				velocity.x = subtraction.x / magnitude * speed;
				velocity.y = subtraction.y / magnitude * speed;
				
				// Within 5 units, each axis snaps onto the target.
				if ( Mathf.Abs( subtraction.x ) <= 5f )
				{
					transform.SetLocalX( moveLocation.x );
				} else {
					transform.ShiftLocalX( velocity.x );
				}
				
				if ( Mathf.Abs( subtraction.y ) <= 5f )
				{
					transform.SetLocalY( moveLocation.y );
				} else {
					transform.ShiftLocalY( velocity.y );
				}
				
				// Counts as done within 20 units on both axes, a looser test than the snap.
				isDoneMoving = ( Mathf.Abs( subtraction.x ) <= 20f && Mathf.Abs( subtraction.y ) <= 20f );
				
				// While alphafy is set, scale tracks the distance under 300; for example, 150 away
				// gives 0.5. GetTrail also uses this scale.
				if ( alphafy && magnitude < 300f )
				{
					Vector3 localScale = transform.localScale;
					
					localScale.x = localScale.y = localScale.z = scale = magnitude / 300f;
					
					transform.localScale = localScale;
				}
				
				if ( isDoneMoving && moveOverrideSelfCancel )
				{
					moveOverride = false;
					moveOverrideSelfCancel = false;
				}
				
				return;
			}
			
			if ( isDragging )
			{
				return;
			}
			
			// The angle advances by π per second times direction, so one orbit takes 2 seconds.
			time += direction * Time.deltaTime * Mathf.PI;
			
			// The target point lies on a circle of radius 50 around startLocation.
			Vector2 newLocation = new Vector2( ( Mathf.Sin( time ) * moveAmount ) + startLocation.x, ( Mathf.Cos( time ) * moveAmount ) + startLocation.y );
			
			Vector2 locationSubtraction = new Vector2( newLocation.x - transform.localPosition.x, newLocation.y - transform.localPosition.y );
			
			float locationMag = locationSubtraction.magnitude;
			
			// More than 60 units from the target point, speed doubles so the bug catches up.
			if ( locationMag > 60f )
			{
				speed *= 2;
			}
			
			velocity.x = locationSubtraction.x / locationMag * speed;
			velocity.y = locationSubtraction.y / locationMag * speed;
			
			transform.ShiftLocalX( velocity.x );
			transform.ShiftLocalY( velocity.y );
		}
	}
}
