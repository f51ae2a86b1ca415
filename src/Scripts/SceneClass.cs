/*
 * Base class for UI scenes that fade their panel in or out. ChangeScene and ChangeGameScene
 * activate the object, disable its buttons, stop tutorial audio and start a half-second alpha
 * tween toward the target. When the tween finishes, the matching handler unhooks itself,
 * deactivates the object if it faded to zero and raises a static event carrying either the scene
 * type or the stored game scene. Awake caches the panel and buttons that every other method uses.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneClass : MonoBehaviour 
{
    public delegate void OnChangedScene(SCENE type);
	public static event OnChangedScene onChangedScene;
	
	public delegate void OnChangedGameScene(GAME_SCENE scene);
	public static event OnChangedGameScene onChangedGameScene;

    private TweenAlpha _transitionAlpha;
    private TweenPosition _transitionPosition;

    protected UIPanel _uiPanal;
    protected SCENE _type;
    protected GAME_SCENE _scene;

    protected UIButtonReceiver[] _buttons;

    public SCENE type
    {
        get { return _type; }
    }

    protected virtual void OnCompletedChanged()
    {
		// Unhooked so that a later fade using the same tween does not call this handler again.
		EventDelegate.Remove(_transitionAlpha.onFinished, OnCompletedChanged);

        // Example: ChangeScene(0) ends here with alpha 0 and hides the object; ChangeScene(1) ends
        // at 1 and leaves it active.
        if (_uiPanal.alpha == 0)
        {
            this.gameObject.SetActive(false);
        }

		// Raised for both fade-ins and fade-outs, so listeners hear every completed change.
		onChangedScene(this._type);
    }

	protected virtual void OnCompletedGameChanged()
	{
		EventDelegate.Remove(_transitionAlpha.onFinished, OnCompletedGameChanged);

		if (_uiPanal.alpha == 0)
        {
            this.gameObject.SetActive(false);
        }

		onChangedGameScene (this._scene);
	}

    /// <summary>
    /// Covers only the buttons found in Awake; buttons added to the hierarchy later are not
    /// included.
    /// </summary>
    public virtual void EnableButtons()
    {
		for (int i = 0; i < _buttons.Length; ++i) 
		{
			_buttons [i].SetEnableButton (true);
		}
	}

	public virtual void DisableButtons()
	{
		for (int i = 0; i < _buttons.Length; ++i)
		{
			_buttons [i].SetEnableButton (false);
		}
	}

    public virtual void SetTransitionIn()
	{
        _uiPanal.enabled = true;
		// Alpha 0 is the starting point for a fade up; SetTransitionOut starts at 1 for a fade
		// down.
		_uiPanal.alpha = 0;
    }

	public virtual void SetTransitionOut()
	{
        _uiPanal.enabled = true;
        _uiPanal.alpha = 1;
    }

    #region Tutorial
    public virtual void EnabledTutorial()
    {}

    public virtual void DisabledTutorial()
    {
        // Minigame scenes keep their tutorial and sounds running through a scene change.
        if (type != SCENE.MINIGAME)
        {
            TutorialManager.Instance.StopTutorial();
            AudioManager.StopSoundOfType(SoundType.VO);
            AudioManager.StopSoundOfType(SoundType.SFX);
        }
    }
    #endregion
    public virtual void ChangeScene(float endAlpha)
	{
        // Activated first, since components on an inactive object do not update and the tween
        // would not play.
        this.gameObject.SetActive(true);

        DisableButtons ();

        DisabledTutorial();

		StartAlphaTransition (endAlpha);
    }

	public void ChangeGameScene(float endAlpha, GAME_SCENE scene)
	{
        this.gameObject.SetActive(true);

        DisableButtons();

        DisabledTutorial();
		
		// Stored so that OnCompletedGameChanged can report which game scene was requested.
		this._scene = scene;
		StartAlphaTransition (endAlpha, true);
	}

    protected virtual void StartAlphaTransition(float endAlpha, bool isGameScene = false)
    {
        _transitionAlpha = TweenAlpha.Begin(gameObject, 0.5f, endAlpha);

		if(isGameScene)
		{
			EventDelegate.Add(_transitionAlpha.onFinished, OnCompletedGameChanged, true);
		}
		else
		{
			EventDelegate.Add(_transitionAlpha.onFinished, OnCompletedChanged, true);
		}
    }

    protected virtual void Awake()
    {
        _uiPanal = GetComponent<UIPanel>();

		_buttons = GetComponentsInChildren<UIButtonReceiver> ();
    }
}
