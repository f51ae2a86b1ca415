/*
 * Lets the player grab, drag and throw a monster's physics body through NGUI press and drag
 * events. OnPress starts a grab and stops any spin. On release it either adds random spin after a
 * quick tap or throws the body using the average of recent drag steps. OnDrag moves the parent by
 * the finger's movement and records each step for that throw.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PurplePlanet
{
	/// <summary>
	/// Controls the user input on the space monster.
	/// </summary>
	public class SpaceMonster : MonoBehaviour 
	{
		private Rigidbody2D _rigidbody2D;

		private List<Vector2> monsterVel = new List<Vector2>();
		private Vector3 previousTouchPosition;
		private float pressTime;
		private float lastDragTime;

		private bool yippying;

		private void Awake()
		{
			// Reference the Rigidbody2D component
			_rigidbody2D = gameObject.GetComponentInParents<Rigidbody2D>();
		}

		private void DoneYippe()
		{
			yippying = false;
		}

		private void OnPress(bool pressed)
		{
			if (pressed == true)
			{
				if (!yippying)
				{
					yippying = true;
					// The delay is the value that AudioManager.Play returns, so no new sound
					// starts until DoneYippe clears the flag.
					Invoke("DoneYippe", AudioManager.Play(PurplePlanetGame.MonsterSounds.Random()));
				}

				SpaceView.ResetReminder();
				
				// Stop all motion
				_rigidbody2D.angularVelocity = 0.0f;
				
				// Track touch
				// Offset position by monster view field width/2
				previousTouchPosition = transform.parent.parent.InverseTransformPoint(UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition));
				pressTime = Time.timeSinceLevelLoad;
			}
			else
			{
				// Prevent spinning
				if (Time.timeSinceLevelLoad - pressTime < 0.25f)
				{
					// A release within 0.25 s of the press spins the body. OnDrag sets pressTime
					// to 0, so a drag normally rules this branch out.
					_rigidbody2D.angularVelocity = Random.Range(-500.0f, 500.0f);
				}
				// Amplify End Throw
				else if (Time.timeSinceLevelLoad - lastDragTime < 0.25f)
				{
					// Take last x movement vectors
					Vector2 newVelocity = Vector2.zero;
					// For example, five stored steps of (2,0) average to a velocity of (2,0). With
					// an empty list the average is 0/0, which the NaN check below skips.
					int dragMovesMax = 5;
					if (monsterVel.Count >= dragMovesMax)
					{
						for (int i = 0; i < dragMovesMax; i++)
						{
							newVelocity += monsterVel.Last();
							monsterVel.RemoveAt(monsterVel.Count - 1);
						}
						
						newVelocity /= dragMovesMax;
					}
					else
					{
						foreach(Vector2 v2 in monsterVel)
						{
							newVelocity += v2;
						}
						
						newVelocity /= monsterVel.Count;
					}
					
					if (!float.IsNaN(newVelocity.x) && !float.IsNaN(newVelocity.y))
					{
						_rigidbody2D.velocity = newVelocity;		
					}
				}
				
				monsterVel.Clear ();
			}
		}
		
		private void OnDrag(Vector2 delta)
		{
			// Track last drag movement
			Vector2 newTouchPosition = transform.parent.parent.InverseTransformPoint(UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition));
			// Each drag delta is stored at one fifth of its size as a velocity sample for the
			// throw.
			monsterVel.Add(delta / 5.0f);

			// update current velocity
			var nextPosition = transform.parent.localPosition;
			nextPosition.x += (newTouchPosition.x - previousTouchPosition.x);
			nextPosition.y += (newTouchPosition.y - previousTouchPosition.y);
			transform.parent.localPosition = nextPosition;
			// Velocity is zeroed during the drag so the body follows the finger rather than
			// physics.
			_rigidbody2D.velocity = Vector2.zero;
			pressTime = 0.0f;
			lastDragTime = Time.timeSinceLevelLoad;
			previousTouchPosition = newTouchPosition;
		}
	}
}
