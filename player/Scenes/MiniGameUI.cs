// The minigame frame, Prefabs/MiniGameUI (MinigameManager puts it under the UICamera named "Camera" of each minigame scene):
// MiniGameScene with its positions, star popup, end popup (Play again, Map, Backpack), Close and Done, the fiesta trio, the star counter and MiniGameEndTutorial; FrameOnLoad, which gives a minigame scene loaded by the player itself this frame.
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
			GameObject counter = Build.Obj(ui, "StarCounter", 520, 340);
			Build.Add<StarObject>(counter);
			UISprite starIcon = Build.Sprite(counter, "StarIcon", "star_icon", 0, 0);
			Build.Label(counter, "Label", "0", 60, 0);

			// the star popup: up to 3 stars to tap, placed at the positions
			GameObject starPopup = Build.Obj(ui, "StarPopup", 0, 0);
			Build.Sprite(starPopup, "Background", "star_popup_bg", 0, 0);
			scene.leftPosition = Build.Obj(starPopup, "LeftPosition", -300, 0).transform;
			scene.middleLeftPosition = Build.Obj(starPopup, "MiddleLeftPosition", -150, 0).transform;
			scene.middlePosition = Build.Obj(starPopup, "MiddlePosition", 0, 0).transform;
			scene.middleRightPosition = Build.Obj(starPopup, "MiddleRightPosition", 150, 0).transform;
			scene.rightPosition = Build.Obj(starPopup, "RightPosition", 300, 0).transform;
			StarClickMinigame[] stars = new StarClickMinigame[3];
			for (int i = 0; i < stars.Length; i++)
			{
				UISprite star = Build.Sprite(starPopup, "Star" + (i + 1), "star_big", -300 + 300 * i, 0);
				star.width = 150;
				star.height = 150;
				Build.Box(star.gameObject, 150, 150);
				stars[i] = Build.Add<StarClickMinigame>(star.gameObject);
				stars[i].target = starIcon.transform;
			}
			scene.starPopup = starPopup;
			scene._starsClick = stars;

			// the end popup
			GameObject endPopup = Build.Obj(ui, "EndGamePopup", 0, 0);
			Build.Sprite(endPopup, "Background", "end_popup_bg", 0, 0);
			UIPlayAgainButton playAgain = Build.Button<UIPlayAgainButton>(endPopup, "PlayAgainButton", -300, 0, "play_again_button", 200, 120, "Background Frame");
			UIMapButton map = Build.Button<UIMapButton>(endPopup, "MapButton", 0, 0, "map_button", 200, 120, "Background Frame");
			map.isMiniGame = true;
			UIStickerButton backpack = Build.Button<UIStickerButton>(endPopup, "BackpackButton", 300, 0, "backpack_button", 200, 120, "Background Frame");
			backpack.isMiniGame = true;
			scene.endGamePopup = endPopup;

			UIClosePopup close = Build.Button<UIClosePopup>(ui, "CloseButton", -560, 340, "close_button", 200, 120, "");
			close.isMiniGame = true;
			scene.closeButton = close.gameObject;
			UIDoneButton done = Build.Button<UIDoneButton>(ui, "DoneButton", 540, -320, "done_button", 200, 120, "");
			done.isMiniGame = true;
			scene.doneButton = done.gameObject;

			// the fiesta trio comes up from below the bottom edge, dances, goes down
			GameObject fiestaContainer = Build.Obj(ui, "FiestaTrioContainer", 0, -400);
			Build.Add<RendererDepthContainer>(fiestaContainer);
			GameObject fiesta = Build.Obj(fiestaContainer, "FiestaTrio", 0, -500);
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

	// Player side: a minigame scene loaded by the player itself (`load <scene>`, e.g. the Nut Machine behind the purchase gate) gets the frame
	// as SceneManager's entry would give it, once the scene is awake: MinigameManager puts Prefabs/MiniGameUI under the scene's "Camera".
	// When the game enters the scene itself, its MinigameManager already exists and does this.
	public class FrameOnLoad : MonoBehaviour
	{
		public GAME_SCENE scene;
		public string level;

		// the last object of a minigame scene
		public static void Add(GAME_SCENE scene, string level)
		{
			FrameOnLoad frame = Build.Add<FrameOnLoad>(Build.Obj("FrameOnLoad"));
			frame.scene = scene;
			frame.level = level;
		}

		void Awake()
		{
			if (FindObjectOfType<MinigameManager>() == null)
				MinigameManager.Instance.CheckingLevelLoaded(scene, level);
		}
	}
}
