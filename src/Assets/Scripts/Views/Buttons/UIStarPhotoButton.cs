/*
 * Shows either the current user's earned star texture or a placeholder for one sticker level, and
 * opens the photo popup on click. Awake keeps the texture assigned in the scene as the fallback.
 * SetStarImage swaps between that fallback and the stored star texture. Start disables the button
 * on Kindle devices whose screen is 1024 pixels wide.
 */
using UnityEngine;
using System.Collections;

public class UIStarPhotoButton : UIButtonReceiver
{
    public GameObject holderImage;
    public STICKER_LEVEL stickerLevel;

    private Texture2D _baseTexture;
    private UITexture _uiTexture;

    public void SetStarImage()
    {
        Constants.CheckTextureData(stickerLevel);

        // A non-empty star string for the level counts as earned: the matching Constants texture
        // is shown and the holder image is hidden. Otherwise the base texture returns and the
        // holder is shown. Levels without a case leave the texture unchanged.
        switch(stickerLevel)
        {
            case STICKER_LEVEL.JUNIOR:
                if(Constants.CurrentUserData().starJunior != string.Empty)
                {
                    _uiTexture.mainTexture = Constants.juniorStar;
                    holderImage.SetActive(false);
                } else 
                {
                    _uiTexture.mainTexture = _baseTexture;
                    holderImage.SetActive(true);
                }
                break;
            case STICKER_LEVEL.GREAT:
                if (Constants.CurrentUserData().starGreat != string.Empty)
                {
                    _uiTexture.mainTexture = Constants.greatStar;
                    holderImage.SetActive(false);
                } else
                {
                    _uiTexture.mainTexture = _baseTexture;
                    holderImage.SetActive(true);
                }
                break;
            case STICKER_LEVEL.SUPER:
                if (Constants.CurrentUserData().starSuper != string.Empty)
                {
                    _uiTexture.mainTexture = Constants.superStar;
                    holderImage.SetActive(false);
                }else
                {
                    _uiTexture.mainTexture = _baseTexture;
                    holderImage.SetActive(true);
                }
                break;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        _uiTexture = GetComponentInChildren<UITexture>();
        // Captured before any swap, so SetStarImage can put the original texture back.
        _baseTexture =  _uiTexture.mainTexture as Texture2D;
    }

    protected override IEnumerator Start()
    {
        yield return StartCoroutine (base.Start ());

        if (AndroidPhoneOrTablet.IsDeviceAKindle() && Screen.width == 1024) {
            isEnabled = false;
        }
        yield return SceneManager.Instance.sync();
    }

    protected override void OnClick()
    {
        if (isEnabled)
        {
            base.OnClick();
            // The tutorial, queued audio and voice-over are stopped before the popup opens.
            TutorialManager.Instance.StopTutorial();
            AudioManager.StopAndClearQueue();
            AudioManager.StopSoundOfType(SoundType.VO);
            _sceneManager.ShowPhotoPopup(stickerLevel);
        }
    }
}
