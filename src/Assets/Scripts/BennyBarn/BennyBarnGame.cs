/*
 * Runs a barn minigame where piglets carrying words are dragged from the mud into one or two
 * stalls, each guarded by a mamma pig whose word the piglet must match according to
 * WordCreator.IsWordOfType; distractor piglets match no stall. Awake and Start load
 * resolution-specific art and saved progress, then either play a scripted mock round with a
 * hand-guided tutorial or build a real level straight away. String-keyed entry points
 * (Presentation, Gameplay, EndGame, GamePigInteract) set gameState and start coroutines, and the
 * Piggy callbacks PiggyTouched and PiggyReleased use that state to decide which touches count.
 * When the stalls hold every non-distractor piglet, a mud transition leads to a payoff scene, and
 * the Done button scores the round, adjusts the level and saves it. A round is rebuilt by calling
 * ClearLevel, then SetupLevel, then Initialize, in that order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BennyBarn
{
	public partial class BennyBarnGame : MonoBehaviour
	{
		// Constants
		private const float DEFAULT_SCREEN_WIDTH = 960f;
		
		// Made these as floats to support resizing
		private float POSITION_OFFSET;
		
		// Variables
	    private float PIGGY_HAND_OFFSET_X = 80f;
	    /// <summary>
	    /// The hand sprite is placed this far right and below a pig's position so that it appears
	    /// to point at the pig. Each use negates the Y value, so a pig at (300, -200) gets the hand
	    /// at (380, -340).
	    /// </summary>
	    private float PIGGY_HAND_OFFSET_Y = 140f;
		/// <summary>
		/// Used only by HandTutorialRoutine, which lowers the hand by 160 instead of 140 while it
		/// drags piglets into stalls.
		/// </summary>
		private float EXTRA_OFFSET_Y = 20f;
		
		/// <summary>
		/// Covers the scene until the first LateUpdate reveals Benny. OnClickButton re-enables it
		/// while the scene is being left.
		/// </summary>
		[SerializeField] private UITexture whiteoutTexture;
		[SerializeField] private Transform payoffContainer;
		
		/// <summary>
		/// Parent of every fence, mamma, mud and payoff pig. PiggyReleased converts touch positions
		/// into this object's local space before asking StallManager which stall is under the
		/// finger.
		/// </summary>
		[SerializeField] private GameObject gameObjectsOffset;
		/// <summary>
		/// BennySlide and ShowBenny move this container along X. It sits at -900 when hidden and at
		/// minus half the adjusted screen width when shown.
		/// </summary>
		[SerializeField] private GameObject bennyContainer;
		[SerializeField] private GameObject mamaPigPrefab, mudPigPrefab;
		
		[SerializeField] private UITexture background;
		[SerializeField] private UITexture mudTransition;
		
		[SerializeField] private UIRoot uiRoot;
		
		/// <summary>
		/// Each reference atlas is pointed at an HD or RD replacement atlas in Awake, and OnDisable
		/// unhooks the replacement again.
		/// </summary>
		[SerializeField] private UIAtlas referenceAtlas;
		[SerializeField] private UIAtlas referenceMamaPigAtlas;
		[SerializeField] private UIAtlas referencePiggyAtlas;
		/// <summary>
		/// This atlas is not loaded in Awake. ShowMudSlideTransitionRoutine loads it only when the
		/// payoff is about to be shown.
		/// </summary>
		[SerializeField] private UIAtlas referencePiggyPayoffAtlas;

		[SerializeField] private Benny benny;
		public Benny Benny
		{
			get { return benny; }
		}
		
		[SerializeField] private Pritevio pritevio;
		public Pritevio Pritevio
		{
			get { return pritevio; }
		}
		
		/// <summary>
		/// Pointer sprite used by the tutorials and wrong-answer hints. Setting its alpha to 0
		/// hides it, and MoveObjectRoutine sets alpha to 1 whenever it moves it.
		/// </summary>
		[SerializeField] private UISprite theHandThatIs;
		
		/// <summary>
		/// Piglets still in the mud. The order matters: the mock tutorials index them by position,
		/// and START_GAME reorders them by stall.
		/// </summary>
		private List<Piggy> mudPiggies = new List<Piggy>();
		/// <summary>
		/// The index in this list is the stall number. PiggyReleased, ArrangeStallsWithNewPig and
		/// the depth code all pair mammaPiggies[i] with stall i.
		/// </summary>
		private List<Piggy> mammaPiggies = new List<Piggy>();
		/// <summary>
		/// Holds the six dirty piglets spawned for the payoff scene. The touch code treats any pig
		/// that is not in mudPiggies and is not a mamma as one of these.
		/// </summary>
		private List<Piggy> payoffPiggies = new List<Piggy>();
		/// <summary>
		/// Keeps one list of piglets per stall and maps a point to a stall index. Shutdown sets it
		/// to null.
		/// </summary>
		private StallManager stallManager = new StallManager();
		/// <summary>
		/// Fences are kept in top-to-bottom order: two entries for a single stall, three for two
		/// stalls. In the two-stall case, index 1 is the middle fence, which is hidden for the
		/// payoff.
		/// </summary>
		private List<UISprite> fences = new List<UISprite>();
		
		private GameState gameState;
		public GameState GameState
		{
			get { return gameState; }
		}
		
		private WordCreator wordCreator = new WordCreator();
		private List<string> pigletWords = new List<string>(); // For keeping track of past pigs, so that we don't have repeated pigs

		/// <summary>
		/// The values from here to differentVowel are filled by SetupLevel. In every branch, the
		/// entries of mudPigsCountBreakUp plus noOfDistractors add up to noOfMudPigs.
		/// </summary>
		private int noOfStalls;
		private int noOfDistractors;
		private int noOfMudPigs;
		private int[] mudPigsCountBreakUp;
		private bool differentVowel;

		/// <summary>
		/// Set once a TIMEOUT_REPEAT prompt has played. IdleCall consults it, and SetupLevel resets
		/// it.
		/// </summary>
		private bool playerIdle;
		
		/// <summary>
		/// Holds one list of free slots per stall. ArrangeStallsWithNewPig removes a slot each time
		/// a piglet is placed, so the lists shrink as stalls fill and must be rebuilt by
		/// Initialize.
		/// </summary>
		private List<List<Vector2>> stallPigPositions;
		/// <summary>
		/// Initialize takes positions out of this list as mud pigs are spawned, so no two mud pigs
		/// share a spot.
		/// </summary>
		private List<Vector2> mudPigPositions;
		/// <summary>
		/// Six payoff slots in two rows of three. The X values are computed from the current screen
		/// width in Initialize.
		/// </summary>
		private List<Vector2> payoffPositions;
		/// <summary>
		/// Starts true so that the first LateUpdate reveals Benny and hides the loading overlay
		/// once. Nothing in this code sets it back to true.
		/// </summary>
		private bool destroyWhiteout = true;
		
		/// <summary>
		/// The fields from here to score_lastbutone_session are saved to and loaded from
		/// bennyBarnData by SaveLevel and LoadLevel.
		/// </summary>
		private int gameLevel;
		private int numWrongAnswers;
		private int starsEarned;
		private int numOfRounds;
		private float score_last_session;
		private float score_lastbutone_session;
		
		/// <summary>
		/// Read from the save data. The first ever play leaves it false, which sends Start into the
		/// mock tutorial. InitScene("REDO") sets it to true.
		/// </summary>
		private bool isNotFirstTime;
		/// <summary>
		/// Stays true until SaveLevel writes false. The default for a missing key is true, so a
		/// fresh save plays the intro again.
		/// </summary>
		private bool new_power_on_session;
		private string pastMammaString;
		/// <summary>
		/// Mamma words from earlier rounds, persisted as a space-separated string. Initialize
		/// passes them to WordCreator so that new mammas differ from recent ones.
		/// </summary>
		private List<string> pastMammaWords = new List<string>();
		
		/// <summary>
		/// False until the player's first touch or drag in a round. TIMEOUT_REPEAT uses it to
		/// choose which explanation to play.
		/// </summary>
		private bool gameStarted;
		/// <summary>
		/// Ensures that the ROLLPIG explanation plays at most once per Initialize.
		/// </summary>
		private bool rollPigVOCalled;
		
		/// <summary>
		/// The piglet and mamma that a level-3 hint is pointing at. While wrongAnswerPiggy is set,
		/// touching a piglet cancels the hint instead of saying the piglet's word.
		/// </summary>
		private Piggy wrongAnswerPiggy;
		private Piggy wrongAnswerMamma;
		/// <summary>
		/// Set near the end of a hint animation so that CancelWrongAnswerWithNewPiggy no longer
		/// interrupts it.
		/// </summary>
		private bool wrongAnswerAlmostDoneTag;
		/// <summary>
		/// Start copies isNotFirstTime into this, so the payoff voice-over pair plays only for a
		/// first-time player and only once.
		/// </summary>
		private bool payoffPlayed;
		/// <summary>
		/// Set when the payoff atlas was loaded during the transition. The payoff prompt then waits
		/// an extra 0.5 s before uncovering the scene.
		/// </summary>
		private bool justLoadedAtlas;
		
		private int startingFPS;
		/// <summary>
		/// HandTutorialRoutine polls this and does not start until TutorialRoutine has rolled and
		/// labelled every mud pig.
		/// </summary>
		private bool tutorialRoutineCompleted;
		/// <summary>
		/// Holds the piglet given by the first call of the two-call wrong-answer sequence (see
		/// WrongAnswerWithArgumentsRoutine).
		/// </summary>
		private Piggy storedPiglet;
		
		/// <summary>
		/// True when either screen dimension is at least 1920. It selects the RD asset folder
		/// instead of HD.
		/// </summary>
		public static bool IsRD { get; set; }

		/// <summary>
		/// Saves the current target frame rate and forces 30 FPS while the game is enabled.
		/// Subscribing here and unsubscribing in OnDisable keeps button handling tied to the
		/// component's lifetime.
		/// </summary>
		private void OnEnable()
		{
			startingFPS = Application.targetFrameRate;
			Application.targetFrameRate = 30;
			
			UIButtonReceiver.onClickButton += OnClickButton;
		}
		
		private void OnDisable()
		{
			Application.targetFrameRate = startingFPS;
			
			UIButtonReceiver.onClickButton -= OnClickButton;
			
			// Each reference atlas has its replacement and material cleared so that it no longer
			// refers to the HD or RD atlas loaded in Awake.
			if (referenceAtlas.replacement != null)
			{
				referenceAtlas.replacement = null;
				referenceAtlas.spriteMaterial = null;
			}

			if (referenceMamaPigAtlas.replacement != null)
			{
				referenceMamaPigAtlas.replacement = null;
				referenceMamaPigAtlas.spriteMaterial = null;
			}

			if (referencePiggyAtlas.replacement != null)
			{
				referencePiggyAtlas.replacement = null;
				referencePiggyAtlas.spriteMaterial = null;
			}
			
			if (referencePiggyPayoffAtlas.replacement != null)
			{
				referencePiggyPayoffAtlas.replacement = null;
				referencePiggyPayoffAtlas.spriteMaterial = null;
			}
		}
		
		/// <summary>
		/// Multitouch is switched off on the first button press. CLOSE, MAP and BACKPACK all leave
		/// the game the same way: hide Benny, show the whiteout and loading screen, stop every
		/// coroutine, then shut down.
		/// </summary>
		private void OnClickButton(MINIGAME_BUTTON button)
		{
			UICamera.current.allowMultiTouch = false;
			
			switch (button)
			{
				case MINIGAME_BUTTON.CLOSE:
				case MINIGAME_BUTTON.MAP:
				case MINIGAME_BUTTON.BACKPACK:
					Debug.Log("Click Close/Backpack/Map Button");
				
					benny.renderer.enabled = false;
					whiteoutTexture.enabled = true;
				
					LoadingManager.Instance.ShowLoading();
				    
					StopAllCoroutines();
					Shutdown();
					break;
				case MINIGAME_BUTTON.DONE:
					Debug.Log("Click Done Button");
					
					DoneButtonPressed();
					break;
				case MINIGAME_BUTTON.PLAY_AGAIN:
					Debug.Log("Click Playagain Button");
					
					PlayAgain();
					break;
			}
		}
		
		/// <summary>
		/// Asset paths are built from the quality folder. For example, an atlas named Foo_Reference
		/// on an HD screen resolves to Minigames/BennyBarn/Atlases/HD/Foo_HD.
		/// </summary>
		private void Awake()
		{
			IsRD = Screen.width >= 1920 || Screen.height >= 1920;
			string quality = IsRD ? "RD" : "HD";
			
			background.mainTexture = Resources.Load("Minigames/BennyBarn/Atlases/" + quality + "/BG_benny") as Texture2D;
			mudTransition.mainTexture = Resources.Load("Minigames/BennyBarn/Atlases/" + quality + "/mud_splat_transition") as Texture2D;

			referenceAtlas.replacement = (Resources.Load("Minigames/BennyBarn/Atlases/" + quality + "/" + referenceAtlas.name.Replace("_Reference", string.Empty) + "_" + quality) as GameObject).GetComponent<UIAtlas>();
			referenceMamaPigAtlas.replacement = (Resources.Load("Minigames/BennyBarn/Atlases/" + quality + "/" + referenceMamaPigAtlas.name.Replace("_Reference", string.Empty) + "_" + quality) as GameObject).GetComponent<UIAtlas>();
			referencePiggyAtlas.replacement = (Resources.Load("Minigames/BennyBarn/Atlases/" + quality + "/" + referencePiggyAtlas.name.Replace("_Reference", string.Empty) + "_" + quality) as GameObject).GetComponent<UIAtlas>();

			gameState = GameState.NONE;
			
			// This is half the amount by which the adjusted screen width exceeds 960, and it is
			// added to stall-side X positions. An adjusted width of 1136 gives (1136 - 960) / 2 =
			// 88. A 960-wide screen gives 0.
			POSITION_OFFSET = (uiRoot.pixelSizeAdjustment * Screen.width - DEFAULT_SCREEN_WIDTH) / 2;
			
			// Benny and Pritevio call back into this game, so their back-references are set before
			// Start runs.
			pritevio.bennyBarnGame = this;
			benny.bennyBarnGame = this;
		}
		
		private void Start()
		{
			AudioManager.PlayLoop("bennyBarnThemeLoop", SoundType.MUSIC, 1);

			#region game data
			// Load data from previous session
            LoadLevel();
			// A returning player has already heard the payoff voice-over, so payoffPlayed starts
			// true for them.
			payoffPlayed = isNotFirstTime;
			#endregion
			
			// A returning player whose save has already cleared new_power_on_session skips the
			// tutorial and goes straight to the saved level. Otherwise the mock level is built. A
			// returning player who sees the intro again also gets a full-screen skip, which jumps
			// to REDO.
			if (new_power_on_session == false && isNotFirstTime == true)
				InitScene("SUBSEQUENT");
			else
			{
				if (isNotFirstTime == true)
				{
                    UIFullScreenSkip.onTouchScreen += SkipTutorial;
                    gameObject.AddComponent<UIFullScreenSkip>().isReady = true;
				}
				
	            SetupLevel(true);
	            Initialize(true);
	            Presentation("FIRST_TIME");
			}
		}

		/// <summary>
		/// Runs every frame but acts only once, after the first frame has rendered, swapping the
		/// whiteout for Benny and hiding the loading screen.
		/// </summary>
		private void LateUpdate()
		{
			if (destroyWhiteout)
			{
				benny.renderer.enabled = true;
				whiteoutTexture.enabled = false;
				
				LoadingManager.Instance.HideLoading();
				
				destroyWhiteout = false;
			}
		}
		
		private void SkipTutorial()
		{
			InitScene("REDO");
		}
		
		// Initialize the level
		private void Initialize(bool isMock)
		{
			gameStarted = false;
			rollPigVOCalled = false;
			pigletWords.Clear();
			
			// Create the stall prefabs
			UISprite topFenceSprite, botFenceSprite, combinedFenceSprite;
			Rect stallArea;
			// There are two fixed layouts. One stall uses a tall area and a single list of five
			// slots. Two stalls split the 640-high area with a middle fence, and each stall gets
			// four slots. Stall-side coordinates include POSITION_OFFSET; the mud positions do
			// not.
			if (noOfStalls == 1)
			{
				topFenceSprite = NGUITools.AddChild<UISprite>(gameObjectsOffset);
    	    	topFenceSprite.atlas = referenceAtlas;
    	    	topFenceSprite.spriteName = "1_stall_top_fence";
    	    	topFenceSprite.MakePixelPerfect();
				
				botFenceSprite = NGUITools.AddChild<UISprite>(gameObjectsOffset);
    	    	botFenceSprite.atlas = referenceAtlas;
    	    	botFenceSprite.spriteName = "1_stall_bottom_fence";
    	    	botFenceSprite.MakePixelPerfect();
				
				stallArea = new Rect(530 + POSITION_OFFSET, 70, 500, 468);
				
				topFenceSprite.transform.localPosition = new Vector2(734 + POSITION_OFFSET + 24, -76) ;
				botFenceSprite.transform.localPosition = new Vector2(734 + POSITION_OFFSET + 25, -607);

				stallPigPositions = new List<List<Vector2>>();
				stallPigPositions.Add(new List<Vector2>(){new Vector2(641 + POSITION_OFFSET, -104), new Vector2(839 + POSITION_OFFSET, -174), new Vector2(693 + POSITION_OFFSET, -214), new Vector2(859 + POSITION_OFFSET, -310), new Vector2(651 + POSITION_OFFSET, -320)});
				mudPigPositions = new List<Vector2>(){new Vector2(351, -56), new Vector2(117, -120), new Vector2(265, -200), new Vector2(89, -282), new Vector2(313, -334), new Vector2(391, -446)};
				
				fences.Add(topFenceSprite);
				fences.Add(botFenceSprite);
				
				stallManager.InitializeWithNoOfStallsAndStallRect(noOfStalls, stallArea);
			}
			else
			{
				topFenceSprite = NGUITools.AddChild<UISprite>(gameObjectsOffset);
    	    	topFenceSprite.atlas = referenceAtlas;
    	    	topFenceSprite.spriteName = "2_stall_top_fence";
    	    	topFenceSprite.MakePixelPerfect();
				
				combinedFenceSprite = NGUITools.AddChild<UISprite>(gameObjectsOffset);
    	    	combinedFenceSprite.atlas = referenceAtlas;
    	    	combinedFenceSprite.spriteName = "2_stall_mid_fence";
    	    	combinedFenceSprite.MakePixelPerfect();
				
				botFenceSprite = NGUITools.AddChild<UISprite>(gameObjectsOffset);
    	    	botFenceSprite.atlas = referenceAtlas;
    	    	botFenceSprite.spriteName = "2_stall_bottom_fence";
    	    	botFenceSprite.MakePixelPerfect();
				
				stallArea = new Rect(544 + POSITION_OFFSET, 0, 500, 640);
				
				topFenceSprite.transform.localPosition = new Vector2(744 + POSITION_OFFSET, -50);
				combinedFenceSprite.transform.localPosition = new Vector2(758 + POSITION_OFFSET, -338);
				botFenceSprite.transform.localPosition = new Vector2(758 + POSITION_OFFSET, -612);

				stallPigPositions = new List<List<Vector2>>();
				stallPigPositions.Add(new List<Vector2>(){new Vector2(755 + POSITION_OFFSET, -46), new Vector2(589 + POSITION_OFFSET, -88), new Vector2(863 + POSITION_OFFSET, -130), new Vector2(653 + POSITION_OFFSET, -180)});
				stallPigPositions.Add(new List<Vector2>(){new Vector2(681 + POSITION_OFFSET, -334), new Vector2(863 + POSITION_OFFSET, -352), new Vector2(791 + POSITION_OFFSET, -454), new Vector2(647 + POSITION_OFFSET, -518)});
				mudPigPositions = new List<Vector2>(){new Vector2(351, -56), new Vector2(117, -120), new Vector2(265, -200), new Vector2(89, -282), new Vector2(313, -334), new Vector2(391, -446)};
				
				fences.Add(topFenceSprite);
				fences.Add(combinedFenceSprite);
				fences.Add(botFenceSprite);
				
				stallManager.InitializeWithNoOfStallsAndStallRect(noOfStalls, stallArea);
			}
			
			// Fences start at depth 3000 and above, far over any pig. Later depth passes reset
			// them to multiples of 50.
			for (int i = 0; i < fences.Count; i++)
    		{
    		    fences[i].depth = 3000 + i * 50;
    		}
			
			List<string> mammaWords = new List<string>();
			
			// Create the mamma pigs
			for (int i = 0; i < noOfStalls; i++)
			{
				Piggy fancyPig = NGUITools.AddChild(gameObjectsOffset, mamaPigPrefab).GetComponent<Piggy>();
				fancyPig.bennyBarnGame = this;
    	    	fancyPig.SetRenderOrder(48 + i * 50);
				
				string word = string.Empty;
				
				if (isMock && i == 0)
					word = "AN";
				else if (isMock && i == 1)
					word = "AP";
				else
				{
					// If WordCreator returns an empty string, the oldest past mamma word is
					// dropped and the request is retried. This repeats until a word comes back or
					// the history is empty. The new word is also appended to pastMammaWords, so
					// the second mamma avoids the first.
					word = wordCreator.GetRandomTypeDifferentFrom(pastMammaWords, differentVowel);
					
					// Incase this word is a word that shouldn't be generated anymore
					while (word == string.Empty)
					{
						if (pastMammaWords.Count > 0)
							pastMammaWords.RemoveAt(0);

						word = wordCreator.GetRandomTypeDifferentFrom(pastMammaWords, differentVowel);
					}
				}
				
				mammaWords.Add(word);
				pastMammaWords.Add(word);
				
				fancyPig.InitializeWithWord(word);
				fancyPig.SetAsMamma();
				
    	    	// One stall puts its mamma low in the stall. With two stalls, mamma 0 sits in the
    	    	// upper stall and mamma 1 in the lower.
    	    	if (noOfStalls == 1)
    	    		fancyPig.transform.localPosition = new Vector2(835 + POSITION_OFFSET, -436);
				else if (i == 0)
    	    		fancyPig.transform.localPosition = new Vector2(835 + POSITION_OFFSET, -222);
				else
					fancyPig.transform.localPosition = new Vector2(835 + POSITION_OFFSET, -550);
				
    	    	fancyPig.UpdateStablePosition();
				
				fancyPig.Idle("MAMMA_DEFAULT");
				
				mammaPiggies.Add(fancyPig);
				
				if (isMock)
					Destroy(fancyPig.collider);
			}
			
			// After the mammas are added, the fences are brought forward again, keeping them drawn
			// over the mamma pigs.
			foreach (UISprite fence in fences)
			{
				NGUITools.BringForward(fence.gameObject);
			}
			
			// Create the mud pigs
			mudPiggies.Clear();
			for (int i = 0; i < noOfMudPigs; i++)
			{
				Piggy mudPig = NGUITools.AddChild(gameObjectsOffset, mudPigPrefab).GetComponent<Piggy>();
				mudPig.bennyBarnGame = this;
    	    	mudPig.InitializeWithWord(string.Empty);				
				
				// Each spot is removed after use. In the mock round the code always takes index 0,
				// so the six mock pigs fill the six positions in list order.
				Vector2 position = mudPigPositions.Random();
				
				// The position of the first level mud pig will be constant
				if (isMock)
					position = mudPigPositions[0];

    	    	mudPig.transform.localPosition = position;
				mudPigPositions.Remove(position);
				
    	    	mudPig.UpdateStablePosition();
				
				mudPig.Idle("IDLE_STAND");
				
				mudPiggies.Add(mudPig);
				
				if (isMock)
					Destroy(mudPig.collider);
			}
			
			// Change depths
			mudPiggies.Sort(delegate(Piggy a, Piggy b) { return -a.transform.localPosition.y.CompareTo(b.transform.localPosition.y); }); 
			
			for (int i = 0; i < mudPiggies.Count; i++)
			{
				mudPiggies[i].SetRenderOrder(i * 3 + 1);
			}
			
			// Create the payoff piggies
			float width = UIRoot.GetPixelSizeAdjustment(uiRoot.gameObject) * Screen.width;
			// For an adjusted width of 1136, the slots are X = -411, 0, 411 on rows at Y = -146
			// and -416, which keeps them 157 units in from each screen edge.
			payoffPositions = new List<Vector2>(){new Vector2(-(width / 2) + 157, -146), new Vector2(0, -146), new Vector2(width / 2 - 157, -146), new Vector2(-(width / 2) + 157, -416), new Vector2(0, -416), new Vector2(width / 2 - 157, -416)};
		}
		
		// Setup the level
		private void SetupLevel(bool isMock)
		{
			playerIdle = false;
			
			numWrongAnswers = 0;
			
			wrongAnswerAlmostDoneTag = false;
			wrongAnswerMamma = null;
			wrongAnswerPiggy = null;
			
			// Accounting for first level
			if (isMock == true)
			{
				noOfMudPigs = 6;
				noOfStalls = 2;
				noOfDistractors = 1;
				differentVowel = false;
				mudPigsCountBreakUp = new int[]{3, 2};
				return;
			}

			// Setup the game for the different level
			if (gameLevel == 1)
			{
				noOfMudPigs = 5;
				noOfStalls = 1;
				noOfDistractors = 1;
				differentVowel = false;
				mudPigsCountBreakUp = new int[]{4};
			}
			
			if (gameLevel == 2)
			{
				noOfMudPigs = 5;
				noOfStalls = 1;
				noOfDistractors = 2;
				differentVowel = false;
				mudPigsCountBreakUp = new int[]{3};
			}
			
			if (gameLevel == 3)
			{
				noOfMudPigs = 5;
				noOfStalls = 2;
				noOfDistractors = 0;
				differentVowel = false;
				mudPigsCountBreakUp = new int[]{3, 2};
			}
			
			if (gameLevel == 4)
			{
				noOfMudPigs = 6;
				noOfStalls = 2;
				noOfDistractors = 0;
				differentVowel = false;
				
				if (Utilities.RandomBool())
					mudPigsCountBreakUp = new int[]{4, 2};
				else
					mudPigsCountBreakUp = new int[]{3, 3};
			}
			
			if (gameLevel == 5)
			{
				noOfMudPigs = 6;
				noOfStalls = 2;
				noOfDistractors = 0;
				differentVowel = true;
				
				if (Utilities.RandomBool())
					mudPigsCountBreakUp = new int[]{4, 2};
				else
					mudPigsCountBreakUp = new int[]{3, 3};
			}
			
			if (gameLevel == 6)
			{
				noOfMudPigs = 6;
				noOfStalls = 2;
				noOfDistractors = 0;
				
				if (Utilities.RandomBool())
					differentVowel = false;
				else
					differentVowel = true;
				
				if (Utilities.RandomBool())
					mudPigsCountBreakUp = new int[]{4, 2};
				else
					mudPigsCountBreakUp = new int[]{3, 3};
			}
		}
		
		// Initializes the game
		private void InitScene(string whatToPlay)
		{
			if (whatToPlay == "SUBSEQUENT")
			{
				SetupLevel(false);
				Initialize(false);
				
				gameState = GameState.PRESENTATION;
				Presentation("SUBSEQUENT");
			}
			else if (whatToPlay == "LEVEL_TRANSITION")
			{
				SetupLevel(false);
				Initialize(false);
				
	        	gameState = GameState.PRESENTATION;
	        	Presentation("LEVEL_TRANSITION");
			}
			else if (whatToPlay == "REDO")
			{
                UIFullScreenSkip.onTouchScreen -= SkipTutorial;
                Destroy(GetComponent<UIFullScreenSkip>());
                isNotFirstTime = true;
				
                ClearLevelForRedo();
                LoadLevel();
				
                SetupLevel(false);
                Initialize(false);
				
                gameState = GameState.PRESENTATION;
                Gameplay("TIMEOUT1");
			}
		}
		
		// Load the level from the previous session
		private void LoadLevel()
		{
			if (Constants.CurrentUserData() != null)	// Ideally should never fail, but just in case
			{
				isNotFirstTime = Constants.CurrentUserData().bennyBarnData.ContainsKey("IS_NOT_FIRST_TIME") ? bool.Parse(Constants.CurrentUserData().bennyBarnData["IS_NOT_FIRST_TIME"]) : false; // active data save
			}
			else
			{
	            isNotFirstTime = false; // to be used for acessing level data
			}
        	
        	// Load level
        	if (isNotFirstTime == true)
        	{
            	new_power_on_session = Constants.CurrentUserData().bennyBarnData.ContainsKey("NEW_POWER_ON_SESSION") ? bool.Parse(Constants.CurrentUserData().bennyBarnData["NEW_POWER_ON_SESSION"]) : true;
            	gameLevel = Constants.CurrentUserData().bennyBarnData.ContainsKey("GAMELEVEL") ? int.Parse(Constants.CurrentUserData().bennyBarnData["GAMELEVEL"]) : 1;
            	score_last_session = Constants.CurrentUserData().bennyBarnData.ContainsKey("SCORE_LAST_SESSION") ? float.Parse(Constants.CurrentUserData().bennyBarnData["SCORE_LAST_SESSION"]) : 0;
            	score_lastbutone_session = Constants.CurrentUserData().bennyBarnData.ContainsKey("SCORE_LASTBUTONE_SESSION") ? float.Parse(Constants.CurrentUserData().bennyBarnData["SCORE_LASTBUTONE_SESSION"]) : 0;
            	starsEarned = Constants.CurrentUserData().bennyBarnData.ContainsKey("STARS_EARNED") ? int.Parse(Constants.CurrentUserData().bennyBarnData["STARS_EARNED"]) : 0;
			numOfRounds = Constants.CurrentUserData().bennyBarnData.ContainsKey("NUMBER_OF_ROUNDS") ? int.Parse(Constants.CurrentUserData().bennyBarnData["NUMBER_OF_ROUNDS"]) : 0;

			pastMammaString = Constants.CurrentUserData().bennyBarnData.ContainsKey("PAST_MAMMA_STRING") ? Constants.CurrentUserData().bennyBarnData["PAST_MAMMA_STRING"] : string.Empty;
				pastMammaWords = new List<string>(pastMammaString.Split(new char[] {' '}, System.StringSplitOptions.RemoveEmptyEntries));
			}
			else	// have to reset
			{
            	new_power_on_session = true;
            	gameLevel = 1;
            	score_last_session = 0;
            	score_lastbutone_session = 0;
            	starsEarned = 0;
				numOfRounds = 0;
				
				pastMammaString = string.Empty;
				pastMammaWords = new List<string>();
			}
		}
		
		// Save the level to the current session
		private void SaveLevel()
		{
        	new_power_on_session = false;
        	Constants.CurrentUserData().bennyBarnData["NEW_POWER_ON_SESSION"] = new_power_on_session.ToString();
        	Constants.CurrentUserData().bennyBarnData["GAMELEVEL"] = gameLevel.ToString();
        	Constants.CurrentUserData().bennyBarnData["SCORE_LAST_SESSION"] = score_last_session.ToString();
        	Constants.CurrentUserData().bennyBarnData["SCORE_LASTBUTONE_SESSION"] = score_lastbutone_session.ToString();
        	Constants.CurrentUserData().bennyBarnData["STARS_EARNED"] = starsEarned.ToString();
        	Constants.CurrentUserData().bennyBarnData["IS_NOT_FIRST_TIME"] = isNotFirstTime.ToString();
			Constants.CurrentUserData().bennyBarnData["NUMBER_OF_ROUNDS"] = numOfRounds.ToString();
			
			pastMammaString = string.Join(" ", pastMammaWords.ToArray());
	        Constants.CurrentUserData().bennyBarnData["PAST_MAMMA_STRING"] = pastMammaString;

        	SaveLoadData.SaveData();
		}
		
		// Clears out all the details in the game
		private void ClearLevel()
		{
			// Save details
			SaveLevel();
			
			AudioManager.StopAndClearQueue();
			AudioManager.StopSoundOfType(SoundType.SFX);
			AudioManager.StopSoundOfType(SoundType.VO);
			
			StopAllCoroutines();
			
			pritevio.Clear();
			
			benny.StopAllAnimations();
			benny.Clear();
			HideBenny();
			
			theHandThatIs.alpha = 0;
			
			foreach (UISprite fence in fences)
			{
				NGUITools.Destroy(fence.gameObject);
			}
			fences.Clear();
			
			mudPigPositions.Clear();
			stallPigPositions.Clear();
			
			foreach (Piggy mudie in mudPiggies)
			{
				NGUITools.Destroy(mudie.gameObject);
			}
			mudPiggies.Clear();
			
			foreach (Piggy mamma in mammaPiggies)
			{
				NGUITools.Destroy(mamma.gameObject);
			}
			mammaPiggies.Clear();
			
			foreach (Piggy payoff in payoffPiggies)
			{
				NGUITools.Destroy(payoff.gameObject);
			}
			payoffPiggies.Clear();
			
			foreach (List<Piggy> list in stallManager.GetStalls())
			{
				foreach (Piggy stall in list)
				{
					NGUITools.Destroy(stall.gameObject);
				}
				list.Clear();
			}
			stallManager.Clear();
			
			mudPigsCountBreakUp = new int[]{};
		}
		
		// This is called when a redo is called. It prevents the game from reloading the audio completely
		private void ClearLevelForRedo()
		{
			gameStarted = false;
			
			// Save details
			SaveLevel();
			
			AudioManager.StopAndClearQueue();
			AudioManager.StopSoundOfType(SoundType.SFX);
			AudioManager.StopSoundOfType(SoundType.VO);
			
			StopAllCoroutines();
			
			pritevio.Clear();
			
			benny.StopAllAnimations();
			benny.Clear();
			BennySlide("OUT");
			
			theHandThatIs.alpha = 0;
			
			foreach (UISprite fence in fences)
			{
				NGUITools.Destroy(fence.gameObject);
			}
			fences.Clear();
			
			mudPigPositions.Clear();
			stallPigPositions.Clear();
			
			foreach (Piggy mudie in mudPiggies)
			{
				NGUITools.Destroy(mudie.gameObject);
			}
			mudPiggies.Clear();
			
			foreach (Piggy mamma in mammaPiggies)
			{
				NGUITools.Destroy(mamma.gameObject);
			}
			mammaPiggies.Clear();
			
			foreach (Piggy payoff in payoffPiggies)
			{
				NGUITools.Destroy(payoff.gameObject);
			}
			payoffPiggies.Clear();
			
			foreach (List<Piggy> list in stallManager.GetStalls())
			{
				foreach (Piggy stall in list)
				{
					NGUITools.Destroy(stall.gameObject);
				}
				list.Clear();
			}
			stallManager.Clear();
			
			mudPigsCountBreakUp = new int[]{};
		}
		
		// Ends the game and starts up a fresh game
		private void PlayAgain()
		{
			ClearLevel();
			
			InitScene("LEVEL_TRANSITION");
		}
		
		// Triggered when the Done Button is pressed during the presentation
		private void DoneButtonPressed()
		{
            if (gameState == GameState.END || gameState == GameState.PIG_INTERACT) // To figure out if done button pressed quit or go next level
            {
                GamePigInteract("REWARDS");
            }
			else
			{
				AudioManager.StopAndClearQueue();
				AudioManager.StopSoundOfType(SoundType.VO);
                AudioManager.StopSoundOfType(SoundType.SFX);
                
				HideBenny();
	
				ClearLevel();
				SetupLevel(false);
				Initialize(false);
				
				Gameplay("START_GAME");
			}
		}
		
		// Shutdown the game
		private void Shutdown()
		{
			gameState = GameState.OFF;
			
			StopAllCoroutines();
			UIFullScreenSkip.onTouchScreen -= SkipTutorial;
			
			// Save details
			SaveLevel();
			
			AudioManager.StopAndClearQueue();
			AudioManager.StopSoundOfType(SoundType.SFX);
			AudioManager.StopSoundOfType(SoundType.VO);
			
			pritevio.Clear();
			
			benny.StopAllAnimations();
			benny.Clear();

			theHandThatIs.alpha = 0;
			
			fences.Clear();
			fences = null;
			mudPigPositions.Clear();
			mudPigPositions = null;
			stallPigPositions.Clear();
			stallPigPositions = null;
			mudPiggies.Clear();
			mudPiggies = null;
			mammaPiggies.Clear();
			mammaPiggies = null;
			payoffPiggies.Clear();
			payoffPiggies = null;
			
			foreach (List<Piggy> list in stallManager.GetStalls())
			{
				list.Clear();
			}
			stallManager.Clear();
			stallManager = null;
			
			mudPigsCountBreakUp = new int[]{};
			
			AudioManager.ClearAudio();
		}
		
		// Slides Benny in or out
		private void BennySlide(string whatToDo)
		{
			BennySlide(whatToDo, false);
		}
		
		// Slides Benny in or out, and shows the mud transition if neccessary
		private void BennySlide(string whatToDo, bool showMudAfter)
		{
			// Need to keep sliding benny to the left to attain a pan out effect
           	float width = UIRoot.GetPixelSizeAdjustment(uiRoot.gameObject) * Screen.width / 2f;

			TweenPosition tween = null;
			if (whatToDo == "IN")
				tween = TweenPosition.Begin(bennyContainer, 0.5f, new Vector3(-width, 320f));
			else if (whatToDo == "OUT")
				tween = TweenPosition.Begin(bennyContainer, 0.5f, new Vector3(-900f, 320f));

			tween.ignoreTimeScale = false;
			
			if (showMudAfter == true)
				EventDelegate.Add(tween.onFinished, ShowMudSlideTransition, true);
		}
		
		// Show Benny on the screen
		private void ShowBenny()
		{
           	float width = UIRoot.GetPixelSizeAdjustment(uiRoot.gameObject) * Screen.width / 2f;
			bennyContainer.transform.SetLocalX(-width);
		}
		
		// Hide Benny from the screen
		private void HideBenny()
		{
			bennyContainer.transform.SetLocalX(-900f);
		}
		
		// Hides the Mud Slide Transition
		private void HideMudSlideTransitionDone()
		{
			mudTransition.transform.localScale = Vector3.zero;
			mudTransition.alpha = 0;
			
			MinigameManager.Instance.ShowDoneButton();
		}
		
		// Shows the mud slide transition
		private void ShowMudSlideTransition()
		{
			mudTransition.alpha = 0;
			
			StartCoroutine(ShowMudSlideTransitionRoutine());
		}
		
		// Hides the mud slide transition
		private void HideMudSlideTransition()
		{
			mudTransition.alpha = 1;
			
			TweenScale tween1 = TweenScale.Begin(mudTransition.gameObject, 0.5f, Vector3.zero);
			tween1.ignoreTimeScale = false;
			
			EventDelegate.Add(tween1.onFinished, HideMudSlideTransitionDone, true);
		}
	    
		/// <summary>
		/// The splat grows from 0 to 2.5x over 0.5 s while covering the stall scene. While it is
		/// hidden under the splat, the payoff atlas is loaded if needed, with a 0.5 s pause after
		/// loading, before the payoff prompt swaps the scene underneath.
		/// </summary>
		private IEnumerator ShowMudSlideTransitionRoutine()
		{
			AudioManager.StopAndClearQueue();
			AudioManager.StopSoundOfType(SoundType.VO);
			AudioManager.StopSoundOfType(SoundType.SFX);
			AudioManager.Play("Pigs_Roll_in_Mud_SFX_01", SoundType.SFX, 1f);
			
			mudTransition.transform.localScale = Vector3.zero;
			mudTransition.alpha = 1;
			
			TweenScale tween = TweenScale.Begin(mudTransition.gameObject, 0.5f, Vector3.one * 2.5f);
			tween.ignoreTimeScale = false;
			
			// NGUI tweens disable themselves when they finish, so polling enabled waits out the
			// full animation.
			while (tween.enabled == true)
				yield return null;
			
			yield return new WaitForSeconds(0.1f);
			
			if (referencePiggyPayoffAtlas.replacement == null)
			{
				string quality = IsRD ? "RD" : "HD";
				referencePiggyPayoffAtlas.replacement = (Resources.Load("Minigames/BennyBarn/Atlases/" + quality + "/" + referencePiggyPayoffAtlas.name.Replace("_Reference", string.Empty) + "_" + quality) as GameObject).GetComponent<UIAtlas>();
				
				justLoadedAtlas = true;
				
				yield return new WaitForSeconds(0.5f);
			}
			
			GamePigInteract("PIG_INTERACT_PROMPT");
			
			yield return SceneManager.Instance.sync();
		}

		/// <summary>
		/// Sets gameState for the chosen phase and hands off to Benny, Pritevio or a coroutine.
		/// Levels 1 and 2 use the TYPE1 transition and later levels use TYPE2. HAND_TUTORIAL waits
		/// on TutorialRoutine through tutorialRoutineCompleted, so TUTORIAL must have started
		/// first.
		/// </summary>
		public void Presentation(string whatToPlay)
		{
			if (whatToPlay == "FIRST_TIME")
			{
				gameState = GameState.TUTORIAL;
            	
            	benny.Intro("FIRST_TIME");

				ShowBenny();
			}
			else if (whatToPlay == "SUBSEQUENT")
			{
				gameState = GameState.PRESENTATION;
            	
            	benny.Intro("SUBSEQUENT");
				
				ShowBenny();
			}
			else if (whatToPlay == "LEVEL_TRANSITION")
			{
            	gameState = GameState.PRESENTATION;
            	
            	// The VO is slightly different for the second time the game is played
            	if (gameLevel <= 2)
    				pritevio.LevelTransition("TYPE1");
    			else
    				pritevio.LevelTransition("TYPE2");
			}
			else if (whatToPlay == "PRITEVIO_TUTORIAL_1")
			{
            	gameState = GameState.TUTORIAL;
            	
    			pritevio.Tutorial("FIRST");
			}
            else if (whatToPlay == "TUTORIAL")
            {
            	gameState = GameState.TUTORIAL;
            	
            	benny.Tutorial("DEFAULT");
	            StartCoroutine(TutorialRoutine());
            }
            else if (whatToPlay == "PRITEVIO_TUTORIAL")
            {
            	gameState = GameState.TUTORIAL;
            	
    			pritevio.Tutorial("SECOND");

				BennySlide("OUT");
            }
   			else if (whatToPlay == "HAND_TUTORIAL")
			{
            	gameState = GameState.TUTORIAL;
				
				StartCoroutine(HandTutorialRoutine());
			}
		}
		
		/// <summary>
		/// Mock-round script: after 3.5 s, the hand taps each mud pig in list order with a 10-unit
		/// nudge down and right, then back with the hand hidden. The pig rolls, and 0.6 s later it
		/// gets a fixed label. It loops noOfMudPigs times, so it relies on the six-pig mock layout.
		/// </summary>
		private IEnumerator TutorialRoutine()
		{
			tutorialRoutineCompleted = false;
			
			float piggyHandOffsetX = PIGGY_HAND_OFFSET_X;
			float piggyHandOffsetY = -PIGGY_HAND_OFFSET_Y;
			
			yield return new WaitForSeconds(3.5f);
			
			// ********** MUD PIGS ********** //
			for (int i = 0; i < noOfMudPigs; i++)
			{
				Vector2 mudpiggyHandPosition = new Vector2(mudPiggies[i].transform.localPosition.x + piggyHandOffsetX, mudPiggies[i].transform.localPosition.y + piggyHandOffsetY);
				theHandThatIs.transform.localPosition = mudpiggyHandPosition;

				Dictionary<string, object> moveObjectInformation = new Dictionary<string, object>();
				moveObjectInformation["arrayOfPointsToMoveTo"] = new List<Vector2>(){theHandThatIs.transform.localPosition, new Vector2(theHandThatIs.transform.localPosition.x + 10f, theHandThatIs.transform.localPosition.y - 10f)};
				moveObjectInformation["totalDuration"] = 0.30f;
				moveObjectInformation["objectToMove"] = theHandThatIs.transform;
				moveObjectInformation["hideOnCompletion"] = "FALSE";

				MoveObject(moveObjectInformation);
				
				yield return new WaitForSeconds(0.29f);

				// The idle animation is stopped on the pig while the tap lands, and the pig's
				// callbacks are suppressed before it rolls, so any idle callback cannot replace
				// the roll.
				mudPiggies[i].StopAnim("ANY_IDLE");
				
				moveObjectInformation = new Dictionary<string, object>();
				moveObjectInformation["arrayOfPointsToMoveTo"] = new List<Vector2>(){theHandThatIs.transform.localPosition, new Vector2(theHandThatIs.transform.localPosition.x - 10f, theHandThatIs.transform.localPosition.y + 10f)};
				moveObjectInformation["totalDuration"] = 0.30f;
				moveObjectInformation["objectToMove"] = theHandThatIs.transform;
				moveObjectInformation["hideOnCompletion"] = "TRUE";

				MoveObject(moveObjectInformation);
				
				mudPiggies[i].StopAllAnimationsAndPreventCallback(true);
				mudPiggies[i].Roll("MOCK_START_ROLL");
				
				yield return new WaitForSeconds(0.6f);

				if (i == 0) // CAN
					mudPiggies[i].SetWord("CAN");
				else if (i == 1) // PEN
					mudPiggies[i].SetWord("PEN");
				else if (i == 2) // FAN
					mudPiggies[i].SetWord("FAN");
				else if (i == 3) // MAP_AP
					mudPiggies[i].SetWord("MAP_AP");
				else if (i == 4) // PAN
					mudPiggies[i].SetWord("PAN");
				else // CAP
					mudPiggies[i].SetWord("CAP");

				yield return new WaitForSeconds(0.20f);
			}

			tutorialRoutineCompleted = true;
			
			yield return SceneManager.Instance.sync();
		}
		
		/// <summary>
		/// Waits for the labelling pass, then drags mock pigs 0, 2 and 4 into stall 0's first three
		/// slots and pigs 3 and 5 into stall 1's first two slots. This follows the 3+2 break-up.
		/// Pig 1 is left out, and afterwards it runs off screen as the distractor. The loop runs
		/// noOfMudPigs - 1 = 5 times.
		/// </summary>
		private IEnumerator HandTutorialRoutine()
		{
			while (tutorialRoutineCompleted == false)
				yield return null;
			
			float piggyHandOffsetX = PIGGY_HAND_OFFSET_X;
			float piggyHandOffsetY = -(PIGGY_HAND_OFFSET_Y + EXTRA_OFFSET_Y);

			// ********** Hand ********** //
			int[] mudPiggyOrderOfRolling = new int[]{0, 2, 4, 3, 5, 1};
			
			for (int m = 0; m < noOfMudPigs - 1; m++)
			{
			    int stall = 0;
			    if (m < 3) 
			        stall = 0;
			    else 
			        stall = 1;
			    
			    // Before the first pig of each stall (m = 0 and m = 3), a voice line plays and
			    // that stall's mamma is highlighted for 2 s, with an extra 0.5 s pause for the
			    // second stall.
			    if (m == 0 || m == 3)
			    {
			        // ********** VO ********** //
			        if (m == 0)
			            AudioManager.Play("GBW_WH_06", SoundType.VO);
			        else
			            AudioManager.Play("GBW_WH_195", SoundType.VO);
	
			        // ********** Pick the first mommy to highlight ********** //
			        if (m == 0)
			        {
			            yield return new WaitForSeconds(0.0f);
			            mammaPiggies[stall].Highlight();
			        }
			        else 
			        {
			            yield return new WaitForSeconds(0f);
			            mammaPiggies[stall].Highlight();
			        }
	
			        yield return new WaitForSeconds(2f);
					
			        mammaPiggies[stall].DeHighlight();
			        
			        if (m == 3)
			            yield return new WaitForSeconds(0.5f);
			    }
			    
				int i = mudPiggyOrderOfRolling[m];

				// Starting point
	            Vector2 mudpiggyHandPosition = new Vector2(mudPiggies[i].transform.localPosition.x + piggyHandOffsetX, mudPiggies[i].transform.localPosition.y + piggyHandOffsetY);

	            Vector2 stallPositionPiggy;
				if (m < 3)
					stallPositionPiggy = stallPigPositions[0][m];
				else
					stallPositionPiggy = stallPigPositions[1][m - 3];

				Vector2 stallPositionHand = new Vector2(stallPositionPiggy.x + piggyHandOffsetX, stallPositionPiggy.y + piggyHandOffsetY);
				
				theHandThatIs.transform.localPosition = mudpiggyHandPosition;
					
				Dictionary<string, object> arrOfPtsInformation;
				
				// Animating the hand
				arrOfPtsInformation = new Dictionary<string, object>();
				arrOfPtsInformation["arrayOfPointsToMoveTo"] = new List<Vector2>(){mudpiggyHandPosition, stallPositionHand};
				arrOfPtsInformation["totalDuration"] = 1.70f;
				arrOfPtsInformation["objectToMove"] = theHandThatIs.transform;
				
				// The hand fades only after the fifth drag (m = 4), which is the last one. Earlier
				// drags leave it visible so that it can travel on to the next pig.
				if (m == 4)
					arrOfPtsInformation["hideOnCompletion"] = "FADE";
				else
					arrOfPtsInformation["hideOnCompletion"] = "FALSE";
					
				MoveObject(arrOfPtsInformation);

				// Animating the piggy
				arrOfPtsInformation = new Dictionary<string, object>();
				arrOfPtsInformation["arrayOfPointsToMoveTo"] = new List<Vector2>(){mudPiggies[i].transform.localPosition, stallPositionPiggy};
				arrOfPtsInformation["totalDuration"] = 1.70f;
				arrOfPtsInformation["objectToMove"] = mudPiggies[i].transform;
				arrOfPtsInformation["hideOnCompletion"] = "FALSE";
				
				// Order 900 keeps the moving pig above fences and other pigs during the drag. It
				// is brought back to its stall order once the move finishes.
				mudPiggies[i].SetRenderOrder(900);
				MoveObject(arrOfPtsInformation);
				
				if (i == 0)
					AudioManager.Play("GBW_WH_06a", SoundType.VO);
				else if (i == 2)
					AudioManager.Play("GBW_WH_06b", SoundType.VO);
				else if (i == 4)
					AudioManager.Play("GBW_WH_82", SoundType.VO);
				else if (i == 3)
					AudioManager.Play("GBW_WH_196", SoundType.VO);
				else if (i == 5)
					AudioManager.Play("GBW_WH_197", SoundType.VO);
				
				mudPiggies[i].Highlight();
				
				yield return new WaitForSeconds(1.7f);

				// After the move
				Dictionary<string, object> afterMoveInformation;

				// For hand movement
				afterMoveInformation = new Dictionary<string, object>();
				afterMoveInformation["endPosition"] = stallPositionHand;
				afterMoveInformation["objectMoved"] = theHandThatIs.transform;
				
				if (i == 3)
					afterMoveInformation["hideOnCompletion"] = "FADE";
				else
					afterMoveInformation["hideOnCompletion"] = "FALSE";
				
				AfterMoveObject(afterMoveInformation);

				// For piggy movement
				afterMoveInformation = new Dictionary<string, object>();
				afterMoveInformation["endPosition"] = stallPositionHand;
				afterMoveInformation["objectMoved"] = mudPiggies[i].transform;
				afterMoveInformation["hideOnCompletion"] = "FALSE";
				afterMoveInformation["IS_MOCK"] = "TRUE";
				
				AfterMoveObject(afterMoveInformation);
				
				yield return new WaitForSeconds(0.0f);
				
				// Order them
				for (int a = 0; a < fences.Count; a++)
				{
				    fences[a].depth = a * 50;
				}
				
				// Stall depth uses i * 3 + stall * 50 + 1. Pig 4 in stall 1 gets 12 + 50 + 1 = 63,
				// which is above the fence at 50 and below the mamma at 98 and the bottom fence at
				// 100.
				mudPiggies[i].SetRenderOrder(i * 3 + stall * 50 + 1);
				mudPiggies[i].CorrectAnswer();// Depth appropriately
				
				mammaPiggies[stall].SetRenderOrder(48 + stall * 50);
				mammaPiggies[stall].CorrectAnswer();

				// Animating the hand
				if (m < 4)
				{
					// For m < 4 the hand moves back from the stall to the next pig in the rolling
					// order, taking 1.5 s. The pig keeps its highlight until 1.1 s into that move.
					mudpiggyHandPosition = new Vector2(mudPiggies[mudPiggyOrderOfRolling[m + 1]].transform.localPosition.x + piggyHandOffsetX, mudPiggies[mudPiggyOrderOfRolling[m + 1]].transform.localPosition.y + piggyHandOffsetY);
					arrOfPtsInformation = new Dictionary<string, object>();
					arrOfPtsInformation["arrayOfPointsToMoveTo"] = new List<Vector2>(){stallPositionHand, mudpiggyHandPosition};
					arrOfPtsInformation["totalDuration"] = 1.50f;
					arrOfPtsInformation["objectToMove"] = theHandThatIs.transform;
					arrOfPtsInformation["hideOnCompletion"] = "FALSE";
					
					MoveObject(arrOfPtsInformation);

					yield return new WaitForSeconds(1.10f);
					
					mudPiggies[i].DeHighlight();
					
					yield return new WaitForSeconds(0.4f); // A little pause before the next pig
				}
			}

			mudPiggies[1].Run();
			
			Vector2 beginPosition = mudPiggies[1].transform.localPosition;
			Vector2 endPosition;
			
			// A pig above Y = -320 runs off the top-right corner. A lower pig is first drawn above
			// every fence (3 fences gives 3 * 50 + 3 = 153) and runs off the bottom-right, so it
			// is not hidden while crossing the stalls.
			if (mudPiggies[1].transform.localPosition.y > -320)
				endPosition = new Vector2(UIRoot.GetPixelSizeAdjustment(uiRoot.gameObject) * Screen.width, uiRoot.manualHeight);
			else
			{
				mudPiggies[1].SetRenderOrder(fences.Count * 50 + 3);
				
				endPosition = new Vector2(UIRoot.GetPixelSizeAdjustment(uiRoot.gameObject) * Screen.width, uiRoot.manualHeight * -2);
			}
			
			Dictionary<string, object> moveObjectInformation = new Dictionary<string, object>();
			moveObjectInformation["arrayOfPointsToMoveTo"] = new List<Vector2>(){beginPosition, endPosition};
			moveObjectInformation["createSmoothPath"] = true;
			moveObjectInformation["totalDuration"] = 3.00f;
			moveObjectInformation["objectToMove"] = mudPiggies[1].transform;
			moveObjectInformation["hideOnCompletion"] = "FALSE";

			MoveObject(moveObjectInformation);
			
			yield return new WaitForSeconds(3.00f);
			
			yield return new WaitForSeconds(0.0f);
			
			// After the distractor's 3 s run, the tutorial ends as if skipped: REDO saves, clears
			// the mock objects and loads the real level.
			InitScene("REDO");

			yield return SceneManager.Instance.sync();
		}
		
		// Play a gameplay event
		public void Gameplay(string whatToPlay)
		{
			StartCoroutine(GameplayRoutine(whatToPlay));
		}
		
		/// <summary>
		/// Dispatches gameplay events by string. The first zero-second wait puts the work on a
		/// later frame. Each branch is a separate if, so only the branch whose string matches runs.
		/// </summary>
		public IEnumerator GameplayRoutine(string whatToPlay)
		{
			yield return new WaitForSeconds(0.0f);
			
			List<string> wordList = new List<string>();
			
			if (whatToPlay == "MAIN")
			{
				gameState = GameState.PLAY_ROLL;
				
				// The timeout coroutines are started and stopped by name, because Unity's
				// StopCoroutine(string) only stops coroutines that were started by name.
				StartCoroutine("TimeoutRepeat");
				
				foreach (Piggy s in mudPiggies)
				{
					if (!s.HasWord())
					{
						wordList.Add("NOTHING");
						break;
					}
				}
				
				yield return SceneManager.Instance.sync();
				yield return new WaitForSeconds(0.0f);
			}
			
			if (whatToPlay == "TIMEOUT_REPEAT")
			{
				// The prompt plays only during active play and only when no voice-over is already
				// playing. The first explanation repeats until the player touches a pig, after
				// which the ROLLPIG explanation plays once. The repeat timer is then re-armed.
				if (gameState == GameState.PLAY_ROLL ||
					gameState == GameState.PLAY_DRAG ||
					gameState == GameState.PIG_INTERACT)
				{
					if (AudioManager.IsPlaying(SoundType.VO) == false)
					{
						if (gameStarted == false)
							pritevio.GameExplanation("FIRST");

						else if (rollPigVOCalled == false)
						{
							pritevio.GameExplanation("ROLLPIG");
							rollPigVOCalled = true;
						}
					}
					
					StartCoroutine("TimeoutRepeat");
					
					playerIdle = true;
				}
			}
			
			// Stopping before restarting ensures only one TimeoutReset is ever running, so every
			// touch pushes the idle prompt back a full 30 s.
			if (whatToPlay == "TIMEOUT_RESET")
			{
				StopCoroutine("TimeoutReset");
				StartCoroutine("TimeoutReset");
			}
			
			if (whatToPlay == "GAME_START")		// called when player touches or drags any pig. Game starts after this
			{
				gameStarted = true;
				
				StopCoroutine("TimeoutReset");
			}
			
			// Builds stall order indices from disjointSetFind, with a -1 distractor marker at each
			// end. Each non-negative index takes that stall's count of pigs from mudPiggies,
			// starting at the running offset, and picks that stall's mamma. Both lists are
			// shuffled and written back over the front of mudPiggies and mammaPiggies.
			if (whatToPlay == "START_GAME")		// Presentation ends here, gameplay officially begins
			{
				gameStarted = false;
				
		        int index1 = 0, index2 = 0;

				List<int> indexList = new List<int>();
				indexList.Add(-1);
				
				for (int i = 0; i < noOfStalls; i++)
				{
				    indexList.Add(disjointSetFind(i, index1, index2));
				    
					index1 = index1 + mudPigsCountBreakUp[i];     
					index2 = index2 + mudPigsCountBreakUp[i];
				}
				
				indexList.Add(-1);
				
		        List<Piggy> shuffledPigs = new List<Piggy>();
		        List<Piggy> shuffledMammaPigs = new List<Piggy>();
		        
		        index1 = 0;
		        foreach (int i in indexList)
		        {
		            if (i != -1) // not a distractor
		            {
						// With break-up {3, 2} and indices 0 and 1, pigs 0–2 go with mamma 0 and
						// pigs 3–4 with mamma 1, and index1 ends at 5.
						shuffledPigs.AddRange(mudPiggies.GetRange(index1, mudPigsCountBreakUp[i]));
						shuffledMammaPigs.Add(mammaPiggies[i]);
						index1 = index1 + mudPigsCountBreakUp[i];
		            }
		            else // it is a distractor piggy
		            {
						for (int e = index1; e < index1 + noOfDistractors; e++)
						{
							wordList.Add(mudPiggies[e].GetWord());
						}
		            }
		        }
		        
		        Utilities.Randomize(shuffledPigs);
		        Utilities.Randomize(shuffledMammaPigs);
		        
		        yield return new WaitForSeconds(0.0f);
		        
		        for (int i = 0; i < shuffledPigs.Count; i++)
		            mudPiggies[i] = shuffledPigs[i];
		        
				yield return new WaitForSeconds(0.0f);
				
		        for (int i = 0; i < shuffledMammaPigs.Count; i++)
		            mammaPiggies[i] = shuffledMammaPigs[i];
				
				yield return new WaitForSeconds(0.0f);
				
		        Presentation("HAND_TUTORIAL");
			}

			if (whatToPlay == "ROLLPIG")
			{
				// Clear the game and restart
				StopAllCoroutines();
				
				AudioManager.StopAllAudioImmediately();
				AudioManager.StopSoundOfType(SoundType.SFX);
				AudioManager.StopSoundOfType(SoundType.VO);
				
				for (int i = 0; i < fences.Count; i++)
				{
				    fences[i].depth = i * 50;
				}
				
		        int stall = 0;
				for (int i = 0; i < mudPiggies.Count; i++)
				{
				    // The stall counter steps every three pigs, so pigs 0–2 get stall 0 depths and
				    // pigs 3–5 get stall 1 depths, using the same formula as the hand tutorial.
				    if (i % 3 == 0 && i != 0) 
				        stall = stall + 1;
				    
				    mudPiggies[i].SetRenderOrder(i * 3 + stall * 50 + 1); // Depth appropriately
				    mudPiggies[i].CorrectAnswer();
				}
				
				for (int i = 0; i < mammaPiggies.Count; i++)
				{
					mammaPiggies[i].SetRenderOrder(48 + i * 50);
					mammaPiggies[i].CorrectAnswer();
				}
				
				Gameplay("TIMEOUT_RESET");
			}
			
			if (whatToPlay == "GAME_EXPLANATION")
			{
				pritevio.GameExplanation("GAME_EXPLANATION");
				Gameplay("TIMEOUT_RESET");
			}
			
			yield return SceneManager.Instance.sync();
		}
		
		/// <summary>
		/// Exits at once outside active play. If a voice-over is playing, it checks again 0.5 s
		/// later; otherwise it sends TIMEOUT2 and waits 30 s. Either way it then sends
		/// TIMEOUT_REPEAT, which restarts this routine, so the two keep looping for as long as play
		/// lasts.
		/// </summary>
		private IEnumerator TimeoutRepeat()
		{
			if (gameState != GameState.PLAY_ROLL && gameState != GameState.PLAY_DRAG && gameState != GameState.PIG_INTERACT)
				yield break;
				
			float timeToRepeat = 0;
			
			if (AudioManager.IsPlaying(SoundType.VO))
				timeToRepeat = 0.5f;
			else
			{
				Gameplay("TIMEOUT2");
				timeToRepeat = 30;
			}
			
			yield return new WaitForSeconds(timeToRepeat);
			
			Gameplay("TIMEOUT_REPEAT");
			
			yield return SceneManager.Instance.sync();
		}
		
		/// <summary>
		/// Cancels the pending repeat prompt and schedules the next one 30 s after the latest
		/// reset.
		/// </summary>
		private IEnumerator TimeoutReset()
		{
			if (gameState != GameState.PLAY_ROLL && gameState != GameState.PLAY_DRAG && gameState != GameState.PIG_INTERACT)
				yield break;
				
			StopCoroutine("TimeoutRepeat");
			yield return new WaitForSeconds(30);
			
			Gameplay("TIMEOUT_REPEAT");
			
			yield return SceneManager.Instance.sync();
		}
		
		// Play the end of the game 
		public void EndGame(string whatToPlay)
		{
			StartCoroutine(EndGameRoutine(whatToPlay));
		}
		
		/// <summary>
		/// GAMEPLAY_END freezes the mud pigs, hides the middle fence in two-stall mode, and slides
		/// Benny in. The mud transition starts when his slide finishes. The PIG_INTERACT_PROMPT and
		/// REWARDS branches do the same work as the same-named branches of GamePigInteractRoutine.
		/// </summary>
		public IEnumerator EndGameRoutine(string whatToPlay)
		{
			yield return new WaitForSeconds(0.0f);
			
			if (whatToPlay == "GAMEPLAY_END") // Called at the end of the gameplay
			{
				StopCoroutine("TimeoutReset");
				
				foreach (Piggy p in mudPiggies)
				{
					p.StopAllAnimations();
					p.HightlightSign(false);
					p.DeHighlight();
				}
				
				// Index 1 is the middle fence only when there are two stalls, which is why the
				// check is needed.
				if (noOfStalls > 1)
				    NGUITools.SetActive(fences[1].gameObject, false); // for 2 stall mode
				
				// ********* Mud Slide Transition ********* //
				yield return new WaitForSeconds(0.5f);
				
				AudioManager.StopAndClearQueue();
				AudioManager.StopSoundOfType(SoundType.VO);
				AudioManager.StopSoundOfType(SoundType.SFX);
				
				BennySlide("IN", true);
			}
			else if (whatToPlay == "PIG_INTERACT_PROMPT")
			{
				// Prime the payoff animations
				List<Vector2> positionsLeft = new List<Vector2>(payoffPositions);

				foreach (List<Piggy> list in stallManager.GetStalls())
				{
					foreach (Piggy p in list)
					{
						NGUITools.SetActive(p.gameObject, false);
					}
				}
				
				payoffPiggies.Clear();

				for (int i = 0; i < 6; i++)
				{
					Piggy p = NGUITools.AddChild(gameObjectsOffset, mudPigPrefab).GetComponent<Piggy>();
					p.SetPayoffAtlas(referencePiggyPayoffAtlas);
					p.SetRenderOrder(25);   // The order will be changed down the line
					p.bennyBarnGame = this;
	    	    	p.InitializeWithWord(string.Empty);
					
					Vector2 position = positionsLeft.Random();

	    	    	p.transform.localPosition = position;
					p.transform.parent = transform;
					p.transform.SetLocalX(position.x);
					p.transform.parent = gameObjectsOffset.transform;
					
					int index = payoffPositions.IndexOf(position);
					
					if (index == 2 || index == 3 || index == 4)
					{
						Vector3 scale = p.transform.localScale;
						scale.x = -1;
						p.transform.localScale = scale;
					}
					
					positionsLeft.Remove(position);
					
	    	    	p.UpdateStablePosition();

					p.Idle("IDLE_STAND_DIRTY");
					
					payoffPiggies.Add(p);
				}
				
				for (int i = 0; i < fences.Count; i++)
				{
				    fences[i].depth = i * 50;
				}
				
				// Removing the words
				foreach (Piggy s in mammaPiggies)
				{
					s.SetWord(string.Empty);
					NGUITools.SetActive(s.gameObject, false); // hide it first, get it out of the way
				}

				if (justLoadedAtlas)
				{
					justLoadedAtlas = false;
					
					yield return new WaitForSeconds(0.5f);
				}
				
				// ********* Mud Transition Hide Transition ********* //
				HideMudSlideTransition();
				yield return new WaitForSeconds(0.8f);
				
				if (payoffPlayed == false)
				{
					Gameplay("TIMEOUT_RESET");
					payoffPlayed = true;
					yield return new WaitForSeconds(AudioManager.Play("GBW_WH_192", SoundType.VO));
					AudioManager.Play("GBW_WH_193", SoundType.VO);
				}
				else
					Gameplay("TIMEOUT_RESET");
			}
			else if (whatToPlay == "REWARDS")
			{
               	// Scoring is the same as in GamePigInteractRoutine: a round's error rate is wrong
               	// drops over wrong drops plus pigs, averaged with the previous round's rate.
               	numOfRounds++;
               	
                // ********* Calculate Stars ********* //
                float error_percent = ((float)numWrongAnswers / (float)(numWrongAnswers + noOfMudPigs));
                float error_score = (score_last_session + error_percent) / 2;
                score_lastbutone_session = score_last_session;
                score_last_session = error_percent;
                
                // Even rounds award stars and may change the level. Odd rounds reload the saved
                // state and go straight into a level transition.
                if (numOfRounds % 2 == 0)	// every even round will give stars
                {
	                if (error_score < 0.1f)
	                    starsEarned = 3;
	                else if (error_score < 0.3f)
	                    starsEarned = 2;
	                else
	                    starsEarned = 1;
	                
	                MinigameManager.Instance.EarnStar(starsEarned);
	                starsEarned = 0;
	                
					// ********* Out of 1.0f, what is the Error Score. Level Up, Level Down, or Level Stay ********* //
	                if (error_score < 0.5f)
	                    gameLevel = Mathf.Min(gameLevel + 1, 6);
	                else if (error_score > 0.8f)
	                    gameLevel = Mathf.Max(gameLevel - 1, 1);
	                
            		gameState = GameState.OFF;
                	MinigameManager.Instance.GameCompleted();
                }
                else		// else just start new game
                {
                	ClearLevel();
			
					gameState = GameState.PRESENTATION;
            		LoadLevel();
			
					InitScene("LEVEL_TRANSITION");
                }
                
                StopAllCoroutines();
			}

			yield return SceneManager.Instance.sync();
		}
		
		public void GamePigInteract(string whatToPlay)
		{
			StartCoroutine(GamePigInteractRoutine(whatToPlay));
		}
	
		// Play the user interact with game objects phase
		public IEnumerator GamePigInteractRoutine(string whatToPlay)
		{
			gameState = GameState.PIG_INTERACT;
			
			AudioManager.StopAndClearQueue();
			AudioManager.StopSoundOfType(SoundType.VO);
			
			if (whatToPlay == "MUD_SLIDE_TRANSITION")
			{
				// ********* Mud Slide Transition ********* //
				benny.StopAllAnimations();
				BennySlide("OUT", true);
			}
			else if (whatToPlay == "PIG_INTERACT_PROMPT")	// Message that lets you know the game is complete and you're allowed to touch the piglets
			{
				if (noOfStalls > 1)
				    NGUITools.SetActive(fences[1].gameObject, false); // for 2 stall mode
				
				// Prime the payoff animations
				List<Vector2> positionsLeft = new List<Vector2>(payoffPositions);

				// Stalled piglets are deactivated, not destroyed. ClearLevel destroys them later
				// through StallManager.
				foreach (List<Piggy> list in stallManager.GetStalls())
				{
					foreach (Piggy p in list)
					{
						NGUITools.SetActive(p.gameObject, false);
					}
				}
				
				payoffPiggies.Clear();

				for (int i = 0; i < 6; i++)
				{
					Piggy p = NGUITools.AddChild(gameObjectsOffset, mudPigPrefab).GetComponent<Piggy>();
					p.SetPayoffAtlas(referencePiggyPayoffAtlas);
					p.SetRenderOrder(25);	// The order will be changed down the line
					p.bennyBarnGame = this;
	    	    	p.InitializeWithWord(string.Empty);
					
					// Each random slot is removed from positionsLeft, so the six piglets fill the
					// six slots exactly once.
					Vector2 position = positionsLeft.Random();

	    	    	p.transform.localPosition = position;
					// Setting a Transform's parent keeps its world position. Applying the X value
					// while parented to this object therefore measures it in this object's space,
					// centred on the screen rather than on gameObjectsOffset. The piglet is then
					// moved back under gameObjectsOffset.
					p.transform.parent = transform;
					p.transform.SetLocalX(position.x);
					p.transform.parent = gameObjectsOffset.transform;
					
					int index = payoffPositions.IndexOf(position);
					
					// The piglets in slot 2 (top right) and slots 3 and 4 (bottom left and bottom
					// middle) are mirrored by setting scale X to -1.
					if (index == 2 || index == 3 || index == 4)
					{
						Vector3 scale = p.transform.localScale;
						scale.x = -1;
						p.transform.localScale = scale;
					}
					
					positionsLeft.Remove(position);
					
	    	    	p.UpdateStablePosition();

					p.Idle("IDLE_STAND_DIRTY");
					
					payoffPiggies.Add(p);
				}
				
				for (int i = 0; i < fences.Count; i++)
				{
				    fences[i].depth = i * 50;
				}
				
				// Removing the words
				foreach (Piggy s in mammaPiggies)
				{
					s.SetWord(string.Empty);
					NGUITools.SetActive(s.gameObject, false); // hide it first, get it out of the way
				}

				if (justLoadedAtlas)
				{
					justLoadedAtlas = false;
					
					yield return new WaitForSeconds(0.5f);
				}
				else
					yield return new WaitForSeconds(0.2f);
				
				// ********* Mud Transition Hide Transition ********* //
				HideMudSlideTransition();
				yield return new WaitForSeconds(0.8f);
				
				if (payoffPlayed == false)
				{
					Gameplay("TIMEOUT_RESET");
					payoffPlayed = true;
					yield return new WaitForSeconds(AudioManager.Play("GBW_WH_192", SoundType.VO));
					AudioManager.Play("GBW_WH_193", SoundType.VO);
				}
				else
					Gameplay("TIMEOUT_RESET");
			}
			else if (whatToPlay == "REWARDS")
			{
               	// For example, 2 wrong drops with 6 mud pigs gives error_percent = 2 / 8 = 0.25.
               	// With a previous session score of 0.15, error_score = (0.15 + 0.25) / 2 = 0.2,
               	// which earns 2 stars on an even round and raises the level.
               	numOfRounds++;
               	
                // ********* Calculate Stars ********* //
                float error_percent = ((float)numWrongAnswers / (float)(numWrongAnswers + noOfMudPigs));
                float error_score = (score_last_session + error_percent) / 2;
                score_lastbutone_session = score_last_session;
                score_last_session = error_percent;
                
                if (numOfRounds % 2 == 0)	// every even round will give stars
                {
	                // Below 0.1 earns 3 stars, below 0.3 earns 2, and anything else earns 1. The
	                // level rises below 0.5, falls above 0.8, and is always clamped to the range 1
	                // to 6.
	                if (error_score < 0.1f)
	                    starsEarned = 3;
	                else if (error_score < 0.3f)
	                    starsEarned = 2;
	                else
	                    starsEarned = 1;
	                
	                MinigameManager.Instance.EarnStar(starsEarned);
	                starsEarned = 0;
	                
					// ********* Out of 1.0f, what is the Error Score. Level Up, Level Down, or Level Stay ********* //
                	if (error_score < 0.5f)
                	    gameLevel = Mathf.Min(gameLevel + 1, 6);
                	else if (error_score > 0.8f)
                	    gameLevel = Mathf.Max(gameLevel - 1, 1);
	                
            		gameState = GameState.OFF;
                	MinigameManager.Instance.GameCompleted();
                }
                else		// else just start new game
                {
                	// ClearLevel saves before LoadLevel reads, so the reload picks up the round
                	// count and scores just updated.
                	ClearLevel();
			
					gameState = GameState.PRESENTATION;
        			LoadLevel();
			
					InitScene("LEVEL_TRANSITION");
                }
                
				StopAllCoroutines();
				yield break;
			}
			else
				yield break;
			
			yield return SceneManager.Instance.sync();
		}

		// Moving an object
		private void MoveObject(Dictionary<string, object> dictionary)
		{
			StartCoroutine(MoveObjectRoutine(dictionary));
		}
		
		// Animate an UISprite/UITexture through a list of points
		private IEnumerator MoveObjectRoutine(Dictionary<string, object> dictionary)
		{
			List<Vector2> arrayOfPointsToMoveTo = (List<Vector2>)dictionary["arrayOfPointsToMoveTo"];
			float totalDuration = (float)dictionary["totalDuration"];
			Transform objectToMove = (Transform)dictionary["objectToMove"];	// can be an UISprite/UITexture
			
            if (objectToMove == theHandThatIs.transform)
            {
            	theHandThatIs.alpha = 1;
            }
            else
				NGUITools.SetActive(objectToMove.gameObject, true); // initialise as active
			
			// Set the object to the point of origin
			objectToMove.transform.localPosition = arrayOfPointsToMoveTo[0];
			
			arrayOfPointsToMoveTo.RemoveAt(0);
			
			float splitDuration = totalDuration / arrayOfPointsToMoveTo.Count;

			foreach (Vector2 point in arrayOfPointsToMoveTo)
			{
				TweenPosition tween = TweenPosition.Begin(objectToMove.gameObject, splitDuration, point);
				tween.ignoreTimeScale = false;

				while (tween.enabled == true)
					yield return null;
			}
			
            // hideOnCompletion only applies to the hand: TRUE hides it at once, FADE fades it out
            // over 1 s, and FALSE or any other value leaves it showing.
            if (objectToMove == theHandThatIs.transform)
            {
            	string hideOnCompletion = (string)dictionary["hideOnCompletion"];
            	
            	if (hideOnCompletion == "TRUE")
	            	theHandThatIs.alpha = 0;
				else if (hideOnCompletion == "FADE")
				{
            		TweenAlpha tween = TweenAlpha.Begin(theHandThatIs.gameObject, 1, 0);
        			tween.ignoreTimeScale = false;
				}
            }
			
			yield return SceneManager.Instance.sync();
		}
		
		// After an object is moved
		private void AfterMoveObject(Dictionary<string, object> dictionary)
		{
			Transform objectMoved = (Transform)dictionary["objectMoved"];	// can be an UISprite/UITexture
			
			Piggy piggy = objectMoved.GetComponent<Piggy>();
			
			if (piggy != null)
			{
				piggy.UpdateStablePosition();
				piggy.BackToStablePosition();
			}
		}

		// When the piggy is touched
		public void PiggyTouched(Piggy touched)
		{
			if (gameState == GameState.PRESENTATION ||
				gameState == GameState.PLAY_ROLL    ||
				gameState == GameState.PLAY_DRAG)
			{
				if (!touched.IsInStall && !touched.IsMamma) // If piglittle
				{
					if (gameState == GameState.PLAY_ROLL   ||
						gameState == GameState.PLAY_DRAG)
					{
						if (gameStarted == false)
							Gameplay("GAME_START");

						if (wrongAnswerPiggy != null)
						{
							CancelWrongAnswerWithNewPiggy(touched);
						}
						else if (touched.HasWord() && touched.WordIsVisible())
						{
							pritevio.SayWord(touched.GetWord());
						}
					}
					
					// Manual initialisation of the piggies in the tutorial
					if (touched.HasWord() == false)
					{
						if (gameState == GameState.PRESENTATION || (gameState == GameState.PLAY_ROLL && touched.IsStanding))
						{
							// The chosen word is remembered in pigletWords so that WordCreator can
							// avoid handing out the same word twice in a round.
							touched.SetWord(GetRandomWordSoLittlePiggyHasALabel());
							pigletWords.Add(touched.GetWord());

							touched.StopAllAnimationsAndPreventCallback(true);
							touched.Roll("MOCK_START_ROLL");
						}
					}
					else
					{
						// A labelled piglet is raised 200 render orders while held so that it
						// draws above the rest. PiggyReleased subtracts the 200 again.
						touched.SetRenderOrder(touched.GetRenderOrder() + 200);
					}
				}
				else // This is a mother pig
				{
					if (gameState == GameState.PLAY_ROLL || gameState == GameState.PLAY_DRAG)
					{
						touched.StopAllAnimationsAndPreventCallback(true);
						
						if (touched.IsMamma)
						{
							if (gameStarted == false)
								Gameplay("GAME_START");
							
							pritevio.SayWord(touched.GetWord());
							
							touched.Oink();
						}
						else
						{
							touched.Oink();
						}
					}
				}
			}
			else if (gameState == GameState.PIG_INTERACT)
			{
				if (mudPiggies.Contains(touched) || touched.IsMamma)
				{
					touched.StopAllAnimationsAndPreventCallback(true);
					touched.Oink();
				}
				else
				{
					Gameplay("TIMEOUT_RESET"); // reset "I am here to pig interact" counter
					touched.Payoff();
				}
			}
		}

		// When the piggy is dragged
		public void PiggyDragged(Piggy touched)
		{
			if (gameState != GameState.PRESENTATION &&
				gameState != GameState.PLAY_ROLL    &&
				gameState != GameState.PLAY_DRAG)
				return;
		}

		// When the piggy is released
		public void PiggyReleased(Piggy touched)
		{
			if (gameState != GameState.PRESENTATION &&
				gameState != GameState.PLAY_ROLL    &&
				gameState != GameState.PLAY_DRAG)
				return;
				
			//for the oinks
			touched.SetRenderOrder(touched.GetRenderOrder() - 200);
			
			AudioManager.StopAndClearQueue();
			AudioManager.StopSoundOfType(SoundType.VO);
			
			List<List<Piggy>> stalls = stallManager.GetStalls();
			
			// Needed pigs are the break-up sum plus the distractors. Pigs accounted for are the
			// mud pigs plus the stalled pigs. The difference is the number still to be spawned:
			// for example, 6 needed with 4 mud and 1 stalled gives 1.
			int totalObjectsLeft = mudPiggies.Count;
			int totalObjectsNecessary = 0;
			
			for (int i = 0; i < noOfStalls; i++)
			{
				totalObjectsLeft += stalls[i].Count;
				totalObjectsNecessary += mudPigsCountBreakUp[i];
			}
			
			totalObjectsNecessary = totalObjectsNecessary + noOfDistractors;
			totalObjectsLeft = totalObjectsNecessary - totalObjectsLeft;
			
			bool clearMudPigs = false;
			
			// The state moves from rolling to dragging only once every mud pig has a word.
			foreach (Piggy p in mudPiggies)
			{
				if (!p.HasWord())
				{
					clearMudPigs = true;
				}
			}
			
			if (!clearMudPigs)
        		gameState = GameState.PLAY_DRAG;
				
			// The screen pointer position is turned into a world point by the UI camera and then
			// into gameObjectsOffset's local space, which is the space the stall rectangles were
			// given in. A negative result means the drop is not over any stall.
			int stallNumber = stallManager.GetStallForLocation(gameObjectsOffset.transform.InverseTransformPoint(UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition)));
			
			// Is over a stall
			if (stallNumber >= 0)
			{
				if (gameStarted == false)
					Gameplay("GAME_START");
    			
    			touched.StopAllAnimationsAndPreventCallback(true);
    			mammaPiggies[stallNumber].StopAllAnimationsAndPreventCallback(true);
    			
				if (wordCreator.IsWordOfType(touched.GetWord(), mammaPiggies[stallNumber].GetWord())) // correct
				{
					// Bring a new pig into the picture if more lets remain
					if (totalObjectsLeft > 0)
					{
						Piggy s = NGUITools.AddChild(gameObjectsOffset, mudPigPrefab).GetComponent<Piggy>();
						s.bennyBarnGame = this;
						s.InitializeWithWord(string.Empty);
						s.SetRenderOrder(0);	// The order will be changed down the line
						// The spawned pig takes the dropped pig's old resting spot in the mud, so
						// the mud keeps its count.
						s.transform.localPosition = touched.GetStablePosition();
						s.UpdateStablePosition();

						s.Idle("IDLE_STAND");
						
						mudPiggies.Add(s);
					}
					
					// Store correct answered piggy in the stall
					mudPiggies.Remove(touched);
					stallManager.AddStallObjectToStall(touched, stallNumber);
					
					// Arrange the piggies appropriately in the stall
					ArrangeStallsWithNewPig(touched);
					touched.UpdateStablePosition();

					touched.IsInStall = true;
					
					// On the final correct drop the mamma's CorrectAnswer is called without
					// arguments; every earlier drop passes (null, true).
					if (IsGameOver() == false)
					{
						touched.CorrectAnswer();
						mammaPiggies[stallNumber].CorrectAnswer(null, true);
					}
					else
					{
						touched.CorrectAnswer();
						mammaPiggies[stallNumber].CorrectAnswer();
					}
				}
				else
				{
					// Each wrong drop adds to numWrongAnswers. That count selects the hint tier in
					// WrongAnswerWithArgumentsRoutine and feeds the error score at REWARDS.
					numWrongAnswers++;
					
					// Give wrong answered animation, and stay put
					touched.WrongAnswer();				
					mammaPiggies[stallNumber].WrongAnswer();
				}
			}
			
			touched.BackToStablePosition();
			touched = null;
			
			if (IsGameOver() == true)
			{
				gameState = GameState.END;
				EndGame("GAMEPLAY_END");
			}
		}
		
		/// <summary>
		/// Does nothing once a hint has reached its last steps. Otherwise it hides the hand,
		/// removes hint highlights, says the new piglet's word if one is given, and clears the hint
		/// state.
		/// </summary>
		public void CancelWrongAnswerWithNewPiggy(Piggy newPiggy)
		{
			if (!wrongAnswerAlmostDoneTag)
			{
				theHandThatIs.alpha = 0;
				
				if (wrongAnswerPiggy != null)
					wrongAnswerPiggy.DeHighlight();
				if (wrongAnswerMamma != null)
					wrongAnswerMamma.DeHighlight();
				
				if (newPiggy != null)
					pritevio.SayWord(newPiggy.GetWord());
				
				WrongAnswerCompleted();
			}
		}
		
		public void SetWrongAnswerAlmostDone(bool value)
		{
			wrongAnswerAlmostDoneTag = value;
		}
		
		public void WrongAnswerCompleted()
		{
			wrongAnswerMamma = null;
			wrongAnswerPiggy = null;
			wrongAnswerAlmostDoneTag = false;
		}

		// Is the game over. If all mudPigscount are in the stall
		public bool IsGameOver()
		{
			List<List<Piggy>> stalls = stallManager.GetStalls();
			int count = 0;
			
			int noOfMudPigsSharedInStall = noOfMudPigs - noOfDistractors;
			
			foreach (List<Piggy> list in stalls)
			{
				count += list.Count;
			}
			
			return count == noOfMudPigsSharedInStall;
		}
		
		public void IdleCall()
		{
			if (playerIdle == true)
				Gameplay("TIMEOUT2");
		}
		
		// This method will return a random word that will cause the piggy to be sat in the appropriate stall
		public string GetRandomWordSoLittlePiggyHasALabel()
		{
			List<int> foundPigInStallCountList = new List<int>();

			// The list holds noOfStalls + 1 counters. The extra last counter tracks labelled
			// piglets that match no mamma.
			for (int i = 0; i < noOfStalls+1; i++)
			{
				foundPigInStallCountList.Add(0);
			}
			
			foreach (Piggy mudie in mudPiggies)
			{
				bool found = false;
				for (int i = 0; i < noOfStalls; i++)
				{
					if (wordCreator.IsWordOfType(mudie.GetWord(), mammaPiggies[i].GetWord()))
					{
						foundPigInStallCountList[i]++;
						found = true;
					}
				}
				
				if (!found && mudie.HasWord())
					foundPigInStallCountList[noOfStalls]++;
			}
			
			List<List<Piggy>> pigStalls = stallManager.GetStalls();
			// The outer loop runs over mammas and the inner loop over stalls, so a stalled piglet
			// counts toward every mamma it fits, not only the stall it sits in.
			for (int i = 0; i < noOfStalls; i++)
			{
				for (int j = 0; j < noOfStalls; j++)
				{
					foreach (Piggy p in pigStalls[j])
					{
						if (wordCreator.IsWordOfType(p.GetWord(), mammaPiggies[i].GetWord()))
						{
							foundPigInStallCountList[i]++;
						}
					}
				}
			}
			
			List<int> possibleStallSolutions = new List<int>();
			
			// Checking for stalls
			for (int i = 0; i < noOfStalls; i++)
			{
				// For example, with break-up {3, 2} and one distractor, counts of 3, 1 and 0 leave
				// stall 1 and the distractor slot as candidates.
				if (foundPigInStallCountList[i] < mudPigsCountBreakUp[i])
					possibleStallSolutions.Add(i);
			}
			
			// Check for distractors
			if (foundPigInStallCountList[noOfStalls] < noOfDistractors)
				possibleStallSolutions.Add(noOfStalls);
			
			List<string> mammaWords = new List<string>();
			
			foreach (Piggy mamma in mammaPiggies)
				mammaWords.Add(mamma.GetWord());
			
			string piggyWord;
			int randomIndex = -1;
			
			if (possibleStallSolutions.Count > 0)
				randomIndex = possibleStallSolutions.Random();
						
			// Choosing index noOfStalls means a distractor: the word is drawn from a type that
			// differs from every mamma's word.
			if (randomIndex == -1)
				piggyWord = string.Empty;
			else if (randomIndex == noOfStalls)
				piggyWord = wordCreator.GetRandomWordOfType(wordCreator.GetRandomTypeDifferentFrom(mammaWords, false), pigletWords);
			else
				piggyWord = wordCreator.GetRandomWordOfType(mammaPiggies[randomIndex].GetWord(), pigletWords);
			
			return piggyWord;
		}
		
		// Called to rearrange the stalls after a new pig has entered the picture
		public void ArrangeStallsWithNewPig(Piggy piglet)
		{
			List<List<Piggy>> pigStalls = stallManager.GetStalls();
			
			// Get stallObjectArray for the right Stall
			int stallIndex = -1;
			for (int i = 0; i < pigStalls.Count; i++)
			{
				if (pigStalls[i].Contains(piglet))
				{
					stallIndex = i;
				}
			}
			
			List<Vector2> freeStallPositionsLeft = stallPigPositions[stallIndex];
			Vector2 pigletPosition = piglet.transform.localPosition;
			
			// Checking for the closest free position left for the new stall object
			float smallestDistanceToScratch = float.MaxValue;
			Vector2 particularFreePosition = Vector2.zero;
			
			foreach (Vector2 freeStallPosition in freeStallPositionsLeft)
			{
			    float distance = (freeStallPosition - pigletPosition).magnitude;
			
			    if (distance < smallestDistanceToScratch)
			    {
			        smallestDistanceToScratch = distance;
			        particularFreePosition = freeStallPosition;
			    }
			}
			
			piglet.transform.localPosition = particularFreePosition;
			freeStallPositionsLeft.Remove(particularFreePosition);
			piglet.UpdateStablePosition();
			
			stallManager.ArrangeObjects();
			
			// Depth ordering starts here
			pigStalls = stallManager.GetStalls();
			
			for (int i = 0; i < fences.Count; i++)
			{
			    fences[i].depth = i * 50;
			}
			
			// Depths repeat every 50 per stall: fences at 0, 50 and 100, mamma j at 48 + 50j, and
			// stall j's piglets from 3 + 50j upward in steps of 3, so they stay under their mamma.
			for (int j = 0; j < noOfStalls; j++)
			{
				mammaPiggies[j].SetRenderOrder(48 + j * 50);

				if (pigStalls[j].Count == 0)
					continue;
				
				pigStalls[j][0].SetRenderOrder(3 + j * 50);
				
				for (int i = 1; i < pigStalls[j].Count; i++)
				{
					pigStalls[j][i].SetRenderOrder(pigStalls[j][i - 1].GetRenderOrder() + 3);
				}
			}
		}
		
		/// <summary>
		/// Stops every coroutine on this object, including the timeout loop and any running hint,
		/// before starting a new hint sequence.
		/// </summary>
		public void WrongAnswerWithArguments(Piggy piglet, Piggy mommy)
		{
			StopAllCoroutines();
		    CancelWrongAnswerWithNewPiggy(null);

			StartCoroutine(WrongAnswerWithArgumentsRoutine(piglet, mommy));
		}
		
		/// <summary>
		/// Works as a two-call sequence. A call with a null mommy only stores the piglet. The next
		/// call with a mommy uses the stored piglet and ignores the one passed in. Hints grow with
		/// numWrongAnswers: a spoken prompt on the first, a hand pointing at the right mamma on the
		/// second, and a worked example from the third on.
		/// </summary>
		public IEnumerator WrongAnswerWithArgumentsRoutine(Piggy piglet, Piggy mommy)
		{
			if (mommy == null)
			{
				storedPiglet = null;
				storedPiglet = piglet;
				yield break;
			}
			
			piglet = storedPiglet;
			
			CancelWrongAnswerWithNewPiggy(null);
			
	        if (numWrongAnswers == 1)
	        {
	            // ********* TYPE 1 TIER1 ********* //
	            pritevio.WrongAnswer("FIRST");
	        }
	        else if (numWrongAnswers == 2)
	        {
	            // ********* TYPE 2 TIER1 ********* //
	            pritevio.WrongAnswer("SECOND");
	            
				Piggy correctMamma = null;
				
				foreach (Piggy mamma in mammaPiggies)
				{
					if (wordCreator.IsWordOfType(piglet.GetWord(), mamma.GetWord()))
					{
						correctMamma = mamma;
					}
				}
				
				// If no mamma fits the piglet, the touched mamma's stall is used unless it is
				// missing or full. Otherwise the last stall with room is used. If the mamma was
				// not found and no stall has room, the routine falls back to TIMEOUT2 and stops.
				if (correctMamma == null)
				{
					List<List<Piggy>> pigStalls = stallManager.GetStalls();
					
					int stallNumber = mammaPiggies.IndexOf(mommy);
					
					bool foundFreeStall = false;
					
					if (stallNumber == -1 || pigStalls[stallNumber].Count >= mudPigsCountBreakUp[stallNumber])
					{
						for (int i = 0; i < pigStalls.Count; i++)
						{
							if (pigStalls[i].Count < mudPigsCountBreakUp[i])
							{
								stallNumber = i;
								foundFreeStall = true;
							}
						}
					}
					
					if (!foundFreeStall && stallNumber == -1)
					{
						Gameplay("TIMEOUT2");
						yield break;
					}
					
					correctMamma = mammaPiggies[stallNumber];
				}
				
				// ********* Animate the hand to the stall pig ********* //
				float piggyHandOffsetX = PIGGY_HAND_OFFSET_X;
				float piggyHandOffsetY = -PIGGY_HAND_OFFSET_Y;
				
				Vector2 mudpiggyHandPosition = new Vector2(correctMamma.GetStablePosition().x + piggyHandOffsetX, correctMamma.GetStablePosition().y + piggyHandOffsetY);
				
				theHandThatIs.transform.localPosition = mudpiggyHandPosition;
				
				Dictionary<string, object> moveObjectInformation = new Dictionary<string, object>();
				moveObjectInformation["arrayOfPointsToMoveTo"] = new List<Vector2>(){theHandThatIs.transform.localPosition, new Vector2(theHandThatIs.transform.localPosition.x + 10f, theHandThatIs.transform.localPosition.y - 10f)};
				moveObjectInformation["totalDuration"] = 0.3f;
				moveObjectInformation["objectToMove"] = theHandThatIs.transform;
				moveObjectInformation["hideOnCompletion"] = "FALSE";

				MoveObject(moveObjectInformation);
				
				yield return new WaitForSeconds(0.29f);
				
				moveObjectInformation = new Dictionary<string, object>();
				moveObjectInformation["arrayOfPointsToMoveTo"] = new List<Vector2>(){theHandThatIs.transform.localPosition, new Vector2(theHandThatIs.transform.localPosition.x - 10f, theHandThatIs.transform.localPosition.y + 10f)};
				moveObjectInformation["totalDuration"] = 0.3f;
				moveObjectInformation["objectToMove"] = theHandThatIs.transform;
				moveObjectInformation["hideOnCompletion"] = "TRUE";

				MoveObject(moveObjectInformation);
				
				// This waits 0.30 + 2 + 0.41 = 2.71 s after the second hand move before
				// highlighting the mamma for 2 s.
				yield return new WaitForSeconds(0.30f + 2f + 0.41f);
				
				correctMamma.Highlight();
				
				yield return new WaitForSeconds(2f);
				
				correctMamma.DeHighlight();
	        }
			else // numWrongAnswers >= 3
			{
	            // ********* TYPE 3 Examples TIER1 ********* //
				Piggy correctBaby = null;
				Piggy correctMamma = null;
				
				foreach (Piggy mamma in mammaPiggies)
				{
					if (wordCreator.IsWordOfType(piglet.GetWord(), mamma.GetWord()))
					{
						correctBaby = piglet;
						correctMamma = mamma;
					}
				}
				
				// The example uses the wrongly dropped piglet if some mamma fits it. Otherwise it
				// uses the last mud piglet, in list order, that fits any mamma.
				if (correctBaby == null)
				{
					foreach (Piggy piglittle in mudPiggies)
					{
						foreach (Piggy mamma in mammaPiggies)
						{
							if (wordCreator.IsWordOfType(piglittle.GetWord(), mamma.GetWord()))
							{
								correctBaby = piglittle;
								correctMamma = mamma;
							}
						}
					}
				}
				
				if (correctBaby == null) // If reached here means no words to achieve balance, say prev prompt
				{
	                pritevio.WrongAnswer("THIRD_TYPE3");
	                yield break;
				}
				
				wrongAnswerPiggy = correctBaby;
				wrongAnswerMamma = correctMamma;
				
				// Levels 1 and 2 point only at the example piglet and then have its mamma oink.
				// Higher levels tap the piglet and then the mamma. Both mark the hint as almost
				// done after the taps, so a touch no longer cancels it before WrongAnswerCompleted
				// clears the state.
				if (gameLevel <= 2)
				{
		            pritevio.WrongAnswer("THIRD_TYPE1");
		            
					// ********* Animate the hand to the stall pig ********* //
					yield return new WaitForSeconds(0.5f);
					
					correctBaby.Highlight();
					
					float piggyHandOffsetX = PIGGY_HAND_OFFSET_X;
					float piggyHandOffsetY = -PIGGY_HAND_OFFSET_Y;
					
					Vector2 mudpiggyHandPosition = new Vector2(correctBaby.GetStablePosition().x + piggyHandOffsetX, correctBaby.GetStablePosition().y + piggyHandOffsetY);
					
					theHandThatIs.transform.localPosition = mudpiggyHandPosition;
					
					Dictionary<string, object> moveObjectInformation = new Dictionary<string, object>();
					moveObjectInformation["arrayOfPointsToMoveTo"] = new List<Vector2>(){theHandThatIs.transform.localPosition, new Vector2(theHandThatIs.transform.localPosition.x + 10f, theHandThatIs.transform.localPosition.y - 10f)};
					moveObjectInformation["totalDuration"] = 0.3f;
					moveObjectInformation["objectToMove"] = theHandThatIs.transform;
					moveObjectInformation["hideOnCompletion"] = "FALSE";
					
					MoveObject(moveObjectInformation);

					yield return new WaitForSeconds(0.29f);
					
					moveObjectInformation = new Dictionary<string, object>();
					moveObjectInformation["arrayOfPointsToMoveTo"] = new List<Vector2>(){theHandThatIs.transform.localPosition, new Vector2(theHandThatIs.transform.localPosition.x - 10f, theHandThatIs.transform.localPosition.y + 10f)};
					moveObjectInformation["totalDuration"] = 0.3f;
					moveObjectInformation["objectToMove"] = theHandThatIs.transform;
					moveObjectInformation["hideOnCompletion"] = "TRUE";
					
					MoveObject(moveObjectInformation);
					
					yield return new WaitForSeconds(0.40f);
					
					SetWrongAnswerAlmostDone(true);
					
					yield return new WaitForSeconds(0.31f);
					
					correctMamma.StopAllAnimationsAndPreventCallback(true);
					correctMamma.Oink();
					
					yield return new WaitForSeconds(1f);
					
					correctBaby.DeHighlight();
					WrongAnswerCompleted();
	            }
	            else
	            {
		            pritevio.WrongAnswer("THIRD_TYPE2");
		            
		            // ********* Animate the hand to the stall pig ********* //
		            yield return new WaitForSeconds(0.5f);
		            
					correctBaby.Highlight();
					yield return new WaitForSeconds(0.15f);
					
					float piggyHandOffsetX = PIGGY_HAND_OFFSET_X;
					float piggyHandOffsetY = -PIGGY_HAND_OFFSET_Y;
					
					Vector2 mudpiggyHandPosition = new Vector2(correctBaby.GetStablePosition().x + piggyHandOffsetX, correctBaby.GetStablePosition().y + piggyHandOffsetY);
					
					theHandThatIs.transform.localPosition = mudpiggyHandPosition;
					
					Dictionary<string, object> moveObjectInformation = new Dictionary<string, object>();
					moveObjectInformation["arrayOfPointsToMoveTo"] = new List<Vector2>(){theHandThatIs.transform.localPosition, new Vector2(theHandThatIs.transform.localPosition.x + 10f, theHandThatIs.transform.localPosition.y - 10f)};
					moveObjectInformation["totalDuration"] = 0.3f;
					moveObjectInformation["objectToMove"] = theHandThatIs.transform;
					moveObjectInformation["hideOnCompletion"] = "FALSE";

					MoveObject(moveObjectInformation);

					yield return new WaitForSeconds(0.29f);
					
					moveObjectInformation = new Dictionary<string, object>();
					moveObjectInformation["arrayOfPointsToMoveTo"] = new List<Vector2>(){theHandThatIs.transform.localPosition, new Vector2(theHandThatIs.transform.localPosition.x - 10f, theHandThatIs.transform.localPosition.y + 10f)};
					moveObjectInformation["totalDuration"] = 0.3f;
					moveObjectInformation["objectToMove"] = theHandThatIs.transform;
					moveObjectInformation["hideOnCompletion"] = "TRUE";

					MoveObject(moveObjectInformation);
					
					yield return new WaitForSeconds(0.40f);
					
					SetWrongAnswerAlmostDone(true);
					
					yield return new WaitForSeconds(0.36f);
					
					correctBaby.DeHighlight();
					correctMamma.Highlight();
					
					mudpiggyHandPosition = new Vector2(correctMamma.GetStablePosition().x + piggyHandOffsetX, correctMamma.GetStablePosition().y + piggyHandOffsetY);
					
					theHandThatIs.transform.localPosition = mudpiggyHandPosition;
					
					moveObjectInformation = new Dictionary<string, object>();
					moveObjectInformation["arrayOfPointsToMoveTo"] = new List<Vector2>(){theHandThatIs.transform.localPosition, new Vector2(theHandThatIs.transform.localPosition.x + 10f, theHandThatIs.transform.localPosition.y - 10f)};
					moveObjectInformation["totalDuration"] = 0.3f;
					moveObjectInformation["objectToMove"] = theHandThatIs.transform;
					moveObjectInformation["hideOnCompletion"] = "FALSE";

					MoveObject(moveObjectInformation);

					yield return new WaitForSeconds(0.29f);
					
					moveObjectInformation = new Dictionary<string, object>();
					moveObjectInformation["arrayOfPointsToMoveTo"] = new List<Vector2>(){theHandThatIs.transform.localPosition, new Vector2(theHandThatIs.transform.localPosition.x - 10f, theHandThatIs.transform.localPosition.y + 10f)};
					moveObjectInformation["totalDuration"] = 0.3f;
					moveObjectInformation["objectToMove"] = theHandThatIs.transform;
					moveObjectInformation["hideOnCompletion"] = "TRUE";

					MoveObject(moveObjectInformation);
					
					correctMamma.StopAllAnimationsAndPreventCallback(true);
					correctMamma.Oink();

					yield return new WaitForSeconds(0.91f);

					correctMamma.DeHighlight();
					WrongAnswerCompleted();
	            }
			}
			
			yield return SceneManager.Instance.sync();
		}
	}
}
