/*
 * Runs the monster playfield: one scene instance, reached through the static Instance, holds the
 * spawned monsters and a pusher body that follows the finger. AddMonster spawns a monster below
 * view and picks its skin from the launch count. LaunchMonster tweens the newest monster upward
 * and sets the others drifting; when the tween ends, StartSpinning turns on its colliders, gives
 * it forward velocity and starts a spin animation. Enter, Exit and the reminder methods manage a
 * 10 s voice prompt, and Exit also trims the list and freezes the remaining monsters. Every static
 * method reads Instance, so each needs Awake to have run and OnDestroy not yet.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace PurplePlanet
{
	public class SpaceView : MonoBehaviour 
	{
		// The object we want to create to hold the space monster.
		public GameObject spaceMonsterPrefab;
		
		// Space field
		public Transform monsterPusher;
		
		public static SpaceView Instance = null;

		private Rigidbody2D _rigidbody2D;
		private List<GameObject> spaceMonsters = new List<GameObject>();
		private Vector3 previousTouchPosition;

		private void OnDestroy()
		{
			Instance = null;
		}

		private void Awake()
		{
			Instance = this;
			
			// Disable
			NGUITools.SetActive(monsterPusher.gameObject, false);
			
			// Get Rigidbody
			_rigidbody2D = monsterPusher.rigidbody2D;
			
			// Clear Velocity
			_rigidbody2D.angularVelocity = 0.0f;
			// The pusher starts hidden and at rest. OnPress shows it only while a touch is held.
			_rigidbody2D.velocity = Vector2.zero;
		}
		
		private void OnPress(bool pressed)
		{
			if (pressed == true)
			{
				ResetReminder();
				
				// Track touch
				// Offset position by monster view field width/2
				previousTouchPosition = transform.parent.parent.InverseTransformPoint(UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition));
				// The pusher is placed at the touch point, in its parent's local space, before it
				// is shown, so it does not sweep across the field.
				monsterPusher.localPosition = previousTouchPosition;
				NGUITools.SetActive(monsterPusher.gameObject, true);
			}
			else
			{
				NGUITools.SetActive(monsterPusher.gameObject, false);
			}
		}

		private void OnDrag(Vector2 delta)
		{
			// Each drag event sets the pusher's position directly, so monsters move only by
			// colliding with it.
			Vector3 newTouchPosition = monsterPusher.parent.InverseTransformPoint(UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition));
			monsterPusher.localPosition = newTouchPosition;
			previousTouchPosition = newTouchPosition;
		}
		
		public static void RemoveTutorialMonster()
		{
			// Only the first monster is destroyed, but the whole list is cleared.
			if (Instance.spaceMonsters.Count > 0)
			{
				// Remove the top monster
				NGUITools.Destroy(Instance.spaceMonsters.First());
				Instance.spaceMonsters.Clear();
			}
		}
		
		public static void Enter()
		{
			// Level 0 gets no reminder. On other levels the first reminder plays at once and then
			// repeats every 10 s.
			if (PurplePlanetGame.CurrentLevel != 0)
			{
				Instance.InvokeRepeating("PlayReminder", 0.0f, 10.0f);
			}
		}
		
		public static void Exit()
		{
			// Remove the top monster
			if (Instance.spaceMonsters.Count >= 6)
			{
				// Remove the top monster
				for (int i = 0; i < 3; i++)
				{
					// From six monsters on, the three oldest entries are destroyed.
					NGUITools.Destroy(Instance.spaceMonsters[i]);
				}
			}
			
			Instance.spaceMonsters.RemoveAll(x => x == null);
			foreach (GameObject spaceMonster in Instance.spaceMonsters)
			{
				// Kinematic bodies are no longer moved by physics, so the remaining monsters stay
				// put until LaunchMonster frees them.
				spaceMonster.rigidbody2D.isKinematic = true;
			}
			
			// This cancels every pending invoke on the instance, including the reminder.
			Instance.CancelInvoke();
		}
		
		public static void AddMonster()
		{
			// Create the Monster
			GameObject monster = NGUITools.AddChild(Instance.monsterPusher.parent.gameObject, Instance.spaceMonsterPrefab);
			// The spawn point lies below the launch target of (456, -800) used by LaunchMonster.
			monster.transform.localPosition = new Vector3(456, -1840);
			
			// Each monster needs their own copy of the Data Asset so they can have different colors
			SkeletonAnimation spineChild = monster.GetComponentInChildren<SkeletonAnimation>();
			
			// When IsRD is set, the ipadhd skeleton data is loaded; otherwise the hd data is used.
			if (PurplePlanetGame.IsRD)
			spineChild.skeletonDataAsset = Resources.Load("Minigames/PurplePinball/SkeletonData/Twighlight_Purple_Planet_ipadhd SkeletonData") as SkeletonDataAsset;
			else
			spineChild.skeletonDataAsset = Resources.Load("Minigames/PurplePinball/SkeletonData/Twighlight_Purple_Planet_hd SkeletonData") as SkeletonDataAsset;
			
			spineChild.Initialize();
			
			// Add Correct Depth Adjustment
			DepthAdjustment depthAdjustment = spineChild.GetComponent<DepthAdjustment>();
			depthAdjustment.Initialize();
			depthAdjustment.SetDefaultQueue(Depth.TopMostSimple);
			Instance.spaceMonsters.Add(monster);
			depthAdjustment.Initialize();
			spineChild.Initialize();
			spineChild = monster.GetComponentInChildren<SkeletonAnimation>();
			
			// Change Skin
			switch(PurplePlanetGame.NumLaunched)
			{
			// NumLaunched 1 gives red, 2 gives green, and 0 or any other value gives blue.
			case 1:
				spineChild.skeleton.SetSkin("twilight_red");
				break;
			case 2:
				spineChild.skeleton.SetSkin("twilight_green");
				break;
			case 0:
			default:
				spineChild.skeleton.SetSkin("twilight_blue");
				break;
			}
		}
		
		/// <summary>
		/// The list is in creation order, so Last() returns the newest monster, and that is the one
		/// launched.
		/// </summary>
		public static void LaunchMonster()
		{
			// Get last monster and slide them off screen
			GameObject monster = Instance.spaceMonsters.Last();
			
			// Turn on sprite
			monster.GetComponentInChildren<Renderer>().enabled = true;
			
			// Space out the distances so that the end of the flight match up in spacing (1 unit , use same factor as speed boost
			var monsterTween = TweenPosition.Begin(monster, 960.0f / (PurplePlanetGame.SCROLL_DIST_PER_SECOND * 2.0f), 
			                                            new	Vector3(456, 
				                                                        -800, 
				                                                        0));
			// The tween lasts 960 / (2 × SCROLL_DIST_PER_SECOND) seconds, so a scroll speed of 480
			// gives 1 s. With ignoreTimeScale false, the tween follows Time.timeScale.
			monsterTween.ignoreTimeScale = false;
			// The true flag makes StartSpinning run once, when this tween finishes.
			EventDelegate.Add(monsterTween.onFinished, Instance.StartSpinning, true);
			
			// Remove null entries
			Instance.spaceMonsters.RemoveAll(x => x == null);
			foreach (GameObject spaceMonster in Instance.spaceMonsters)
			{
				if (monster == spaceMonster)
				{
					continue;
				}
				
				spaceMonster.rigidbody2D.isKinematic = false;
				// The other monsters become dynamic and drift with a slight spin. Their x speed is
				// 0.1 to 0.4, negated when compensateForFlippedPortrait is set so they move the
				// other way.
				spaceMonster.rigidbody2D.angularVelocity = -7.853982f;

				if (PurplePlanetGame.compensateForFlippedPortrait)
				{
					spaceMonster.rigidbody2D.velocity = new Vector2(-UnityEngine.Random.Range(0.1f, 0.4f), UnityEngine.Random.Range(-0.4f, 0.4f));
				}
				else
				{
					spaceMonster.rigidbody2D.velocity = new Vector2(UnityEngine.Random.Range(0.1f, 0.4f), UnityEngine.Random.Range(-0.4f, 0.4f));
				}
			}
		}
		
		private void StartSpinning()
		{
			GameObject monster = Instance.spaceMonsters.Last();
			
			// Turn Collider on
			monster.GetComponentInChildren<Collider>().enabled = true;
			monster.collider2D.enabled = true;
			
			// Set forward direction
			monster.rigidbody2D.velocity = new Vector2(1.0f, UnityEngine.Random.Range(-0.4f, 0.4f));
			
			// Forward is +x, or -x when the portrait is flipped, with a random vertical part of up
			// to 0.4 in either direction.
			if (PurplePlanetGame.compensateForFlippedPortrait)
			{
				monster.rigidbody2D.velocity = new Vector2(-1.0f, UnityEngine.Random.Range(-0.4f, 0.4f));
			}
			else
			{
				monster.rigidbody2D.velocity = new Vector2(1.0f, UnityEngine.Random.Range(-0.4f, 0.4f));
			}
			
			SkeletonAnimation spineChild = monster.GetComponentInChildren<SkeletonAnimation>();
			
			// Turn Collider on
			spineChild.collider.enabled = true;
			
			// Play the spin animation
			spineChild.state.SetAnimation(0, "twighlight_spin", true);
			
			// Change Layer
			spineChild.GetComponent<DepthAdjustment>().SetDefaultQueue(Depth.Monster);
		}

		private void PlayReminder()
		{
			// One of two clips is chosen at random for each reminder.
			AudioManager.Enqueue(Utilities.RandomBool() ? "GBW_PP_39" : "GBW_PP_22");
			AudioManager.PlayQueuedSounds();
		}

		public static void ResetReminder()
		{
			Instance.CancelInvoke("PlayReminder");
			// This restarts the countdown, so the next reminder comes 10 s after the latest touch.
			Instance.InvokeRepeating("PlayReminder", 10.0f, 10.0f);
		}

		public static void KillReminder()
		{
			Instance.CancelInvoke("PlayReminder");
		}
	}
}
