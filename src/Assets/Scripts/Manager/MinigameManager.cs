/*
 * Persistent singleton that waits for a mini-game level to load, adds the shared MiniGameUI prefab
 * under the camera named "Camera", and forwards star, button and end-game calls to the resulting
 * MiniGameScene. Those calls need _scene, which is set only when WaitForLevelLoaded completes.
 */
using UnityEngine;
using System.Collections;

public class MinigameManager : MonoBehaviour {
	private static GameObject _minigameUI;
	private static MinigameManager _instance;
	private MiniGameScene _scene;
	private UIPanel _panel;
	
	public static MinigameManager Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<MinigameManager>();
				if (_instance == null) {
					GameObject obj = new GameObject("MinigameManager");
					_instance = obj.AddComponent<MinigameManager>();
				}
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// Clears _instance so the next access to Instance creates a new manager; the static
	/// _minigameUI prefab is kept.
	/// </summary>
	public static void Destroy() {
		if (_instance != null) {
			_instance.StopAllCoroutines();
			DestroyImmediate(_instance.gameObject);
			Resources.UnloadUnusedAssets();
			_instance = null;
		}
	}

	public static void InitPrefab() {
		if (_minigameUI == null) {
			_minigameUI = Resources.Load("Prefabs/MiniGameUI", typeof(GameObject)) as GameObject;
		}
	}

	private void Awake() {
		DontDestroyOnLoad(gameObject);
	}
	
	#region Minigame Manager Functions
	public void EarnStar(int stars) {
		_scene.SetStarPosition(stars);
	}
	
	public void ShowCloseButton() {
		_scene.ShowCloseButton();
	}

	public void ShowDoneButton() {
		_scene.ShowDoneButton();
	}
	
	/// <summary>
	/// Returns whether the star popup was showing, and if so skips collecting the star.
	/// </summary>
	public bool ClickCloseButton() {
		bool isDone = _scene.starPopup.activeSelf;
		if (isDone) {
			_scene.SkipCollectStar();
		}
		return isDone;
	}
	
	public void GameCompleted() {
		UICamera.current.allowMultiTouch = true;
		_scene.closeButton.SetActive(false);
		// The end popup is subscribed before MoveOn so that it runs when donePlaying fires.
		_scene.fiestaTrio.donePlaying += _scene.ShowEndGamePopup;
		_scene.fiestaTrio.MoveOn();
	}

	public void PlayAgain() {
		_scene.PlayAgain();
	}
	#endregion
	
	#region Private Functions
	public void CheckingLevelLoaded(string levelName) {
		InitPrefab();

		StartCoroutine(WaitForLevelLoaded(SceneManager.Instance.gameScene, levelName));
	}
	
	public void CheckingLevelLoaded(GAME_SCENE scene, string levelName) {
		InitPrefab();

		StartCoroutine(WaitForLevelLoaded(scene, levelName));
	}
	
	private IEnumerator WaitForLevelLoaded(GAME_SCENE scene, string levelName) {
		// Polls each frame until the loaded level matches.
		while (Application.loadedLevelName != levelName) {
			yield return null;
		}

		UICamera[] uiCameras = FindObjectsOfType<UICamera>();
		UICamera uiCamera = null;
		for (int i=0; i<uiCameras.Length; i++) {
			if (uiCameras[i].name == "Camera") {
				uiCamera = uiCameras[i];
				break;
			}
		}
		_scene = NGUITools.AddChild(uiCamera.gameObject, _minigameUI).GetComponent<MiniGameScene>();

		SceneManager.Instance.gameScene = scene;
			
		// gameScene is set first, so this AssetsManager's Start chooses this scene's atlases.
		GameObject assetsManager = new GameObject("AssetsManager");
		assetsManager.AddComponent<AssetsManager>();

		_panel = _scene.GetComponent<UIPanel>();
		_panel.ParentHasChanged();
		StarManager.UpdateStar();

		yield return SceneManager.Instance.sync();
	}
	#endregion
}
