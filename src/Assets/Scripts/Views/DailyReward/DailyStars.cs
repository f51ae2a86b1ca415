/*
 * Switches every sprite animation under this object on or off together. Awake collects them and
 * turns them off, so they stay still until PlayAnimations is called.
 */
using UnityEngine;

public class DailyStars : MonoBehaviour {

    private UISpriteAnimationNoPixelPerfect[] _uiAnimations;

    public void StopAnimations(){
        for(int index = 0; index < _uiAnimations.Length; index++){
            _uiAnimations[index].enabled = false;
        }
    }

    public void PlayAnimations(){
        for (int index = 0; index < _uiAnimations.Length; index++){
            _uiAnimations[index].enabled = true;
        }
    }

	void Awake () {
        _uiAnimations = GetComponentsInChildren<UISpriteAnimationNoPixelPerfect>();
        StopAnimations();
	}
}
