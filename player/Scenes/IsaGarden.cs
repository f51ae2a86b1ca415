// The "Isa Garden Mini Game" scene (GameManager, the first garden, Isa, the seed packets, the garden's drop area, the tutorial and its skip)
// and the garden prefab Prefabs/IsaGarden/Level (LevelController with its sign, background and 10 flower places).
using UnityEngine;
using IsaGarden;

namespace Scenes
{
	public static class IsaGarden
	{
		public static void Register()
		{
			Engine.RegisterScene("Isa Garden Mini Game", BuildScene);
			Engine.RegisterPrefab("Prefabs/IsaGarden/Level", () => BuildLevel(null));
		}

		static void BuildScene()
		{
			GameObject root = Build.UIRoot();
			GameObject gameObj = Build.Obj(root, "IsaGarden", 0, 0);
			GameManager game = Build.Add<GameManager>(gameObj);
			game.uiRoot = root.GetComponent<UIRoot>();
			game.referenceAtlas = Build.Add<UIAtlas>(Build.Obj(gameObj, "IsaGarden_Reference", 0, 0));

			game.defaultBackgroundTexture = Build.Texture(gameObj, "DefaultBackground", 0, 0);
			game.defaultBackgroundStretch = Build.Add<UIStretch>(game.defaultBackgroundTexture.gameObject);

			// the gardens scroll in this container; the first one is in the scene
			game.levelsContainer = Build.Obj(gameObj, "Levels", 0, 0);
			game.initialLevel = BuildLevel(game.levelsContainer.transform).GetComponent<LevelController>();
			game.levelPrefab = Resources.Load<GameObject>("Prefabs/IsaGarden/Level");

			// where a packet is planted
			GameObject hitBox = Build.Obj(gameObj, "GardenHitBox", 150, 20);
			game.gardenHitBox = Build.Box(hitBox, 900, 360);

			// Isa slides between her place (0, 0 under the anchor) and below the screen
			GameObject isaAnchor = Build.Obj(gameObj, "IsaAnchor", -470, -120);
			GameObject isa = Build.Obj(isaAnchor, "Isa", 0, 0);
			GameObject isaSkeleton = Build.Obj(isa, "Skeleton", 0, 0);
			Build.Add<IsaController>(isa).isaSkeleton = Build.Add<SkeletonAnimation>(isaSkeleton);
			Build.Add<DepthAdjustment>(isaSkeleton);

			// the seed packets
			GameObject packets = Build.Obj(gameObj, "Packets", 150, -310);
			PacketsController packetsController = Build.Add<PacketsController>(packets);
			packetsController.packets = new Packet[3];
			for (int i = 0; i < 3; i++)
			{
				UISprite sprite = Build.Sprite(packets, "Packet" + (i + 1), "seed_packet", -260 + 260 * i, 0);
				sprite.width = 140;
				sprite.height = 160;
				Build.Box(sprite.gameObject, 140, 160);
				Packet packet = Build.Add<Packet>(sprite.gameObject);
				packet.numberLabel = Build.Label(sprite.gameObject, "Number", string.Empty, 0, 0);
				packetsController.packets[i] = packet;
			}

			// what IsaTutorial.plist animates, and the skip button
			GameObject tutorial = Build.Obj(gameObj, "Tutorial", 0, 0);
			Build.Sprite(tutorial, "TutorialHand", "tutorial_hand", 0, -300);
			UISprite skipper = Build.Sprite(gameObj, "TutorialSkipper", "skip_button", 540, -330);
			Build.Box(skipper.gameObject, 160, 100);
			EventDelegate.Add(Build.Add<UIButton>(skipper.gameObject).onClick, game.SkipTutorial);
			game.tutorialSkipper = skipper.gameObject;

			UITexture whiteout = Build.Texture(gameObj, "Whiteout", 0, 0);
			whiteout.depth = 100;
			Build.Set(game, "whiteoutTexture", whiteout);
			FrameOnLoad.Add(GAME_SCENE.ISA_GARDEN, "Isa Garden Mini Game");
		}

		// a garden: its background (its width is the scroll), the sign with the number, 10 flower places (hidden until they grow)
		static GameObject BuildLevel(Transform parent)
		{
			GameObject level = Build.Obj("Level", parent);
			UITexture background = Build.Add<UITexture>(Build.Obj("Background", level.transform));
			background.width = 1280;
			background.height = 800;

			LevelController controller = Build.Add<LevelController>(level);
			UISprite sign = Build.Sprite(level, "GardenSign", "garden_sign", 450, 250);
			controller.gardenSign = sign;
			controller.numberLabel = Build.Label(sign.gameObject, "Number", string.Empty, 0, 0);

			FlowersController flowers = Build.Add<FlowersController>(level);
			flowers.gardenFlowers = new Flower[10];
			for (int i = 0; i < 10; i++)
			{
				// each at its own height: a grown flower is renamed after its render queue (4000 - y)
				GameObject flowerObj = Build.Obj(level, "Flower" + (i + 1), -250 + 160 * (i % 5), 100 - 150 * (i / 5) - 12 * (i % 5));
				Flower flower = Build.Add<Flower>(flowerObj);
				flower.flowerSkeleton = Build.Add<SkeletonAnimation>(flowerObj);
				flowerObj.SetActive(false);
				flowers.gardenFlowers[i] = flower;
			}
			return level;
		}
	}
}
