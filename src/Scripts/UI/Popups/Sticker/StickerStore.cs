/*
 * One sticker slot in the sticker popup. LoadItemByName fills the slot from a StickerData: it
 * picks the normal atlas or a tinted gray one, and registers stickers that are already unlocked
 * with SceneManager. ShowHideStar then decides whether the price badge appears. OnClick sends a
 * locked slot to the unlock popup, or flashes the popup's star counter when stars are short.
 * UnlockItem swaps the slot to its normal look and queues voice lines. When this unlock completes
 * the slot's level, UnlockItem raises the static onUpdateStore event, and every StickerStoreLoader
 * listens for it. LoadItemByName relies on the components that Awake caches.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class StickerStore : MonoBehaviour {
    /// <summary>
    /// The popup's star counter sprite, shared by every slot; NotEnoughStar swaps its sprite name
    /// between the normal name and the highlighted name.
    /// </summary>
    private UISprite _uiStarCount;
    private UISprite _uiSprite;
    private UISprite _uiStar;
    private UILabel _label;
    public AtlasContainer[] atlasContainer;
    /// <summary>
    /// Locked stickers use the gray atlas with this tint; only the sprite named "stars" gets
    /// overlayDarkColor instead.
    /// </summary>
    public Color overlayColor = new Color (1, 0.8431f, 0.3372f, 1);
    public Color overlayDarkColor = new Color (0.7647f, 0.6784f, 0.4f, 1);
    private StickerData _stickerData;
    /// <summary>
    /// Position in atlasContainer where LoadItemByName found this sticker's sprite; UnlockItem uses
    /// it to switch to the normal atlas. It stays 0 if no atlas held the name.
    /// </summary>
    private int _atlasIndex;
    private int _price;
    /// <summary>
    /// Number of STICKER_LEVEL names; UnlockItem uses it as the upper bound for the next level.
    /// With 3 names, a level-3 sticker gives nextLevel 4, and no level is advanced.
    /// </summary>
    private int _levelLength;
    private bool _isUnlock;
    private string _starCountSpriteName;
    private string _starCountSpriteHiName;

    public delegate void OnUpdateStore (int stickerLevel);
	/// <summary>
	/// Static, so one raise reaches every subscribed loader; UpdateNextStickerLevel raises it with
	/// the user's current level.
	/// </summary>
	public static event OnUpdateStore onUpdateStore;

	/// <summary>
	/// Called by the loader for a level the user has just reached, so that its slots begin showing
	/// price badges.
	/// </summary>
	public void UpdateStickerStore () {
        _stickerData.showStar = true;
		ShowHideStar ();
	}

    public int price {
        get { return _price; }
    }

    public bool isUnlock {
        get { return _isUnlock; }
    }

    public string spriteName {
        get{ return _stickerData.name; }
    }

    public int stickerIndex {
        get{ return _stickerData.index; }
    }

    public int stickerLevel {
        get{ return _stickerData.level; }
    }

    void Awake () {
        _uiSprite = GetComponent<UISprite> ();
        _label = GetComponentInChildren<UILabel> ();
        // The badge is the sprite on the parent of the child label, so _label must sit directly
        // under it.
        _uiStar = _label.transform.parent.GetComponent<UISprite> ();
        _isUnlock = false;
        _atlasIndex = 0;
        _levelLength = System.Enum.GetNames (typeof(STICKER_LEVEL)).Length;
    }

    /// <summary>
    /// Runs after Awake, so the popup parent has to exist by now. The normal sprite name is saved
    /// so that NotEnoughStar can restore the counter afterwards.
    /// </summary>
    void Start () {
		_uiStarCount = gameObject.GetComponentInParents<StickerPopup>().uiStarCount;
        _starCountSpriteName = _uiStarCount.spriteName;
        if (DeviceInfo.SHARE.SCREEN == SCREEN_ASSET.RD) {
            _starCountSpriteHiName = "starCountHi_RD";
        } else {
            _starCountSpriteHiName = "starCountHi_HD";
        }
    }

	/// <summary>
	/// StopAllCoroutines cancels any counter flash already running. A locked slot with a visible
	/// star opens UNLOCK when stars &gt;= price, otherwise it flashes the counter. An unlocked slot
	/// (white tint) replays its voice lines. A slot whose star is hidden plays a single line. A
	/// locked slot with a hidden star falls to the else branch and is not white, so it gets that
	/// single line.
	/// </summary>
	void OnClick () {
		if (this.enabled) {
			StopAllCoroutines ();
			if (!_isUnlock && _stickerData.showStar) {
				if (StarManager.currentStar >= _price) {
					AudioManager.StopAndClearQueue ();
					SceneManager.Instance.ShowPopup (POPUP.UNLOCK, this);
				} else {
					AudioManager.StopSoundOfType (SoundType.VO);
					AudioManager.StopAndClearQueue ();
					StartCoroutine (NotEnoughStar ());
				}
			} else {
				if (_uiSprite.color == Color.white) {
					AudioManager.StopSoundOfType (SoundType.VO);
					AudioManager.StopAndClearQueue ();
					// White is the tint that LoadItemByName and UnlockItem give unlocked stickers,
					// so this branch means the sticker is owned.
					BoughtSticker ();
				} else if(!_stickerData.showStar){
					AudioManager.StopSoundOfType (SoundType.VO);
					AudioManager.StopAndClearQueue ();
					AudioManager.Play ("StickerStore/GBW_BP_19", SoundType.VO);
				}
			}
		}
	}

	private void BoughtSticker () {
        // The voice key comes from the current sprite name, which must be a key in
        // Constants.stickersData.
        AudioManager.Enqueue ("Stickers/" + Constants.stickersData[_uiSprite.spriteName].vo + "04", SoundType.VO);
        AudioManager.Enqueue ("StickerStore/GBW_BP_02", SoundType.VO);
        AudioManager.PlayQueuedSounds ();
    }

    /// <summary>
    /// Toggles the counter once per second while the clip plays. For a 3.4 s clip the loop shows
    /// highlighted at 3.4, normal at 2.4 and highlighted at 1.4, then exits at 0.4, waits 0.4 s and
    /// restores the normal name. A clip shorter than 1 s gets only the final wait.
    /// </summary>
    private IEnumerator NotEnoughStar () {
        float time = AudioManager.Play ("StickerStore/GBW_BP_09", SoundType.VO);
        bool isChange = false;
        while (time >= 1f) {
            if (!isChange) {
                _uiStarCount.spriteName = _starCountSpriteHiName;
            } else {
                _uiStarCount.spriteName = _starCountSpriteName;
            }
            isChange = !isChange;
            yield return new WaitForSeconds (1f);
            time--;
        }
        yield return new WaitForSeconds (time);
        _uiStarCount.spriteName = _starCountSpriteName;
        yield return SceneManager.Instance.sync ();
    }

    /// <summary>
    /// Searches every container's normal sprite list for the sticker's name. The break leaves only
    /// the inner loop, so if several containers hold the name, the last one wins. ShowHideStar runs
    /// even when no match is found.
    /// </summary>
    public void LoadItemByName (StickerData stickerData) {
        _stickerData = stickerData;
        _isUnlock = _stickerData.isUnlocked;
        _price = _stickerData.price;
        if (atlasContainer.Length > 0) {
            for (int i = 0; i < atlasContainer.Length; i++) {
                var list = atlasContainer [i].stickerAtlasNormal.spriteList;
                for (int j = 0; j < list.Count; j++) {
                    if (list [j].name == _stickerData.name) {
                        _atlasIndex = i;
                        if (!_isUnlock) {
                            _uiSprite.atlas = atlasContainer [i].stickerAtlasGray;
                            if (list [j].name == "stars") {
                                _uiSprite.color = overlayDarkColor;
                            } else {
                                _uiSprite.color = overlayColor;
                            }
                        } else {
                            _uiSprite.atlas = atlasContainer [i].stickerAtlasNormal;
                            _uiSprite.color = Color.white;
                            // Each unlocked sticker loaded here bumps the global counter once and
                            // is registered with the scene.
                            Constants.STICKER_DATA_INDEX++;
                            SceneManager.Instance.AddSticker (_stickerData.name, _stickerData.index);
                        }
                        _uiSprite.spriteName = _stickerData.name;
                        break;
                    }
                }
            }
        }
        ShowHideStar ();
    }

    /// <summary>
    /// The slot state and STICKER_DATA_INDEX change first, so the loader's isAllUnlocked below
    /// already counts this slot. The index becomes the new counter value. A matching daily sticker
    /// is removed from the sticker scene, picked up and saved.
    /// </summary>
    public void UnlockItem (bool daily = false) {
        _uiStar.gameObject.SetActive (false);
        _uiSprite.atlas = atlasContainer [_atlasIndex].stickerAtlasNormal;
        _uiSprite.color = Color.white;
        _isUnlock = true;
        _stickerData.isUnlocked = _isUnlock;
        Constants.STICKER_DATA_INDEX++;
        _stickerData.index = Constants.STICKER_DATA_INDEX;
        TrackingManager.TrackUnlockedSticker (_stickerData.slot);
        if (Constants.dailyData.stickerName == _uiSprite.spriteName) {
            if (SceneManager.Instance.currentScene.type == SCENE.STICKER) {
                (SceneManager.Instance.currentScene as StickerScene).RemoveDailyStickerInScene (Constants.CURRENT_LEVEL);
            }
            Constants.dailyData.PickupDailySticker ();
            SaveLoadData.SaveDailyData ();
        }
        int nextLevel = _stickerData.level + 1;
        StopAllCoroutines ();
        AudioManager.StopAndClearQueue ();
        AudioManager.StopSoundOfType (SoundType.VO);
        // nextLevel must stay within the enum count and the user level must be non-negative;
        // otherwise only the visual unlock and audio stop happen.
        if (nextLevel <= _levelLength && Constants.CurrentUserData ().level >= 0) {
            StickerPopup stickerPopup = gameObject.GetComponentInParents<StickerPopup> ();
            StickerStoreLoader stickerStoreLoader = stickerPopup.getStickerStore ((STICKER_LEVEL)_stickerData.level);
            // Finishing the level raises the user level, adds every sticker of nextLevel to
            // stickersLevel as true, and saves. The loaders are refreshed when Play calls its
            // callback. Otherwise the voice lines are only queued.
            if (stickerStoreLoader.isAllUnlocked ()) {
                Constants.CurrentUserData ().level = nextLevel;
                for (int i = 0; i < Constants.stickersData.Count; i++) {
                    string sticker = Constants.stickersData.Keys.ToArray () [i];
                    if (Constants.stickersData [sticker].level == nextLevel) {
                        Constants.CurrentUserData ().stickersLevel.Add (Constants.stickersData [sticker].name, true);
                    }
                }
                SaveLoadData.SaveData();
                // A daily unlock stops the tutorial and uses the "03" sticker line; a normal
                // unlock uses "04". The chosen key is stored in Constants.soundUnlocked.
                if (daily) {
                    TutorialManager.Instance.StopTutorial();
                    AudioManager.Play ("StickerStore/GBW_EI_01", SoundType.VO, 1.0f, () => {
                        UpdateNextStickerLevel();
                    });
                    Constants.soundUnlocked = "Stickers/" + Constants.stickersData[ _uiSprite.spriteName].vo + "03";
                } else {
                    AudioManager.Play ("SignIn/GBW_SI_07", SoundType.VO, 1.0f, () => {
                        UpdateNextStickerLevel();
                    });
                    Constants.soundUnlocked = "Stickers/" + Constants.stickersData[ _uiSprite.spriteName].vo + "04";                    
                }
            } else {
                if (daily) {
                    TutorialManager.Instance.StopTutorial();
                    AudioManager.Enqueue ("StickerStore/GBW_EI_01", SoundType.VO);
                    AudioManager.Enqueue ("Stickers/" + Constants.stickersData[_uiSprite.spriteName].vo + "03", SoundType.VO);
                } else {
                    AudioManager.Enqueue ("SignIn/GBW_SI_07", SoundType.VO);
                    AudioManager.Enqueue ("Stickers/" + Constants.stickersData[_uiSprite.spriteName].vo + "04", SoundType.VO);
                }
                AudioManager.Enqueue("StickerStore/GBW_BP_02", SoundType.VO);
                AudioManager.PlayQueuedSounds ();
            }
        }
    }

	private void UpdateNextStickerLevel () {
		// The null check covers the case where no loader is subscribed.
		if (onUpdateStore != null) {
			onUpdateStore (Constants.CurrentUserData ().level);
		}
    }

    /// <summary>
    /// The badge is visible only when showStar is true, the price is non-zero and the sticker is
    /// locked; every other combination hides it. For example, price 5 while locked shows "5".
    /// </summary>
    public void ShowHideStar () {
        if (!_stickerData.showStar) {
            _uiStar.gameObject.SetActive (false);
        }  else {
            _uiStar.gameObject.SetActive (true);
            if (_price == 0 || _isUnlock) {
                _uiStar.gameObject.SetActive (false);
            } else {
                _uiStar.gameObject.SetActive (true);
                _label.text = _price.ToString ();
            }
        }
    }
}

/// <summary>
/// LoadItemByName searches only the normal atlas's sprite list, then sets the same sprite name on
/// whichever atlas it assigns, so the gray atlas needs that name too.
/// </summary>
[System.Serializable]
public class AtlasContainer {
	public UIAtlas stickerAtlasNormal;
	public UIAtlas stickerAtlasGray;
}
