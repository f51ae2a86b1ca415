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

			GameObject daily = Build.Scene<DailyScene>("Daily", root, 1);
			Build.Add<UIFullScreenSkip>(daily);
			DailyScene dailyScene = daily.GetComponent<DailyScene>();

			GameObject characters = Build.Obj("Characters", daily.transform);
			Build.Add<SpineDepthContainer>(characters);
			dailyScene.pritevio = StickersKit.Skeleton(characters, "Pritevio", "Animations/SpineSkeleton/DailyItems/HD/Data/Pritevio");
			dailyScene.boots = StickersKit.Skeleton(characters, "Boots", "Animations/SpineSkeleton/DailyItems/HD/Data/Boots");

			GameObject image = Build.Obj("DailyImage", daily.transform);
			DailyImageManager imageManager = Build.Add<DailyImageManager>(image);
			imageManager.background = Build.Sprite(image, "Background", "dailyBackground", 0, 0);
			imageManager.whiteGlow = Build.Sprite(image, "WhiteGlow", "dailyWhiteGlow", 0, 0);
			imageManager.item = Build.Texture(image, "Item", 0, 0);
			imageManager.center = Build.Sprite(image, "Center", "dailyCenter", 0, 0);
			GameObject stars = Build.Obj("DailyStars", image.transform);
			Build.Add<DailyStars>(stars);
			for (int i = 1; i <= 3; i++)
			{
				UISprite star = Build.Sprite(stars, "Star" + i, "dailyStar01", -200 + i * 100, 150);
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

		// a plain tap target running an EventDelegate (NGUI UIEventTrigger)
		public static UIEventTrigger Trigger(GameObject parent, string name, float x, float y, EventDelegate.Callback onClick)
		{
			GameObject button = Build.Obj(parent, name, x, y);
			Build.Add<UISprite>(button).spriteName = "button_" + name;
			Build.Box(button, 100, 100);
			UIEventTrigger trigger = Build.Add<UIEventTrigger>(button);
			EventDelegate.Add(trigger.onClick, onClick);
			return trigger;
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
