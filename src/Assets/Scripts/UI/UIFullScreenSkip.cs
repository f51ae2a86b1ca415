using UnityEngine;

// A tap anywhere on the screen, once ready, tells the listeners to skip (intro page, tutorials).
public class UIFullScreenSkip : MonoBehaviour {
	public delegate void OnTouchScreen();
	public static event OnTouchScreen onTouchScreen;

	public bool isReady = false;

	void Update() {
		if (isReady && Input.GetMouseButtonDown(0)) {
			isReady = false;
			if (onTouchScreen != null) {
				onTouchScreen();
			}
		}
	}
}
