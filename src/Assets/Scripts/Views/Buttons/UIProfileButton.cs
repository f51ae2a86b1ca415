/*
 * Runs four profile slots on the player select screen, each tied by its index to an entry in
 * Constants.usersData. Start fills the label from that entry, or creates an empty entry if there
 * is none. A click clears the highlight on every slot and records this slot as current. It then
 * either opens the keyboard and profile popup for an empty name, or highlights and locks this slot
 * and shows the play button. RemoveUsername undoes a chosen profile and drops its stored and saved
 * data.
 */
using UnityEngine;
using System.Collections;

public class UIProfileButton : UIButtonReceiver {

	/// <summary>
	/// The values double as array indexes into Constants.usersData, so BUTTON03 reads and writes
	/// usersData[2].
	/// </summary>
	public enum INDEX{
		BUTTON01 = 0,
		BUTTON02 = 1,
		BUTTON03 = 2,
		BUTTON04 = 3
	}

	public INDEX buttonIndex;

	public UISprite pattern;
	
	public Color defaultColor = Color.white;
	public Color selectedColor = Color.white;

	public Color defaultPatternColor = Color.white;
	public Color selectedPatternColor = Color.white;

	private UIProfileButton[] _uiProfileButtons;

	private UILabel _uiLabel;

	private TouchScreenKeyboard _keyBoard;

	private string _key = string.Empty;
	public string key {get{ return _key;}}

	public string label { 
		get { return _uiLabel.text; } 
		set{ _uiLabel.text = value; } 
	}

	public TouchScreenKeyboard keyBoard {get{ return _keyBoard; } set{ _keyBoard = value; } }

	public void RemoveUsername(){
		
		SetColor (false);
		SetEnableButton (true);

		_uiLabel.text = string.Empty;
		((PlayerSelectionScene)_sceneManager.currentScene).HidePlayButton ();

		// ClearData runs on the old entry before a fresh UserData replaces it. The saved copy is
		// then removed under the same slot's key, for example ProfileKey(2) for BUTTON03.
		Constants.usersData [(int)buttonIndex].ClearData ();
		Constants.usersData [(int)buttonIndex] = new UserData ();
		Constants.usersCount--;

		SaveLoadData.RemoveData (Constants.ProfileKey((int)buttonIndex));

		SceneManager.Instance.currentProfileButton = null;
		
		((PlayerSelectTutorial)TutorialManager.Instance.currentTutorial).isSelected = false;
	}

	public void SetColor(bool isSelected){
		
		if (isSelected) {
			// The disabled color matches the default because OnClick disables the selected slot,
			// so the slot keeps its highlight while locked.
			_uiButton.defaultColor = selectedColor;
			_uiButton.disabledColor = selectedColor;
			pattern.color = selectedPatternColor;
		} else {
			_uiButton.defaultColor = defaultColor;
			_uiButton.disabledColor = defaultColor;
			pattern.color = defaultPatternColor;
		}
	}

	public override void SetEnableButton (bool isEnabled){
		base.SetEnableButton (isEnabled);

		// The label is fetched here if Start has not yet set it.
		if(_uiLabel == null){
			_uiLabel = _uiButton.GetComponentInChildren<UILabel> ();
		}

		if (Constants.usersData [(int)buttonIndex] != null) {
			_uiLabel.text = Constants.usersData [(int)buttonIndex].username;
		}
	}

	protected override IEnumerator Start ()
	{
		yield return StartCoroutine (base.Start ());

		_uiProfileButtons = FindObjectsOfType<UIProfileButton> ();

		if (_uiButton != null) {
			_uiLabel = _uiButton.GetComponentInChildren<UILabel> ();	
		}

		if (Constants.usersData [(int)buttonIndex] != null) {
			_uiLabel.text = Constants.usersData [(int)buttonIndex].username;
		} else {
			Constants.usersData [(int)buttonIndex] = new UserData ();
			_uiLabel.text = string.Empty;
		}
        yield return SceneManager.Instance.sync();
	}

    protected override void OnClick()
    {
		if (isEnabled) {
			base.OnClick ();

			// Every slot, this one included, is reset to unhighlighted and enabled before this
			// click's outcome is applied.
			for(int index = 0; index < _uiProfileButtons.Length; index++){
				_uiProfileButtons [index].SetColor (false);
				_uiProfileButtons [index].SetEnableButton (true);
			}
			SceneManager.Instance.currentProfileButton = this;
			Constants.currentProfileIndex = (int)buttonIndex;

			// An empty label marks an unused slot, so the keyboard opens for a new name and the
			// profile popup is shown.
			if(_uiLabel != null && _uiLabel.text == string.Empty){
				TouchScreenKeyboard.hideInput = true;
				_keyBoard = TouchScreenKeyboard.Open(_uiLabel.text);

				((PlayerSelectionScene)_sceneManager.currentScene).UpdateProfile();
				Constants.HIDE_KEYBOARD = false;
				_sceneManager.ShowPopup (POPUP.PROFILE);
			} else {
				((PlayerSelectTutorial)TutorialManager.Instance.currentTutorial).isSelected = true;
				TutorialManager.Instance.currentTutorial.StopTutorial();
				TutorialManager.Instance.currentTutorial.StartTutorial();
				((PlayerSelectionScene)_sceneManager.currentScene).ShowPlayButton();
				SetColor (true);
				SetEnableButton (false);
			}
		}
    }
}
