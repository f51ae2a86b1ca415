// The "Purple Pinball Mini Game" scene (PurplePlanetGame, turned a quarter on its side as on the device held upright: the drop view with
// Pritevio, the level objects, the crater with Twilight, the walls and the miss zone; above it the space view with its walls, the pusher and
// the space friends) and its prefabs: ball, paddle, rock, spike, path star and space monster. Pritevio's tap goes to DropBall.
// Frames: the game's children are laid out in its own frame (x across the field, y up; gravity points to -y there); DropView's origin is the
// field's top-left corner, so level data x = (X-41)*0.886, y = -Y*0.9375 land inside x 0..960, y 0..-1536; the space view lies above (y > 0).
using UnityEngine;
using PurplePlanet;

namespace Scenes
{
	public static class PurplePlanet
	{
		const string Atlases = "Minigames/PurplePinball/Atlases/";

		public static void Register()
		{
			Engine.RegisterScene("Purple Pinball Mini Game", BuildScene);
			foreach (string atlas in new string[] { "HD/PurplePlanet_Tablet_HD", "RD/PurplePlanet_Tablet_RD", "HD/PurplePlanetBG_HD", "RD/PurplePlanetBG_RD" })
			{
				string name = atlas.Substring(3);
				Engine.RegisterPrefab(Atlases + atlas, () => { GameObject a = Build.Obj(name); Build.Add<UIAtlas>(a); return a; });
			}
		}

		static void BuildScene()
		{
			GameObject root = Build.UIRoot();
			root.layer = LayerMask.NameToLayer("UI");
			root.GetComponent<UIRoot>().manualHeight = 960;

			GameObject gameObj = Build.Obj(root, "PurplePlanetGame", 0, 0);
			PurplePlanetGame game = Build.Add<PurplePlanetGame>(gameObj);
			game.uiRoot = root.GetComponent<UIRoot>();
			game.loadCurrentLevel = true;
			game.pathDotDist = 40f;
			game.referenceAtlas = Build.Add<UIAtlas>(Build.Obj(gameObj, "PurplePlanet_Reference", 0, 0));
			game.referenceBackgroundAtlas = Build.Add<UIAtlas>(Build.Obj(gameObj, "PurplePlanetBG_Reference", 0, 0));
			game.dropViewBackgroundTexture = Build.Texture(gameObj, "DropViewBackground", 0, -288);
			game.spaceViewBackgroundTexture = Build.Texture(gameObj, "SpaceViewBackground", 0, 1245);
			UITexture whiteout = Build.Texture(gameObj, "Whiteout", 0, 0);
			whiteout.depth = 100;
			Build.Set(game, "whiteoutTexture", whiteout);

			// the drop view: Pritevio on top, the level objects, the crater at the bottom, walls, the miss zone and a floor below it
			GameObject drop = Build.Obj(gameObj, "DropView", -480, 480);
			game.levelObjectsContainer = Build.Obj(drop, "LevelObjects", 0, 0);
			game.ballContainer = Build.Obj(drop, "BallContainer", 0, 0);

			GameObject pritevio = Build.Obj(drop, "Pritevio", 400, -150);
			game.pritevioAnimation = Spine(pritevio, out game.pritevioAnimationDepthAdjustment);
			Build.Box(pritevio, 200, 200);
			EventDelegate.Add(Build.Add<UIEventTrigger>(pritevio).onClick, game.DropBall);
			game.ballStartPositionObject = Build.Obj(pritevio, "BallStartPosition", 80, -100).transform;
			game.pritevioForegroundAnimation = Spine(Build.Obj(drop, "PritevioForeground", 400, -150), out game.pritevioForegroundAnimationDepthAdjustment);

			GameObject crater = Build.Obj(drop, "Crater", 480, -1350);
			Build.Add<BoxCollider2D>(crater).size = new Vector2(240f, 40f);
			Build.Add<GoalCrater>(crater);
			game.craterHighlight = Build.Sprite(drop, "CraterHighlight", "crater_highlight", 480, -1350);
			game.craterHighlight.alpha = 0f;
			game.monsterAnimation = Spine(Build.Obj(drop, "Twilight", 480, -1330), out game.monsterAnimationDepthAdjustment);

			Wall(drop, "LeftWall", -50, -800, 100, 1800);
			Wall(drop, "RightWall", 1010, -800, 100, 1800);
			Wall(drop, "Floor", 480, -1700, 1200, 100);
			GameObject miss = Wall(drop, "MissZone", 480, -1460, 1200, 80);
			miss.GetComponent<BoxCollider2D>().isTrigger = true;
			Build.Add<TotalMissOnTriggerEnter2D>(miss).collisionTargetName = "Ball";

			game.tutorialHand = Build.Sprite(drop, "TutorialHand", "tutorial_hand", 0, 0);
			game.tutorialHand.width = game.tutorialHand.height = 128;
			game.tutorialHand.alpha = 0f;

			// the space view above: its field (the monsters' and pusher's frame), walls, and the full-field touch area
			GameObject field = Build.Obj(drop, "SpaceField", 0, 1600);
			GameObject pusher = Build.Obj(field, "MonsterPusher", 480, -800);
			Rigidbody2D pusherBody = Build.Add<Rigidbody2D>(pusher);
			pusherBody.isKinematic = true;
			Build.Add<CircleCollider2D>(pusher).radius = 60f;
			GameObject frame = Build.Obj(field, "SpaceFrame", 0, 0);
			GameObject spaceObj = Build.Obj(frame, "SpaceView", 480, -800);
			Build.Add<UIWidget>(spaceObj).depth = -10;
			Build.Box(spaceObj, 960, 1536);
			SpaceView space = Build.Add<SpaceView>(spaceObj);
			space.monsterPusher = pusher.transform;
			space.spaceMonsterPrefab = Engine.BuildAsset(BuildMonster);
			game.spaceViewBottomWall = SpaceWall(field, "BottomWall", 480, -1650, 1200, 100).transform;
			game.spaceViewTopWall = SpaceWall(field, "TopWall", 480, -590, 1200, 100).transform;
			SpaceWall(field, "LeftWall", -50, -800, 100, 1800);
			SpaceWall(field, "RightWall", 1010, -800, 100, 1800);

			game.ballPrefab = Engine.BuildAsset(BuildBall);
			game.paddlePrefab = Engine.BuildAsset(BuildPaddle);
			game.rockPrefab = Engine.BuildAsset(() => BuildBlocker("Rock", "PP_Rock_Hit_01"));
			game.spikePrefab = Engine.BuildAsset(() => BuildBlocker("Spike", "PP_Spike_Hit_01"));
			game.pathStarPrefab = Engine.BuildAsset(BuildPathStar);

			// Pritevio catches the ball back in well under a second (his queued ball idle opens the drop)
			SkeletonDataAsset pritevioData = Resources.Load("Minigames/PurplePinball/SkeletonData/Pritevio_Skeleton_Purple_Planet_hd SkeletonData") as SkeletonDataAsset;
			pritevioData.GetSkeletonData(false).FindAnimation("Pritevio_catch").Duration = 0.3f;

			FrameOnLoad.Add(GAME_SCENE.PURPLE_PLATNET, "Purple Pinball Mini Game");
		}

		// a Spine character: skeleton, its renderer and depth adjustment
		static SkeletonAnimation Spine(GameObject obj, out DepthAdjustment depth)
		{
			SkeletonAnimation skeleton = Build.Add<SkeletonAnimation>(obj);
			Build.Add<MeshRenderer>(obj);
			depth = Build.Add<DepthAdjustment>(obj);
			return skeleton;
		}

		static GameObject Wall(GameObject parent, string name, float x, float y, float w, float h)
		{
			GameObject wall = Build.Obj(parent, name, x, y);
			Build.Add<BoxCollider2D>(wall).size = new Vector2(w, h);
			return wall;
		}

		// a space wall: the friends bounce off it with a sound
		static GameObject SpaceWall(GameObject parent, string name, float x, float y, float w, float h)
		{
			GameObject wall = Wall(parent, name, x, y, w, h);
			PlaySoundOnCollisionEnter2D sound = Build.Add<PlaySoundOnCollisionEnter2D>(wall);
			sound.soundNames = new string[] { "PP_SpaceFriend_Bounce_01" };
			sound.collisionTargetName = "SpaceMonster";
			return wall;
		}

		static GameObject BuildBall()
		{
			GameObject ball = Build.Obj("Ball");
			UISprite sprite = Build.Add<UISprite>(ball);
			sprite.spriteName = "ball";
			sprite.width = sprite.height = 36;
			Build.Add<Rigidbody2D>(ball).sharedMaterial = new PhysicsMaterial2D("Ball") { bounciness = 0.2f, friction = 0.3f };
			Build.Add<CircleCollider2D>(ball).radius = 18f;
			return ball;
		}

		// root (placed by the level) / Pivot (turned) / Paddle (the lever's sprite and the collider to turn it by) and Collision (its
		// solid body, turned about the pivot); the hint, showing the right way, stays unturned under the root
		static GameObject BuildPaddle()
		{
			GameObject paddle = Build.Obj("Paddle");
			UISprite hint = Build.Sprite(paddle, "Hint", "lever_hi", 0, -60);
			hint.width = 24;
			hint.height = 140;
			GameObject pivot = Build.Obj("Pivot", paddle.transform);
			GameObject lever = Build.Obj(pivot, "Lever", 0, -60);
			UISprite sprite = Build.Add<UISprite>(lever);
			sprite.spriteName = "lever";
			sprite.width = 24;
			sprite.height = 140;
			Build.Box(lever, 60, 140);
			Paddle script = Build.Add<Paddle>(lever);
			script.hintPaddle = hint;
			GameObject collision = Build.Obj("Collision", pivot.transform);
			BoxCollider2D box = Build.Add<BoxCollider2D>(collision);
			box.size = new Vector2(16f, 130f);
			box.center = new Vector2(0f, -60f);
			script.collision = collision.transform;
			return paddle;
		}

		static GameObject BuildBlocker(string name, string sound)
		{
			GameObject blocker = Build.Obj(name);
			UISprite sprite = Build.Add<UISprite>(blocker);
			sprite.spriteName = name.ToLower();
			sprite.width = sprite.height = 60;
			Build.Add<CircleCollider2D>(blocker).radius = 30f;
			PlaySoundOnCollisionEnter2D hit = Build.Add<PlaySoundOnCollisionEnter2D>(blocker);
			hit.soundNames = new string[] { sound };
			hit.collisionTargetName = "Ball";
			return blocker;
		}

		// a dot of the hint path: hidden until shown; lights up when the ball passes
		static GameObject BuildPathStar()
		{
			GameObject star = Build.Obj("PathStar");
			UISprite sprite = Build.Add<UISprite>(star);
			sprite.spriteName = "path_star";
			sprite.width = sprite.height = 20;
			CircleCollider2D trigger = Build.Add<CircleCollider2D>(star);
			trigger.radius = 10f;
			trigger.isTrigger = true;
			SwitchSpriteOnTriggerEnter2D sst = Build.Add<SwitchSpriteOnTriggerEnter2D>(star);
			sst.startingSpriteName = "path_star";
			sst.targetSpriteName = "path_star_lit";
			sst.collisionTargetName = "Ball";
			star.SetActive(false);
			return star;
		}

		// a space friend: the body (no gravity in space; its collider on once it is out) and its skeleton, which takes the touches
		static GameObject BuildMonster()
		{
			GameObject monster = Build.Obj("SpaceMonster");
			Rigidbody2D body = Build.Add<Rigidbody2D>(monster);
			body.gravityScale = 0f;
			body.sharedMaterial = new PhysicsMaterial2D("SpaceMonster") { bounciness = 0.8f, friction = 0.2f };
			CircleCollider2D circle = Build.Add<CircleCollider2D>(monster);
			circle.radius = 80f;
			circle.enabled = false;
			Build.Add<SpaceMonsterCollisions>(monster);
			GameObject skeletonObj = Build.Obj("Skeleton", monster.transform);
			Build.Add<SkeletonAnimation>(skeletonObj);
			Build.Add<MeshRenderer>(skeletonObj).enabled = false;
			Build.Add<DepthAdjustment>(skeletonObj);
			Build.Box(skeletonObj, 160, 160).enabled = false;
			Build.Add<SpaceMonster>(skeletonObj);
			return monster;
		}
	}
}
