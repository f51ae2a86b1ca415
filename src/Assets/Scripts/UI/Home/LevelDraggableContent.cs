/*
 * Runs the home screen's endless horizontal carousel of world items. Start lays the items out
 * SPACE_X apart with one level in the middle. Update wraps the outermost item to the opposite side
 * when an edge item nears the view, and sizes and raises each item by its distance from screen
 * center. The centering component's callback starts the centered item's loop, stops the others and
 * records its level, which LevelContent reads on click.
 */
using UnityEngine;

public class LevelDraggableContent : MonoBehaviour {
	private const float VIEWPORT_LIMIT = 0.2f;
	private const float SPACE_X = 600.0f;
	private const float LOCAL_Y = 200.0f;

	//Scaling max and min
	private const float MIN_SCALE = 0.6f;
	private const float MAX_SCALE = 1.2f;

	public LevelContent[] _levelContents;

	private UICenterOnChildCustom _uiCenterOnChildCustom;
	private UIScrollView _uiScrollView;

	private float _scaleChange;
	private float _limitLeft;
	private float _limitRight;
	private Vector3	_minLocalScale;
	private Vector3 _maxLocalScale;
	private int _leftIndex;
	private int _rightIndex;
	private Camera _uiCamera;
	private LEVEL _currentLevelName;

	public void EnableContent() {
		for(int i = 0; i < _levelContents.Length; i++) {
			_levelContents[i].enabled = true;
			_levelContents[i].SetClickable(true);
		}
	}

	public void DisableContent() {
		for(int i = 0; i < _levelContents.Length; i++) {
			_levelContents[i].enabled = false;
			_levelContents[i].SetClickable(false);
		}
	}

	void OnUpdateCenteredObject() {
		// Called by UICenterOnChildCustom when a child is centered; a disabled LevelContent is
		// ignored and leaves _currentLevelName unchanged.
		LevelContent levelContent = _uiCenterOnChildCustom.centeredObject.GetComponent<LevelContent>();

		if(levelContent.enabled) {
			for(int i = 0; i < _levelContents.Length; i++) {
				if(_levelContents[i] == levelContent) {
					// The loop starts only once the scene manager reports a ready, completed
					// current scene, and not again while already playing.
					if(SceneManager.Instance.isReady && SceneManager.Instance.isCompleted && SceneManager.Instance.currentScene != null && !levelContent.isPlayAnimation) {
						levelContent.PlayLoopAnimation();
					}
				} else {
					_levelContents[i].StopLoopAnimation();
				}
			}

			_currentLevelName = levelContent.levelName;
		}
	}

	public void StartAnimationLoop() {
		for(int i = 0; i < _levelContents.Length; i++) {
			if(_levelContents[i].levelName == _currentLevelName) {
				_levelContents[i].PlayLoopAnimation();
				break;
			}
		}
	}

	public LEVEL currentLevelName {
		get { return _currentLevelName; }
	}

	/// <summary>
	/// Wraps by one pass only: with 5 items, index 4 and page 1 give 0, but a page larger than the
	/// item count can still return an out-of-range index.
	/// </summary>
	public int GetNextIndex(int index, int page) {
		int nextIndex = index + page;
		if(nextIndex >= _levelContents.Length) {
			return nextIndex - _levelContents.Length;
		}
		return nextIndex;
	}

	/// <summary>
	/// Mirror of GetNextIndex: with 5 items, index 0 and page 1 give 4.
	/// </summary>
	public int GetLastIndex(int index, int page) {
		int lastIndex = index - page;
		if(lastIndex < 0) {
			return lastIndex + _levelContents.Length;
		}
		return lastIndex;
	}

	public int GetNextIndex(int index) {
		return GetNextIndex(index, 1);
	}

	public int GetLastIndex(int index) {
		return GetLastIndex(index, 1);
	}

	/// <summary>
	/// Offsets are the negatives of the layout in Start: Barn sits at +600, so the content moves to
	/// -600 to center it. Any other level leaves x as it is.
	/// </summary>
	public void SetCurrentLevelPosition(LEVEL level) {
		Vector3 localPosition = transform.localPosition;
		switch(level)
		{
			case LEVEL.Barn:
			{
				localPosition.x = -SPACE_X;
				break;
			}
			case LEVEL.Garden:
			{
				localPosition.x = -(SPACE_X * 2.0f);
				break;
			}
			case LEVEL.PPlanet:
			{
				localPosition.x = (SPACE_X * 2.0f);
				break;
			}
			case LEVEL.Nutty:
			{
				localPosition.x = SPACE_X;
				break;
			}
			default:
			{
				break;
			}
		}

		_uiScrollView.MoveRelative(transform.position + localPosition);
	}

	//call when script instance is being loaded
	void Awake() {
		_uiCenterOnChildCustom = GetComponentInChildren<UICenterOnChildCustom>();
		// Registers OnUpdateCenteredObject as the centering component's callback.
		_uiCenterOnChildCustom.onUpdateCenteredObject = new UICenterOnChildCustom.OnUpdateCenteredObject(OnUpdateCenteredObject);
		_uiCamera = FindObjectOfType<UICamera>().camera;
		_uiScrollView = GetComponent<UIScrollView>();
		_maxLocalScale = new Vector3(MAX_SCALE, MAX_SCALE, 1.0f);
	}
	
	//call at frame before the first update is called
	void Start() {
		for(int i = 0; i < _levelContents.Length; i++) {
			Vector3 localPosition = Vector3.zero;
			Vector3 localScale = Vector3.one;

			// Layout from left to right: PPlanet at -1200, Nutty at -600, the remaining level at
			// 0, Barn at 600, Garden at 1200. Side items start raised and small, and the two
			// outermost are recorded as _leftIndex and _rightIndex.
			switch(_levelContents[i].levelName) {
				case LEVEL.Barn:
					localPosition.x = SPACE_X;
					localPosition.y = LOCAL_Y;
					localScale = new Vector3(MIN_SCALE, MIN_SCALE, 1.0f);
					break;
				case LEVEL.Garden:
					localPosition.x = (SPACE_X * 2.0f);
					localPosition.y = LOCAL_Y;
					localScale = new Vector3(MIN_SCALE, MIN_SCALE, 1.0f);
					_rightIndex = i;
					break;
				case LEVEL.PPlanet:
					localPosition.x = -(SPACE_X * 2.0f);
					localPosition.y = LOCAL_Y;
					localScale = new Vector3(MIN_SCALE, MIN_SCALE, 1.0f);
					_leftIndex = i;
					break;
				case LEVEL.Nutty:
					localPosition.x = -SPACE_X;
					localPosition.y = LOCAL_Y;
					localScale = new Vector3(MIN_SCALE, MIN_SCALE, 1.0f);
					break;
				default:
					localScale = Vector3.one;
					break;
			}

			_levelContents[i].transform.localPosition = localPosition;
			_levelContents[i].transform.localScale = localScale;
		}

		_currentLevelName = Constants.CURRENT_LEVEL;
		_minLocalScale = new Vector3(MIN_SCALE, MIN_SCALE, 1.0f);
		_scaleChange = MIN_SCALE;
		_limitLeft = -VIEWPORT_LIMIT;
		_limitRight = 1.0f + VIEWPORT_LIMIT;
	}
	
	//call every frame
	void Update() {
		// Recycling takes the new edge item to be the neighbouring array index, so _levelContents
		// must be listed with index increasing to the right around the ring, wrapping at the end.
		Vector3	itemPositionLeft = _levelContents[_leftIndex].transform.position;
		Vector3	itemPositionRight = _levelContents[_rightIndex].transform.position;
		Vector3 itemPositionViewpointLeft = _uiCamera.WorldToViewportPoint(itemPositionLeft);
		Vector3 itemPositionViewpointRight = _uiCamera.WorldToViewportPoint(itemPositionRight);
		Vector3 itemLocalPosition = Vector3.zero;

		// When the leftmost item comes within 0.2 of the view's left edge (viewport x at or above
		// -0.2), the rightmost item is moved SPACE_X to its left and becomes the new leftmost.
		if(itemPositionViewpointLeft.x >= _limitLeft) {
			itemLocalPosition = _levelContents[_leftIndex].transform.localPosition;
			itemLocalPosition.x -= SPACE_X;
			itemLocalPosition.y = LOCAL_Y;
			_levelContents[_rightIndex].transform.localPosition = itemLocalPosition;
			_levelContents[_rightIndex].transform.localScale = _minLocalScale;
			_leftIndex = _rightIndex;
			_rightIndex = GetLastIndex(_rightIndex);
		}
		// Mirror case: once the rightmost item is at viewport x 1.2 or less, the leftmost item is
		// sent to its right.
		if(itemPositionViewpointRight.x <= _limitRight) {
			itemLocalPosition = _levelContents[_rightIndex].transform.localPosition;
			itemLocalPosition.x += SPACE_X;
			itemLocalPosition.y = LOCAL_Y;
			_levelContents[_leftIndex].transform.localPosition = itemLocalPosition;
			_levelContents[_leftIndex].transform.localScale = _minLocalScale;
			_rightIndex = _leftIndex;
			_leftIndex = GetNextIndex(_leftIndex);
		}
		
		for(int i = 0; i < _levelContents.Length; i++) {
			Vector3	itemPosition = _levelContents[i].transform.position;
			Vector3 itemPositionViewpoint = _uiCamera.WorldToViewportPoint(itemPosition);

			if((itemPositionViewpoint.x >= -0.5f) && (itemPositionViewpoint.x <= 1.5f)) {
				// lerp is 0 at screen center and 1 at either edge: x 0.5 gives y 0 and scale 1.2,
				// x 0 or 1 gives y 200 and scale 0.6, and x 1.5 gives y 400 and scale 0.
				float lerp = Mathf.Abs(itemPositionViewpoint.x - 0.5f) / 0.5f;
				Vector3 contentLocalPosition = _levelContents[i].transform.localPosition;
				Vector3 itemLocalScale = _levelContents[i].transform.localScale;

				contentLocalPosition.y = lerp * LOCAL_Y;
				itemLocalScale = _maxLocalScale - new Vector3(_scaleChange * lerp, _scaleChange * lerp, 0.0f);

				_levelContents[i].transform.localPosition = contentLocalPosition;
				_levelContents[i].transform.localScale = itemLocalScale;
			}
		}
	}
}
