/*
 * Builds the grid of sticker slots for one STICKER_LEVEL once SceneManager is ready, placing each
 * slot by its slot number and loading it. After the slots exist, the star photo button and its
 * off-state object are shown according to whether every slot is unlocked. The loader listens for
 * StickerStore.onUpdateStore to reveal prices when its level opens, and to play the hi-five
 * animation when its level is completed. It also handles photo results from UIButtonReceiver: a
 * chosen image becomes the photo material's texture and sizes the masking object. The loader owns
 * that texture and destroys it on replacement, cancel or disable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StickerStoreLoader : MonoBehaviour {
    public delegate void OnStickerLoaded ();
    public static event OnStickerLoaded onStickerLoaded;

    public STICKER_LEVEL stickerLevel;
    public GameObject stickerStorePrefab;
    public GameObject starOff;
    public Transform masking;
    public Material photoMaterial;
    /// <summary>
    /// Grid step and origin in local units; the negative y step puts each later row lower.
    /// </summary>
    public Vector2 space = new Vector2 (130, -140);
    public Vector2 startPosition = new Vector2 (-260, 160);
    public UIStarPhotoButton starPhotoButton;

    /// <summary>
    /// MAX_ROLL is the number of slots per row (5) and MAX_COLUMN the number of rows (4).
    /// </summary>
    private const int MAX_ROLL = 5;
    private const int MAX_COLUMN = 4;
    private List<StickerStore> _stickerStores;
    private Texture2D _imageLoaded;

    /// <summary>
    /// A failed image load is handled the same way as a cancel.
    /// </summary>
    void OnEnable () {
        StickerStore.onUpdateStore += OnUpdateStickerStore;
        UIButtonReceiver.onImageLoaded += OnImageLoaded;
        UIButtonReceiver.onImageCancelled += OnImageCancelled;
        UIButtonReceiver.onImageFailed += OnImageCancelled;        
    }

    void OnDisable () {
        StickerStore.onUpdateStore -= OnUpdateStickerStore;
        UIButtonReceiver.onImageLoaded -= OnImageLoaded;
        UIButtonReceiver.onImageCancelled -= OnImageCancelled;
        UIButtonReceiver.onImageFailed -= OnImageCancelled;
        // Releases the photo texture this loader created so it doesn't outlive the popup.
        if (_imageLoaded != null) {
            DestroyImmediate (_imageLoaded);
            Resources.UnloadUnusedAssets ();
            _imageLoaded = null;
        }
    }

	private void OnUpdateStickerStore (int level) {
		// If this loader's own level was just reached, its slots begin showing prices. If the
		// level one below the reached level is this one, this level was completed, so it is
		// tracked and the hi-five plays in PHOTO state.
		if (level == (int)stickerLevel) {
			for (int i = 0; i < _stickerStores.Count; i++) {
				_stickerStores [i].UpdateStickerStore ();
			}
		}

		if (level == (int)stickerLevel + 1 && SceneManager.Instance.hiFiveAnimation != null) {
            TrackingManager.TrackStickerSet (stickerLevel);
			SceneManager.Instance.hiFiveAnimation.StartAnimation (SHOW_STATE.PHOTO);
		}
    }

    private void OnImageLoaded (string imagePath) {
        if (_imageLoaded != null) {
            DestroyImmediate (_imageLoaded);
            Resources.UnloadUnusedAssets ();
            _imageLoaded = null;
        }
        // Only the loader for the level the user just completed reacts. The masking object is
        // scaled to the texture's pixel size before Initialize, because Initialize derives its
        // size limits from the current scale.
        if (Constants.CurrentUserData().level == (int)stickerLevel + 1) {
            (SceneManager.Instance.currentPopup as PhotoViewPopup).ShowSelectPhoto();
            if (photoMaterial  != null) {
                _imageLoaded = EtceteraAndroid.textureFromFileAtPath(imagePath);
                
                masking.transform.localScale = new Vector3(_imageLoaded.width, _imageLoaded.height, 1);
                masking.GetComponent<StickerMasking> ().Initialize ();
                photoMaterial.mainTexture = _imageLoaded;
            }
        }
    }

    /// <summary>
    /// With no image held, the placeholder shows only when the user's saved star string for this
    /// level is empty; levels outside the three cases keep it hidden. With an image held, the image
    /// is discarded instead.
    /// </summary>
    private void OnImageCancelled () {
        if (_imageLoaded == null) {
            bool isShow = false;
            switch (stickerLevel) {
            case STICKER_LEVEL.JUNIOR:
                isShow = Constants.CurrentUserData ().starJunior != string.Empty ? false : true;
                break;
            case STICKER_LEVEL.GREAT:
                isShow = Constants.CurrentUserData ().starGreat != string.Empty ? false : true;
                break;
            case STICKER_LEVEL.SUPER:
                isShow = Constants.CurrentUserData ().starSuper != string.Empty ? false : true;
                break;
            }
            starPhotoButton.holderImage.SetActive (isShow);
            starOff.SetActive (!starPhotoButton.gameObject.activeSelf);
        } else {
            DestroyImmediate (_imageLoaded);
            Resources.UnloadUnusedAssets ();
            _imageLoaded = null;
        }
    }

    private IEnumerator Start () {
        // Polls once per frame until the scene manager reports ready.
        while (!SceneManager.Instance.isReady) {
            yield return null;
        }
        _stickerStores = new List<StickerStore> ();
        if (Constants.stickersData != null) {
            foreach (string key in Constants.stickersData.Keys) {
                StickerData stickerData = Constants.stickersData [key];
                if (stickerData.level == (int)stickerLevel) {
                    // Example: slot 7 gives slotX 7 % 5 = 2 and slotY 1, so the position is (-260
                    // + 2 * 130, 160 - 140) = (0, 20). Because of the % 4, slot 20 and above wrap
                    // back to row 0.
                    int slotX = stickerData.slot % MAX_ROLL;
                    int slotY = Mathf.FloorToInt (stickerData.slot / MAX_ROLL) % MAX_COLUMN;

                    StickerStore stickerStore = NGUITools.AddChild (gameObject, stickerStorePrefab).GetComponent<StickerStore> ();
                    stickerStore.transform.localScale = Vector3.one;
                    // The loader's own z is kept; only x and y are replaced.
                    Vector3 newPos = transform.localPosition;
                    newPos.x = startPosition.x + (slotX * space.x);
                    newPos.y = startPosition.y + (slotY * space.y);
                    stickerStore.transform.localPosition = newPos;
                    UISprite sprite = stickerStore.GetComponent<UISprite>();
                    sprite.ParentHasChanged ();
                    stickerStore.LoadItemByName (stickerData);
                    _stickerStores.Add (stickerStore);
                }
            }
            // Raised once, after every slot of this level exists.
            onStickerLoaded ();
        }
        // isAllUnlocked is also true for a level with no slots, so the button shows then. starOff
        // always mirrors the opposite of the button's active state.
        if(isAllUnlocked()){
            starPhotoButton.gameObject.SetActive(true);
            bool isShow = false;
            switch (stickerLevel) {
            case STICKER_LEVEL.JUNIOR:
                isShow = Constants.CurrentUserData ().starJunior != string.Empty ? false : true;
                break;
            case STICKER_LEVEL.GREAT:
                isShow = Constants.CurrentUserData ().starGreat != string.Empty ? false : true;
                break;
            case STICKER_LEVEL.SUPER:
                isShow = Constants.CurrentUserData ().starSuper != string.Empty ? false : true;
                break;
            }
            starPhotoButton.holderImage.SetActive (isShow);
            starOff.SetActive (!starPhotoButton.gameObject.activeSelf);
        }else{
            starPhotoButton.gameObject.SetActive(false);
            starOff.SetActive (!starPhotoButton.gameObject.activeSelf);
        }
        yield return SceneManager.Instance.sync ();
    }

    /// <summary>
    /// Returns true for an empty list.
    /// </summary>
    public bool isAllLocked () {
        for (int i = 0; i < _stickerStores.Count; i++) {
            if (_stickerStores [i].isUnlock) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns true for an empty list; UnlockItem calls it to detect that a level is complete.
    /// </summary>
    public bool isAllUnlocked () {
        for (int i = 0; i < _stickerStores.Count; i++) {
            if (!_stickerStores [i].isUnlock) {
                return false;
            }
        }
        return true;
    }

    public void UpdateStarPhotoButton () {
        starPhotoButton.SetStarImage ();
    }

    /// <summary>
    /// Forces the button on, which in turn always hides starOff.
    /// </summary>
    public void ShowStar () {
        bool isShow = false;
        switch (stickerLevel) {
        case STICKER_LEVEL.JUNIOR:
            isShow = Constants.CurrentUserData ().starJunior != string.Empty ? false : true;
            break;
        case STICKER_LEVEL.GREAT:
            isShow = Constants.CurrentUserData ().starGreat != string.Empty ? false : true;
            break;
        case STICKER_LEVEL.SUPER:
            isShow = Constants.CurrentUserData ().starSuper != string.Empty ? false : true;
            break;
        }
        starPhotoButton.gameObject.SetActive (true);
        starPhotoButton.holderImage.SetActive (isShow);
        starOff.SetActive (!starPhotoButton.gameObject.activeSelf);
    }
}
