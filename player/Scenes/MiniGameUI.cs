// The minigame frame, Prefabs/MiniGameUI (MinigameManager puts it under the UICamera named "Camera" of each minigame scene):
// MiniGameScene with its positions, star popup, end popup (Play again, Map, Backpack), Close and Done, the fiesta trio, the star counter and MiniGameEndTutorial.
using UnityEngine;

namespace Scenes
{
	public static class MiniGameUI
	{
		public static void Register()
		{
			Engine.RegisterPrefab("Prefabs/MiniGameUI", BuildMiniGameUI);
		}

		static GameObject BuildMiniGameUI()
		{
			GameObject ui = Build.Obj("MiniGameUI");
			ui.layer = LayerMask.NameToLayer("UI");
			Build.Add<UIPanel>(ui).depth = 50;
			MiniGameScene scene = Build.Add<MiniGameScene>(ui);
			// the anchors a minigame may pin to its own screen (Purple Planet sets their container)
			foreach (string anchor in new string[] { "AnchorBottomRight", "AnchorCenter", "AnchorTopLeft", "AnchorTopRight" })
			{
				Build.Add<UIAnchor>(Build.Obj(anchor, ui.transform));
			}

			// the star counter (StarObject's label), where the tapped stars fly to
			GameObject counter = Widgets.Obj(ui, "StarCounter", 520, 340);
			Build.Add<StarObject>(counter);
			UISprite starIcon = Widgets.Sprite(counter, "StarIcon", "star_icon", 0, 0);
			Widgets.Label(counter, "Label", "0", 60, 0);

			// the star popup: up to 3 stars to tap, placed at the positions
			GameObject starPopup = Widgets.Obj(ui, "StarPopup", 0, 0);
			Widgets.Sprite(starPopup, "Background", "star_popup_bg", 0, 0);
			scene.leftPosition = Widgets.Obj(starPopup, "LeftPosition", -300, 0).transform;
			scene.middleLeftPosition = Widgets.Obj(starPopup, "MiddleLeftPosition", -150, 0).transform;
			scene.middlePosition = Widgets.Obj(starPopup, "MiddlePosition", 0, 0).transform;
			scene.middleRightPosition = Widgets.Obj(starPopup, "MiddleRightPosition", 150, 0).transform;
			scene.rightPosition = Widgets.Obj(starPopup, "RightPosition", 300, 0).transform;
			StarClickMinigame[] stars = new StarClickMinigame[3];
			for (int i = 0; i < stars.Length; i++)
			{
				UISprite star = Widgets.Sprite(starPopup, "Star" + (i + 1), "star_big", -300 + 300 * i, 0);
				star.width = 150;
				star.height = 150;
				Build.Box(star.gameObject, 150, 150);
				stars[i] = Build.Add<StarClickMinigame>(star.gameObject);
				stars[i].target = starIcon.transform;
			}
			scene.starPopup = starPopup;
			scene._starsClick = stars;

			// the end popup
			GameObject endPopup = Widgets.Obj(ui, "EndGamePopup", 0, 0);
			Widgets.Sprite(endPopup, "Background", "end_popup_bg", 0, 0);
			UIPlayAgainButton playAgain = Widgets.FramedButton<UIPlayAgainButton>(endPopup, "PlayAgainButton", -300, 0, "play_again_button");
			UIMapButton map = Widgets.FramedButton<UIMapButton>(endPopup, "MapButton", 0, 0, "map_button");
			map.isMiniGame = true;
			UIStickerButton backpack = Widgets.FramedButton<UIStickerButton>(endPopup, "BackpackButton", 300, 0, "backpack_button");
			backpack.isMiniGame = true;
			scene.endGamePopup = endPopup;

			UIClosePopup close = Widgets.Button<UIClosePopup>(ui, "CloseButton", -560, 340, "close_button");
			close.isMiniGame = true;
			scene.closeButton = close.gameObject;
			UIDoneButton done = Widgets.Button<UIDoneButton>(ui, "DoneButton", 540, -320, "done_button");
			done.isMiniGame = true;
			scene.doneButton = done.gameObject;

			// the fiesta trio comes up from below the bottom edge, dances, goes down
			GameObject fiestaContainer = Widgets.Obj(ui, "FiestaTrioContainer", 0, -400);
			Build.Add<RendererDepthContainer>(fiestaContainer);
			GameObject fiesta = Widgets.Obj(fiestaContainer, "FiestaTrio", 0, -500);
			UIWidget fiestaWidget = Build.Add<UIWidget>(fiesta);
			GameObject skeleton = Build.Obj("Skeleton", fiesta.transform);
			SkeletonAnimation skeletonAnimation = Build.Add<SkeletonAnimation>(skeleton);
			RendererDepthAdjustment depthAdjustment = Build.Add<RendererDepthAdjustment>(skeleton);
			FiestaTrio trio = Build.Add<FiestaTrio>(fiesta);
			Build.Set(trio, "container", fiestaWidget);
			Build.Set(trio, "skeletonAnimation", skeletonAnimation);
			Build.Set(trio, "depthAdjustment", depthAdjustment);
			scene.fiestaTrio = trio;

			MiniGameEndTutorial tutorial = Build.Add<MiniGameEndTutorial>(Build.Obj("MiniGameEndTutorial", ui.transform));
			tutorial.type = TUTORIAL.MINIGAME;
			tutorial.playAgainButton = playAgain;
			tutorial.mapButton = map;
			tutorial.backpackButton = backpack;
			return ui;
		}
	}

	// widget helpers of the minigame builders
	static class Widgets
	{
		public static GameObject Obj(GameObject parent, string name, float x, float y)
		{
			GameObject obj = Build.Obj(name, parent == null ? null : parent.transform);
			obj.transform.localPosition = new Vector3(x, y, 0f);
			return obj;
		}

		public static UISprite Sprite(GameObject parent, string name, string sprite, float x, float y)
		{
			UISprite uiSprite = Build.Add<UISprite>(Obj(parent, name, x, y));
			uiSprite.spriteName = sprite;
			return uiSprite;
		}

		public static UILabel Label(GameObject parent, string name, string text, float x, float y)
		{
			UILabel label = Build.Add<UILabel>(Obj(parent, name, x, y));
			label.text = text;
			return label;
		}

		public static UITexture Texture(GameObject parent, string name, float x, float y)
		{
			return Build.Add<UITexture>(Obj(parent, name, x, y));
		}

		// a button: sprite, UIButton, UIButtonScale, a collider and its receiver
		public static T Button<T>(GameObject parent, string name, float x, float y, string sprite) where T : UIButtonReceiver
		{
			UISprite uiSprite = Sprite(parent, name, sprite, x, y);
			uiSprite.width = 200;
			uiSprite.height = 120;
			Build.Add<UIButton>(uiSprite.gameObject);
			Build.Add<UIButtonScale>(uiSprite.gameObject);
			Build.Box(uiSprite.gameObject, 200, 120);
			return Build.Add<T>(uiSprite.gameObject);
		}

		// a button with the "Frame" and "Background" its pulse tints (UIPlayAgainButton, UIMapButton, UIStickerButton)
		public static T FramedButton<T>(GameObject parent, string name, float x, float y, string sprite) where T : UIButtonReceiver
		{
			T button = Button<T>(parent, name, x, y, sprite);
			Build.Set(button, "background", Sprite(button.gameObject, "Background", sprite + "_bg", 0, 0).gameObject);
			Build.Set(button, "frame", Sprite(button.gameObject, "Frame", sprite + "_frame", 0, 0));
			return button;
		}

		// last object of a minigame scene: when the player loads the scene itself, the frame comes once the scene is awake (see DirectLoad)
		public static void FrameOnLoad(GAME_SCENE scene, string level)
		{
			FrameOnLoad frame = Build.Add<FrameOnLoad>(Build.Obj("FrameOnLoad"));
			frame.scene = scene;
			frame.level = level;
		}

		// a minigame scene's root: UIRoot with the UICamera named "Camera" that MinigameManager puts the frame under
		public static GameObject Root()
		{
			return Build.UIRoot();
		}
	}

	// Player side: gives a minigame scene the frame when the player loads it itself (the game's own entry through SceneManager already does)
	public class FrameOnLoad : MonoBehaviour
	{
		public GAME_SCENE scene;
		public string level;

		void Awake()
		{
			DirectLoad.Frame(scene, level);
		}
	}
}
