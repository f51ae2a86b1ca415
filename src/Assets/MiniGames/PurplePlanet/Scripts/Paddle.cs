/*
 * Handles one lever the player drags around its pivot. The visible angle is on the parent
 * transform, and a separate collision transform is turned by SnapToCorrect and Reset.
 * SetCorrectDirection should run before CreateHint and Reset, because it sets correctDirection and
 * the 180-degree flippedOffset that both depend on. CreateHint picks the target angle. ShowHint
 * starts BlinkHint, which pulses the hint sprite until the current angle plus flippedOffset equals
 * that target, then hides the hint and stops turning.
 */
using System.Collections;
using UnityEngine;

namespace PurplePlanet
{
	public class Paddle : MonoBehaviour
	{
		/// <summary>
		/// currentRotation holds the lever's z angle. flippedOffset is 0 or 180 and is added to it
		/// before comparing with hintRotation.
		/// </summary>
		private float flippedOffset, hintRotation, currentRotation;
		private Vector3 previousTouchPosition = Vector3.zero;
		private int correctDirection;
		private bool canTurn;
		
		public UISprite hintPaddle;
		public Transform collision;
		
		public void SetCorrectDirection (int direction)
		{
			this.correctDirection = direction;
			// flippedOffset only changes here, and only to 180, when
			// PurplePlanetGame.compensateForFlippedPortrait is set.
			if (PurplePlanetGame.compensateForFlippedPortrait) {
				this.flippedOffset = 180f;
			}
		}
		
		public bool IsCorrect ()
		{
			// An exact float match works because release snaps to 45-degree steps. Unflipped, 315
			// matches a hint of 315. Flipped, 135 + 180 = 315 also matches.
			return this.currentRotation + this.flippedOffset == this.hintRotation;
		}
		
		public void SnapToCorrect ()
		{
			this.SnapToCorrect (false);
		}
		
		/// <summary>
		/// Sets currentRotation so IsCorrect becomes true. For example, a hint of 225 when flipped
		/// gives 225 - 180 = 45. With invisibly set, only the collision transform turns and the
		/// shown lever stays where it is.
		/// </summary>
		public void SnapToCorrect (bool invisibly)
		{
			//adjust the bat
			this.currentRotation = this.hintRotation - this.flippedOffset;
			Vector3 temp = base.transform.localRotation.eulerAngles;
			temp.z = this.currentRotation;
			if (invisibly) {
				this.collision.rotation = Quaternion.Euler (temp);
			} else {
				base.transform.parent.rotation = Quaternion.Euler (temp);
				this.collision.rotation = Quaternion.Euler (temp);
			}
		}
		
		public void Reset ()
		{
			// 270 unflipped or 90 flipped, the middle of the drag ranges 225–315 and 45–135.
			this.currentRotation = 270f - this.flippedOffset;
			Vector3 temp = base.transform.localRotation.eulerAngles;
			temp.z = this.currentRotation;
			base.transform.parent.rotation = Quaternion.Euler (temp);
			this.collision.rotation = Quaternion.Euler (temp);
		}
		
		/// <summary>
		/// On press, records the touch point in the great-grandparent's local space, the same space
		/// as the pivot's localPosition used in OnDrag. On release, rounds the angle to the nearest
		/// 45 degrees; for example, 250 / 45 ≈ 5.56 rounds to 6, giving 270.
		/// </summary>
		public void OnPress (bool pressed)
		{
			if (pressed) {
				//on the start of a turn register the touch position
				this.previousTouchPosition = base.transform.parent.parent.parent.InverseTransformPoint (UICamera.mainCamera.ScreenToWorldPoint (Input.mousePosition));
			} else {
				//snap to nearest direction
				Vector3 temp = base.transform.parent.rotation.eulerAngles;
				temp.z = Mathf.Round (temp.z / 45f) * 45f;
				this.currentRotation = temp.z;
				base.transform.parent.rotation = Quaternion.Euler (temp);
			}
		}
		
		public void OnDrag (Vector2 delta)
		{
			// canTurn is false until CreateHint runs and becomes false again once the lever is
			// correct, which locks the lever.
			if (!this.canTurn) {
				return;
			}
			
			//rotation and distance of new touch
			Vector3 newTouchPosition = base.transform.parent.parent.parent.InverseTransformPoint (UICamera.mainCamera.ScreenToWorldPoint (Input.mousePosition));
			Vector3 direction1 = this.previousTouchPosition - base.transform.parent.parent.localPosition;
			Vector3 direction2 = newTouchPosition - base.transform.parent.parent.localPosition;
			// Vector3.Angle is unsigned (0–180) and measures how far the touch swung around the
			// pivot since the last drag event.
			float rotationOffset = Vector3.Angle (direction1, direction2);
			
			//clamp the offset
			rotationOffset = Mathf.Clamp (rotationOffset, 0f, 20f);
			
			//check if rotating forwards or backwards
			if (newTouchPosition.x > base.transform.parent.parent.localPosition.x && newTouchPosition.y < this.previousTouchPosition.y || newTouchPosition.x < base.transform.parent.parent.localPosition.x && newTouchPosition.y > this.previousTouchPosition.y) {
				rotationOffset *= -1f;
			}
			
			Vector3 temp = base.transform.parent.rotation.eulerAngles;
			temp.z += rotationOffset;
			//rotate
			if (PurplePlanetGame.compensateForFlippedPortrait) {
				// eulerAngles returns 0–360, so these ranges hold. For example, unflipped 300 + 20
				// = 320 is clamped to 315.
				temp.z = Mathf.Clamp (temp.z, 45f, 135f);
			} else {
				temp.z = Mathf.Clamp (temp.z, 225, 315);
			}
			
			this.currentRotation = temp.z;
			
			base.transform.parent.rotation = Quaternion.Euler (temp);
			
			// Storing the new point makes the next drag event measure only the further movement.
			this.previousTouchPosition = newTouchPosition;
		}
		
		public void CreateHint ()
		{
			this.canTurn = true;
			// Direction 1 targets 315 and direction 2 targets 225. Any other value, including 0,
			// targets 270. The hint stays invisible (alpha 0) until ShowHint.
			switch (this.correctDirection) {
			case 1:
				this.hintRotation = 315f;
				this.hintPaddle.spriteName = "lever_hi_45_left";
				break;
			
			case 2:
				this.hintRotation = 225f;
				this.hintPaddle.spriteName = "lever_hi_45_right";
				break;
			
			default:
				this.hintRotation = 270f;
				this.hintPaddle.spriteName = "lever_hi";
				break;
			}
			
			this.hintPaddle.alpha = 0;
		}
		
		public bool ShowHint ()
		{
			// Stops any running blink first, so repeated calls never run two BlinkHint coroutines
			// at once.
			StopCoroutine ("BlinkHint");
			if (this.IsCorrect ()) {
				this.hintPaddle.alpha = 0;
				this.canTurn = false;
			} else {
				StartCoroutine ("BlinkHint");
			}
			// Returns false when the lever was already correct and is now locked, or when
			// CreateHint has not enabled turning.
			return this.canTurn;
		}
		
		/// <summary>
		/// Loops forever, fading the hint from 1 to .33 and back over .33 seconds each way. Every
		/// frame it checks IsCorrect. On a match it removes the tween, hides the hint, locks
		/// turning and ends. With ignoreTimeScale false, the fades follow Time.timeScale.
		/// </summary>
		private IEnumerator BlinkHint ()
		{
			this.hintPaddle.alpha = 1;
			while (true) {
				TweenAlpha tween = TweenAlpha.Begin (this.hintPaddle.gameObject, .33f, .33f);
				tween.ignoreTimeScale = false;
				while (tween.enabled) {
					//if the user has input and is showing the correct position end the tween
					if (this.IsCorrect ()) {
						//cancel the tween
						Destroy (tween);
						//remove the layer
						this.hintPaddle.alpha = 0;
						this.canTurn = false;
						yield break;
					}
					yield return null;
				}
				tween = TweenAlpha.Begin (this.hintPaddle.gameObject, .33f, 1f);
				tween.ignoreTimeScale = false;
				while (tween.enabled) {
					//if the user has input and is showing the correct position end the tween
					if (this.IsCorrect ()) {
						//cancel the tween
						Destroy (tween);
						//remove the layer
						this.hintPaddle.alpha = 0;
						this.canTurn = false;
						yield break;
					}
					yield return null;
				}
			}
		}
	}
}
