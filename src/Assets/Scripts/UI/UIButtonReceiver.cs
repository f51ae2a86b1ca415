/*
 * Base class for the UI's button scripts. In Awake it caches the scene manager and the object's
 * NGUI button component. It exposes one enabled flag over whichever button type is present, and it
 * relays clicks and image-picker results through static events. Subclasses override OnClick and
 * OnSelected, and some subscribe the image handlers to native bridge events. Each image handler
 * re-enables the current popup's buttons before raising its event.
 */
using UnityEngine;
using System.Collections;

public class UIButtonReceiver : MonoBehaviour {
    public delegate void OnClickButton(MINIGAME_BUTTON minigameButton);
    public delegate void OnImageLoaded(string imagePath);
    public delegate void OnImageCancelled();
    public delegate void OnImageFailed();
    /// <summary>
    /// These events are static, so a listener hears from every receiver instance, not from one
    /// button alone.
    /// </summary>
    public static event OnClickButton onClickButton;
    public static event OnImageLoaded onImageLoaded;
    public static event OnImageCancelled onImageCancelled;
    public static event OnImageFailed onImageFailed;
    
    protected const float FADE_TIME = 0.2f;
    
    protected SceneManager _sceneManager;
    
    protected UIButton _uiButton;
    protected UIImageButton _uiImageButton;
    /// <summary>
    /// Reads and writes the UIButton if there is one, else the UIImageButton, else this component's
    /// own enabled flag. Both cached fields are set in Awake, so before Awake runs it always takes
    /// the last case.
    /// </summary>
    public bool isEnabled {
        get {
            if (_uiButton != null) {
                return _uiButton.isEnabled;
            }
            else if (_uiImageButton != null) {
                return _uiImageButton.isEnabled;
            }
            else {
                return this.enabled;
            }
        }
        set {
            if (_uiButton != null) {
                _uiButton.isEnabled = value;
            }
            else if (_uiImageButton != null) {
                _uiImageButton.isEnabled = value;
            }
            else {
                this.enabled = value;
            }
        }
    } 
    
    /// <summary>
    /// Components are matched by exact type, so a subclass of the three skipped widget types is
    /// still toggled. Button types also get isEnabled set, and every remaining component, this
    /// receiver included, has its enabled flag set.
    /// </summary>
    public virtual void SetEnableButton(bool isEnabled) {
        var components = this.GetComponents<MonoBehaviour>();
        for (int i = 0; i < components.Length; i++) {
            if (components[i].GetType() != typeof(UISprite) &&
                components[i].GetType() != typeof(UITexture) &&
                components[i].GetType() != typeof(UILocalizeTexture)) {
                if (components[i].GetType() == typeof(UIButton)) {
                    (components[i] as UIButton).isEnabled = isEnabled;
                }
                else if (components[i].GetType() == typeof(UIImageButton)) {
                    (components[i] as UIImageButton).isEnabled = isEnabled;
                }
                components[i].enabled = isEnabled;
            }
        }       
    }
    
    public virtual void SetButtonAlpha(float alpha) {
        // GetComponentsInChildren includes this object itself and, by default, only active
        // children.
        var widgets = this.GetComponentsInChildren<UIWidget>();
        for (int i = 0; i < widgets.Length; i++) {
            widgets[i].alpha = alpha;
        }
    }

    protected virtual void Awake() {
        _sceneManager = SceneManager.Instance;
        
        _uiButton = GetComponent<UIButton>();
        _uiImageButton = GetComponent<UIImageButton>();
    }
    
    /// <summary>
    /// Checks once per frame until the scene manager reports ready, then yields what its sync call
    /// returns.
    /// </summary>
    protected virtual IEnumerator Start() {
        while (!SceneManager.Instance.isReady) {
            yield return null;
        }
        yield return SceneManager.Instance.sync();
    }

    protected virtual void OnClick() {
    }
    
    protected void OnEventClick(MINIGAME_BUTTON minigameButton) {
        onClickButton(minigameButton);
    }
    
    protected void OnEventImageLoaded(string imagePath) {
        Debug.Log("OnEventImageLoaded = " + imagePath);
        _sceneManager.currentPopup.EnableButtons();
        onImageLoaded(imagePath);
    }
    
    protected void OnEventImageCancelled() {
        _sceneManager.currentPopup.EnableButtons();
        onImageCancelled();
    }
    
    protected void OnEventImageFailed() {
        _sceneManager.currentPopup.EnableButtons();
        onImageFailed();
    }
    
    public virtual void OnSelected() {}
}
