/*
 * Runs the player selection screen. Start waits for the scene manager, fetches the profile popup
 * and hides the start and delete buttons. After UpdateProfile raises a flag, Update checks every
 * frame while the current profile button has an empty label and a keyboard, copying the typed text
 * into the popup and the username. When input is marked finished, a non-empty name is saved and
 * the play buttons are shown; an empty name resets the selection.
 */
using System.Collections;
using UnityEngine;

public class PlayerSelectionScene : SceneClass 
{
	private UIDeleteButton _uiDeleteButton;
	private UIStartButton _uiStartButton;

	private ProfileInputPopup _profilePopup;
	private bool _isProfileUpdated;
    private string _userName = string.Empty;
    public string username
    {
        get { return _userName; }
    }
    public void UpdateProfile()
    {
       _isProfileUpdated = true;
    }

    #region Tutorial
    /// <summary>
    /// Re-enables the cached child buttons, then turns the selected profile button back off so a
    /// chosen profile cannot be opened again from here.
    /// </summary>
    public override void EnableButtons()
    {
        base.EnableButtons();

        if (SceneManager.Instance.currentProfileButton != null)
        {
            SceneManager.Instance.currentProfileButton.SetEnableButton(false);
        }
    }

    //callback
    public override void EnabledTutorial()
    {
        base.EnabledTutorial();

        // The running tutorial, music and voice are stopped before the menu loop and the
        // player-select tutorial start, so they do not overlap.
        TutorialManager.Instance.StopTutorial();

        AudioManager.StopSoundOfType(SoundType.MUSIC);
        AudioManager.StopSoundOfType(SoundType.VO);

        AudioManager.PlayLoop("TitleScreen/intro_menu", SoundType.MUSIC,0.75f);
        TutorialManager.Instance.StartTutorial(TUTORIAL.PLAYER_SELECT);
    }
    #endregion
    protected override void Awake()
	{
		base.Awake ();

        _type = SCENE.PLAYER_SELECT;
		// The panel stays disabled until SetTransitionIn or SetTransitionOut enables it for a
		// fade.
		_uiPanal.enabled = false;

		_uiDeleteButton = GetComponentInChildren<UIDeleteButton>();
        _uiStartButton = GetComponentInChildren<UIStartButton>();

        _isProfileUpdated = false;
	}

	private IEnumerator Start()
	{
        // Checks once per frame, so GetPopup below is only called after the manager reports ready.
        while (!SceneManager.Instance.isReady)
        {
            yield return null;
        }

		this._profilePopup = SceneManager.Instance.GetPopup(POPUP.PROFILE) as ProfileInputPopup;

		HidePlayButton ();

		yield return SceneManager.Instance.sync();
    }

	public void ShowPlayButton()
	{
        _uiStartButton.gameObject.SetActive(true);
        _uiDeleteButton.gameObject.SetActive(true);
	}

	public void HidePlayButton()
	{
		_uiStartButton.gameObject.SetActive (false);
		_uiDeleteButton.gameObject.SetActive (false);
	}

    void Update()
    {
		// Only matches while an edit is pending, the button is still unnamed and owns a keyboard;
		// once the label is set or the keyboard is dropped, the per-frame work stops.
		if (this._isProfileUpdated && SceneManager.Instance.currentProfileButton != null && SceneManager.Instance.currentProfileButton.label == string.Empty && SceneManager.Instance.currentProfileButton.keyBoard != null)
		{
			SetProfileButton();
        }
    }

	private void SetProfileButton()
	{
		if (_profilePopup != null)
		{
			// Copied every frame so the popup shows the text as it is typed.
			_profilePopup.username = SceneManager.Instance.currentProfileButton.keyBoard.text;
			_userName = _profilePopup.username;
		}

		//is cancel or press
		if(SceneManager.Instance.currentProfileButton.keyBoard.active && SceneManager.Instance.currentProfileButton.keyBoard.done)
		{
			// A keyboard that is both active and done marks input as finished through the shared
			// flag read below.
			Constants.HIDE_KEYBOARD = true;
		}

		//is hide keybaord Coz Press Done
		if (Constants.HIDE_KEYBOARD)
		{
			SceneManager.Instance.currentProfileButton.keyBoard.active = false;
			SceneManager.Instance.currentProfileButton.label = _userName;

			// Example: closing the keyboard with nothing typed leaves _userName empty, so the else
			// branch deselects the button, re-enables it and hides the play buttons.
			if (_userName != string.Empty)
            {
                (TutorialManager.Instance.currentTutorial as PlayerSelectTutorial).isSelected = true;
                Constants.CurrentUserData().username = _userName;

                SaveLoadData.SaveData();

                ShowPlayButton ();

                SceneManager.Instance.currentProfileButton.SetColor(true);
                SceneManager.Instance.currentProfileButton.SetEnableButton(false);
			}
			else
			{
                (TutorialManager.Instance.currentTutorial as PlayerSelectTutorial).isSelected = false;

                HidePlayButton();

				SceneManager.Instance.currentProfileButton.SetColor(false);
                SceneManager.Instance.currentProfileButton.SetEnableButton(true);
                // With no current button, Update stops matching and any profile can be picked
                // again.
                SceneManager.Instance.currentProfileButton = null;
			}
				
			SceneManager.Instance.HidePopup ();

            // The button is only still current after a non-empty name; dropping its keyboard makes
            // the Update condition false.
            if (SceneManager.Instance.currentProfileButton != null)
            {
                SceneManager.Instance.currentProfileButton.keyBoard = null;
            }

            // Clearing the flag stops the checks until UpdateProfile is called again.
            _isProfileUpdated = false;
			
		}
	}
}
