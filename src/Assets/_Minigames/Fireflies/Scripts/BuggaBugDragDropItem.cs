/*
 * Connects NGUI drag and drop to a BuggaBug. Starting a drag resets the game's timeout, halts the
 * bug's own motion and brings it to the front, and a click replays its letter sound. On release,
 * the bug is paired with the manager's closest bug if their colliders overlap; otherwise it flies
 * back to startLocation and stops its override once there.
 */
using UnityEngine;

namespace FireFlies
{
	public class BuggaBugDragDropItem : UIDragDropItem
	{
		public BuggaBug assignedBug;
		
		protected override void OnDragDropStart()
		{
			assignedBug.manager.ResetTimeout();
			
			assignedBug.isDragging = true;
			assignedBug.moveOverride = false;
			assignedBug.moveOverrideSelfCancel = false;
			
			NGUITools.BringForward( gameObject );
			
			base.OnDragDropStart();
		}
		
		public void OnClick()
		{
			assignedBug.manager.StopVoice();
			assignedBug.manager.PlayVoice( FireFliesGame.LetterSounds[ assignedBug.letter.ToLower() ] );
		}
		
		protected override void OnDragDropRelease( GameObject surface )
		{
			
			base.OnDragDropRelease( surface );
			
			BuggaBug closest = assignedBug.manager.GetClosestBuggaBug( assignedBug );
			
			if ( closest != null && ( closest.collider != null ) )
			{
				
				// Overlapping bounds count as a drop onto that bug, and the manager handles the
				// pair.
				if ( assignedBug.collider.bounds.Intersects( closest.collider.bounds ) )
				{
					assignedBug.manager.SelectBugs( assignedBug, closest );
				} else {
				
					assignedBug.isDragging = false;
					
					assignedBug.moveLocation = assignedBug.startLocation;
					assignedBug.moveOverride = true;
					assignedBug.moveOverrideSelfCancel = true;
					
					// A release within 10 units of the start is treated like a click, and the
					// letter sound plays.
					if ( ( assignedBug.startLocation - (Vector2)assignedBug.transform.localPosition ).magnitude < 10f )
					{
						assignedBug.manager.StopVoice();
						assignedBug.manager.PlayVoice( FireFliesGame.LetterSounds[ assignedBug.letter.ToLower() ] );
					}
				}
				
				return;
			}
			
			// When there is no closest bug, or it has no collider, the bug returns home without a
			// sound.
			assignedBug.isDragging = false;
			assignedBug.moveLocation = assignedBug.startLocation;
			assignedBug.moveOverride = true;
			assignedBug.moveOverrideSelfCancel = true;
		}
	}
}
