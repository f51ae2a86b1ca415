/*
 * Plays a frame-by-frame high-five texture animation over the scene and waits for a tap. In camera
 * mode it then flashes the screen white and saves a screenshot before playing the closing frames.
 * StartAnimation disables scene buttons and runs the start frames; Update steps the frames and,
 * after the last one, goes idle with a repeating voice reminder. A tap while idle either ends the
 * animation directly in Update or, when a snapshot is pending, is handled in LateUpdate, whose
 * fade leads through HideWhiteScreen and TakeScreenShot to EndAnimation. When the closing voice
 * clip finishes, CompletedAnimation restores the buttons, hides the object and raises onCompleted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// High five animation script.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class HiFiveAnimation : MonoBehaviour
{
	private const string SCREEN_SHOT_FILE_NAME = "PritevioGBW_SS";
	
	public Texture2D[] startFrames;
	public Texture2D[] endFrames;
	
	public UIPanel whiteScreen;
	
	public List<Camera> cameras;
	
	private SHOW_STATE _showState;
	private bool _isPressed;
	private bool _isSnapshot;
	
	private int _curentFrame;
	private int _maxFrame;
	
	private ANIMATION_STATE _animationState;
	private float _startTime;
	private float _elapsedTime;
	private float _timeScale;
	
	public static event OnCompleted onCompleted;
	
	public delegate void OnCompleted(SHOW_STATE showState);
	
	// Use this for initialization
	private IEnumerator Start ()
	{
		// Setup waits until the scene manager reports ready before hiding the object.
		while(SceneManager.Instance.isReady == false) {
			yield return null;
		}
		
		_isPressed =  false;
		
		_startTime = 0;
		_elapsedTime = 0;
		
		_showState = SHOW_STATE.CAMERA;
		
		// A render queue of 4000 draws the quad after materials with lower queue values. The
		// change is made on the shared material, so every renderer using that material sees it.
		this.renderer.sharedMaterial.renderQueue = 4000;
		
		this.renderer.enabled = false;
		this.gameObject.SetActive (false);
		yield return SceneManager.Instance.sync();
	}
	
	// Update is called once per frame
	void Update (){
		if (_animationState == ANIMATION_STATE.START || _animationState == ANIMATION_STATE.END) {
			_elapsedTime = Time.time - _startTime;
			
			if (_elapsedTime >= _timeScale) {
				
				_startTime = Time.time;
				_elapsedTime = 0;
				
				_curentFrame++;
				
				
				// Each frame lasts _timeScale = 1/frameCount seconds, so a sequence takes about
				// one second. With 4 frames, frames 0 to 3 show at 0, 0.25, 0.5 and 0.75 s; at 1.0
				// s the index passes the end, is clamped to the last frame, and the state changes.
				if (_curentFrame > (_maxFrame - 1)) {
					
					_curentFrame = _maxFrame - 1;
					
					if (_animationState == ANIMATION_STATE.START) {
						
						_animationState = ANIMATION_STATE.IDLE;
						
						// The reminder repeats every 10 s until CancelInvoke runs, either in the
						// direct tap branch or in HideWhiteScreen.
						InvokeRepeating("Reminder", 10.0f, 10.0f);
						if(_showState == SHOW_STATE.CAMERA ) {
							_isSnapshot = true;
						} else {
							_isSnapshot = false;
						}
					} else if (_animationState == ANIMATION_STATE.END) {
						
						_animationState = ANIMATION_STATE.NONE;
						
						this.renderer.enabled = false;
					}
					
				} else if (_curentFrame < _maxFrame && _curentFrame >= 0) {
					
					if (_animationState == ANIMATION_STATE.START) {
						this.renderer.sharedMaterial.mainTexture = startFrames[_curentFrame];
					} else if (_animationState == ANIMATION_STATE.END) {
						this.renderer.sharedMaterial.mainTexture = endFrames[_curentFrame];
					}
				}
			}
		} else if (_animationState == ANIMATION_STATE.IDLE) {
			
			if (Input.touchCount > 0) {
				
				Touch touch1 = Input.GetTouch (0);
				// Only a touch that began this frame counts, so a held finger does not trigger
				// again.
				_isPressed = (touch1.phase == TouchPhase.Began);
			} else {
				_isPressed = false;
			}
			
			// In camera mode _isSnapshot is true, so this branch is skipped and _isPressed stays
			// set. LateUpdate, which runs later in the same frame, then handles the tap.
			if (_isPressed && enabled && !_isSnapshot) {
				_isPressed = false;
				_animationState = ANIMATION_STATE.NONE;
				
				CancelInvoke();
				AudioManager.StopSoundOfType(SoundType.VO);
				AudioManager.Play("HighFive/High Five_SFX_01", SoundType.SFX);
				EndAnimation();
			}
		}
	}
	
	private void LateUpdate(){
		if (_showState == SHOW_STATE.CAMERA && _animationState == ANIMATION_STATE.IDLE && _isPressed && _isSnapshot) {
			_isPressed = false;
			_animationState = ANIMATION_STATE.NONE;
			
			AudioManager.StopSoundOfType(SoundType.VO);
			AudioManager.Play("HighFive/High Five_SFX_01", SoundType.SFX);
			
			if(whiteScreen != null) {
				whiteScreen.gameObject.SetActive(true);
				whiteScreen.alpha = 1.0f;
				var tween = TweenAlpha.Begin(whiteScreen.gameObject, 1.0f , 0.0f);
				// The final true makes the callback one-shot, so HideWhiteScreen runs once per
				// fade.
				EventDelegate.Add(tween.onFinished, HideWhiteScreen, true);
			}
		}
	}
	
	private void HideWhiteScreen()
	{
		if(whiteScreen != null) {
			whiteScreen.gameObject.SetActive(false);
			CancelInvoke();
			StartCoroutine(TakeScreenShot());
		}
	}
	
	private void Reminder()
	{
		AudioManager.Play("HighFive/GBW_HF_03", SoundType.VO);
	}
	
	public void SetCamera(List<Camera> cameras)
	{
		this.cameras = cameras;
	}
	
	public void StartAnimation(SHOW_STATE showState) {
		
		_showState = showState;
		
		AudioManager.StopAndClearQueue ();
		AudioManager.StopSoundOfType (SoundType.VO);
		TutorialManager.Instance.StopTutorial();
		
		if(_showState == SHOW_STATE.CAMERA) {
			AudioManager.Play("HighFive/GBW_HF_02", SoundType.VO);
		} else {
			AudioManager.Play("HighFive/GBW_HF_01", SoundType.VO);
		}
		
		if(SceneManager.Instance.currentPopup != null) {
			SceneManager.Instance.currentPopup.DisableButtons();
		}
		
		SceneManager.Instance.currentScene.DisableButtons ();
		this.gameObject.SetActive (true);
		this.renderer.enabled = true;
		
		_curentFrame = 0;
		_maxFrame = startFrames.Length;
		this.renderer.sharedMaterial.mainTexture = startFrames [_curentFrame];
		_timeScale = 1.0f / _maxFrame;
		
		_startTime = Time.time;
		
		_animationState = ANIMATION_STATE.START;
	}
	
	
	
	public void EndAnimation () {
		
		// CompletedAnimation is triggered when this voice clip finishes, not when the last end
		// frame shows, so the object stays active until the audio is done.
		AudioManager.Play("HighFive/GBW_HF_04", SoundType.VO, 1.0f, 
		                  new OnDonePlaying(CompletedAnimation));
		
		_curentFrame = 0;
		_maxFrame = endFrames.Length;
		this.renderer.sharedMaterial.mainTexture = endFrames [_curentFrame];
		_timeScale = 1.0f / _maxFrame;
		
		_startTime = Time.time;
		
		_animationState = ANIMATION_STATE.END;
	}
	
	private IEnumerator TakeScreenShot()
	{
		_isSnapshot = false;
		
		// Waiting for the end of the frame lets rendering finish before the cameras are captured.
		yield return new WaitForEndOfFrame();
		
		// With no cameras set, nothing is captured, but the closing animation still runs.
		if(this.cameras != null && this.cameras.Count > 0) {
			Texture2D screenShot = Utilities.TakeScreenshot(this.cameras, Screen.width, Screen.height);
			
			var absoluteFilePath = AndroidBridgeManager.Instance.GetPictureFolderPath();
			
			string filePath = Utilities.SaveScreenShot(screenShot, SCREEN_SHOT_FILE_NAME, absoluteFilePath);
			
			bool didSave = EtceteraAndroid.saveImageToGallery(filePath, "Pritevio GBW Screenshot");
			
			Debug.Log("filePath: " + filePath);
			Debug.Log("did save to gallery: " + didSave);
		}
		EndAnimation();
		yield return SceneManager.Instance.sync();
	}
	
	private void CompletedAnimation () {
		SceneManager.Instance.currentScene.EnableButtons ();
		this.gameObject.SetActive (false);
		
		// A show state of NONE suppresses the onCompleted event.
		if(_showState != SHOW_STATE.NONE ) {
			onCompleted(_showState);
		}
	}
}
