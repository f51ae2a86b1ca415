/*
 * Animates a daily reward reveal in three stages. PlayIntro grows a white glow while a coroutine
 * scales in the background, item and stars and then fades in the center. When the glow finishes,
 * StartLoop pulses the glow and center alpha without end, and each finished glow tween picks the
 * next targets. PlayOuttro cancels the loop, briefly sets a full center and no glow, then shrinks
 * the whole container to zero and raises onCompletedIntroPage.
 */
using UnityEngine;
using System.Collections;

public class DailyImageManager : MonoBehaviour {

    public delegate void OnCompletedIntroPage();
    public static event OnCompletedIntroPage onCompletedIntroPage;

    public AnimationCurve easeIn;
    public AnimationCurve easeOut;

    public UISprite background;
    public UISprite center;
    public UISprite whiteGlow;
    public UITexture item;

    private DailyStars _dailyStar;
    
    private TweenScale _tweenScale;
    private TweenAlpha _tweenAlpha;
    private float _alpha;
    private float _alphaCenter;

    /// <summary>
    /// The container's starting scale, set in Awake; the outro later tweens it to zero.
    /// </summary>
    private const float CONTAINER_SCALE = 1.3f;

    private string _itemName;

    private void OnCompleteWhiteGlow()
    {
        EventDelegate.Remove(_tweenScale.onFinished, OnCompleteWhiteGlow);
        _alpha = 0f;
        _alphaCenter = 0.5f;
        StartLoop();
    }

    private void OnCompleteLoopWhiteGlow()
    {
        EventDelegate.Remove(_tweenAlpha.onFinished, OnCompleteLoopWhiteGlow);

        // The targets alternate. After the intro the loop runs glow 0 with center 0.5, then 0.5
        // with 1, then 0 with 0.85, then 0.5 with 1 again, and so on.
        if(_alpha == 0f){
            _alpha = 0.5f;
            _alphaCenter = 1f;
        }else{
            _alpha = 0f;
            _alphaCenter = 0.85f;
        }

        StartLoop();
    }

    private void OnCompleteLoop()
    {
        EventDelegate.Remove(_tweenAlpha.onFinished, OnCompleteLoop);
        whiteGlow.gameObject.SetActive(false);
        _tweenScale = TweenScale.Begin(gameObject, 1f, Vector3.zero);
        _tweenScale.animationCurve = easeOut;
        EventDelegate.Add(_tweenScale.onFinished, OnCompleteOutTro, true);
    }

    private void OnCompleteOutTro()
    {
        EventDelegate.Remove(_tweenScale.onFinished, OnCompleteOutTro);   
        onCompletedIntroPage();
    }

    private void StartLoop()
    {
        // The center tweens over 1 second and the glow over 0.7, but only the glow tween drives
        // the next step.
        TweenAlpha.Begin(center.gameObject, 1f, _alphaCenter);
        _tweenAlpha = TweenAlpha.Begin(whiteGlow.gameObject, 0.7f, _alpha);
        EventDelegate.Add(_tweenAlpha.onFinished, OnCompleteLoopWhiteGlow, true);
    }

	private void OnDestroy()
	{
		if(item != null && item.mainTexture != null){
			// Frees the texture that LoadItem loaded from Resources.
			Resources.UnloadAsset(item.mainTexture);
		}
	}

	void Awake()
    {
        _dailyStar = GetComponentInChildren<DailyStars>();
        transform.localScale = new Vector3(CONTAINER_SCALE, CONTAINER_SCALE, 1f);
    }

    /// <summary>
    /// Every part starts hidden or at zero scale so that the intro can grow it from nothing.
    /// </summary>
    void Start()
    {
        center.alpha = 0f;
        center.gameObject.SetActive(false);
        whiteGlow.alpha = 1f;
        whiteGlow.transform.localScale = Vector3.zero;
        background.transform.localScale = Vector3.zero;
        item.transform.localScale = Vector3.zero;
        _dailyStar.transform.localScale = Vector3.zero;
    }

    public void LoadItem(string itemName)
    {
		string whichRes = string.Empty;
		// Picks the RD or HD folder from the device's screen asset class, giving a path such as
		// Textures/HD/DailyItems/ followed by the item name.
		if(DeviceInfo.SHARE.SCREEN == SCREEN_ASSET.RD){
			whichRes = "RD";
		}else{
			whichRes = "HD";
		}

        _itemName = itemName;
        item.mainTexture = Resources.Load("Textures/" + whichRes + "/DailyItems/" + _itemName) as Texture2D;
    }

    public void PlayIntro()
    {
        _tweenScale = TweenScale.Begin(whiteGlow.gameObject, 0.9f, Vector3.one);
        _tweenScale.animationCurve = easeIn;
        EventDelegate.Add(_tweenScale.onFinished, OnCompleteWhiteGlow, true);
        StartCoroutine(WaitForBackground());
    }

    public void PlayOuttro()
    {
        // Stops the intro coroutine and unhooks both loop callbacks and the intro's glow callback,
        // so none of them can restart the loop once the outro begins.
        StopAllCoroutines();
        if (_tweenAlpha != null) {
            EventDelegate.Remove(_tweenAlpha.onFinished, OnCompleteLoop);
            EventDelegate.Remove(_tweenAlpha.onFinished, OnCompleteLoopWhiteGlow);
        }
        EventDelegate.Remove(_tweenScale.onFinished, OnCompleteWhiteGlow);
        _dailyStar.StopAnimations();
        TweenAlpha.Begin(center.gameObject, 0.1f, 1f);
        _tweenAlpha = TweenAlpha.Begin(whiteGlow.gameObject, 0.1f, 0f);
        EventDelegate.Add(_tweenAlpha.onFinished, OnCompleteLoop, true);   
    }

    private IEnumerator WaitForBackground(){
        yield return new WaitForSeconds(0.25f);
        TweenScale.Begin(background.gameObject, 0.7f, Vector3.one);
        TweenScale.Begin(item.gameObject, 0.7f, Vector3.one);
        TweenScale.Begin(_dailyStar.gameObject, 0.7f, Vector3.one);
        yield return new WaitForSeconds(.75f);
        _dailyStar.PlayAnimations();
        center.gameObject.SetActive(true);
        TweenAlpha.Begin(center.gameObject, 0.2f, 1f);

        yield return SceneManager.Instance.sync();
    }
}
