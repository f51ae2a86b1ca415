using UnityEngine;

// The tutorial's finger: taps the tray button, then drags the tray's first sticker onto the page.
public class Finger : MonoBehaviour
{
	public Transform trayButton;
	public StickerScene stickerScene;
	public Vector3 dropPosition = new Vector3(0f, 150f, 0f);
	public float dragTime = 1.5f;

	public void SettingOpenClickPosition()
	{
		transform.position = trayButton.position;
	}

	public void SettingDragPosition()
	{
		PlaceSticker sticker = stickerScene.firstSticker;
		if (sticker != null)
		{
			transform.position = sticker.transform.position;
		}
	}

	public float StartDragPosition()
	{
		TweenPosition.Begin(gameObject, dragTime, dropPosition);
		return dragTime;
	}

	public void SettingCloseClickPosition()
	{
		transform.position = trayButton.position;
	}
}
