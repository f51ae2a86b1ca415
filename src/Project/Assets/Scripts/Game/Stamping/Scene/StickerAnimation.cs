/*
 * Controls one sticker on the sticker page. It loads the sticker's Spine skeleton, or a static
 * star texture when the object has no SkeletonAnimation, then waits until the mesh has non-zero
 * bounds before it sizes a trigger collider, computes clamp limits and shows the renderer. Once
 * _isFirstDropSticker is set, touch gestures drive it. Pan moves are clamped and stored in
 * _newPosition, which Update applies each frame. A raycast decides whether the sticker is over the
 * trash can, and on release the sticker is either removed from the StickerScene or its transform
 * is saved to user data. Loading and placement go through Initialize, FirstDropSticker,
 * LoadSticker, LoadItemOfTheDay or InitializeTutorial.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TouchScript;
using TouchScript.Events;
using TouchScript.Gestures;
using UnityEngine;
using Spine;

/**************************
 * 
 * Sticker Object
 * 
 **************************/

[RequireComponent(typeof(DepthAdjustment))]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(BoxCollider))]
public class StickerAnimation : MonoBehaviour, System.IComparable<StickerAnimation>
{
	/// <summary>
	/// Render depth for a sticker fresh from the tray. FRONT_DEPTH - 60, which is 3090, is the
	/// default queue for the daily item and the tutorial sticker.
	/// </summary>
	private const int FRONT_DEPTH = 3150;
	private const int DEFAULT_DEPTH = 3010;
	/// <summary>
	/// Z step per depth level in BringToFront; higher depths give more negative z.
	/// </summary>
	private const float MIN_DEPTH = -10.0f;

	public delegate void OnStickerLoaded(LEVEL level);

	/// <summary>
	/// Raised with the sticker's level after a saved sticker is restored and added to the scene,
	/// from LoadSticker or WaitForLoading.
	/// </summary>
	public static event OnStickerLoaded onStickerLoaded;
	/// <summary>
	/// Filters the pan raycast; a hit on a collider tagged "StickerFrame" counts as hovering the
	/// trash can.
	/// </summary>
	public LayerMask layerMask;

	private StickerScene _stickerScene;

	private SkeletonAnimation _skeletonAnimation;
	private DepthAdjustment _depthAdjustment;
	private Spine.AnimationState _spineState;

	private TapGesture _tapGesture;
	private PanGesture _panGesture;
	private ScaleGesture _scaleGesture;
	private RotateGesture _rotateGesture;

	/// <summary>
	/// Local-position bounds for x and y, recomputed by UpdateLimitScreen from mesh bounds, scale
	/// and screen size.
	/// </summary>
	private Vector2 _limitMinScreen;
	private Vector2 _limitMaxScreen;

	private BoxCollider _boxCollider;

	private string _stickerName;
	private bool _isMeshReady;
	/// <summary>
	/// Gates tap, pan, scale handling and the Update clamp. It is set by SetCollider and
	/// EnableGestureEvent and cleared by Start and DisableGestureEvent.
	/// </summary>
	private bool _isFirstDropSticker;
	private bool _isOverTrash;
	/// <summary>
	/// Blocks a second tap animation until Spine reports completion in OnSpineCompleted.
	/// </summary>
	private bool _isClicked;
	private bool _isItemOfTheDay;
	/// <summary>
	/// Position that Update writes every frame while gestures are active. Code that moves the
	/// transform must refresh it, as SetCollider and BringToFront do, or Update snaps the sticker
	/// back.
	/// </summary>
	private Vector3 _newPosition;

	private UITrashCan _trashCan;
	private Mesh _mesh;

	/// <summary>
	/// The min and max bounds are compared by sqrMagnitude, so a scale of (1.6,1.6,1.6) with
	/// sqrMagnitude 7.68 exceeds 6.75 and is reset to the full _maxScale vector.
	/// </summary>
	private Vector3 _minScale = new Vector3(0.5f, 0.5f, 0.5f);
	private Vector3 _maxScale = new Vector3(1.5f, 1.5f, 1.5f);
	private Vector3 _startScale = new Vector3(0.75f, 0.75f, 0.75f);

	private UIRoot _root;
	private string _soundSFX;

	private string _saveKey;
	private StickerAniData _aniData;

	public Vector2 limitMinScreen 
	{ 
		get { return _limitMinScreen; } 
	}
	public Vector2 limitMaxScreen 
	{ 
		get { return _limitMaxScreen; } 
	}
	public bool isMeshReady 
	{ 
		get { return _isMeshReady; } 
	}
	public string stickerName 
	{ 
		get { return _stickerName; } 
	}
	public string saveKey 
	{ 
		get { return _saveKey; } 
	}
	public bool isItemOftheDay 
	{
		get { return _isItemOfTheDay; }
		set { _isItemOfTheDay = value; }
	}

	/// <summary>
	/// Orders stickers by Screen.width*0.5 minus local y. With width 1024, y=100 gives 412 and
	/// y=-100 gives 612, so the higher sticker sorts first.
	/// </summary>
	public int CompareTo(StickerAnimation compare)
	{
		if (compare == null) { return 1; }

		float distance = (Screen.width * 0.5f) - transform.localPosition.y;
		float compareDistance = (Screen.width * 0.5f) - compare.transform.localPosition.y;

		return distance.CompareTo(compareDistance);
	}

	/// <summary>
	/// Gestures are cached in Awake, which runs before OnEnable, so the fields are set here.
	/// RotateGesture gets no handler and is only toggled on and off.
	/// </summary>
	private void OnEnable()
	{
		_tapGesture.StateChanged += OnTapGesture;
		_panGesture.StateChanged += OnPanGesture;
		_scaleGesture.StateChanged += OnScaleGesture;

		if(!renderer.enabled)
			renderer.enabled = true;

		if (_trashCan == null)
			_trashCan = UnityEngine.GameObject.FindObjectOfType<UITrashCan>();
	}

	private void OnDisable()
	{
		_tapGesture.StateChanged -= OnTapGesture;
		_panGesture.StateChanged -= OnPanGesture;
		_scaleGesture.StateChanged -= OnScaleGesture;
	}

	/// <summary>
	/// Unsubscribes itself, so each accepted tap adds exactly one Complete handler and it fires
	/// once.
	/// </summary>
	private void OnSpineCompleted(object sender, CompleteArgs evt)
	{
		if (_skeletonAnimation != null)
		{
			_skeletonAnimation.state.Complete -= OnSpineCompleted;
			_isClicked = false;
		}
	}

	/// <summary>
	/// Acts only on Ended, when gestures are active and no tap animation is running. A normal
	/// sticker restarts its SFX and plays "animation" once on track 0. The item of the day stops
	/// any tutorial, plays the found sound, starts the high-five and destroys itself.
	/// </summary>
	private void OnTapGesture(object sender, GestureStateChangeEventArgs e)
	{       
		if (_isFirstDropSticker)
		{
			
			if (e.State == Gesture.GestureState.Ended) {
				if (_skeletonAnimation != null) {
					if(_isClicked == false)
					{
						_isClicked = true;

						if(_isItemOfTheDay == false)
						{
							if(_soundSFX != null)
							{
								if(AudioManager.IsPlaying(_soundSFX, SoundType.SFX))
								{
									AudioManager.GetAudioSourceByName(_soundSFX).Stop();
								}
								AudioManager.Play(_soundSFX, SoundType.SFX);
							}
							_skeletonAnimation.state.SetAnimation(0, "animation", false);
							_skeletonAnimation.state.Complete += OnSpineCompleted;
						}
						else
						{
							if(TutorialManager.Instance.currentTutorial)
							{
								TutorialManager.Instance.currentTutorial.StopTutorial();
							}
							
							AudioManager.Play("StickerPages/SP_found_explorer_sticker", SoundType.SFX);
							if(SceneManager.Instance.hiFiveAnimation != null)
							{
								SceneManager.Instance.hiFiveAnimation.StartAnimation (SHOW_STATE.DAILY);
							}
							Destroy(this.gameObject);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Limits depend on localScale, so they are recomputed when a scale ends before the new scale
	/// is saved. Update does the clamping of the scale value itself.
	/// </summary>
	private void OnScaleGesture(object sender, GestureStateChangeEventArgs e)
	{
		if (_isFirstDropSticker && !_isItemOfTheDay)
		{
			switch (e.State)
			{
				case Gesture.GestureState.Ended:
				case Gesture.GestureState.Cancelled:
					UpdateLimitScreen();
					SaveStickerData();
					break;
			}
		}
	}

	/// <summary>
	/// A one-finger pan moves the sticker and tracks trash hover. With more touches, only release
	/// is handled, so multi-touch scaling doesn't move it.
	/// </summary>
	private void OnPanGesture(object sender, GestureStateChangeEventArgs e)
	{
		if (_isFirstDropSticker && !_isItemOfTheDay)
		{
			int touchcount = Input.touchCount;

			if (touchcount == 1)
			{
				switch (e.State)
				{
					case Gesture.GestureState.Changed:
					case Gesture.GestureState.Began:
						PanGesture gesture = sender as PanGesture;

						Vector3 target = gesture.LocalDeltaPosition;

						// Adds the gesture delta, clamps x and y into the limits and keeps z, so
						// depth set by BringToFront survives dragging.
						_newPosition = transform.localPosition + target;
						_newPosition.x = Mathf.Clamp(_newPosition.x, _limitMinScreen.x, _limitMaxScreen.x);
						_newPosition.y = Mathf.Clamp(_newPosition.y, _limitMinScreen.y, _limitMaxScreen.y);

						_newPosition.z = transform.localPosition.z;

						// Hover is tracked by state, so OnHover is sent only on each transition,
						// not every frame.
						var currentRay = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
						RaycastHit rayHit;

						if (Physics.Raycast(currentRay, out rayHit, Mathf.Infinity, layerMask.value))
						{
							if (rayHit.collider.CompareTag("StickerFrame"))
							{
								if (!_isOverTrash)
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


						break;
						
					case Gesture.GestureState.Ended:
					case Gesture.GestureState.Cancelled:
						// Over the trash, the sticker is removed from the scene and the rest
						// re-sorted. Otherwise the scene is re-sorted and this sticker's transform
						// saved.
						if (_isOverTrash) {
							RemoveObject();
							_stickerScene.SortStickerInScene((LEVEL)_aniData.level);
						} else {
							_stickerScene.SortStickerInScene((LEVEL)_aniData.level);
							SaveStickerData();
						}
						break;
				}
			}
			
			else
			{
				switch (e.State)
				{
					
					case Gesture.GestureState.Ended:
					case Gesture.GestureState.Cancelled:
						if (_isOverTrash) {
							RemoveObject();
							_stickerScene.SortStickerInScene((LEVEL)_aniData.level);
						} else {
							_stickerScene.SortStickerInScene((LEVEL)_aniData.level);
							SaveStickerData();
						}
						break;
				}
			}
		}
	}   

	/// <summary>
	/// Releases the skeleton data asset assigned in CreateSticker.
	/// </summary>
	private void OnDestroy()
	{
		if (_skeletonAnimation != null && _skeletonAnimation.skeletonDataAsset != null)
		{
			Resources.UnloadAsset(_skeletonAnimation.skeletonDataAsset);
		}
	}

	/// <summary>
	/// SkeletonAnimation may be absent, and the other methods test it for null to choose the static
	/// star path.
	/// </summary>
	private void Awake()
	{
		_skeletonAnimation = GetComponent<SkeletonAnimation>();
		_depthAdjustment = GetComponent<DepthAdjustment>();

		// Touchscript
		_tapGesture = GetComponent<TapGesture>();
		_panGesture = GetComponent<PanGesture>();
		_scaleGesture = GetComponent<ScaleGesture>();
		_rotateGesture = GetComponent<RotateGesture>();

		_trashCan = UnityEngine.GameObject.FindObjectOfType<UITrashCan>();

		_isClicked = false;
		_isItemOfTheDay = false;
	}

	/// <summary>
	/// Resets the drop and trash state and starts _newPosition at the current position.
	/// </summary>
	private void Start()
	{
		_isFirstDropSticker = false;
		_isOverTrash = false;

		_newPosition = transform.localPosition;
	}

	/// <summary>
	/// While active, keeps scale within the sqrMagnitude bounds and pins the position to
	/// _newPosition.
	/// </summary>
	private void Update()
	{
		if (_isFirstDropSticker)
		{
			if (transform.localScale.sqrMagnitude > _maxScale.sqrMagnitude)
			{
				transform.localScale = _maxScale;
			}
			else if (transform.localScale.sqrMagnitude < _minScale.sqrMagnitude)
			{
				transform.localScale = _minScale;
			}

			transform.localPosition = _newPosition;
		}
	}

	/// <summary>
	/// Clears the hover highlight before asking the scene to drop this sticker; does nothing unless
	/// hovering.
	/// </summary>
	private void RemoveObject()
	{
		if (_isOverTrash)
		{
			_isOverTrash = false;
			_trashCan.SendMessage("OnHover", false);

			_stickerScene.RemoveStickerInScene((LEVEL)_aniData.level, this);
		}
	}

	/// <summary>
	/// Half the screen in UI units is Screen.width*pixelSizeAdjustment*0.5. With width 1024,
	/// adjustment 1, bounds.min.x -100 and scale 0.75, minLimitX is 75, so min x = 75-512 = -437.
	/// The mesh edge therefore stays on screen. Needs _mesh and _root set.
	/// </summary>
	private void UpdateLimitScreen()
	{
		float minLimitX = Mathf.Abs(_mesh.bounds.min.x) * transform.localScale.x;
		float maxLimitX = Mathf.Abs(_mesh.bounds.max.x) * transform.localScale.x;
		float minLimitY = Mathf.Abs(_mesh.bounds.min.y) * transform.localScale.y;
		float maxLimitY = Mathf.Abs(_mesh.bounds.max.y) * transform.localScale.y;

		_limitMinScreen = new Vector2(minLimitX - (Screen.width * _root.pixelSizeAdjustment * 0.5f), minLimitY - (Screen.height * _root.pixelSizeAdjustment * 0.5f));
		_limitMaxScreen = new Vector2((Screen.width * _root.pixelSizeAdjustment * 0.5f) - maxLimitX, (Screen.height * _root.pixelSizeAdjustment * 0.5f) - maxLimitY);
	}

	/// <summary>
	/// Stores world position and rotation with local scale under _saveKey, then persists all data.
	/// A newly created _aniData keeps its default level.
	/// </summary>
	private void SaveStickerData()
	{
		if (_aniData == null)
		{
			_aniData = new StickerAniData();
		}

		_aniData.position.Set(transform.position);
		_aniData.rotation.Set(transform.rotation);
		_aniData.localScale.Set(transform.localScale);

		_aniData.name = _stickerName;
		_aniData.key = _saveKey;

		Constants.CurrentUserData().UpdateStickerAni(_saveKey, _aniData);

		SaveLoadData.SaveData();
	}

	/// <summary>
	/// Arms all four gestures and the drop state, then saves straight away so the placed sticker is
	/// persisted.
	/// </summary>
	public void EnableGestureEvent()
	{

		if (_trashCan == null)
			_trashCan = UnityEngine.GameObject.FindObjectOfType<UITrashCan>();

		_tapGesture.enabled = true;
		_panGesture.enabled = true;
		_scaleGesture.enabled = true;
		_rotateGesture.enabled = true;

		_isFirstDropSticker = true;

		// SAVE
		SaveStickerData();
	}

	public void DisableGestureEvent()
	{
		_tapGesture.enabled = false;
		_panGesture.enabled = false;
		_scaleGesture.enabled = false;
		_rotateGesture.enabled = false;

		_isFirstDropSticker = false;
	}

	/// <summary>
	/// Builds the asset path from device type and name plus "_data". On a cache miss it loads from
	/// Resources and adds the result to the cache. The SFX path comes from the sticker's data
	/// entry.
	/// </summary>
	private void CreateSticker(Color color, int defaultQueue = -1, int depthUpdate = -1)
	{
		string _namePath = "Animations/SpineSkeleton/Stickers/[TYPE]/Data/[NAME]";
		_namePath = _namePath.Replace("[TYPE]", AssetsManager.deviceType);
		_namePath = _namePath.Replace("[NAME]", (_stickerName + "_data"));
		
		SkeletonDataAsset _data = Constants.GetSkeletonAssetByName(_namePath);
		if(_data == null)
		{
			_data = Resources.Load(_namePath) as SkeletonDataAsset;
			Constants.AddSkeletonAsset(_data);
		}
		
		_skeletonAnimation.skeletonDataAsset = _data;
		_skeletonAnimation.initialSkinName = "default";

		CreateDepth(color, defaultQueue, depthUpdate);

		_soundSFX = "StickerPages/"+Constants.stickersData[_stickerName].sfx;
	}

	/// <summary>
	/// Passing -1 skips an option: a negative queue resets the render queue and a negative depth
	/// leaves the depth unchanged.
	/// </summary>
	private void CreateDepth(Color color, int defaultQueue = -1, int depthUpdate = -1)
	{
		_depthAdjustment.Initialize(_skeletonAnimation);
		if (defaultQueue >= 0)
			_depthAdjustment.SetDefaultQueue(defaultQueue);
		else
			_depthAdjustment.ResetRenderQueue();

		if (depthUpdate >= 0)
			_depthAdjustment.UpdateDepth(depthUpdate);

		_depthAdjustment.color = color;
		_depthAdjustment.UpdateColor();
	}

	/// <summary>
	/// Places the daily item at a random point within ±25% of the screen around the origin. It
	/// stays hidden until WaitForDailyLoading finds a mesh.
	/// </summary>
	public void LoadItemOfTheDay(string name, UIRoot root, StickerScene stickerScene)
	{
		_stickerScene = stickerScene;
		_root = root;
		_stickerName = name;
		
		Color color = Color.white;
		color.a = 0.0f;

		CreateSticker(color, (FRONT_DEPTH - 60), -1);

		Vector3 startPosition = Vector3.zero;
		startPosition.x = Screen.width * UnityEngine.Random.Range(-0.25f, 0.25f);
		startPosition.y = Screen.height * UnityEngine.Random.Range(-0.25f, 0.25f);
		transform.localPosition = startPosition;

		transform.localScale = _startScale;
		_mesh = GetComponent<MeshFilter>().mesh;
		renderer.enabled = false;

		StartCoroutine(WaitForDailyLoading());
	}

	private IEnumerator WaitForDailyLoading()
	{
		// wait for load complete
		while (_mesh.bounds.size == Vector3.zero)
		{
			_mesh = GetComponent<MeshFilter>().mesh;
			yield return null;
		}
		
		UpdateLimitScreen();
		_isMeshReady = true;
		SetCollider();

		renderer.enabled = true;

		_isItemOfTheDay = true;
		Constants.isDailyItemReady = true;
		yield return SceneManager.Instance.sync();
	}

	/// <summary>
	/// Skeleton stickers restore their transform and finish in WaitForLoading. Static stars set the
	/// texture and finish synchronously, adding themselves to the scene and raising
	/// onStickerLoaded.
	/// </summary>
	public void LoadSticker(StickerAniData stickerAniData, UIRoot root, StickerScene stickerScene)
	{
		_stickerScene = stickerScene;
		_root = root;
		_aniData = stickerAniData;
		_saveKey = stickerAniData.key;
		_stickerName = _aniData.name;


		if (_skeletonAnimation != null)
		{
			Color color = Color.white;
			color.a = 0.0f;

			CreateSticker(color);

			this.transform.position = _aniData.position.Get;
			this.transform.rotation = _aniData.rotation.Get;
			this.transform.localScale = _aniData.localScale.Get;

			_mesh = GetComponent<MeshFilter>().mesh;
			renderer.enabled = false;

			StartCoroutine(WaitForLoading());
		}


		else
		{
			Color color = Color.white;
			color.a = 0.0f;

			CreateDepth(color);

			// Names other than the three stars leave the texture as it is. Assigning to
			// sharedMaterial changes every renderer that shares that material.
			switch(_stickerName)
			{
				case "starJunior":
					Constants.CheckTextureData(STICKER_LEVEL.JUNIOR);
					renderer.sharedMaterial.mainTexture = Constants.juniorStar;
					break;
				case "starGreat":
					Constants.CheckTextureData(STICKER_LEVEL.GREAT);
					renderer.sharedMaterial.mainTexture = Constants.greatStar;
					break;
				case "starSuper":
					Constants.CheckTextureData(STICKER_LEVEL.SUPER);
					renderer.sharedMaterial.mainTexture = Constants.superStar;
					break;
			}

			this.transform.position = _aniData.position.Get;
			this.transform.rotation = _aniData.rotation.Get;
			this.transform.localScale = _aniData.localScale.Get;
			_mesh = GetComponent<MeshFilter>().mesh;

			UpdateLimitScreen();
			_isMeshReady = true;
			SetCollider();

			renderer.enabled = true;
			_stickerScene.AddStickerInScene((LEVEL)_aniData.level, this);
			onStickerLoaded((LEVEL)_aniData.level);
		}
	}

	private IEnumerator WaitForLoading()
	{
		// wait for load complete
		while (_mesh.bounds.size == Vector3.zero)
		{
			_mesh = GetComponent<MeshFilter>().mesh;
			yield return null;
		}

		UpdateLimitScreen();
		_isMeshReady = true;
		SetCollider();

		renderer.enabled = true;
		_stickerScene.AddStickerInScene((LEVEL)_aniData.level, this);
		onStickerLoaded((LEVEL)_aniData.level);
		yield return SceneManager.Instance.sync();
	}

	/// <summary>
	/// Prepares a display-only sticker: no scene, collider or readiness flag is set, so gestures
	/// stay inactive.
	/// </summary>
	public void InitializeTutorial(string name)
	{
		_stickerName = name;
		CreateSticker(Color.white, (FRONT_DEPTH - 60));
		transform.localScale = _startScale;
		_root = NGUITools.FindInParents<UIRoot>(gameObject);
		_mesh = GetComponent<MeshFilter>().mesh;
	}

	/// <summary>
	/// Sets up a new sticker at FRONT_DEPTH at the start scale. Skeleton stickers become ready in
	/// WaitForMesh, static stars immediately.
	/// </summary>
	public void Initialize(string name, StickerScene stickerScene)
	{
		_isMeshReady = false;
		_stickerName = name;
		_stickerScene = stickerScene;

		if (_skeletonAnimation != null)
		{
			CreateSticker(Color.white, -1, FRONT_DEPTH);
			transform.localScale = _startScale;
			_root = NGUITools.FindInParents<UIRoot>(gameObject);
			_mesh = GetComponent<MeshFilter>().mesh;

			StartCoroutine(WaitForMesh());
		}
		else
		{
			CreateDepth(Color.white, -1, FRONT_DEPTH);
			switch(_stickerName)
			{
				case "starJunior":
					Constants.CheckTextureData(STICKER_LEVEL.JUNIOR);
					renderer.sharedMaterial.mainTexture = Constants.juniorStar;
					break;
				case "starGreat":
					Constants.CheckTextureData(STICKER_LEVEL.GREAT);
					renderer.sharedMaterial.mainTexture = Constants.greatStar;
					break;
				case "starSuper":
					Constants.CheckTextureData(STICKER_LEVEL.SUPER);
					renderer.sharedMaterial.mainTexture = Constants.superStar;
					break;
			}
			
			transform.localScale = _startScale;
			_root = NGUITools.FindInParents<UIRoot>(gameObject);
			_mesh = GetComponent<MeshFilter>().mesh;
			
			UpdateLimitScreen();
			AudioManager.Play("StickerPages/SP_tray_slide", SoundType.SFX);
			_isMeshReady = true;
		}
	}

	/// <summary>
	/// Only static-texture stickers swap their star texture here; skeleton stickers are left
	/// unchanged.
	/// </summary>
	public void UpdatePhotoSticker(string name)
	{
		if(_skeletonAnimation == null)
		{
			_stickerName = name;
			switch(_stickerName)
			{
				case "starJunior":
					Constants.CheckTextureData(STICKER_LEVEL.JUNIOR);
					renderer.sharedMaterial.mainTexture = Constants.juniorStar;
					break;
				case "starGreat":
					Constants.CheckTextureData(STICKER_LEVEL.GREAT);
					renderer.sharedMaterial.mainTexture = Constants.greatStar;
					break;
				case "starSuper":
					Constants.CheckTextureData(STICKER_LEVEL.SUPER);
					renderer.sharedMaterial.mainTexture = Constants.superStar;
					break;
			}
		}
	}

	private IEnumerator WaitForMesh()
	{
		// wait for load complete
		while (_mesh.bounds.size == Vector3.zero)
		{
			_mesh = GetComponent<MeshFilter>().mesh;
			yield return null;
		}

		UpdateLimitScreen();
		AudioManager.Play("StickerPages/SP_tray_slide", SoundType.SFX);

		_isMeshReady = true;
		yield return SceneManager.Instance.sync();
	}

	/// <summary>
	/// Builds a trigger box from the mesh bounds, 2 units thick with centre z 0. Static stars use a
	/// fixed 240x240 box centred at y 15. It also arms gestures and syncs _newPosition.
	/// </summary>
	private void SetCollider()
	{
		_boxCollider = GetComponent<BoxCollider>();
		_boxCollider.isTrigger = true;

		Vector3 center = _mesh.bounds.center;
		center.z = 0.0f;

		Vector3 size = _mesh.bounds.size;
		size.z = 2.0f;

		if (_skeletonAnimation == null)
		{
			center.y = 15.0f;
			size.x = 240.0f;
			size.y = 240.0f;
		}

		_boxCollider.center = center;
		_boxCollider.size = size;

		_isFirstDropSticker = true;
		_newPosition = transform.localPosition;
	}

	/// <summary>
	/// Takes the first free key for the current level, removes it from the pool and starts new save
	/// data tagged with that level.
	/// </summary>
	public void FirstDropSticker()
	{
		SetCollider();

		_saveKey = StickerKeyData.Instance.Data(Constants.CURRENT_LEVEL, 0);

		StickerKeyData.Instance.RemoveAt(Constants.CURRENT_LEVEL, 0);

		_aniData = new StickerAniData();

		_aniData.level = (int)Constants.CURRENT_LEVEL;
	}

	/// <summary>
	/// For depth 2, the render depth becomes 3 and z = 3*-10 + -10 = -40; depth 0 gives z -20.
	/// _newPosition is updated so Update keeps the new z.
	/// </summary>
	public void BringToFront(int depth = 0)
	{
		_depthAdjustment.UpdateDepth(depth + 1);

		float pos_z = (depth + 1) * MIN_DEPTH;
		Vector3 newPos = transform.localPosition;
		newPos.z = pos_z + MIN_DEPTH;
		transform.localPosition = newPos;
		this._newPosition = transform.localPosition;
	}
}
