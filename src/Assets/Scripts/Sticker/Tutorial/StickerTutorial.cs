using UnityEngine;

// The sticker page's tutorial (TUTORIAL.STICKER): each reminder runs the next hint whose flag
// the sticker scene has set (tray drag, resize, tray swipe, trash can).
public class StickerTutorial : TutorialClass
{
	private const int HINTS = 4;

	public StickerTutorialController controller;

	private int _hint;

	public override void StartTutorial()
	{
		_hint = 0;
		base.StartTutorial();
	}

	public override void DoInvoke()
	{
		for (int i = 0; i < HINTS; i++)
		{
			int hint = _hint;
			_hint = (_hint + 1) % HINTS;

			if (hint == 0 && Constants.shouldPlayStickerTrayTut)
			{
				controller.DragStickerTutorial();
				return;
			}
			if (hint == 1 && Constants.shouldPlayStickerResizeTut)
			{
				controller.ResizeStickerTutorial();
				return;
			}
			if (hint == 2 && Constants.shouldPlayStickerSwipeTut)
			{
				controller.SwipeStickerTutorial();
				return;
			}
			if (hint == 3 && Constants.shouldPlayRemoveStickerTut)
			{
				controller.RemoveStickerTutorial();
				return;
			}
		}
	}
}
