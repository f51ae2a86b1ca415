// The "Fire Flies Mini Game" scene (FireFliesGame with its backgrounds, lanterns, payoff show, bug locations and targets)
// and its prefabs: the BuggaBug and its BugGlow trail. The lanterns' taps go to TapLeftLantern / TapRightLantern.
using UnityEngine;
using FireFlies;

namespace Scenes
{
	public static class FireFlies
	{
		public static void Register()
		{
			Engine.RegisterScene("Fire Flies Mini Game", BuildScene);
			Engine.RegisterPrefab("Prefabs/FireFlies/BuggaBug", BuildBuggaBug);
			Engine.RegisterPrefab("Prefabs/FireFlies/BugGlow", BuildBugGlow);
		}

		static void BuildScene()
		{
			GameObject root = Build.UIRoot();
			root.layer = LayerMask.NameToLayer("UI");
			// the camera sees the UI layer only, so IgnoreTouches (bugs moved to Default) blocks touches as on the device
			Camera camera = root.GetComponentInChildren<Camera>();
			camera.gameObject.layer = root.layer;
			camera.cullingMask = 1 << root.layer;
			GameObject gameObj = Build.Obj(root, "FireFliesGame", 0, 0);
			FireFliesGame game = Build.Add<FireFliesGame>(gameObj);
			game.uiRoot = root.GetComponent<UIRoot>();
			game.screenConstraints = new UIWidget[0];

			game.backgroundDark = Build.Texture(gameObj, "BackgroundDark", 0, 0);
			game.backgroundDarkUIStrech = Build.Add<UIStretch>(game.backgroundDark.gameObject);
			game.backgroundLight = Build.Texture(gameObj, "BackgroundLight", 0, 0);
			game.backgroundLightUIStrech = Build.Add<UIStretch>(game.backgroundLight.gameObject);
			GameObject atlas = Build.Obj(gameObj, "FireFliesAtlas_Reference", 0, 0);
			game.referenceAtlases = new UIAtlas[] { Build.Add<UIAtlas>(atlas) };

			// the lanterns: unlit, "On" (share of pairs matched), "Light" (tapped), sparkle
			game.leftLantern = Lantern(gameObj, "LeftLantern", -480, 260, game.TapLeftLantern);
			game.leftLanternOn = Build.Sprite(game.leftLantern.gameObject, "On", "lantern_on", 0, 0);
			game.leftLanternLight = Build.Sprite(game.leftLantern.gameObject, "Light", "lantern_light", 0, 0);
			game.leftLanternSparkle = Build.Sprite(game.leftLantern.gameObject, "Sparkle", "lantern_sparkle", 0, 0);
			game.leftLanternSparkleAnimation = Build.Add<UISpriteAnimation>(game.leftLanternSparkle.gameObject);
			game.rightLantern = Lantern(gameObj, "RightLantern", 480, 260, game.TapRightLantern);
			game.rightLanternOn = Build.Sprite(game.rightLantern.gameObject, "On", "lantern_on", 0, 0);
			game.rightLanternLight = Build.Sprite(game.rightLantern.gameObject, "Light", "lantern_light", 0, 0);
			game.rightLanternSparkle = Build.Sprite(game.rightLantern.gameObject, "Sparkle", "lantern_sparkle", 0, 0);
			game.rightLanternSparkleAnimation = Build.Add<UISpriteAnimation>(game.rightLanternSparkle.gameObject);
			game.leftLanternOn.alpha = game.leftLanternLight.alpha = 0f;
			game.rightLanternOn.alpha = game.rightLanternLight.alpha = 0f;

			// the payoff show once both lanterns are lit
			GameObject payoff = Build.Obj(gameObj, "PayoffView", 0, 0);
			game.payoffView = Build.Add<UIPanel>(payoff);
			game.payoffView.alpha = 0f;
			game.payoffViewContainer = Build.Add<RendererDepthContainer>(payoff);
			foreach (string character in new string[] { "Boots", "Pritevio" })
			{
				GameObject view = Build.Obj(payoff, character, character == "Boots" ? -200 : 200, -150);
				Build.Add<SpinePayoffView>(view).skeletonAnimation = Build.Add<SkeletonAnimation>(view);
			}
			game.payoffReeds = Build.Sprite(gameObj, "PayoffReeds", "payoff_reeds", 0, -300);
			game.payoffReedsTablet = Build.Sprite(gameObj, "PayoffReedsTablet", "payoff_reeds_tablet", 0, -300);

			// the bugs, where they settle (4 x 3, far enough apart that a bug dropped on another's place meets that one first) and where they fly
			game.buggaBugPrefab = Resources.Load<GameObject>("Prefabs/FireFlies/BuggaBug");
			game.buggaBugsParent = Build.Obj(gameObj, "Bugs", 0, 0);
			GameObject locations = Build.Obj(gameObj, "BugLocations", 0, 0);
			game.bugLocations = new System.Collections.Generic.List<Transform>();
			for (int i = 0; i < 12; i++)
			{
				game.bugLocations.Add(Build.Obj(locations, "Location" + (i + 1), -480 + 320 * (i % 4), 130 - 220 * (i / 4)).transform);
			}
			game.leftMatchTarget = Build.Obj(gameObj, "LeftMatchTarget", -110, 0).transform;
			game.rightMatchTarget = Build.Obj(gameObj, "RightMatchTarget", 110, 0).transform;
			game.leftLanternTarget = Build.Obj(gameObj, "LeftLanternTarget", -480, 260).transform;
			game.rightLanternTarget = Build.Obj(gameObj, "RightLanternTarget", 480, 260).transform;
			game.tutorialHand = Build.Sprite(gameObj, "TutorialHand", "tutorial_hand", 0, -200);

			UITexture whiteout = Build.Texture(gameObj, "Whiteout", 0, 0);
			whiteout.depth = 100;
			Build.Set(game, "whiteoutTexture", whiteout);
			FrameOnLoad.Add(GAME_SCENE.FIRE_FLIES, "Fire Flies Mini Game");
		}

		static UISprite Lantern(GameObject parent, string name, float x, float y, EventDelegate.Callback tap)
		{
			UISprite lantern = Build.Sprite(parent, name, "lantern", x, y);
			lantern.width = 160;
			lantern.height = 200;
			Build.Box(lantern.gameObject, 160, 200);
			EventDelegate.Add(Build.Add<UIEventTrigger>(lantern.gameObject).onClick, tap);
			return lantern;
		}

		static GameObject BuildBuggaBug()
		{
			GameObject bugObj = Build.Obj("BuggaBug");
			Build.Box(bugObj, 100, 100);
			UISprite container = Build.Sprite(bugObj, "Container", "lrg_bug", 0, 0);
			container.width = container.height = 100;
			UILabel label = Build.Label(bugObj, "Label", "W", 0, 0);
			label.depth = 1;
			BuggaBug bug = Build.Add<BuggaBug>(bugObj);
			bug.container = container;
			bug.label = label;
			bug.bugGlowPrefab = Resources.Load<GameObject>("Prefabs/FireFlies/BugGlow");
			Build.Add<BuggaBugDragDropItem>(bugObj).assignedBug = bug;
			Build.Add<BugName>(bugObj);
			return bugObj;
		}

		static GameObject BuildBugGlow()
		{
			GameObject glow = Build.Obj("BugGlow");
			UISprite sprite = Build.Add<UISprite>(glow);
			sprite.spriteName = "bug_glow";
			Build.Add<BugGlow>(glow).glowSprite = sprite;
			return glow;
		}
	}

	// Player side, not the game's: the round's bugs are all clones named "BuggaBug(Clone)"; this names them "Bug1".."BugN" in the order
	// the round makes them (Bug1-Bug2, Bug3-Bug4, ... are the pairs that share a letter) so that `drag` can pick one.
	public class BugName : MonoBehaviour
	{
		static float roundTime = -1f;
		static int count;

		void Start()
		{
			if (Time.time != roundTime)
			{
				roundTime = Time.time;
				count = 0;
			}
			count++;
			name = "Bug" + count;
		}
	}
}
