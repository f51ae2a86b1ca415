// The "Intro" scene (the daily reward: DailyScene with Pritevio and Boots, the item of the day and its stars),
// and StickersKit, the building blocks the Intro, Map and Sticker scenes share.
using System.Collections.Generic;
using UnityEngine;

namespace Scenes
{
	public static class Intro
	{
		public static void Register()
		{
			Engine.RegisterScene("Intro", BuildIntro);
		}

		static void BuildIntro()
		{
			GameObject root = StickersKit.Root(GAME_SCENE.INTRO);

			GameObject daily = StickersKit.Scene<DailyScene>("Daily", root, 1);
			Build.Add<UIFullScreenSkip>(daily);
			DailyScene dailyScene = daily.GetComponent<DailyScene>();

			GameObject characters = Build.Obj("Characters", daily.transform);
			Build.Add<SpineDepthContainer>(characters);
			dailyScene.pritevio = StickersKit.Skeleton(characters, "Pritevio", "Animations/SpineSkeleton/DailyItems/HD/Data/Pritevio");
			dailyScene.boots = StickersKit.Skeleton(characters, "Boots", "Animations/SpineSkeleton/DailyItems/HD/Data/Boots");

			GameObject image = Build.Obj("DailyImage", daily.transform);
			DailyImageManager imageManager = Build.Add<DailyImageManager>(image);
			imageManager.background = StickersKit.Sprite(image, "Background", "dailyBackground", 0, 0);
			imageManager.whiteGlow = StickersKit.Sprite(image, "WhiteGlow", "dailyWhiteGlow", 0, 0);
			imageManager.item = StickersKit.Texture(image, "Item", 0, 0);
			imageManager.center = StickersKit.Sprite(image, "Center", "dailyCenter", 0, 0);
			GameObject stars = Build.Obj("DailyStars", image.transform);
			Build.Add<DailyStars>(stars);
			for (int i = 1; i <= 3; i++)
			{
				UISprite star = StickersKit.Sprite(stars, "Star" + i, "dailyStar01", -200 + i * 100, 150);
				Build.Add<UISpriteAnimationNoPixelPerfect>(star.gameObject).namePrefix = "dailyStar";
			}
		}
	}

	// shared by the Intro, Map and Sticker builders
	public static class StickersKit
	{
		// "UI Root" with its UICamera "Camera", the SceneManager under it, the assets and tutorial managers
		public static GameObject Root(GAME_SCENE gameScene)
		{
			GameObject root = Build.UIRoot();

			SceneManager sceneManager = Build.Add<SceneManager>(Build.Obj("SceneManager", root.transform));
			Build.Set(sceneManager, "gameScene", gameScene);
			Build.Add<AssetsManager>(Build.Obj("AssetsManager"));
			Build.Add<TutorialManager>(Build.Obj("TutorialManager"));
			return root;
		}

		public static GameObject Scene<T>(string name, GameObject root, int depth) where T : SceneClass
		{
			GameObject scene = Build.Obj(name, root.transform);
			Build.Add<UIPanel>(scene).depth = depth;
			Build.Add<T>(scene);
			return scene;
		}

		// a popup: a panel with its PopupClass and a "Window" child (the part that slides in when isMove)
		public static GameObject Popup<T>(string name, GameObject root, int depth, bool isMove) where T : PopupClass
		{
			GameObject popup = Build.Obj(name, root.transform);
			Build.Add<UIPanel>(popup).depth = depth;
			T popupClass = Build.Add<T>(popup);
			GameObject window = Build.Obj("Window", popup.transform);
			Sprite(window, "Background", "popup_bg", 0, 0);
			Build.Set(popupClass, "popups", isMove ? new GameObject[] { window } : new GameObject[0]);
			return popup;
		}

		// a button: sprite, UIButton, UIButtonScale, collider, receiver; "Frame" and "Background" children for the pulse
		public static T Button<T>(GameObject parent, string name, float x, float y, string sprite) where T : UIButtonReceiver
		{
			GameObject button = Build.Obj(name, parent.transform);
			button.transform.localPosition = new Vector3(x, y, 0f);
			UISprite uiSprite = Build.Add<UISprite>(button);
			uiSprite.spriteName = sprite;
			uiSprite.width = 120;
			uiSprite.height = 120;
			Build.Add<UIButton>(button);
			Build.Add<UIButtonScale>(button);
			Build.Box(button, 120, 120);
			UISprite frame = Sprite(button, "Frame", sprite + "_frame", 0, 0);
			UISprite background = Sprite(button, "Background", sprite + "_bg", 0, 0);
			T receiver = Build.Add<T>(button);
			SetIf(receiver, "frame", frame);
			SetIf(receiver, "background", background.gameObject);
			return receiver;
		}

		// a plain tap target running an EventDelegate (NGUI UIEventTrigger)
		public static UIEventTrigger Trigger(GameObject parent, string name, float x, float y, EventDelegate.Callback onClick)
		{
			GameObject button = Build.Obj(name, parent.transform);
			button.transform.localPosition = new Vector3(x, y, 0f);
			Build.Add<UISprite>(button).spriteName = "button_" + name;
			Build.Box(button, 100, 100);
			UIEventTrigger trigger = Build.Add<UIEventTrigger>(button);
			EventDelegate.Add(trigger.onClick, onClick);
			return trigger;
		}

		static void SetIf(object component, string field, object value)
		{
			for (System.Type t = component.GetType(); t != null; t = t.BaseType)
			{
				if (t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly) != null)
				{
					Build.Set(component, field, value);
					return;
				}
			}
		}

		public static UISprite Sprite(GameObject parent, string name, string sprite, float x, float y)
		{
			GameObject obj = Build.Obj(name, parent.transform);
			obj.transform.localPosition = new Vector3(x, y, 0f);
			UISprite uiSprite = Build.Add<UISprite>(obj);
			uiSprite.spriteName = sprite;
			return uiSprite;
		}

		public static UITexture Texture(GameObject parent, string name, float x, float y)
		{
			GameObject obj = Build.Obj(name, parent.transform);
			obj.transform.localPosition = new Vector3(x, y, 0f);
			return Build.Add<UITexture>(obj);
		}

		public static UILabel Label(GameObject parent, string name, string text, float x, float y)
		{
			GameObject obj = Build.Obj(name, parent.transform);
			obj.transform.localPosition = new Vector3(x, y, 0f);
			UILabel label = Build.Add<UILabel>(obj);
			label.text = text;
			return label;
		}

		public static SkeletonAnimation Skeleton(GameObject parent, string name, string data)
		{
			GameObject obj = Build.Obj(name, parent.transform);
			SkeletonAnimation skeleton = Build.Add<SkeletonAnimation>(obj);
			skeleton.skeletonDataAsset = Resources.Load<SkeletonDataAsset>(data);
			return skeleton;
		}

		public static Material Material(string name)
		{
			Material material = new Material(Shader.Find("Unlit/Transparent"));
			material.name = name;
			return material;
		}

		// the sticker names of Resources/XML/Stickers (the sticker atlases hold them)
		public static List<string> StickerNames()
		{
			List<string> names = new List<string>();
			TextAsset asset = Resources.Load("XML/Stickers") as TextAsset;
			Dictionary<string, object> dict = (Dictionary<string, object>)PlistCS.Plist.readPlist(asset.bytes);
			foreach (object list in dict.Values)
				foreach (object sticker in (List<object>)list)
					names.Add((string)((Dictionary<string, object>)sticker)["name"]);
			return names;
		}

		// an atlas (reference atlas asset) holding the given sprite names
		public static UIAtlas Atlas(string path, IEnumerable<string> spriteNames)
		{
			UIAtlas atlas = Resources.Load<UIAtlas>(path);
			List<UISpriteData> sprites = new List<UISpriteData>();
			foreach (string n in spriteNames) sprites.Add(new UISpriteData { name = n });
			atlas.spriteList = sprites;
			return atlas;
		}
	}
}
