/*
 * Finishes editing a star photo. A click hides the scene, locks the popup and starts a coroutine
 * that captures the on-screen star area from the listed cameras. The image is PNG-encoded and
 * stored as base64 in the current user's data for the current sticker level. It is also decoded
 * into the cached star texture, saved, and added as a sticker before the popup closes. The scene
 * is shown again whether or not a capture happened.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIDonePhotoEditButton : UIButtonReceiver {
    public List<Camera> cameras;
    public UITexture starSize;
    public UIPanel maskingPanel;
    
    private Texture2D _screenShot;
    
    protected override IEnumerator Start() {
        yield return StartCoroutine(base.Start());
        yield return SceneManager.Instance.sync();
    }
    
    protected override void OnClick() {
        if (isEnabled) {
            base.OnClick();     
            SceneManager.Instance.currentScene.gameObject.SetActive(false);
            isEnabled = false;
            _sceneManager.currentPopup.DisableButtons();
            enabled = true;
            // Frees any texture left from an earlier capture before starting a new one.
            if (_screenShot != null) {
                DestroyImmediate(_screenShot);
                Resources.UnloadUnusedAssets();
                _screenShot = null;
            }
            AudioManager.StopAndClearQueue();
            AudioManager.StopSoundOfType(SoundType.VO);
            AudioManager.Play("StickerStore/Explorer sticker of the day_SFX_01", SoundType.SFX);
            StartCoroutine(TakeScreenShot());      
        }
    }
    
    private IEnumerator TakeScreenShot() {
        // Waits for the end of the frame so the capture reads a fully rendered image.
        yield return new WaitForEndOfFrame();
        if (cameras != null && cameras.Count > 0) {
            // Layout is scaled against a screen 800 pixels high. For example, on 1280x800 the
            // scale is 1, and a 400x400 starSize at local position (0,0) gives the rect (440, 200,
            // 400, 400). On a screen 1600 high the scale is 2.
            float scale = Screen.height / 800.0f;
            float x = (Screen.width - starSize.width * scale) * 0.5f + starSize.transform.localPosition.x * scale;
            float y = (Screen.height - starSize.height * scale) * 0.5f + starSize.transform.localPosition.y * scale;
            Rect rectArea = new Rect((int)x, (int)y, (int)(starSize.width * scale), (int)(starSize.height * scale));
            _screenShot = Utilities.TakeScreenshot(cameras, rectArea, TextureFormat.ARGB32);
            // The base64 string is taken before the texture is destroyed below, and the rest of
            // the method works from that string.
            string image = System.Convert.ToBase64String(_screenShot.EncodeToPNG());
            string name = "starJunior";
            if (_screenShot != null) {
                DestroyImmediate(_screenShot);
                Resources.UnloadUnusedAssets();
                _screenShot = null;
            }
            // Indices -1, -2 and -3 tell AddSticker the star level. A level outside the three
            // cases keeps the name starJunior and index -1 but stores no image in the user data.
            int index = -1;
            switch (Constants.currentStickerLevel) {
                case STICKER_LEVEL.JUNIOR: 
                    name = "starJunior";
                    index = -1;
                    Constants.CurrentUserData().starJunior = image;
                    if (Constants.juniorStar != null) {
                        DestroyImmediate(Constants.juniorStar);
                        Resources.UnloadUnusedAssets();
                        Constants.juniorStar = null;
                    }
                    // The cached texture is rebuilt from the stored string at starSize dimensions,
                    // so it matches what is saved.
                    Constants.juniorStar = Utilities.DecodeTexture(starSize.width, starSize.height, Constants.CurrentUserData().starJunior);
                    break;
                case STICKER_LEVEL.GREAT: 
                    name = "starGreat";
                    index = -2;
                    Constants.CurrentUserData().starGreat = image;
                    if (Constants.greatStar != null) {
                        DestroyImmediate(Constants.greatStar);
                        Resources.UnloadUnusedAssets();
                        Constants.greatStar = null;
                    }
                    Constants.greatStar = Utilities.DecodeTexture(starSize.width, starSize.height, Constants.CurrentUserData().starGreat);
                    break;
                case STICKER_LEVEL.SUPER:
                    name = "starSuper";
                    index = -3;
                    Constants.CurrentUserData().starSuper = image;
                    if (Constants.superStar != null) {
                        DestroyImmediate(Constants.superStar);
                        Resources.UnloadUnusedAssets();
                        Constants.superStar = null;
                    }
                    Constants.superStar = Utilities.DecodeTexture(starSize.width, starSize.height, Constants.CurrentUserData().starSuper);
                    break;
            }
            SaveLoadData.SaveData();
            _sceneManager.AddSticker(name, index);
            maskingPanel.gameObject.SetActive(false);
            (SceneManager.Instance.GetPopup(POPUP.STICKER) as StickerPopup).SetupStarView(Constants.currentStickerLevel);
            _sceneManager.HidePopup();
        }
        // Runs whether or not any cameras were set, undoing the hide done in OnClick.
        SceneManager.Instance.currentScene.gameObject.SetActive(true);  
        yield return SceneManager.Instance.sync();
    }
}
