/*
 * Button that starts the current level's minigame. A click stops any flashing and locks the button
 * and scene. It logs the launch, plays the level's intro clip, and changes scene after the
 * returned delay. OnSelected starts a flash that Update drives by swapping the scale every half
 * second for five seconds.
 */
using UnityEngine;
using System.Collections;

public class UIMinigameButton : UIButtonReceiver {
    private const float FLASH_TIME = 0.5f;
    public Vector3 selectedScale = Vector3.one;
    
    private Vector3 _normalScale = Vector3.one;
    private float _time = 5.0f;
    private float _startTime = 5.0f;
    private bool _isSelected = false;
    private bool _isChange = false;
    
    protected override IEnumerator Start() {
        yield return StartCoroutine(base.Start());
        // Clears any selection that was requested while Start was waiting for the scene manager.
        _isSelected = false;
        yield return SceneManager.Instance.sync();
    }
    
    protected override void OnClick() {
        if (isEnabled) {
            base.OnClick();
            UIRoot.Broadcast("ResetEventTimer");
            isEnabled = false;
            _isSelected = false;
            StopAllCoroutines();
            ListAnimationData.Instance.Clear();
            _sceneManager.DisabledScene();
            TrackingManager.TrackGameLaunch(Constants.CURRENT_LEVEL);
            StartCoroutine(WaitForAudio(Constants.CURRENT_LEVEL));
        }
    }
    
    IEnumerator WaitForAudio(LEVEL level) {
        // A level not listed below keeps FIRE_FLIES with a zero delay, so it does not wait on any
        // clip.
        GAME_SCENE gameScene = GAME_SCENE.FIRE_FLIES;
        float time = 0.0f;
        switch (level) {
            case LEVEL.RainForest:
                gameScene = GAME_SCENE.FIRE_FLIES; 
                time = AudioManager.Play("StickerPages/GBW_ST_43");
                break;
            case LEVEL.Barn:
                gameScene = GAME_SCENE.BENNY_BARN;
                time = AudioManager.Play("StickerPages/GBW_ST_38");
                break;
            case LEVEL.Garden:
                gameScene = GAME_SCENE.ISA_GARDEN;
                time = AudioManager.Play("StickerPages/GBW_ST_33");
                break;
            case LEVEL.PPlanet:
                gameScene = GAME_SCENE.PURPLE_PLATNET; 
                time = AudioManager.Play("StickerPages/GBW_ST_05");
                break;
            case LEVEL.Nutty:
                gameScene = GAME_SCENE.NUT_MACHINE; 
                time = AudioManager.Play("StickerPages/GBW_ST_27");
                break;
        }
        yield return new WaitForSeconds(time); 
        _sceneManager.ChangeGameScene(gameScene);
        yield return SceneManager.Instance.sync();
    }
    
    /// <summary>
    /// Flash trace: after OnSelected, every 0.5 s the scale toggles, first to selectedScale, and
    /// _time drops by 0.5. Five seconds give ten toggles, and the last one lands on normal scale.
    /// The else branch then sets normal scale and clears the flag.
    /// </summary>
    private void Update() {
        if (_isSelected) { 
            if (_time > 0.0f) {
                float time = Time.time - _startTime;
                if (time >= FLASH_TIME) {
                    time = 0.0f;
                    _startTime = Time.time;
                    if (!_isChange) {
                        this.transform.localScale = selectedScale;
                    }
                    else {
                        // _normalScale is never reassigned in this class, so the normal state is
                        // scale one.
                        this.transform.localScale = _normalScale;
                    }
                    
                    _isChange = !_isChange;
                    _time -= FLASH_TIME;
                }
            }
            else {
                this.transform.localScale = _normalScale;
                _isSelected = false;
            }
        }
    }
    
    public override void OnSelected() {
        // Only an active object starts flashing; otherwise any flash in progress is cancelled
        // without resetting the scale.
        if (this.gameObject.activeSelf) {
            _isSelected = true;
            _time = 5.0f;
            _startTime = Time.time;
            _isChange = false;
        }
        else {
            _isSelected = false;
        }
    }
}
