/*
 * Privacy popup that fades in and out, and listens for the web view closing while it is enabled.
 * When the web view closes, it re-enables the buttons of whatever popup SceneManager reports as
 * current. It handles tutorials as the base class does, but leaves audio playing.
 */
using UnityEngine;
using System.Collections;

public class PrivacyPopup : PopupClass
{
	public PrivacyPopup()
	{
	}
	
	public void OnEnable (){
		// The handler is attached only while the object is enabled, and OnDisable removes it.
		AndroidBridgeManager.closeWebViewEvent += OnCloseWebView;
	}
	public void OnDisable (){
		AndroidBridgeManager.closeWebViewEvent -= OnCloseWebView;
	}

	/// <summary>
	/// It acts on SceneManager's current popup, which need not be this one.
	/// </summary>
	public void OnCloseWebView(){
		if(SceneManager.Instance.currentPopup != null){
			SceneManager.Instance.currentPopup.EnableButtons();
		}
	}

	
	protected override void Awake()
	{
		base.Awake();
		_type = POPUP.PRIVACY;
		SetTransitionIn(false);
	}

	IEnumerator Start()
	{
		while (!SceneManager.Instance.isReady)
		{
			yield return null;
		}
		gameObject.SetActive(false);
		yield return SceneManager.Instance.sync();
	}

	public override void ShowPopup()
	{
		if (TutorialManager.Instance.currentTutorial != null) {
			if(SceneManager.Instance.currentScene.type == SCENE.PLAYER_SELECT){
				TutorialManager.Instance.currentTutorial.StopTutorial();
			}else{
				TutorialManager.Instance.currentTutorial.PauseTutorial();
			}
		}
		_isClose = false;
		SetTransitionIn(false);
		StartAlphaTransition(1.0f, true);
	}
	
	public override void HidePopup()
	{
		DisableButtons();
		_isClose = true;
		StartAlphaTransition(0.0f, true);
	}
}
