using UnityEngine;

// A UISpriteAnimation that keeps the sprite's size instead of snapping it to each frame's pixel size.
public class UISpriteAnimationNoPixelPerfect : UISpriteAnimation {

	protected override void Start() {
		mSnap = false;
		base.Start();
	}
}
