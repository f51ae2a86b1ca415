using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace IsaGarden
{
	/// <summary>
	/// Runs level progression and curriculum adjustment, and persists progress in isaGardenData.
	/// </summary>
	public class GameManager : MonoBehaviour
	{
		[SerializeField]
		private UITexture			whiteoutTexture;

		public static GameManager	Instance = null;

		public Collider				gardenHitBox;
		public static int			HighlightState { get; set; }
		public static Collider		GardenHitBox
		{
			get
			{
				return Instance.gardenHitBox;
			}
		}

		private int					level							= 0;			//<-- Keep track of the current integer of the last level loaded.
		public static int			CurriculumLevel
		{
			get
			{
				return Instance.curriculumLevel;
			}
		}

		private int					curriculumLevel					= 1;			//<-- Holds the current curriculum state the garden (Player has reached).
		private int					lastAnswer;														//<-- Keeps track of the last answer used.
		private int					rightAnswers;													//<-- Keeps track of the answers that have been tagged correct by the player.
		private int					wrongAnswers;													//<-- Keeps track of the answers that have not been answered by the player.

		public static bool			FirstPlaythrough				{ get; set; }
		public static bool			IsTablet						{ get; set; }
		public static bool			IsRD							{ get; set; }					//<-- Will flag if build is intended for RD tablets.

		private int					wrongAnswersThisLevel			= 0;							//<-- Keeps track of the answers that have NOT been selected by the player in the curent flowerbed level.
		public	bool				playGenericIntro				= true;							//<-- Used to generate a generic intro line each time a player starts the game up.
		public	bool				playTutorial					= true;							//<-- Flags whether the tutorial should be played.

		private LevelController		currentLevel;													//<-- Holds a direct reference to the LevelController attached to the current level for the game.
		private LevelController		nextLevel;														//<-- Holds a direct reference to the LevelController attached to the future level for the game.

		public	LevelController		initialLevel;													//<-- Holds a reference for the inital level pre-loaded to start the game with.
		public	UITexture			defaultBackgroundTexture;										//<-- Holds a reference to the main backgrouns texture attached to the scene.
		public	UIStretch			defaultBackgroundStretch;										//<-- Stretch of main background container.
		public static Texture2D[]	BackgroundTextures;												//<-- Holds the set of textures for the game's background.
		public static Texture2D[]	ForegroundTextures;												//<-- Holds the set of textures for the game's foreground.
		public	GameObject			levelsContainer;												//<-- Holds the game objects for the generated levels for parenting.
		public	GameObject			levelPrefab;													//<-- Will be the prefab that will be instantiated.
		/// <summary>
		/// A negative value means the background width has not been measured yet.
		/// </summary>
		private float				nextLevelOffset					= -1f;							//<-- Will be the width of the current level's background to tween new level to.

		public	GameObject			tutorialSkipper;												//<-- Grab a reference to the tutorial skipping button.

		/// <summary>
		/// This is true at start, so the first LateUpdate hides the whiteout and the loading
		/// screen.
		/// </summary>
		private bool				destroyWhiteout					= true;							//<-- Used to decide whether to hide whiteout or have someone else do it.

		private IsaGardenAnimationPlayer
									player;															//<-- Holds a reference to the current IsaGardenAnimationPlayer.

		public	UIAtlas				referenceAtlas;
		public	UIRoot				uiRoot;
		
		void OnEnable()
		{
			UIButtonReceiver.onClickButton += OnClickButton;
		}
		
		void OnDisable()
		{
			UIButtonReceiver.onClickButton -= OnClickButton;

			//Release the replacement atlas.
			if (referenceAtlas.replacement != null)
			{
				referenceAtlas.replacement = null;
				referenceAtlas.spriteMaterial = null;
			}

			//Make sure the textures are cleared out before quitting back into the map.
			if (BackgroundTextures != null)
			{
				foreach (Texture2D instance in BackgroundTextures)
				{
					Resources.UnloadAsset(instance);
				}

				BackgroundTextures = null;
			}

			if (ForegroundTextures != null)
			{
				foreach (Texture2D instance in ForegroundTextures)
				{
					Resources.UnloadAsset(instance);
				}
				
				ForegroundTextures = null;
			}

			//Unloaod the duplicated material copies, textures, and atlases to make sure memory is cleared when minigame is closed.
			if (Flower.SkeletonDataAssets != null)
			{
				foreach (List<SkeletonDataAsset> assetSet in Flower.SkeletonDataAssets.Values)
				{
					// Index 0 is the Resources-loaded original, so it is only dropped from the
					// list. Its texture is not unloaded here.
					if (assetSet.Count > 0)
					{
						assetSet[0] = null;
					}
					
					for (int i = 1; i < assetSet.Count; ++i)
					{
						Resources.UnloadAsset(assetSet[i].atlasAsset.materials.First().mainTexture);
						assetSet[i].atlasAsset.materials = null;
					}
					
					assetSet.Clear();
				}
				
				Flower.SkeletonDataAssets.Clear();
				// Setting this to null lets LoadSkeletonDataAssets build a fresh dictionary next
				// time instead of throwing on keys that already exist.
				Flower.SkeletonDataAssets = null;
			}
		}

		private void OnClickButton(MINIGAME_BUTTON button)
		{
			UICamera.current.allowMultiTouch = false;
			
			switch(button)
			{
			case MINIGAME_BUTTON.CLOSE:
			case MINIGAME_BUTTON.MAP:
			case MINIGAME_BUTTON.BACKPACK:
				Debug.Log("Click Close/Backpack/Map Button");
				whiteoutTexture.enabled = true;
				LoadingManager.Instance.ShowLoading();
				StopAllCoroutines();
				AudioManager.ClearAudio();
				break;

			case MINIGAME_BUTTON.DONE:
				Debug.Log("Click Done Button");
				LevelController.KillTimeout();
				DoneLevel();
				break;

			case MINIGAME_BUTTON.PLAY_AGAIN:
				Debug.Log("Click Playagain Button");
				PlayAgain();
				break;
			}
		}

		void OnDestroy()
		{
			Instance = null;
		}

		void Awake()
		{
			IsTablet = AndroidPhoneOrTablet.IsDeviceAKindle() || AndroidPhoneOrTablet.IsDeviceATablet();
			// A screen counts as RD if either side is at least 1920 pixels. For example, 2048x1536
			// uses RD and 1280x800 uses HD.
			IsRD = Screen.width >= 1920 || Screen.height >= 1920;

			// This must run after IsRD is set, because the skeleton paths depend on it.
			Flower.LoadSkeletonDataAssets();

			//Change atlases based on resolution.
			string resolution = IsRD ? "RD" : "HD";
			// An atlas named "X_Reference" loads "Minigames/IsaGarden/Atlases/RD/X_RD" when IsRD
			// is true.
			referenceAtlas.replacement = (Resources.Load("Minigames/IsaGarden/Atlases/" + resolution +  "/" + referenceAtlas.name.Replace("_Reference", string.Empty) + "_" + resolution) as GameObject).GetComponent<UIAtlas>();

			//Adjust canvas size for tablets.
			if (IsTablet)
			{
				uiRoot.manualHeight = 768;
			}

			Application.targetFrameRate = 30;

			// Instance must be set before Start and before any static member reads it.
			Instance = this;
			// A missing key falls back to the default. A stored value that cannot be parsed makes
			// int.Parse or bool.Parse throw.
			level			  = global::Constants.CurrentUserData().isaGardenData.ContainsKey("Level")					? int.Parse(global::Constants.CurrentUserData().isaGardenData["Level"]) : 0;
			curriculumLevel	  = global::Constants.CurrentUserData().isaGardenData.ContainsKey("CurriculumLevel")	? int.Parse(global::Constants.CurrentUserData().isaGardenData["CurriculumLevel"]) : 1;
			rightAnswers	  = global::Constants.CurrentUserData().isaGardenData.ContainsKey("RightAnswers")			? int.Parse(global::Constants.CurrentUserData().isaGardenData["RightAnswers"]) : 0;
			wrongAnswers	  = global::Constants.CurrentUserData().isaGardenData.ContainsKey("WrongAnswers")			? int.Parse(global::Constants.CurrentUserData().isaGardenData["WrongAnswers"]) : 0;
			FirstPlaythrough  = global::Constants.CurrentUserData().isaGardenData.ContainsKey("FirstPlaythrough")		? bool.Parse(global::Constants.CurrentUserData().isaGardenData["FirstPlaythrough"]) : true;

			//Grab the bg textures; the current level picks which one is shown.
			if (IsTablet)
			{
				BackgroundTextures = new Texture2D[] { Resources.Load("Minigames/IsaGarden/Atlases/" + resolution + "/Tablet/BG_garden1") as Texture2D,
													   Resources.Load("Minigames/IsaGarden/Atlases/" + resolution + "/Tablet/BG_garden2") as Texture2D,
													   Resources.Load("Minigames/IsaGarden/Atlases/" + resolution + "/Tablet/BG_garden3") as Texture2D };

				// Foregrounds are only loaded on tablets. On other devices ForegroundTextures
				// stays null.
				ForegroundTextures = new Texture2D[] { Resources.Load("Minigames/IsaGarden/Atlases/" + resolution + "/Tablet/FG_flowers1") as Texture2D,
													   Resources.Load("Minigames/IsaGarden/Atlases/" + resolution + "/Tablet/FG_flowers2") as Texture2D,
													   Resources.Load("Minigames/IsaGarden/Atlases/" + resolution + "/Tablet/FG_flowers3") as Texture2D };
			}
			else
			{
				BackgroundTextures = new Texture2D[] { Resources.Load("Minigames/IsaGarden/Atlases/BG_garden1") as Texture2D,
												  	   Resources.Load("Minigames/IsaGarden/Atlases/BG_garden2") as Texture2D,
						  							   Resources.Load("Minigames/IsaGarden/Atlases/BG_garden3") as Texture2D };
			}

			//Update main backgrounds with proper textures for initial inclusion of flowerbed.
			defaultBackgroundTexture.mainTexture = BackgroundTextures[level % 3];
			defaultBackgroundStretch.initialSize = new Vector2(defaultBackgroundTexture.mainTexture.width, defaultBackgroundTexture.mainTexture.height);
		}

		void Start()
		{
			AudioManager.PlayLoop("isa_music", SoundType.MUSIC, 0.5f);

			//Advance to the next level.
			level++;

			//Set up the first level.
			currentLevel = initialLevel;
			initialLevel = null;

			// SetLevel receives the previous answer and returns the new one, which is kept for the
			// next call.
			lastAnswer = currentLevel.SetLevel(level, curriculumLevel, lastAnswer);

			whiteoutTexture.enabled = false;
			LoadingManager.Instance.HideLoading();

			//Determine if the tutorial has been played and what level to either play the full intro or tutorial animations.
			bool played = global::Constants.CurrentUserData().isaGardenData.ContainsKey("TutorialPlayed") ? bool.Parse(global::Constants.CurrentUserData().isaGardenData["TutorialPlayed"]) : false;
			if (played == false)
			{
				NGUITools.SetActive(Instance.currentLevel.gardenSign.gameObject, false);
				TutorialLevel();
			}
			else
			{
				InitialLevel();
			}
		}

		void LateUpdate()
		{
			if (destroyWhiteout)
			{
				whiteoutTexture.enabled = false;
				LoadingManager.Instance.HideLoading();
				destroyWhiteout = false;
			}
		}
		
		public static void NextLevel()
		{
			//First, Hide the packets that may be left on screen during the transition.
			PacketsController.Hide();

			Instance.StartCoroutine(Instance.StartNextLevel());
		}
		
		public IEnumerator StartNextLevel()
		{
			// The level is saved before the transition, so a forced quit resumes from it.
			level++;
			global::Constants.CurrentUserData().isaGardenData["Level"] = level.ToString();
			SaveLoadData.SaveData();
			
			if (nextLevel == null)
			{
				nextLevel  = NGUITools.AddChild(levelsContainer, levelPrefab).GetComponent<LevelController>();
				
				//Only collect the default background width once.
				if (nextLevelOffset < 0)
				{
					nextLevelOffset = currentLevel.transform.Find("Background").GetComponent<UIWidget>().width;
				}

				// This places the new level one background width to the right of the container's
				// current position.
				nextLevel.transform.localPosition = new Vector3(nextLevelOffset - levelsContainer.transform.localPosition.x, 0);
			}

			//Set up the next level if no answer is currently set.
			int lastLastAnswer = lastAnswer;
			if (LevelController.Answer == -1) {
				lastAnswer = nextLevel.SetLevel(level, curriculumLevel, lastAnswer);
			}
			
			if (currentLevel != null)
			{
				IsaController.Hide(0.5f);		
				
				//Every fourth level ends the game and rates how well the player performed.
				if (level % 4 == 0)
				{
					//Overwrite the Level property to 0 so that another playthough can begin immediately if needed.
					global::Constants.CurrentUserData().isaGardenData["Level"] = "0"; 
					SaveLoadData.SaveData();
					
					//Update this to make sure answerIndex are based on last answer not second to last.
					lastAnswer = lastLastAnswer;
					
					//Record star results into existing results container.
					if (wrongAnswersThisLevel <= 2)
					{
						MinigameManager.Instance.EarnStar(3);
					}
					else if (wrongAnswersThisLevel <= 4)
					{
						MinigameManager.Instance.EarnStar(2);
					}
					else
					{
						MinigameManager.Instance.EarnStar(1);
					}
					wrongAnswersThisLevel = 0;
					
					MinigameManager.Instance.GameCompleted();
					LevelController.KillTimeout();
					
					// This exits before the tween, so nextLevel stays in place. PlayAgain reuses
					// it through the null check above.
					yield break;
				}
				else if (level != 1)
				{
					string line = Constants.VO_NewGarden_ARR.Random();

					LevelController.PlayVoice(line, (line == "GBW_IG_70"));
				}

				if (playGenericIntro == true)
				{
					playGenericIntro = false;
					LevelController.PlayVoice(Constants.VO_GenericIntro, true);
				}
			}
			
			LevelController.ResetTimeout();
			
			//Now tween the entire container to move old level off and new level on...
			TweenPosition tween = TweenPosition.Begin(levelsContainer, 3f, new Vector3(levelsContainer.transform.localPosition.x - nextLevelOffset, 0));
			tween.method = UITweener.Method.EaseInOut;
			tween.ignoreTimeScale = false;
			
			yield return new WaitForSeconds(3f);
			
			//Stop/destroy the current level and save the next level into the current LevelController.
			if (currentLevel != null)
			{
				NGUITools.Destroy(currentLevel.gameObject);
			}
			currentLevel = nextLevel;
			nextLevel = null;

			//Animate Isa back into play and show the packets for the new level.
			IsaController.Show(0.5f);
			// This waits slightly longer than Isa's 0.5 second show before the packets appear.
			yield return new WaitForSeconds(0.55f);
			PacketsController.Show();

			yield return SceneManager.Instance.sync();
		}
		
		public static void InitialLevel()
		{
			//Reset the timeout counter to 0 and restart the count.
			LevelController.TutorialPlaying = false;
			LevelController.ResetTimeout();

			//Show the Garden Sign again since the tutorial level didn't.
			NGUITools.SetActive(Instance.currentLevel.gardenSign.gameObject, true);

			//Play hte animating in of Isa.
			IsaController.Hide(0f);		
			IsaController.PlayAnimation(IsaController.Animation.IDLE, true);

		
			//Kill off the tutorialsleft on of scene especiall if the player clicked done before it ended.
			Destroy(GameObject.Find("Tutorial"));

			//Destroy the tutorial skipper for the initial generated level.
			if (Instance.tutorialSkipper != null) { NGUITools.Destroy(Instance.tutorialSkipper); }

			// InitialLevel is static, so the coroutine has to run on Instance.
			Instance.StartCoroutine(Instance.StartInitialLevel());
		}

		public IEnumerator StartInitialLevel()
		{
			//Animate Isa back into play and show the packets for the new level.
			IsaController.Show(0.5f);
			yield return new WaitForSeconds(0.55f);
			PacketsController.Show();
			
			yield return SceneManager.Instance.sync();
		}

		public static void TutorialLevel()
		{
			//Set the key for tutorial playback check next time the game is open.
			LevelController.TutorialPlaying = true;
			// This is saved when the tutorial starts, so quitting partway through means the
			// tutorial is skipped next time.
			global::Constants.CurrentUserData().isaGardenData["TutorialPlayed"] = "true";
			SaveLoadData.SaveData();

			// On the first playthrough, only the UIButton is removed, so the skipper stays visible
			// but does nothing.
			if (FirstPlaythrough == true && Instance.tutorialSkipper != null) { Destroy(Instance.tutorialSkipper.GetComponent<UIButton>()); }

			Instance.player = IsaGardenAnimationPlayer.New();
			Instance.player.LoadPlist("Minigames/IsaGarden/IsaTutorial.plist");
			// InitialLevel runs when the tutorial animation finishes.
			Instance.player.Callback = InitialLevel;
			Instance.player.Play();
		}

		public void SkipTutorial()
		{
			//Ignore while the whiteout is still showing.
			if (whiteoutTexture.enabled == true)
			{
				return;
			}

			//Stop any voicing in case this was clicked on a comment and kill of clips in the animationPlayer to quicken the process.
			AudioManager.StopSoundOfType(SoundType.VO);
			if (player != null) { player.Stop(); }
		}

		public static bool PacketDropped(Packet droppedPacket)
		{
			//Stop any more comments from playing on the tap of a packet...
			LevelController.StopVoice();

			if (droppedPacket.IsAnswer)
			{
				int holderCurriculumLevel = Instance.curriculumLevel;
				Instance.rightAnswers += 1;

				//Calculate the share of wrong answers and update CurriculumLevel property once 6 right answers occur.
				if (Instance.rightAnswers >= 6)
				{
					// With 6 right and 1 wrong, 1/7 is about 0.14, so the level goes up. With 6
					// right and 24 wrong, the result is 0.8, so it goes down. The level is kept
					// between 1 and 4.
					float percentWrong = Instance.wrongAnswers / (float)(Instance.wrongAnswers + Instance.rightAnswers);
					if (percentWrong <= 0.2f) { Instance.curriculumLevel += 1; }
					else if (percentWrong >= 0.8f) { Instance.curriculumLevel -= 1; }
					Instance.curriculumLevel = Mathf.Clamp(Instance.curriculumLevel, 1, 4);

					Instance.wrongAnswers = 0;
					Instance.rightAnswers = 0;
					global::Constants.CurrentUserData().isaGardenData["WrongAnswers"] = Instance.wrongAnswers.ToString();
					global::Constants.CurrentUserData().isaGardenData["CurriculumLevel"] = Instance.curriculumLevel.ToString();
					
					// This is also set when the player is already at level 4, even if the level
					// did not change.
					if (holderCurriculumLevel != Instance.curriculumLevel || Instance.curriculumLevel == 4) { global::Constants.CurrentUserData().isaGardenData["CurriculumAdjusted"] = "true"; }
				}
				
				global::Constants.CurrentUserData().isaGardenData["RightAnswers"] = Instance.rightAnswers.ToString();
				SaveLoadData.SaveData();

				// The packet's Number sets how many flowers grow, so it is limited by
				// FlowersController.Bloom.
				FlowersController.Bloom(droppedPacket.Number);

				return true;
			}

			Instance.wrongAnswers += 1;
			Instance.wrongAnswersThisLevel += 1;
			LevelController.WrongAnswer();

			//This should save htis data out incase the game is in the middle of a playthough and the player quits forcefully.
			global::Constants.CurrentUserData().isaGardenData["WrongAnswers"] = Instance.wrongAnswers.ToString();
			SaveLoadData.SaveData();

			return false;
		}

		public void PlayAgain()
		{
			//Set the level back to 0 index so new level can be generated.
			level = 0;
			// DoneLevel sets KillTimeouts, so it is cleared here to let the new run's timeouts and
			// Isa's comments play.
			LevelController.KillTimeouts = false;

			//Go to next level.
			NextLevel();

			//Play a regular VO line stating that the quest is beginning again.
			LevelController.PlayVoice(Constants.VO_PlayAgain, true);
		}

		public static void DoneLevel()
		{
			//Update FirstPlaythrough data and flag before going off to keep track of player's history with the game.
			global::Constants.CurrentUserData().isaGardenData["FirstPlaythrough"] = "false";
			SaveLoadData.SaveData();
			FirstPlaythrough = false;

			//Update the timeout to speed up and stop the comments from Isa telling the player to tap the flowers shortly after hitting done.
			LevelController.StopVoice();
			// This stops only GameManager's coroutines. Flowers run their own, which check
			// KillTimeouts instead.
			Instance.StopAllCoroutines();
			LevelController.KillTimeouts = true;
			NextLevel();
		}
	}
}
