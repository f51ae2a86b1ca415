/*
 * Opens the privacy policy in a web view. A click disables any open popup's buttons and asks
 * UpdateManager to update the privacy page. A coroutine then checks IsCompleted once per frame,
 * and when it is true it launches the web view with the page path and a localized title.
 */
using UnityEngine;
using System.Collections;
using Quadevex;

public class UIPrivacyWebButton : UIButtonReceiver {

	protected override void OnClick(){
		if (isEnabled) {
            base.OnClick();

            if(SceneManager.Instance.currentPopup != null)
            {
                SceneManager.Instance.currentPopup.DisableButtons();
            }

            UpdateManager.Instance.UpdatePage(PAGE.PRIVACY);
            StartCoroutine(WaitForLoading());
        }
	}

	private IEnumerator WaitForLoading(){

		while( !UpdateManager.Instance.IsCompleted ){
			yield return null;
		}

        AndroidBridgeManager.Instance.LaunchWebView(UpdateManager.Instance.GetPagePath(PAGE.PRIVACY), Localization.Localize("PRIVACY POLICY"));
    }
}
