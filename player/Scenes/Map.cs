// The "Map" scene (LevelSelectScene: the ring of five worlds, the star count, the backpack, the Map tutorial, the Nutty Forest
// purchase popup and its child lock) and the sticker store popups shared with the Sticker scene (StickerPopup with its three
// StickerStoreLoaders, UnlockPopup, PhotoViewPopup, the high-five); the prefab Prefabs/Store/StickerStore.
using System.Collections.Generic;
using TouchScript.Behaviors;
using TouchScript.Gestures;
using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// Holds the builders for the map scene and its store. Register hands BuildMap and
	/// BuildStickerStore to Engine under a scene name and a prefab path. BuildStore is public so
	/// that another scene can reuse it, passing its own isMapScene value.
	/// </summary>
	public static class Map
	{
		/// <summary>
		/// BuildStore loads the store item from Resources by this path, and Register uses the same
		/// string as the prefab key, so the two always agree.
		/// </summary>
		public const string STICKER_STORE_PREFAB = "Prefabs/Store/StickerStore";

		/// <summary>
		/// Builds nothing itself: each builder runs only when Engine is asked for the "Map" scene
		/// or the store prefab.
		/// </summary>
		public static void Register()
		{
			Engine.RegisterScene("Map", BuildMap);
			Engine.RegisterPrefab(STICKER_STORE_PREFAB, BuildStickerStore);
		}

		/// <summary>
		/// Requires a scene object named TutorialManager, since GameObject.Find on it is
		/// dereferenced directly. BuildStore in turn needs a "Camera" child and a SceneManager
		/// under root.
		/// </summary>
		static void BuildMap()
		{
			GameObject root = StickersKit.Root(GAME_SCENE.MAP);

			GameObject map = Build.Scene<LevelSelectScene>("Map", root, 1);
			GameObject content = Build.Obj("Content", map.transform);
			UIPanel contentPanel = Build.Add<UIPanel>(content);
			// In NGUI a higher panel depth draws later, so the carousel panel (depth 3) draws over
			// this content panel (depth 2).
			contentPanel.depth = 2;
			// The scene component reaches the content panel only through this field.
			map.GetComponent<LevelSelectScene>().uiChildPanel = contentPanel;
			Build.Sprite(content, "Background", "map_bg", 0, 0);

			// the carousel: a ring of five worlds, centred by UICenterOnChildCustom
			GameObject levels = Build.Obj("Levels", content.transform);
			Build.Add<UIPanel>(levels).depth = 3;
			UIScrollView scrollView = Build.Add<UIScrollView>(levels);
			scrollView.movement = UIScrollView.Movement.Horizontal;
			LevelDraggableContent draggable = Build.Add<LevelDraggableContent>(levels);
			GameObject grid = Build.Obj("Grid", levels.transform);
			Build.Add<UICenterOnChildCustom>(grid);
			// This order fixes both the Grid's children and the indexes of _levelContents, so
			// entry i of the array is the i-th world built.
			LEVEL[] ring = { LEVEL.PPlanet, LEVEL.Nutty, LEVEL.RainForest, LEVEL.Barn, LEVEL.Garden };
			List<LevelContent> contents = new List<LevelContent>();
			foreach (LEVEL level in ring)
			{
				GameObject world = Build.Obj(level.ToString(), grid.transform);
				// The 400×400 collider lets each world catch drags, and UIDragScrollView passes
				// them on to the one shared scroll view.
				Build.Box(world, 400, 400);
				Build.Add<UIDragScrollView>(world).scrollView = scrollView;
				LevelContent levelContent = Build.Add<LevelContent>(world);
				levelContent.levelName = level;
				// For example, LEVEL.Barn gives the sprite "world_Barn01" and the animation prefix
				// "world_Barn". NGUI then plays the sprites starting with that prefix once, at 4
				// frames per second.
				UISprite sprite = Build.Sprite(world, "Sprite", "world_" + level + "01", 0, 0);
				sprite.width = 400;
				sprite.height = 400;
				UISpriteAnimation animation = Build.Add<UISpriteAnimation>(sprite.gameObject);
				animation.namePrefix = "world_" + level;
				animation.loop = false;
				animation.framesPerSecond = 4;
				contents.Add(levelContent);
			}
			// Five entries, in ring order.
			draggable._levelContents = contents.ToArray();

			// The badge sits top-left at (-520, 330), and its label sits 30 units to the right,
			// starting as "0".
			GameObject starCount = Build.Sprite(content, "StarCount", "starCount_HD", -520, 330).gameObject;
			Build.Add<StarObject>(starCount);
			Build.Label(starCount, "Label", "0", 30, 0);

			// Kept in a local because the map tutorial points to this button.
			UIStickerButton stickerButton = Build.Button<UIStickerButton>(content, "StickerButton", 540, -320, "backpack_button");

			// The tutorial is parented under the scene-wide TutorialManager rather than under
			// root.
			LevelSelectTutorial tutorial = Build.Add<LevelSelectTutorial>(Build.Obj("MapTutorial", GameObject.Find("TutorialManager").transform));
			tutorial.type = TUTORIAL.MAP;
			tutorial.stickerButton = stickerButton;

			// true tells PhotoSelection it is on the map; the store is built before the purchase
			// popups.
			BuildStore(root, true);
			BuildPurchase(root);
		}

		// IAPPopup (Nutty Forest) and its child lock
		static void BuildPurchase(GameObject root)
		{
			// Depth 40 for the purchase popup and 41 for the child lock, so the lock draws over
			// it.
			GameObject iap = Build.Popup<IAPPopup>("IAPPopup", root, 40, false);
			IAPPopup iapPopup = iap.GetComponent<IAPPopup>();
			// Build.Popup must have made a "Window" child; Find returns null otherwise, and
			// .gameObject then throws.
			GameObject iapWindow = iap.transform.Find("Window").gameObject;
			Build.Label(iapWindow, "Title", "Tico's Nutty Forest", 0, 200);
			StickersKit.Trigger(iapWindow, "BuyButton", 0, -100, iapPopup.BuyPressed);
			StickersKit.Trigger(iapWindow, "CloseButton", 560, 340, iapPopup.ClosePressed);

			GameObject childLock = Build.Popup<ChildLockPopup>("ChildLockPopup", root, 41, false);
			ChildLockPopup childLockPopup = childLock.GetComponent<ChildLockPopup>();
			GameObject lockWindow = childLock.transform.Find("Window").gameObject;
			// The labels are assigned by field name, so these strings must match the popup's
			// fields.
			Build.Set(childLockPopup, "numberText", Build.Label(lockWindow, "Numbers", string.Empty, 0, 250));
			Build.Set(childLockPopup, "inputText", Build.Label(lockWindow, "Input", string.Empty, 0, 150));
			for (int i = 0; i < 10; i++)
			{
				// Ten digit buttons named "0" to "9", 100 apart along y = -100. For example, i = 0
				// lands at x = -450 and i = 9 at x = 450. Each button calls NumberPressed.
				StickersKit.Trigger(lockWindow, i.ToString(), -450 + i * 100, -100, childLockPopup.NumberPressed);
			}
			StickersKit.Trigger(lockWindow, "CloseButton", 560, 340, childLockPopup.ClosePressed);
		}

		// the sticker store, its unlock and photo popups and the high-five (Map and Sticker scenes)
		public static void BuildStore(GameObject root, bool isMapScene)
		{
			// Both are looked up, not created; a missing "Camera" child makes Find return null and
			// this line throw.
			Camera camera = root.transform.Find("Camera").GetComponent<Camera>();
			SceneManager sceneManager = root.GetComponentInChildren<SceneManager>();

			// the high-five
			GameObject hiFive = Build.Obj("HiFive", root.transform);
			Build.Add<MeshFilter>(hiFive);
			Build.Add<MeshRenderer>(hiFive).sharedMaterial = StickersKit.Material("HiFive");
			HiFiveAnimation hiFiveAnimation = Build.Add<HiFiveAnimation>(hiFive);
			// Each animation gets three frames from Frames, which carry names only.
			hiFiveAnimation.startFrames = Frames("HiFive/start", 3);
			hiFiveAnimation.endFrames = Frames("HiFive/end", 3);
			hiFiveAnimation.cameras = new List<Camera> { camera };
			// The white screen has its own panel at depth 90, above the store (50), the unlock
			// popup (55) and the photo panels (60, 61). It stays inactive until shown.
			GameObject whiteScreen = Build.Obj("WhiteScreen", root.transform);
			hiFiveAnimation.whiteScreen = Build.Add<UIPanel>(whiteScreen);
			whiteScreen.GetComponent<UIPanel>().depth = 90;
			Build.Sprite(whiteScreen, "White", "white", 0, 0);
			whiteScreen.SetActive(false);
			// SceneManager receives the animation through a field set by name.
			Build.Set(sceneManager, "hiFiveAnimation", hiFiveAnimation);

			// the store's and the photo popup's tutorials: the popups start them, and they remind of nothing
			Transform tutorials = GameObject.Find("TutorialManager").transform;
			Build.Add<TutorialClass>(Build.Obj("StickerStoreTutorial", tutorials)).type = TUTORIAL.STICKER_STORE;
			Build.Add<TutorialClass>(Build.Obj("PhotoViewTutorial", tutorials)).type = TUTORIAL.PHOTO_VIEW;

			// the photo popup: camera / gallery, then the photo under the star mask
			GameObject photo = Build.Popup<PhotoViewPopup>("PhotoViewPopup", root, 60, false);
			PhotoViewPopup photoView = photo.GetComponent<PhotoViewPopup>();
			GameObject photoWindow = photo.transform.Find("Window").gameObject;
			GameObject addPhoto = Build.Obj("AddPhoto", photoWindow.transform);
			UICameraPhotoButton cameraButton = Build.Button<UICameraPhotoButton>(addPhoto, "CameraButton", -150, -100, "camera_button");
			GameObject cameraDisabled = Build.Sprite(addPhoto, "CameraButtonDisabled", "camera_button_off", -150, -100).gameObject;
			cameraDisabled.SetActive(false);
			UIGalleryButton galleryButton = Build.Button<UIGalleryButton>(addPhoto, "GalleryButton", 150, -100, "gallery_button");
			// The two buttons hold references to each other.
			cameraButton.galleryButton = galleryButton;
			galleryButton.cameraButton = cameraButton;
			GameObject showPhoto = Build.Obj("ShowPhoto", photoWindow.transform);
			// The mask hangs under the popup rather than its Window, with its own panel at 61, one
			// above the popup's 60.
			GameObject starMask = Build.Obj("StarMask", photo.transform);
			UIPanel starMaskPanel = Build.Add<UIPanel>(starMask);
			starMaskPanel.depth = 61;
			// The 300×300 size matches StarMesh(150f), whose corners lie at ±150.
			UITexture starSize = Build.Texture(starMask, "StarSize", 0, 0);
			starSize.width = 300;
			starSize.height = 300;
			GameObject masking = Build.Obj("Masking", starMask.transform);
			Build.Box(masking, 1, 1);
			Build.Add<MeshFilter>(masking);
			Material photoMaterial = StickersKit.Material("PhotoMaterial");
			Build.Add<MeshRenderer>(masking).sharedMaterial = photoMaterial;
			// The TouchScript pan, scale and rotate gestures, with Transformer2D, let touches
			// move, scale and turn the masked photo.
			Build.Add<PanGesture>(masking);
			Build.Add<ScaleGesture>(masking);
			Build.Add<RotateGesture>(masking);
			Build.Add<Transformer2D>(masking);
			StickerMasking stickerMasking = Build.Add<StickerMasking>(masking);
			stickerMasking.mask = StarMesh(150f);
			UIDonePhotoEditButton doneButton = Build.Button<UIDonePhotoEditButton>(showPhoto, "DoneButton", 0, -300, "done_button");
			doneButton.cameras = new List<Camera> { camera };
			doneButton.starSize = starSize;
			doneButton.maskingPanel = starMaskPanel;
			// The close button also receives the mask panel, like the done button.
			Build.Button<UIClosePopup>(photoWindow, "CloseButton", 560, 340, "close_button").maskingPanel = starMaskPanel;
			photoView.addPhotoPopup = addPhoto;
			photoView.showPhotoPopup = showPhoto;
			photoView.starMaskPanel = starMask;
			photoView.photoButtonEnabled = cameraButton.gameObject;
			photoView.photoButtonDisabled = cameraDisabled;

			GameObject selection = Build.Obj("Selection", photoWindow.transform);
			// isMapScene is assigned directly; the other fields below are set by name.
			// Resources.Load returns null for a missing asset.
			PhotoSelection photoSelection = Build.Add<PhotoSelection>(selection);
			photoSelection.isMapScene = isMapScene;
			photoSelection.maskingObject = Build.Sprite(selection, "StarFrame", "starFrame", 0, 0).gameObject;
			Build.Set(photoSelection, "mapA", Resources.Load<UIAtlas>("Textures/AtlasRef/UIMapAtlasA"));
			Build.Set(photoSelection, "mapB", Resources.Load<UIAtlas>("Textures/AtlasRef/UIMapAtlasB"));
			Build.Set(photoSelection, "juniorStar", Resources.Load<Texture2D>("Textures/HD/UITextures/juniorStar"));
			Build.Set(photoSelection, "greatStar", Resources.Load<Texture2D>("Textures/HD/UITextures/greatStar"));
			Build.Set(photoSelection, "superStar", Resources.Load<Texture2D>("Textures/HD/UITextures/superStar"));
			// The background and logo arrays each hold a single sprite.
			Build.Set(photoSelection, "backgrounds", new UISprite[] { Build.Sprite(selection, "Background", "popupJunior", 0, 0) });
			Build.Set(photoSelection, "star", Build.Texture(selection, "Star", 0, 0));
			Build.Set(photoSelection, "textHeader", Build.Sprite(selection, "Header", "juniorText", 0, 320));
			Build.Set(photoSelection, "logoHeaders", new UISprite[] { Build.Sprite(selection, "Logo", "juniorSide", -500, 0) });

			// the store: three tiers of stickers
			GameObject store = Build.Popup<StickerPopup>("StickerPopup", root, 50, true);
			StickerPopup stickerPopup = store.GetComponent<StickerPopup>();
			GameObject storeWindow = store.transform.Find("Window").gameObject;
			UISprite storeStars = Build.Sprite(storeWindow, "StarCount", "starCount_HD", -520, 330);
			Build.Add<StarObject>(storeStars.gameObject);
			Build.Label(storeStars.gameObject, "Label", "0", 30, 0);
			stickerPopup.uiStarCount = storeStars;
			Build.Button<UIClosePopup>(storeWindow, "CloseButton", 560, 340, "close_button");
			GameObject tiers = Build.Obj("Tiers", storeWindow.transform);
			Build.Add<UIPanel>(tiers).depth = 51;
			Build.Add<UIScrollView>(tiers).movement = UIScrollView.Movement.Vertical;
			GameObject tierGrid = Build.Obj("Grid", tiers.transform);
			Build.Add<UICenterOnChildCustom>(tierGrid);
			// Loaded once and shared by all three tiers.
			GameObject storePrefab = Resources.Load<GameObject>(STICKER_STORE_PREFAB);
			string[] tierNames = { "Junior", "Great", "Super" };
			for (int i = 0; i < 3; i++)
			{
				GameObject tier = Build.Obj(tierNames[i], tierGrid.transform);
				// Tiers stack 900 apart downward: Junior at y = 0, Great at -900, Super at -1800.
				tier.transform.localPosition = new Vector3(0f, -900f * i, 0f);
				StickerStoreLoader loader = Build.Add<StickerStoreLoader>(tier);
				// i is cast straight to STICKER_LEVEL, so tierNames must follow the enum's first
				// three values in order.
				loader.stickerLevel = (STICKER_LEVEL)i;
				loader.stickerStorePrefab = storePrefab;
				// The star-off sprite and the star button share position (420, 0).
				loader.starOff = Build.Sprite(tier, "StarOff", "starOff", 420, 0).gameObject;
				// Every loader shares the photo popup's masking transform and material, so the
				// photo popup must be built before this loop.
				loader.masking = masking.transform;
				loader.photoMaterial = photoMaterial;
				UIStarPhotoButton starButton = Build.Button<UIStarPhotoButton>(tier, "StarPhotoButton", 420, 0, "starPhoto_button");
				starButton.stickerLevel = (STICKER_LEVEL)i;
				Build.Texture(starButton.gameObject, "Star", 0, 0);
				starButton.holderImage = Build.Sprite(starButton.gameObject, "Holder", "starHolder", 0, 0).gameObject;
				loader.starPhotoButton = starButton;
			}

			GameObject unlock = Build.Popup<UnlockPopup>("UnlockPopup", root, 55, false);
			GameObject unlockWindow = unlock.transform.Find("Window").gameObject;
			Build.Button<UIYesButton>(unlockWindow, "YesButton", -150, -100, "yes_button");
			Build.Button<UINoButton>(unlockWindow, "NoButton", 150, -100, "no_button");
		}

		// one sticker of the store: its sprite (normal or grey atlas), the price badge and label
		static GameObject BuildStickerStore()
		{
			// The same name list feeds both the normal and the grey atlas.
			List<string> names = StickersKit.StickerNames();
			GameObject item = Build.Obj("StickerStore");
			UISprite sprite = Build.Add<UISprite>(item);
			sprite.width = 120;
			sprite.height = 120;
			Build.Box(item, 120, 120);
			// The 120×120 sprite spans ±60, so the badge at (40, -40) sits near its bottom-right
			// corner.
			UISprite badge = Build.Sprite(item, "Star", "priceStar", 40, -40);
			Build.Label(badge.gameObject, "Price", "0", 0, 0);
			StickerStore store = Build.Add<StickerStore>(item);
			AtlasContainer atlases = new AtlasContainer();
			atlases.stickerAtlasNormal = StickersKit.Atlas("Textures/AtlasRef/UIStickers", names);
			atlases.stickerAtlasGray = StickersKit.Atlas("Textures/AtlasRef/UIStickersGray", names);
			store.atlasContainer = new AtlasContainer[] { atlases };
			// Renames the item to its sprite name at Start.
			Build.Add<NamedBySprite>(item);
			return item;
		}

		/// <summary>
		/// Returns count blank 2×2 textures that carry only a name. For example, ("HiFive/start",
		/// 3) gives "HiFive/start0", "HiFive/start1" and "HiFive/start2".
		/// </summary>
		static Texture2D[] Frames(string name, int count)
		{
			Texture2D[] frames = new Texture2D[count];
			for (int i = 0; i < count; i++)
			{
				frames[i] = new Texture2D(2, 2);
				frames[i].name = name + i;
			}
			return frames;
		}

		// the star mask's outline (its bounds limit the photo's moves)
		static Mesh StarMesh(float half)
		{
			Mesh mesh = new Mesh();
			// Vertex order is bottom-left, bottom-right, top-left, top-right. With half = 150 the
			// quad spans -150 to 150 on both axes.
			mesh.vertices = new Vector3[] { new Vector3(-half, -half, 0f), new Vector3(half, -half, 0f), new Vector3(-half, half, 0f), new Vector3(half, half, 0f) };
			// The two triangles (0, 2, 1) and (2, 3, 1) cover the square with clockwise winding,
			// which Unity treats as front-facing.
			mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
			// Recomputes the bounds from the vertices just set, so they match the quad.
			mesh.RecalculateBounds();
			return mesh;
		}
	}

	// the player's handle on a store item: once loaded it is named after its sticker ("StickerStore(Clone)" → "frog")
	public class NamedBySprite : MonoBehaviour
	{
		void Start()
		{
			// Reads spriteName when Start runs, so the object takes whatever sprite name is set by
			// then.
			name = GetComponent<UISprite>().spriteName;
		}
	}
}
