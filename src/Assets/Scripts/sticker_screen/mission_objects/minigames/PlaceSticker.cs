/*
 * A sticker-palette item that turns a press into a draggable sticker. OnPress records the touch
 * and the press time, and Update then decides whether the gesture is a sticker drag. CreateSticker
 * instantiates the normal or star prefab under AnchorCenter, hidden until its mesh is ready.
 * OnDrag moves the sticker inside its screen limits and shows trash hover while it is over a
 * StickerFrame collider. On release the sticker is destroyed over the frame or added to the
 * current level. When the level already holds MAX_STICKERS, the same gesture only plays a voice
 * line.
 */
using UnityEngine;
using System.Collections;

public class PlaceSticker : MonoBehaviour, System.IComparable<PlaceSticker>
{
	public GameObject stickerAnimationPrefab;
	public GameObject stickerAnimationStarPrefab;
	public LayerMask layerMask;

	const float START_DRAG_DISTANCE = 4f;
	const float HOLD_BUTTON_TIME = 0.25f;

	private bool _isOverTrash = false;
	private GameObject _sticker;
	private GameObject _centerParent;
	private StickerScene _stickerScene;
	private StickerAnimation _stickerAnimation;
	private UIDragScrollView _uiDragScrollView;
	private string _stickerName = string.Empty;
	private UIRoot _root;
	private UITrashCan _trashCan;

	private Vector2 _startPos = Vector2.zero;
	private float _startPress = 0f;
	private int _index = 0;
	private bool _isStar = false;

	UICamera.MouseOrTouch mouseOrTouch;

	public string stickerName 
	{
		get { return _stickerName; }
		set { _stickerName = value; }
	}

	public int index
	{
		get { return _index; }
		set { _index = value; }
	}
	
	public bool isStar
	{
		get { return _isStar; }
		set { _isStar = value; }
	}
	
	/// <summary>
	/// A null argument makes this instance compare greater, so nulls sort first. Everything else is
	/// ordered by index.
	/// </summary>
	public int CompareTo(PlaceSticker compare)
	{
		if(compare == null)
		{
			return 1;
		}
		
		return this.index.CompareTo(compare.index);
	}
	
	/// <summary>
	/// Builds a tutorial instance from the non-star prefab and parents it to the given transform.
	/// The caller owns the returned object.
	/// </summary>
	public GameObject GetSticker(Transform parent)
	{
		GameObject sticker_go = Instantiate(stickerAnimationPrefab) as GameObject;
		sticker_go.transform.parent = parent;
		StickerAnimation stickerAnimation = sticker_go.GetComponent<StickerAnimation>();
		stickerAnimation.InitializeTutorial(_stickerName);
		return sticker_go;
	}

	void OnEnable()
	{
		 // Re-finds references that are missing on enable, such as after the found objects were
		 // destroyed.
		 if(_centerParent == null)
		{
			_centerParent = GameObject.Find("StickerScreen/AnchorCenter");
		}
		
		if(_trashCan == null)
		{
			_trashCan = FindObjectOfType<UITrashCan>();
		}
	}
	
	void Awake()
	{
		_uiDragScrollView = GetComponent<UIDragScrollView>();
		_centerParent = GameObject.Find("StickerScreen/AnchorCenter");
		// AnchorCenter must exist and have a StickerScene among its parents, or later handlers
		// will fail.
		_stickerScene = _centerParent.GetComponentInParents<StickerScene>();
		_trashCan = FindObjectOfType<UITrashCan>();
	}

	IEnumerator Start()
	{
		while(!SceneManager.Instance.isReady)
		{
			yield return null;
		}

		_startPress = 0f;
		_isOverTrash = false;
		_startPos = Vector2.zero;

		// Resets gesture state only once SceneManager reports ready, then yields on its sync call.
		yield return SceneManager.Instance.sync();
	}

	void CreateSticker()
	{
		_stickerScene.ResetEventTimer();
		
		_startPos = Vector2.zero;
		// Turning off drag-scrolling sends later drags to OnDrag to move the sticker, not to the
		// palette list.
		_uiDragScrollView.enabled = false;
		_stickerScene.DisableStickerInScene();
		
		if(!isStar)
		{
			_sticker = Instantiate(stickerAnimationPrefab) as GameObject;
		}
		else
		{
			_sticker = Instantiate(stickerAnimationStarPrefab) as GameObject;
		}
		
		_sticker.transform.parent = _centerParent.transform;
		
		_root = NGUITools.FindInParents<UIRoot>(gameObject);
		_stickerAnimation = _sticker.GetComponent<StickerAnimation>();
		_stickerAnimation.Initialize(_stickerName, _stickerScene);
		
		// The two world positions are summed and divided by the root's x scale to get a local
		// position under AnchorCenter. Only x is used, so uniform root scaling is assumed.
		Vector3 position = _centerParent.transform.position + transform.position;
		_sticker.transform.localPosition = position / _root.transform.localScale.x;
		_sticker.renderer.enabled = false;
	}

	void Update()
	{
		if(ListAnimationData.Instance.Count(Constants.CURRENT_LEVEL) < StickerScene.MAX_STICKERS)
		{
			// A non-zero _startPress means a press is waiting for a decision.
			if(_startPress != 0f && mouseOrTouch != null)
			{
				float diff = Time.time - _startPress;
				Vector2 diffPos = mouseOrTouch.pos - _startPos;
				
				// A mostly vertical move starts a sticker at once. For example, a press at
				// (100,200) moving to (102,210) gives dx 2 and dy 10, which creates it. A move to
				// (110,200) fails both tests, and after 0.25 seconds the press is dropped, leaving
				// the horizontal drag to the scroll view.
				if(Mathf.Abs(diffPos.x) <= START_DRAG_DISTANCE && Mathf.Abs(diffPos.y) > START_DRAG_DISTANCE)
				{
					_startPress = 0f;
					CreateSticker();
				}
				else if(diff >= HOLD_BUTTON_TIME)
				{
					_startPress = 0f;
					if(Mathf.Abs(diffPos.x) <= START_DRAG_DISTANCE)
					{
						CreateSticker();
					}
				}
			}
			
			// Once the mesh is ready the sticker is shown, and the trash can is told to show hover
			// right away, before any raycast.
			if(_sticker != null && _root != null && _stickerAnimation != null && _stickerAnimation.isMeshReady && !_sticker.renderer.enabled)
			{
				_sticker.renderer.enabled = true;
				
				if(!_isOverTrash)
				{
					_isOverTrash = true;
					_trashCan.SendMessage("OnHover", true);
				}
			}
		}
		else
		{
			// With the level full the same gesture tests run, but they clear the press state and
			// play a voice line instead of creating a sticker. The voice line plays once per press
			// because _startPress is cleared.
			if(_startPress != 0f && mouseOrTouch != null)
			{
				float diff = Time.time - _startPress;
				Vector2 diffPos = mouseOrTouch.pos - _startPos;
				
				if(Mathf.Abs(diffPos.x) <= START_DRAG_DISTANCE && Mathf.Abs(diffPos.y) > START_DRAG_DISTANCE)
				{
					_startPress = 0f;
					_startPos = Vector2.zero;
					_sticker = null;
					mouseOrTouch = null;
					AudioManager.StopAndClearQueue();
					AudioManager.StopSoundOfType(SoundType.VO);
					AudioManager.Play("StickerPages/GBW_ST_16", SoundType.VO);
				}
				else if(diff >= HOLD_BUTTON_TIME)
				{
					_startPress = 0f;
					if(Mathf.Abs(diffPos.x) <= START_DRAG_DISTANCE)
					{
						_startPos = Vector2.zero;
						_sticker = null;
						mouseOrTouch = null;
						AudioManager.StopAndClearQueue();
						AudioManager.StopSoundOfType(SoundType.VO);
						AudioManager.Play("StickerPages/GBW_ST_16", SoundType.VO);
					}
				}
			}
		}
	}
	
	void OnPress(bool isDown)
	{
		_stickerScene.ResetEventTimer();
		
		if (isDown)
		{
			mouseOrTouch = UICamera.currentTouch;
			_startPos = mouseOrTouch.pos;
			_startPress = Time.time;
		}
		else
		{
			if(_sticker != null)
			{
				if(_isOverTrash)
				{
					_isOverTrash = false;
					_trashCan.SendMessage("OnHover", false);
				}
				
				// Raycasts from the release point against layerMask. A StickerFrame hit throws the
				// sticker away.
				Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
				RaycastHit hit;
				
				if(Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask.value))
				{
					if(hit.collider.CompareTag("StickerFrame"))
					{
						Destroy(_sticker);
						_stickerScene.EnableStickerInScene();
						_sticker = null;
						_uiDragScrollView.enabled = true;
						mouseOrTouch = null;
						AudioManager.Play("StickerPages/ClearScreenCrumple_SFX_01", SoundType.SFX);
						return;
					}
				}
				
				// Otherwise the sticker is given to the current level, dropped, registered with
				// the scene and re-sorted.
				SpineLevelManager.Instance.AddChildToLevel(Constants.CURRENT_LEVEL, _sticker.transform);
				_stickerAnimation.FirstDropSticker();
				_stickerScene.AddStickerInScene(Constants.CURRENT_LEVEL, _stickerAnimation);
				_stickerScene.SortStickerInScene(Constants.CURRENT_LEVEL);
				_stickerScene.EnableStickerInScene();
				_sticker = null;
				_uiDragScrollView.enabled = true;
			}
			else
			{
				_uiDragScrollView.enabled = true;
			}
			
			// Every release path, apart from the early return that does its own cleanup, ends with
			// the press state cleared.
			_startPos = Vector2.zero;
			_startPress = 0f;
			_sticker = null;
			mouseOrTouch = null;
		}
	}
	
	void OnDrag(Vector2 delta)
	{
		_stickerScene.ResetEventTimer();
		
		if(ListAnimationData.Instance.Count(Constants.CURRENT_LEVEL) < StickerScene.MAX_STICKERS && _sticker != null && _root != null && _stickerAnimation.isMeshReady)
		{
			if(!_sticker.renderer.enabled)
			{
				_sticker.renderer.enabled = true;
			}
			
			Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
			RaycastHit hit;
			
			if(Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask.value))
			{
				if(hit.collider.CompareTag("StickerFrame"))
				{
					if(!_isOverTrash)
					{
						_isOverTrash = true;
						_trashCan.SendMessage("OnHover", true);
					}
				}
				else
				{
					if(_isOverTrash)
					{
						_isOverTrash = false;
						_trashCan.SendMessage("OnHover", false);
					}
				}
			}
			else
			{
				if(_isOverTrash)
				{
					_isOverTrash = false;
					_trashCan.SendMessage("OnHover", false);
				}
			}
			
			// Screen-pixel deltas are scaled by pixelSizeAdjustment into UI units, then clamped to
			// the sticker's screen limits.
			Vector3 position = _sticker.transform.localPosition + ((Vector3)delta * _root.pixelSizeAdjustment);
			position.x = Mathf.Clamp(position.x, _stickerAnimation.limitMinScreen.x, _stickerAnimation.limitMaxScreen.x);
			position.y = Mathf.Clamp(position.y, _stickerAnimation.limitMinScreen.y, _stickerAnimation.limitMaxScreen.y);
			_sticker.transform.localPosition = position;
		}
	}
	
	void OnDragEnd()
	{
		_stickerScene.ResetEventTimer();
	}
}
