/*
 * On hitting an object whose name contains collisionTargetName, plays one of soundNames as a sound
 * effect. On "Spike" objects, a sound that is already playing is not started again.
 */
using System;
using UnityEngine;

namespace PurplePlanet
{
	public class PlaySoundOnCollisionEnter2D : MonoBehaviour
	{
		public string[] soundNames;
		public string collisionTargetName = string.Empty;
		
		public void Awake ()
		{
			// An empty target name would match every object, because Contains("") is true. The
			// component therefore removes itself, as it does when there are no sounds.
			if (this.soundNames.Length <= 0 || this.collisionTargetName == string.Empty) {
				Destroy (this);
			}
		}
		
		private void OnCollisionEnter2D (Collision2D other)
		{
			if (other.gameObject.name.Contains (this.collisionTargetName)) {
				// Uses the Random extension to pick one of soundNames.
				string soundName = this.soundNames.Random ();
				
				if (base.name.Contains ("Spike")) {
					//avoid spamming the error sound
					if (!AudioManager.IsPlaying (soundName, SoundType.SFX)) {
						AudioManager.Play (soundName, SoundType.SFX, 1f, null, false);
					}
				} else {
					AudioManager.Play (soundName, SoundType.SFX, 1f, null, false);
				}
			}
		}
	}
}
