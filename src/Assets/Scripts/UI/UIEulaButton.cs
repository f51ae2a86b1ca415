/*
 * EULA button. It locks the current popup if there is one and requests the EULA page from the
 * update manager. It then checks each frame until the manager reports completion, and opens that
 * page's path in a web view with the localized title.
 */
using UnityEngine;
using System.Collections;

public class UIEulaButton : UIButtonReceiver {
    protected override void OnClick() {
        if (isEnabled) {
            base.OnClick();
            if (SceneManager.Instance.currentPopup != null) {
                SceneManager.Instance.currentPopup.DisableButtons();
            }
            Quadevex.UpdateManager.Instance.UpdatePage(Quadevex.PAGE.EULA);
            StartCoroutine(WaitForLoading());
        }
    }
    
    private IEnumerator WaitForLoading() {
        while(!Quadevex.UpdateManager.Instance.IsCompleted){
            yield return null;
        }
        AndroidBridgeManager.Instance.LaunchWebView(
            Quadevex.UpdateManager.Instance.GetPagePath(Quadevex.PAGE.EULA),
            Localization.Localize("END USER LICENSE AGREEMENT")
        );
    }
}
