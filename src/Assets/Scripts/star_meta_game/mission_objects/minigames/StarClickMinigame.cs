/*
 * A tappable star. On its first click while enabled, it decrements the shared Constants.STAR_COUNT
 * and plays a tap sound chosen by the new count. It then spins, shrinks and tweens toward a target
 * position. When the move ends it fades and grows, deactivates its GameObject and raises the
 * static onGettingStar event. ResetPosition and OnEnable make it reusable.
 */
using UnityEngine;

public class StarClickMinigame : MonoBehaviour 
{
	public delegate void OnGettingStar();
	public static event OnGettingStar onGettingStar;

	const float TIME_TO_TARGET = 0.75f;
	const float TIME_TO_DISAPPEAR = 0.25f;

	const float ROTATION_DEGREE = 15f;
	const float END_SCALE = 0.3f;
	const float END_LARGE_SCALE = 0.75f;
    public Transform target;

	private Vector3 _startPosition;
	private TweenPosition _tweenPosition;
	private TweenAlpha _tweenAlpha;
	private UISprite _uiSprite;
	private bool _startRotation = false;
	private bool _isClicked = false;
	private Vector3 _targetPosition;

	/// <summary>
	/// Awake runs before the first OnEnable, so _uiSprite is already set here. Clearing _isClicked
	/// lets a reactivated star be clicked again.
	/// </summary>
	void OnEnable()
	{
		_uiSprite.alpha = 1f;
		_startRotation = false;
		_isClicked = false;
	}

	void OnFinishedPosition()
	{
		EventDelegate.Remove(_tweenPosition.onFinished, OnFinishedPosition);
		_startRotation = false;
		transform.localEulerAngles = Vector3.zero;
		// The disappear phase lasts 0.25 seconds, fading out while growing back to 0.75 scale.
		_tweenAlpha = TweenAlpha.Begin(gameObject, TIME_TO_DISAPPEAR, 0f);
		TweenScale.Begin(gameObject, TIME_TO_DISAPPEAR, new Vector3(END_LARGE_SCALE, END_LARGE_SCALE, END_LARGE_SCALE));
		EventDelegate.Add(_tweenAlpha.onFinished, OnFinishedAlpha, true);
	}
	
	void OnFinishedAlpha()
	{
		EventDelegate.Remove(_tweenAlpha.onFinished, OnFinishedAlpha);
		// Deactivating before raising the event leaves the star hidden by the time listeners
		// react.
		gameObject.SetActive(false);
		onGettingStar();
	}
	
	void OnClick()
	{
		// _isClicked blocks repeat clicks during the flight. Only OnEnable clears it.
		if(enabled && !_isClicked)
		{
			_isClicked = true;
			Constants.STAR_COUNT--;
			
			// Only the counts 2, 1 and 0 play a sound, and any other count is silent. For example,
			// a count of 3 drops to 2 and plays the first tap sound.
			if(Constants.STAR_COUNT == 2)
			{
				AudioManager.Play("Audio/SFX/StarMetaGame/Tapping the Star_SFX_01", SoundType.SFX);
			}
			else if(Constants.STAR_COUNT == 1)
			{
				AudioManager.Play("Audio/SFX/StarMetaGame/Tapping the Star_SFX_02", SoundType.SFX);
			}
			else if(Constants.STAR_COUNT == 0)
			{
				AudioManager.Play("Audio/SFX/StarMetaGame/Tapping the Star_SFX_03", SoundType.SFX);
			}
			
			_tweenPosition = TweenPosition.Begin(gameObject, TIME_TO_TARGET, _targetPosition);
			_startRotation = true;
			TweenScale.Begin(gameObject, TIME_TO_TARGET, new Vector3(END_SCALE, END_SCALE, END_SCALE));
			EventDelegate.Add(_tweenPosition.onFinished, OnFinishedPosition, true);
		}
	}

	void Awake()
	{
		_uiSprite = GetComponent<UISprite>();
		_startPosition = transform.localPosition;
		// The target point is computed once here. Moving the target or its parent later does not
		// change where the star flies.
		_targetPosition = target.localPosition + target.parent.localPosition;
	}

	void FixedUpdate()
	{
		if(enabled && _startRotation)
		{
			transform.Rotate(transform.forward, ROTATION_DEGREE);
		}
	}

	public void ResetPosition()
	{
		// Activating an inactive object runs OnEnable, which resets the click and rotation flags.
		gameObject.SetActive(true);

		if(_uiSprite == null)
		{
			_uiSprite = GetComponent<UISprite>();
		}

		_uiSprite.alpha = 1f;

		transform.localPosition = _startPosition;
		transform.localEulerAngles = Vector3.zero;
		transform.localScale = Vector3.one;
	}

	public void SetDepth(int depth)
	{
		// Fetches the sprite lazily, because this can be called before the object has ever been
		// active and Awake has run.
		if(_uiSprite == null)
		{
			_uiSprite = GetComponent<UISprite>();
		}

		_uiSprite.depth = depth;
	}
}
