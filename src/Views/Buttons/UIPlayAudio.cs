/*
 * Plays the configured clip on click after clearing the queue and stopping its sound type, without
 * checking isEnabled.
 */
using UnityEngine;

public class UIPlayAudio : UIButtonReceiver {
	public SoundType soundType = SoundType.SFX;
	public string audioName = string.Empty;

	protected override void OnClick () {
		AudioManager.StopAndClearQueue ();
		AudioManager.StopSoundOfType (soundType);
		AudioManager.Play(audioName, soundType);
	}
}
