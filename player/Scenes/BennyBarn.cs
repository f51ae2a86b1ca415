// The "Benny Barn Mini Game" scene (BennyBarnGame centred, its 960 x 640 play space "GameObjectsOffset" from the top-left corner,
// Benny, Pritevio, the hand, the reference atlases) and its prefabs: the mud piglet and the mother pig, and the atlases the game loads.
using UnityEngine;
using BennyBarn;

namespace Scenes
{
	public static class BennyBarn
	{
		const string Atlases = "Minigames/BennyBarn/Atlases/HD/";

		public static void Register()
		{
			Engine.RegisterScene("Benny Barn Mini Game", BuildScene);
			Engine.RegisterPrefab("Prefabs/BennyBarn/MudPig", () => BuildPig("MudPig", true));
			Engine.RegisterPrefab("Prefabs/BennyBarn/MamaPig", () => BuildPig("MamaPig", false));
			foreach (string atlas in new string[] { "BennyBarn", "MamaPig", "Piggy", "PiggyPayoff" })
			{
				string name = atlas + "_HD";
				Engine.RegisterPrefab(Atlases + name, () => { GameObject a = Build.Obj(name); Build.Add<UIAtlas>(a); return a; });
			}
		}

		static void BuildScene()
		{
			GameObject root = Build.UIRoot();
			root.layer = LayerMask.NameToLayer("UI");
			UIRoot uiRoot = root.GetComponent<UIRoot>();
			uiRoot.manualHeight = 640;

			GameObject gameObj = Build.Obj(root, "BennyBarnGame", 0, 0);
			BennyBarnGame game = Build.Add<BennyBarnGame>(gameObj);
			Build.Set(game, "uiRoot", uiRoot);
			Build.Set(game, "background", Build.Texture(gameObj, "Background", 0, -320));
			Build.Set(game, "payoffContainer", Build.Obj(gameObj, "PayoffContainer", 0, 0).transform);

			// the play space: origin at the top-left corner of the 1024 x 640 screen, y down negative
			GameObject offset = Build.Obj(gameObj, "GameObjectsOffset", -512, 320);
			Build.Set(game, "gameObjectsOffset", offset);
			Build.Set(game, "mamaPigPrefab", Resources.Load<GameObject>("Prefabs/BennyBarn/MamaPig"));
			Build.Set(game, "mudPigPrefab", Resources.Load<GameObject>("Prefabs/BennyBarn/MudPig"));

			GameObject bennyContainer = Build.Obj(gameObj, "BennyContainer", -900, 320);
			Build.Set(game, "bennyContainer", bennyContainer);
			GameObject bennyObj = Build.Obj(bennyContainer, "Benny", 0, 0);
			Benny benny = Build.Add<Benny>(bennyObj);
			Build.Set(benny, "skeletonAnimation", Build.Add<SkeletonAnimation>(bennyObj));
			Build.Add<MeshRenderer>(bennyObj);
			Build.Set(benny, "rendererDepthAdjustment", Build.Add<RendererDepthAdjustment>(bennyObj));
			Build.Set(game, "benny", benny);
			Build.Set(game, "pritevio", Build.Add<Pritevio>(Build.Obj(gameObj, "Pritevio", 0, 0)));

			UISprite hand = Build.Sprite(offset, "Hand", "hand", 0, 0);
			hand.depth = 4000;
			hand.alpha = 0f;
			Build.Set(game, "theHandThatIs", hand);

			foreach (string atlas in new string[] { "referenceAtlas:BennyBarn", "referenceMamaPigAtlas:MamaPig", "referencePiggyAtlas:Piggy", "referencePiggyPayoffAtlas:PiggyPayoff" })
			{
				string[] parts = atlas.Split(':');
				Build.Set(game, parts[0], Build.Add<UIAtlas>(Build.Obj(gameObj, parts[1] + "_Reference", 0, 0)));
			}

			UITexture mud = Build.Texture(gameObj, "MudTransition", 0, 0);
			mud.depth = 5000;
			Build.Set(game, "mudTransition", mud);
			UITexture whiteout = Build.Texture(gameObj, "Whiteout", 0, 0);
			whiteout.depth = 6000;
			Build.Set(game, "whiteoutTexture", whiteout);

			FrameOnLoad.Add(GAME_SCENE.BENNY_BARN, "Benny Barn Mini Game");
		}

		// a pig: its sprite (with the sprite animation), the mud it lies in, its word sign; a collider to tap and drag it by
		static GameObject BuildPig(string name, bool mud)
		{
			GameObject pig = Build.Obj(name);
			Build.Box(pig, 150, 150);
			UISprite pigSprite = Build.Sprite(pig, "PigSprite", mud ? "pig_idlestand_001" : "mamapig_idle_001", 0, 0);
			UISpriteAnimation animation = Build.Add<UISpriteAnimation>(pigSprite.gameObject);
			UISprite mudSprite = Build.Sprite(pig, "MudSprite", mud ? "mud" : string.Empty, 0, -40);
			UILabel label = Build.Label(pig, "WordLabel", string.Empty, 0, -80);
			Piggy piggy = Build.Add<Piggy>(pig);
			Build.Set(piggy, "wordLabel", label);
			Build.Set(piggy, "pigSprite", pigSprite);
			Build.Set(piggy, "mudSprite", mudSprite);
			Build.Set(piggy, "spriteAnimation", animation);
			Build.Add<PigName>(pig);
			return pig;
		}
	}

	// Player side, not the game's: the pigs of a round are clones named "MudPig(Clone)" / "MamaPig(Clone)"; this names them
	// "Piglet1".."PigletN" and "Mamma1", "Mamma2" in the order the round makes them, so that `click` and `drag` can pick one.
	public class PigName : MonoBehaviour
	{
		static float roundTime = -1f;
		static int piglets, mammas;

		void Start()
		{
			if (Time.time != roundTime)
			{
				roundTime = Time.time;
				piglets = mammas = 0;
			}
			if (GetComponent<Piggy>().IsMamma)
				name = "Mamma" + (++mammas);
			else
				name = "Piglet" + (++piglets);
		}
	}
}
