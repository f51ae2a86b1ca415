/*
 * Base for NGUI popups, which are shown and hidden by tweens and whose buttons are locked while a
 * tween runs. Awake caches the panel and buttons and disables the buttons, so subclasses must call
 * base.Awake before SetTransitionIn. ShowPopup or HidePopup sets _isClose and starts a tween that
 * calls OnPopupCompleted when it ends. OnPopupCompleted then raises the static show or close
 * event, and either unlocks the buttons or hides the panel and deactivates the object.
 */
using UnityEngine;

public class PopupClass : MonoBehaviour
{
	#region Delegate Event
	public delegate void OnPopupShow(POPUP type);
	public delegate void OnPopupClose(POPUP type);
	
	public static event OnPopupShow onPopupShow;
	public static event OnPopupClose onPopupClose;
	#endregion

	protected const float START_POS = -1000.0f;
	protected const float END_POS = 0.0f;

	protected TweenAlpha _transitionAlpha;
	protected TweenPosition _transitionPosition;
	protected UIPanel _uiPanal;

	protected POPUP _type;
	protected UIButtonReceiver[] _buttons;

	/// <summary>
	/// True while hiding; OnPopupCompleted reads it to choose between the close path and the show
	/// path.
	/// </summary>
	protected bool _isClose;
	/// <summary>
	/// Records whether the last tween was positional, so that OnPopupCompleted unregisters itself
	/// from the matching tween.
	/// </summary>
	protected bool _isPosition;
	/// <summary>
	/// Set only by StartAlphaTransition; an alpha tween started without a callback never reaches
	/// OnPopupCompleted, so the buttons stay disabled.
	/// </summary>
	protected bool _hasCallBack;

	/// <summary>
	/// The child panels that are moved between START_POS and END_POS.
	/// </summary>
	public GameObject[] popups;

	
	protected virtual void OnPopupCompleted()
	{
		if (_isPosition == true)
		{
			EventDelegate.Remove(_transitionPosition.onFinished, OnPopupCompleted);
		}
		else if (_hasCallBack == true)
		{
			EventDelegate.Remove(_transitionAlpha.onFinished, OnPopupCompleted);
		}
		// On close, the panel is disabled, set to alpha 0 and the object is deactivated, but only
		// when a UIPanel was found in Awake.
		if (_isClose == true)
		{
			CallPopupCloseDelegate();
			
			if (_uiPanal != null)
			{
				_uiPanal.enabled = false;
				_uiPanal.alpha = 0.0f;
				gameObject.SetActive(false);
			}
		}
		else
		{
			CallPopupShowDelegate();
			
			EnableButtons();
		}
	}
	
	protected void CallPopupCloseDelegate()
	{
		onPopupClose(_type);
	}
	
	protected void CallPopupShowDelegate()
	{
		onPopupShow(_type);
	}
	
	public POPUP type
	{
		get		{		return _type;		}
	}
	
	public virtual void EnableButtons()
	{
		// Null entries are skipped, so destroyed buttons, such as the camera button PhotoViewPopup
		// removes, do not break the loop.
		for (int buttonIndex = 0; buttonIndex < _buttons.Length; buttonIndex++)
		{
			if (_buttons[buttonIndex] != null)
			{
				_buttons[buttonIndex].SetEnableButton(true);
			}
		}
	}
	
	public virtual void DisableButtons()
	{
		for (int buttonIndex = 0; buttonIndex < _buttons.Length; buttonIndex++)
		{
			if (_buttons[buttonIndex] != null)
			{
				_buttons[buttonIndex].SetEnableButton(false);
			}
		}
	}
	
	public virtual void EnabledTutorial()
	{
	}
	
	public virtual void DisabledTutorial()
	{
		TutorialManager.Instance.StopTutorial();
		AudioManager.StopSoundOfType(SoundType.VO);
		AudioManager.StopSoundOfType(SoundType.SFX);
	}
	
	/// <summary>
	/// Resets the panel to invisible. With isMove it also puts every popup at y -1000, ready to
	/// slide up to 0.
	/// </summary>
	public void SetTransitionIn(bool isMove = false)
	{
		_uiPanal.enabled = true;
		_uiPanal.alpha = 0.0f;
		
		if (isMove == true)
		{
			for (int popupIndex = 0; popupIndex < popups.Length; popupIndex++)
			{
				Vector3 position = popups[popupIndex].transform.localPosition;
				position.y = START_POS;
				popups[popupIndex].transform.localPosition = position;
			}
		}
	}
	
	public void SetTransitionOut(bool isMove = false)
	{
		_uiPanal.enabled = true;
		_uiPanal.alpha = 1.0f;
		
		if (isMove == true)
		{
			for (int popupIndex = 0; popupIndex < popups.Length; popupIndex++)
			{
				Vector3 position = popups[popupIndex].transform.localPosition;
				position.y = END_POS;
				popups[popupIndex].transform.localPosition = position;
			}
		}
	}
	
	public virtual void ShowPopup()
	{

		AudioManager.StopAndClearQueue();
		AudioManager.StopSoundOfType(SoundType.VO);
		AudioManager.StopSoundOfType(SoundType.SFX);

		// Outside player select the tutorial is only paused, so it can go on after the popup; in
		// player select it is stopped.
		if (TutorialManager.Instance.currentTutorial != null) {
			if(SceneManager.Instance.currentScene.type == SCENE.PLAYER_SELECT){
				TutorialManager.Instance.currentTutorial.StopTutorial();
			}else{
				TutorialManager.Instance.currentTutorial.PauseTutorial();
			}
		}

		gameObject.SetActive(true);
		_isClose = false;
		SetTransitionIn(true);
		// The panel becomes visible at once; only the position is animated.
		_uiPanal.alpha = 1.0f;
		StartPositionTransition(END_POS);
	}
	
	public virtual void HidePopup()
	{
		DisableButtons();
		_isClose = true;
		StartPositionTransition(START_POS);
	}

	#region TWEEN
	protected void StartAlphaTransition(float endAlpha, bool needCallBack = false)
	{
		_isPosition = false;
		_hasCallBack = needCallBack;
		
		// Every fade lasts 0.5 seconds.
		_transitionAlpha = TweenAlpha.Begin(gameObject, 0.5f, endAlpha);

		if (_hasCallBack == true)
		{
			EventDelegate.Add(_transitionAlpha.onFinished, OnPopupCompleted, true);
		}
	}
	
	/// <summary>
	/// Works out a target from the object's world position with its local y removed and endPosition
	/// added. For example, world y 5, local y 0 and endPosition -1000 give a target y of -995. Each
	/// popup gets its own 0.5 second tween, and only the last one carries the completion callback.
	/// </summary>
	protected virtual void StartPositionTransition(float endPosition)
	{
		_isPosition = true;

		Vector3 _currentPosition = gameObject.transform.localPosition;
		Vector3 _finalPosition = gameObject.transform.position;
		_finalPosition.y -= _currentPosition.y;
		_finalPosition.y += endPosition;
		for (int popIndex = 0; popIndex < popups.Length; popIndex++)
		{
			_transitionPosition = TweenPosition.Begin(popups[popIndex].gameObject, 0.5f, _finalPosition);
		}
		EventDelegate.Add(_transitionPosition.onFinished, OnPopupCompleted, true);
	}
	#endregion

	protected virtual void Awake()
	{
		_uiPanal = GetComponent<UIPanel>();
		_buttons = GetComponentsInChildren<UIButtonReceiver>();		
		DisableButtons();
	}
}
