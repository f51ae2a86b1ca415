/*
 * Plays soundName the first time an object whose name contains collisionTargetName enters the
 * trigger, then removes the trigger.
 */
using UnityEngine;

namespace PurplePlanet{
	public class PlaySoundOnTriggerEnter2D : MonoBehaviour {
		public string soundName = string.Empty;
		public string collisionTargetName = string.Empty;
		
		public void Awake(){
			if(this.soundName == null || this.collisionTargetName == string.Empty){
				Destroy(this);
			}
		}
		
		void OnTriggerEnter2D(Collider2D other){
			if(other.name.Contains(collisionTargetName)){
				AudioManager.Play(this.soundName, SoundType.SFX, 1,null,false);
				// Removing the first Collider2D on this object stops later entries from playing
				// the sound again.
				Destroy(this.GetComponent<Collider2D>());//removes the trigger
			}
		}
	}
}
