/*
 * Profile name popup built on the base slide transition. It exposes the text of a child UIInput as
 * username. Start finds the input only after the scene is ready, so username and ShowPopup need
 * Start to have run first.
 */
using UnityEngine;
using System.Collections;

public class ProfileInputPopup : PopupClass
{
	private UIInput _uiInput;
	
	public ProfileInputPopup()
	{
	}
	
	protected override void OnPopupCompleted()
	{
		base.OnPopupCompleted();
	}

	public string username
	{
		get		{		return _uiInput.value;			}
		set		{		_uiInput.value = value;			}
	}
	
	protected override void Awake()
	{
		base.Awake();
		_type = POPUP.PROFILE;
		SetTransitionIn(true);
	}

	IEnumerator Start()
	{
		while (!SceneManager.Instance.isReady)
		{
			yield return null;
		}
		_uiInput = GetComponentInChildren<UIInput>();
		gameObject.SetActive(false);
		yield return SceneManager.Instance.sync();
	}

	public override void ShowPopup()
	{
		// Clears any earlier entry, focuses the field and caps names at 7 characters before the
		// base slide-in starts.
		_uiInput.defaultText = string.Empty;
		_uiInput.value = string.Empty;
		_uiInput.Validate(string.Empty);
		_uiInput.isSelected = true;
		_uiInput.characterLimit = 7;
		base.ShowPopup();
	}
}
