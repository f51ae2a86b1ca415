// The "Sticker" scene (StickerScene: a world's sticker page with its background, the sticker tray and trash can, the star count,
// the map / camera / minigame / backpack buttons, the idle events pinata and swiper, the Sticker tutorial with its finger,
// SpineLevelManager holding the placed stickers, the erase popup and the store popups of Map.cs) and the sticker prefabs:
// Prefabs/Sticker/PlaceSticker(Star) (a tray item) and Prefabs/Sticker/StickerAnimation(Star) (a sticker on the page).
using TouchScript.Gestures;
using UnityEngine;

namespace Scenes
{
	public static class Sticker
	{
		const string PLACE_STICKER = "Prefabs/Sticker/PlaceSticker";
		const string PLACE_STICKER_STAR = "Prefabs/Sticker/PlaceStickerStar";
		const string STICKER_ANIMATION = "Prefabs/Sticker/StickerAnimation";
		const string STICKER_ANIMATION_STAR = "Prefabs/Sticker/StickerAnimationStar";

		// the tray's frame sits alone on this layer, so the drop/pan rays find it (tagged "StickerFrame") and nothing else
		const int FRAME_LAYER = 5;

		public static void Register()
		{
			Engine.RegisterScene("Sticker", BuildSticker);
			Engine.RegisterPrefab(PLACE_STICKER, () => BuildPlaceSticker(false));
			Engine.RegisterPrefab(PLACE_STICKER_STAR, () => BuildPlaceSticker(true));
			Engine.RegisterPrefab(STICKER_ANIMATION, () => BuildStickerAnimation(false));
			Engine.RegisterPrefab(STICKER_ANIMATION_STAR, () => BuildStickerAnimation(true));
		}

		static void BuildSticker()
		{
			GameObject root = StickersKit.Root(GAME_SCENE.STICKER);

			// the world's background, on its own panel below the page
			GameObject backgroundPanel = Build.Obj("Background", root.transform);
			Build.Add<UIPanel>(backgroundPanel).depth = 0;
			UITexture background = Build.Texture(backgroundPanel, "Texture", 0, 0);
			background.width = 1280;
			background.height = 800;

			GameObject screen = Build.Scene<StickerScene>("StickerScreen", root, 1);
			StickerScene stickerScene = screen.GetComponent<StickerScene>();
			Build.Obj("AnchorCenter", screen.transform);
			GameObject ui = Build.Obj("UI", screen.transform);
			UIPanel panelUI = Build.Add<UIPanel>(ui);
			panelUI.depth = 5;

			// star count and buttons
			GameObject starCount = Build.Sprite(ui, "StarCount", "starCount_HD", -520, 330).gameObject;
			Build.Add<StarObject>(starCount);
			Build.Label(starCount, "Label", "0", 30, 0);
			Build.Button<UIMapButton>(ui, "MapButton", -560, -330, "map_button");
			Build.Button<UICameraButton>(ui, "CameraButton", 560, 330, "camera_button");
			UIMinigameButton minigameButton = Build.Button<UIMinigameButton>(ui, "MinigameButton", 560, 180, "minigame_button");
			Build.Button<UIStickerButton>(ui, "StickerButton", 560, -330, "backpack_button");

			// the tray: slides between y -84 and 47 above the bottom edge
			GameObject bottom = Build.Obj("AnchorBottom", ui.transform);
			bottom.transform.localPosition = new Vector3(0f, -400f, 0f);
			GameObject bar = Build.Obj("StickerBar", bottom.transform);
			UISprite frame = Build.Sprite(bar, "Frame", "stickerFrame", 0, 0);
			frame.width = 1000;
			frame.height = 160;
			Build.Box(frame.gameObject, 1000, 160);
			frame.gameObject.tag = "StickerFrame";
			frame.gameObject.layer = FRAME_LAYER;
			UIStickerBarButton barButton = Build.Button<UIStickerBarButton>(bar, "BarButton", 0, 120, "stickerBar_button");
			barButton.frame = frame;
			barButton.arrow = Build.Sprite(barButton.gameObject, "Arrow", "arrow", 0, 0);
			UITrashCan trashCan = Build.Button<UITrashCan>(bar, "TrashCan", 560, 0, "trash_button");
			barButton.trashCan = trashCan;
			GameObject tray = Build.Obj("Tray", bar.transform);
			Build.Add<UIPanel>(tray).depth = 6;
			Build.Add<UIScrollView>(tray).movement = UIScrollView.Movement.Horizontal;
			tray.transform.localPosition = new Vector3(-420f, 0f, 0f);
			GameObject grid = Build.Obj("Grid", tray.transform);
			UIGridReverseSort trayGrid = Build.Add<UIGridReverseSort>(grid); trayGrid.sorting = UIGrid.Sorting.Custom; trayGrid.cellWidth = 130f;

			stickerScene.stickersGrid = grid;
			stickerScene.stickerPrefab = Resources.Load<GameObject>(PLACE_STICKER);
			stickerScene.stickerStarPrefab = Resources.Load<GameObject>(PLACE_STICKER_STAR);
			stickerScene.stickerAnimationPrefab = Resources.Load<GameObject>(STICKER_ANIMATION);
			stickerScene.stickerAnimationStarPrefab = Resources.Load<GameObject>(STICKER_ANIMATION_STAR);
			stickerScene.background = background;
			stickerScene.minigameButtonBg = minigameButton.transform.Find("Background").GetComponent<UISprite>();
			stickerScene.panelUI = panelUI;

			// the placed stickers live here (layer "Spine", NGUI pixel scale)
			GameObject spine = Build.Obj("SpineLevelManager");
			spine.layer = LayerMask.NameToLayer("Spine");
			spine.transform.localScale = new Vector3(0.0025f, 0.0025f, 0.0025f);
			Build.Add<SpineDepthContainer>(spine);
			SpineLevelManager spineLevelManager = Build.Add<SpineLevelManager>(spine);
			spineLevelManager.container = Build.Obj("Container", spine.transform).transform;

			BuildEvents(root, stickerScene, starCount.transform, bar.transform);
			BuildTutorial(root, stickerScene, barButton);

			// erase popup, then the store, unlock and photo popups and the high-five (Map.cs)
			GameObject erase = Build.Popup<ErasePopup>("ErasePopup", root, 30, false);
			GameObject eraseWindow = erase.transform.Find("Window").gameObject;
			Build.Label(eraseWindow, "Question", "ERASE THE PAGE?", 0, 100);
			Build.Button<UIYesButton>(eraseWindow, "YesButton", -150, -100, "yes_button");
			Build.Button<UINoButton>(eraseWindow, "NoButton", 150, -100, "no_button");
			Map.BuildStore(root, false);
		}

		// the idle events: pinata and swiper, outside the page so that the page's colliders going off leaves theirs alone
		static void BuildEvents(GameObject root, StickerScene stickerScene, Transform starTarget, Transform stickerBar)
		{
			GameObject events = Build.Obj("Events", root.transform);
			Build.Add<UIPanel>(events).depth = 20;
			UIWidget container = Build.Add<UIWidget>(events);
			container.width = 1280;
			container.height = 800;

			GameObject pinata = Build.Obj("Pinata", events.transform);
			pinata.transform.localPosition = new Vector3(0f, 400f, 0f);
			Build.Box(pinata, 300, 400).enabled = false;
			PinataView pinataView = Build.Add<PinataView>(pinata);
			GameObject pinataObject = Build.Obj("PinataObject", pinata.transform);
			Build.Add<MeshFilter>(pinataObject);
			Build.Add<MeshRenderer>(pinataObject).sharedMaterial = StickersKit.Material("Pinata");
			Build.Set(pinataView, "skeletonAnimation", Build.Add<SkeletonAnimation>(pinataObject));
			Build.Set(pinataView, "depthAdjustment", Build.Add<RendererDepthAdjustment>(pinataObject));
			Build.Set(pinataView, "container", container);
			Build.Set(pinataView, "pinataObject", pinataObject);
			Build.Set(pinataView, "starTexture", StarTexture(pinata));
			Build.Set(pinataView, "starTarget", starTarget);
			pinataObject.SetActive(false);
			stickerScene.pinataView = pinataView;

			GameObject swiper = Build.Obj("Swiper", events.transform);
			SwiperMoment swiperMoment = Build.Add<SwiperMoment>(swiper);
			GameObject view = Build.Obj("SwiperView", swiper.transform);
			Build.Box(view, 300, 300);
			Build.Add<MeshFilter>(view);
			Build.Add<MeshRenderer>(view).sharedMaterial = StickersKit.Material("Swiper");
			SwiperView swiperView = Build.Add<SwiperView>(view);
			Build.Set(swiperView, "swiperMoment", swiperMoment);
			Build.Set(swiperView, "skeletonAnimation", Build.Add<SkeletonAnimation>(view));
			Build.Set(swiperView, "depthAdjustment", Build.Add<RendererDepthAdjustment>(view));
			Build.Set(swiperView, "starTexture", StarTexture(view));
			Build.Set(swiperView, "starTarget", starTarget);
			Build.Set(swiperMoment, "uiRoot", root.GetComponent<UIRoot>());
			Build.Set(swiperMoment, "container", container);
			Build.Set(swiperMoment, "swiperView", swiperView);
			Build.Set(swiperMoment, "stickerBar", stickerBar);
			stickerScene.swiperMoment = swiperMoment;
		}

		static UITexture StarTexture(GameObject parent)
		{
			UITexture star = Build.Texture(parent, "Star", 0, 0);
			star.mainTexture = Resources.Load<Texture2D>("Textures/HD/UITextures/star");
			star.alpha = 0f;
			return star;
		}

		// the Sticker tutorial: its hints (finger, pinch, tray, trash can), stopped by a touch anywhere
		static void BuildTutorial(GameObject root, StickerScene stickerScene, UIStickerBarButton barButton)
		{
			GameObject hints = Build.Obj("StickerTutorial", root.transform);
			Build.Add<UIPanel>(hints).depth = 40;
			Build.Add<UIFullScreenSkip>(hints);
			StickerTutorialController controller = Build.Add<StickerTutorialController>(hints);
			UISprite pinchSprite = Build.Sprite(hints, "Pinch", "pinch01", 0, 0);
			pinchSprite.width = 200;
			UISpriteAnimation pinch = Build.Add<UISpriteAnimation>(pinchSprite.gameObject);
			pinch.namePrefix = "pinch";
			controller.pinch = pinch;
			controller.stickerBar = barButton;
			controller.stickerScene = stickerScene;

			UISprite fingerSprite = Build.Sprite(hints, "Finger", "finger", 0, 0);
			fingerSprite.alpha = 0f;
			Finger finger = Build.Add<Finger>(fingerSprite.gameObject);
			finger.trayButton = barButton.transform;
			finger.stickerScene = stickerScene;

			StickerTutorial tutorial = Build.Add<StickerTutorial>(Build.Obj("StickerTutorial", GameObject.Find("TutorialManager").transform));
			tutorial.type = TUTORIAL.STICKER;
			tutorial.controller = controller;
			// a reminder comes no sooner than the longest hint (the pinch, 9.9 s) has ended
			tutorial.repeatTime = 12f;
		}

		// a tray item: the sticker's sprite (a photo star's texture), dragged onto the page
		static GameObject BuildPlaceSticker(bool isStar)
		{
			GameObject item = Build.Obj(isStar ? "PlaceStickerStar" : "PlaceSticker");
			UIWidget widget = isStar ? (UIWidget)Build.Add<UITexture>(item) : Build.Add<UISprite>(item);
			widget.width = 120;
			widget.height = 120;
			Build.Box(item, 120, 120);
			Build.Add<UIDragScrollView>(item);
			PlaceSticker place = Build.Add<PlaceSticker>(item);
			place.stickerAnimationPrefab = Resources.Load<GameObject>(STICKER_ANIMATION);
			place.stickerAnimationStarPrefab = Resources.Load<GameObject>(STICKER_ANIMATION_STAR);
			place.layerMask = 1 << FRAME_LAYER;
			return item;
		}

		// a sticker on the page: a Spine sticker (a photo star: a textured quad) with its touch gestures
		static GameObject BuildStickerAnimation(bool isStar)
		{
			GameObject sticker = Build.Obj(isStar ? "StickerAnimationStar" : "StickerAnimation");
			MeshFilter filter = Build.Add<MeshFilter>(sticker);
			Build.Add<MeshRenderer>(sticker).sharedMaterial = StickersKit.Material(isStar ? "StarSticker" : "Sticker");
			Build.Add<BoxCollider>(sticker);
			Build.Add<DepthAdjustment>(sticker);
			if (isStar) filter.mesh = Quad(120f);
			else Build.Add<SkeletonAnimation>(sticker);
			Build.Add<TapGesture>(sticker);
			Build.Add<PanGesture>(sticker);
			Build.Add<ScaleGesture>(sticker);
			Build.Add<RotateGesture>(sticker);
			Build.Add<TouchScript.Behaviors.Transformer2D>(sticker);
			Build.Add<StickerAnimation>(sticker).layerMask = 1 << FRAME_LAYER;
			return sticker;
		}

		static Mesh Quad(float half)
		{
			Mesh mesh = new Mesh();
			mesh.vertices = new Vector3[] { new Vector3(-half, -half, 0f), new Vector3(half, -half, 0f), new Vector3(-half, half, 0f), new Vector3(half, half, 0f) };
			mesh.uv = new Vector2[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
			mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
			mesh.RecalculateBounds();
			return mesh;
		}
	}
}
