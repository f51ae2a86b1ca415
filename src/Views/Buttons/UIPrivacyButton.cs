/*
 * When enabled, a click opens the privacy popup.
 */
using UnityEngine;

public class UIPrivacyButton : UIButtonReceiver {

	protected override void OnClick(){
		if (isEnabled) {
			base.OnClick ();

			_sceneManager.ShowPopup (POPUP.PRIVACY);
		}
	}
}
