/*
 * Persistent singleton loading overlay that shows or hides itself and moves its UI panel between
 * two render queues.
 */
using UnityEngine;

public class LoadingManager : MonoBehaviour {
	const int DEPTH_HI = 18000;
	const int DEPTH_LOW = 1900;
	private static LoadingManager _instance;
	private UIPanel _panel;

	#region Public Parameters & Public Functions
	public static LoadingManager Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<LoadingManager>();
				if (_instance == null) {
					// With no instance in the scene, one is instantiated from the UILoading
					// prefab, which must carry this component.
					GameObject obj = Object.Instantiate(Resources.Load("Prefabs/UILoading", typeof(GameObject))) as GameObject;
					_instance = obj.GetComponent<LoadingManager>();
				}
			}
			return _instance;
		}
	}
	
	public void ShowLoading() {
		gameObject.SetActive(true);
	}

	public void HideLoading() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The panel is fetched again if it was not cached. The mini-game setting starts the panel's
	/// render queue at 18000 instead of 1900.
	/// </summary>
	public void ChangeDepthForMiniGame() {
		if (_panel == null) {
			_panel = GetComponentInChildren<UIPanel>();
		}
		_panel.startingRenderQueue = DEPTH_HI;
	}

	public void ChangeDepthForUI() {
		if (_panel == null) {
			_panel = GetComponentInChildren<UIPanel>();
		}
		_panel.startingRenderQueue = DEPTH_LOW;
	}
	#endregion

	#region Private Functions
	private void Awake() {
		DontDestroyOnLoad(gameObject);
		_panel = GetComponentInChildren<UIPanel>();
	}
	#endregion
}
