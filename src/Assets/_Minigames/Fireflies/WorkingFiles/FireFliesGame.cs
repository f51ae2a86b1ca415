/*
 * Runs a letter-matching minigame: a row of bugs carrying letters flies in, and the player pairs
 * bugs with the same letter. Matched pairs fly into two lanterns, and once the level is cleared
 * the player lights both lanterns to reach a payoff scene. MatchSequence and PostMatchSequence are
 * step machines. Each call advances a counter, and the next call comes from InvokeRepeating or
 * from a bug animation callback. Voice lines are queued by PlayVoice and played one at a time from
 * Update. FixedUpdate drives the fades, lantern sparkles, bug movement and glow trails, and
 * progress is kept as strings in the user's firefliesData and saved through SaveLoadData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FireFlies
{
public class FireFliesGame : MonoBehaviour
{
	/// <summary>
	/// PLAYING while bugs are on screen; LANTERNS once the last pair is matched and the lanterns
	/// wait to be tapped; PAYOFF after both lanterns are lit. FixedUpdate fades the backgrounds and
	/// payoff view according to this state.
	/// </summary>
	public enum State
	{
		PLAYING,
		LANTERNS,
		PAYOFF
	}
	
	/// <summary>
	/// Each entry is a group, and LoadLevel removes a whole group once it is picked. Letters that
	/// share a group (b/d/p, g/q, i/l) therefore never appear in the same level. There are 22
	/// groups for at most 6 pairs.
	/// </summary>
	public static List<string[]> LetterChoices = new List<string[]>()
	{
		new string[] { "a" },
		new string[] { "b", "d", "p" },
		new string[] { "c" },
		new string[] { "e" },
		new string[] { "f" },
		new string[] { "g", "q" },
		new string[] { "h" },
		new string[] { "i", "l" },
		new string[] { "j" },
		new string[] { "k" },
		new string[] { "m" },
		new string[] { "n" },
		new string[] { "o" },
		new string[] { "r" },
		new string[] { "s" },
		new string[] { "t" },
		new string[] { "u" },
		new string[] { "v" },
		new string[] { "w" },
		new string[] { "x" },
		new string[] { "y" },
		new string[] { "z" }
	};
	
	/// <summary>
	/// Keyed by lowercase letter. MatchSequence plays these only for the vowels and y, before the
	/// payoff line.
	/// </summary>
	public static Dictionary<string, string> LetterSounds = new Dictionary<string, string>()
	{
		{ "a", "GBW_BB_08" },
		{ "b", "GBW_BB_09" },
		{ "c", "GBW_BB_10" },
		{ "d", "GBW_BB_11" },
		{ "e", "GBW_BB_12" },
		{ "f", "GBW_BB_13" },
		{ "g", "GBW_BB_14" },
		{ "h", "GBW_BB_15" },
		{ "i", "GBW_BB_16" },
		{ "j", "GBW_BB_17" },
		{ "k", "GBW_BB_18" },
		{ "l", "GBW_BB_19" },
		{ "m", "GBW_BB_20" },
		{ "n", "GBW_BB_21" },
		{ "o", "GBW_BB_22" },
		{ "p", "GBW_BB_23" },
		{ "q", "GBW_BB_24" },
		{ "r", "GBW_BB_25" },
		{ "s", "GBW_BB_26" },
		{ "t", "GBW_BB_27" },
		{ "u", "GBW_BB_28" },
		{ "v", "GBW_BB_29" },
		{ "w", "GBW_BB_30" },
		{ "x", "GBW_BB_31" },
		{ "y", "GBW_BB_32" },
		{ "z", "GBW_BB_33" }
	};
	
	/// <summary>
	/// Keyed by lowercase letter; one is queued for every correct match.
	/// </summary>
	public static Dictionary<string, string> LetterPayoffs = new Dictionary<string, string>() {
		{ "a", "GBW_BB_90" },
		{ "b", "GBW_BB_91" },
		{ "c", "GBW_BB_92" },
		{ "d", "GBW_BB_93" },
		{ "e", "GBW_BB_94" },
		{ "f", "GBW_BB_95" },
		{ "g", "GBW_BB_96" },
		{ "h", "GBW_BB_97" },
		{ "i", "GBW_BB_98" },
		{ "j", "GBW_BB_99" },
		{ "k", "GBW_BB_100" },
		{ "l", "GBW_BB_101" },
		{ "m", "GBW_BB_102" },
		{ "n", "GBW_BB_103" },
		{ "o", "GBW_BB_104" },
		{ "p", "GBW_BB_105" },
		{ "q", "GBW_BB_106" },
		{ "r", "GBW_BB_107" },
		{ "s", "GBW_BB_108" },
		{ "t", "GBW_BB_109" },
		{ "u", "GBW_BB_110" },
		{ "v", "GBW_BB_111" },
		{ "w", "GBW_BB_112" },
		{ "x", "GBW_BB_113" },
		{ "y", "GBW_BB_114" },
		{ "z", "GBW_BB_115" }
	};

	/// <summary>
	/// Case-sensitive keys, so a lookup needs a single letter of either case. Only the second wrong
	/// answer at curriculum 3 reads it, where the player must tell upper from lower case by sound.
	/// </summary>
	public static Dictionary<string, string> LetterSoundsUpperLower = new Dictionary<string, string>() {
		{ "A", "GBW_BB_37" },
		{ "B", "GBW_BB_38" },
		{ "C", "GBW_BB_39" },
		{ "D", "GBW_BB_40" },
		{ "E", "GBW_BB_41" },
		{ "F", "GBW_BB_42" },
		{ "G", "GBW_BB_43" },
		{ "H", "GBW_BB_44" },
		{ "I", "GBW_BB_45" },
		{ "J", "GBW_BB_46" },
		{ "K", "GBW_BB_47" },
		{ "L", "GBW_BB_48" },
		{ "M", "GBW_BB_49" },
		{ "N", "GBW_BB_50" },
		{ "O", "GBW_BB_51" },
		{ "P", "GBW_BB_52" },
		{ "Q", "GBW_BB_53" },
		{ "R", "GBW_BB_54" },
		{ "S", "GBW_BB_55" },
		{ "T", "GBW_BB_56" },
		{ "U", "GBW_BB_57" },
		{ "V", "GBW_BB_58" },
		{ "W", "GBW_BB_59" },
		{ "X", "GBW_BB_60" },
		{ "Y", "GBW_BB_61" },
		{ "Z", "GBW_BB_62" },
		{ "a", "GBW_BB_63" },
		{ "b", "GBW_BB_64" },
		{ "c", "GBW_BB_65" },
		{ "d", "GBW_BB_66" },
		{ "e", "GBW_BB_67" },
		{ "f", "GBW_BB_68" },
		{ "g", "GBW_BB_69" },
		{ "h", "GBW_BB_70" },
		{ "i", "GBW_BB_71" },
		{ "j", "GBW_BB_72" },
		{ "k", "GBW_BB_73" },
		{ "l", "GBW_BB_74" },
		{ "m", "GBW_BB_75" },
		{ "n", "GBW_BB_76" },
		{ "o", "GBW_BB_77" },
		{ "p", "GBW_BB_78" },
		{ "q", "GBW_BB_79" },
		{ "r", "GBW_BB_80" },
		{ "s", "GBW_BB_81" },
		{ "t", "GBW_BB_82" },
		{ "u", "GBW_BB_83" },
		{ "v", "GBW_BB_84" },
		{ "w", "GBW_BB_85" },
		{ "x", "GBW_BB_86" },
		{ "y", "GBW_BB_87" },
		{ "z", "GBW_BB_88" }
	};

	/// <summary>
	/// Hidden on the first LateUpdate and shown again when leaving through close, map or backpack.
	/// </summary>
	[SerializeField]
	UITexture whiteoutTexture;

	/// <summary>
	/// Set while the payoff view fades out. When the fade stops changing the alpha, FixedUpdate
	/// snaps all faded sprites to 0 and clears this flag.
	/// </summary>
	bool stillFading = true;
	/// <summary>
	/// Live glow trail pieces. FixedUpdate updates them and destroys each one whose GameUpdate
	/// returns true.
	/// </summary>
	List<BugGlow> glowArray;
	/// <summary>
	/// Bugs still in play. PostMatchSequence removes matched pairs, and an empty list means the
	/// level is cleared.
	/// </summary>
	List<BuggaBug> bugs;
	/// <summary>
	/// Awake forces this to 1 and LoadLevel sets it to 2. Only the first LoadLevel after Awake or
	/// PlayAgain leaves round unchanged.
	/// </summary>
	int level;
	/// <summary>
	/// Round 1 has 4 pairs and round 2 has 6. Reaching round 3 ends the game.
	/// </summary>
	int round;

	/// <summary>
	/// Difficulty 1 to 4, saved between sessions. AdjustCurriculum moves it by one step after each
	/// batch of 14 right answers.
	/// </summary>
	int curriculumLevel;
	int rightAnswers;
	int wrongAnswers;
	/// <summary>
	/// Feeds the star rating when the game ends, then is reset.
	/// </summary>
	int wrongAnswersThisGame;
	int totalPairs;
	
	/// <summary>
	/// Seconds since the last sparkle check. Setting it to 5 makes the next fixed step past
	/// updateDelay sparkle immediately, because it is incremented before the "&gt; 5" test.
	/// </summary>
	float lanternSparkleTime;
	/// <summary>
	/// Wrong answers since the last right answer or level start. It picks the feedback tier in
	/// WrongAnswer and the hint in Timeout.
	/// </summary>
	int wrongAnswersThisLevel;
	/// <summary>
	/// Curriculum used for the current level. Level 4 is turned into a random 1 to 3 by LoadLevel.
	/// </summary>
	int curriculumThisLevel;

	bool firstPlaythrough, playTutorial;
	
	FireFliesGame.State GameState = FireFliesGame.State.PLAYING;
	
	/// <summary>
	/// Awake sets this to false before the checks that read it.
	/// </summary>
	public static bool IsTablet { get; set; }
	/// <summary>
	/// True when either screen side is at least 1920 pixels. It selects RD instead of HD atlases
	/// and halves the background size.
	/// </summary>
	public static bool IsRD { get; set; }
	/// <summary>
	/// Screen width in UI units (pixel size adjustment times pixels). LoadLevel uses it to lay out
	/// the bug row and Awake uses it to decide on stretching.
	/// </summary>
	public static float ScreenWidth { get; set; }
	
	public UIRoot uiRoot;
	public UIWidget[] screenConstraints;

	public UITexture backgroundDark;
	public UIStretch backgroundDarkUIStrech;
	public UITexture backgroundLight;
	public UIStretch backgroundLightUIStrech;
	public UIAtlas[] referenceAtlases;

	public UIPanel payoffView;
	public RendererDepthContainer payoffViewContainer;
	
	public GameObject buggaBugPrefab;
	public GameObject buggaBugsParent;
	/// <summary>
	/// Each bug consumes a distinct entry, so a 6-pair level uses 12 of them.
	/// </summary>
	public List<Transform> bugLocations;
	
	public Transform leftLanternTarget;
	public Transform leftMatchTarget;
	
	public Transform rightLanternTarget;
	public Transform rightMatchTarget;

	public UISprite tutorialHand;

	public UISprite leftLantern;
	public UISprite leftLanternOn;
	public UISprite leftLanternLight;
	public UISprite leftLanternSparkle;
	public UISpriteAnimation leftLanternSparkleAnimation;
	
	public UISprite rightLantern;
	public UISprite rightLanternOn;
	public UISprite rightLanternLight;
	public UISprite rightLanternSparkle;
	public UISpriteAnimation rightLanternSparkleAnimation;
	
	public UISprite payoffReeds;
	public UISprite payoffReedsTablet;
	
	/// <summary>
	/// FIFO of voice clip names. Update plays the head only when no VO sound is playing, so lines
	/// queued together play one after another.
	/// </summary>
	List<string> voiceQueue;
	
	private float startingFixedDeltaTime;

	void OnEnable() 
	{
		// All fades and movement in FixedUpdate step by Time.fixedDeltaTime, so the step is pinned
		// at 1/60 s while the game is enabled and restored in OnDisable.
		startingFixedDeltaTime = Time.fixedDeltaTime;
		Time.fixedDeltaTime = 0.016666668f;
		UIButtonReceiver.onClickButton += OnClickButton;
	}

	void OnDisable() {
		Time.fixedDeltaTime = startingFixedDeltaTime;
		UIButtonReceiver.onClickButton -= OnClickButton;
		
		// Drops the HD/RD atlas replacements that Awake assigned.
		foreach ( UIAtlas atlas in referenceAtlases ) {
			if (atlas.replacement != null) {
				atlas.replacement = null;
				atlas.spriteMaterial = null;
			}
		}
	}

	void OnDestroy() {
		// SkipTutorial is only subscribed when the tutorial is skippable. This covers the case
		// where the object dies before EndTutorial unsubscribes it.
		UIFullScreenSkip.onTouchScreen -= SkipTutorial;
	}
	
	void OnClickButton(MINIGAME_BUTTON button) {
		switch(button) {
		case MINIGAME_BUTTON.CLOSE:
		case MINIGAME_BUTTON.MAP:
		case MINIGAME_BUTTON.BACKPACK:
			Debug.Log("Click Close/Backpack/Map Button");
			
			// Leaving: touches are re-enabled and all pending work is stopped. killTimeouts makes
			// Timeout, ResetTimeout and FixedUpdate do nothing from here on.
			whiteoutTexture.enabled = true;
			LoadingManager.Instance.ShowLoading();
			IgnoreTouches(false);
			
			StopAllCoroutines();
			CancelInvoke("Timeout");
			killTimeouts = true;
			StopVoice();
			AudioManager.ClearAudio();
			
			break;
		case MINIGAME_BUTTON.DONE:
			Debug.Log("Click Done Button");
			// Done is shown in the payoff. After it is pressed, the payoff prompts no longer play,
			// and LoadLevel moves to the next round or ends the game.
			firstPlaythrough = false;
			Constants.CurrentUserData().firefliesData["firstPlaythrough"] = firstPlaythrough.ToString();
			SaveLoadData.SaveData();
			AudioManager.StopSoundOfType(SoundType.SFX);
			AudioManager.StopSoundOfType(SoundType.VO);
			CancelInvoke("Timeout");
			StopAllCoroutines();
			StopVoice();
			LoadLevel();
			break;
		case MINIGAME_BUTTON.PLAY_AGAIN:
			Debug.Log("Click Playagain Button");
			PlayAgain();
			break;
		default:
			break;
		}
	}
	
	// Won't stop timeout from being called
	public void IgnoreTouches(bool ignore) {
		if(ignore) {
			// Touches are ignored by moving the whole hierarchy off the UI layer, and restored by
			// moving it back.
			gameObject.SetLayerOnAll(DEFAULT_LAYER);
		} else {
			gameObject.SetLayerOnAll(UI_LAYER);
		}
	}

	int DEFAULT_LAYER;
	int UI_LAYER;

	/// <summary>
	/// Set only by the close, map and backpack buttons in this class and never cleared here.
	/// </summary>
	bool killTimeouts;
	
	public void Awake() {
		// ScreenWidth must be set before LoadLevel places bugs on the row.
		ScreenWidth = UIRoot.GetPixelSizeAdjustment(uiRoot.gameObject) * Screen.width;
		
		IsTablet = false;
		IsRD = Screen.width >= 1920 || Screen.height >= 1920;
		
		String suffix = IsRD ? "RD" : "HD";
		
		foreach ( UIAtlas atlas in referenceAtlases ) {
			// Loads a resolution-specific atlas named after the reference atlas. For example, an
			// atlas "Bugs_Reference" on an RD screen loads
			// "Minigames/FireFlies/Atlases/RD/Bugs_RD".
			atlas.replacement = (Resources.Load("Minigames/FireFlies/Atlases/" + suffix + "/" + atlas.name.Replace("_Reference", String.Empty) + "_" + suffix) as GameObject).GetComponent<UIAtlas>();
		}
		
		if (IsTablet) {
			uiRoot.manualHeight = 768;
			
			foreach( UIWidget widg in screenConstraints) {
				widg.aspectRatio = 4f/3f;
			}
		}
		
		payoffReeds.enabled = !IsTablet;
		payoffReedsTablet.enabled = IsTablet;
		
		backgroundDark.mainTexture = Resources.Load("Minigames/Fireflies/Atlases/" + suffix + "/Tablet/BG_firefly_dark") as Texture2D;
		backgroundDark.MakePixelPerfect();
		backgroundLight.mainTexture = Resources.Load("Minigames/Fireflies/Atlases/" + suffix + "/Tablet/BG_firefly_light") as Texture2D;
		backgroundLight.MakePixelPerfect();
		
		if (IsRD) {
			// RD textures are double size; halving them after MakePixelPerfect keeps the same UI
			// size. For example, 2048 wide becomes 1024.
			backgroundDark.height /= 2;
			backgroundDark.width /= 2;
			backgroundLight.height /= 2;
			backgroundLight.width /= 2;
		}
		
		// Backgrounds narrower than the screen are stretched, starting from their pixel-perfect
		// size.
		if(ScreenWidth >= backgroundDark.width) {
			backgroundDarkUIStrech.enabled = true;
			backgroundDarkUIStrech.initialSize = new Vector2(backgroundDark.width, backgroundDark.height);
			backgroundLightUIStrech.enabled = true;
			backgroundLightUIStrech.initialSize = new Vector2(backgroundLight.width, backgroundLight.height);
		}
		
		DEFAULT_LAYER = LayerMask.NameToLayer("Default");
		UI_LAYER = LayerMask.NameToLayer("UI");
		
		voiceQueue = new List<string>();
		glowArray = new List<BugGlow>();

		// Default flags that LoadLevel and PlayTutorial later parse with bool.Parse.
		if (!Constants.CurrentUserData().firefliesData.ContainsKey("curriculumAdjusted"))
		{
			Constants.CurrentUserData().firefliesData["curriculumAdjusted"] = "false";
		}
		
		if (!Constants.CurrentUserData().firefliesData.ContainsKey("tutorialSkippable"))
		{
			Constants.CurrentUserData().firefliesData["tutorialSkippable"] = "false";
		}
		
		// Saved progress, with defaults for a new user: first playthrough, level and round 1,
		// curriculum 1, no answers counted.
		firstPlaythrough = Constants.CurrentUserData().firefliesData.ContainsKey("firstPlaythrough") ? bool.Parse(Constants.CurrentUserData().firefliesData["firstPlaythrough"]) : true;
		level = Constants.CurrentUserData().firefliesData.ContainsKey("level") ? int.Parse(Constants.CurrentUserData().firefliesData["level"]) : 1;
		round = Constants.CurrentUserData().firefliesData.ContainsKey("round") ? int.Parse(Constants.CurrentUserData().firefliesData["round"]) : 1;

		curriculumLevel = Constants.CurrentUserData().firefliesData.ContainsKey("curriculumLevel") ? int.Parse(Constants.CurrentUserData().firefliesData["curriculumLevel"]) : 1;
		rightAnswers = Constants.CurrentUserData().firefliesData.ContainsKey("rightAnswers") ? int.Parse(Constants.CurrentUserData().firefliesData["rightAnswers"]) : 0;
		wrongAnswers = Constants.CurrentUserData().firefliesData.ContainsKey("wrongAnswers") ? int.Parse(Constants.CurrentUserData().firefliesData["wrongAnswers"]) : 0;

		playTutorial = !(Constants.CurrentUserData().firefliesData.ContainsKey("tutorialPlayed") ? bool.Parse(Constants.CurrentUserData().firefliesData["tutorialPlayed"]) : false);
		
		SaveLoadData.SaveData();
		
		bugs = new List<BuggaBug>();
		// Overrides the saved level so the first LoadLevel does not advance the round.
		level = 1;
		
		// The lit background stays hidden until the lanterns are lit.
		backgroundLight.alpha = 0;
	}
	
	public void Start () {
		AudioManager.PlayLoop("buggas_music", SoundType.MUSIC, 0.5f);
		if(playTutorial) {
			PlayTutorial();
		} else {			
			PlayVoice(FireFliesGameDefinitions.VO_Intro_Nontutorial);
			LoadLevel();
		}
		// Starts the 30-second hint timer in both branches.
		ResetTimeout();
	}
	
	public void PlayTutorial(){
		// Marked as played before the tutorial runs, so a later launch skips it even if this one
		// is left midway.
		Constants.CurrentUserData().firefliesData["tutorialPlayed"] = "true";
		SaveLoadData.SaveData();
		tutorialPlayer = gameObject.AddComponent<FireFliesTutorial>();
		tutorialPlayer.manager = this;
		if(Constants.CurrentUserData().firefliesData.ContainsKey("tutorialSkippable") ? bool.Parse(Constants.CurrentUserData().firefliesData["tutorialSkippable"]) : false) {
			UIFullScreenSkip.onTouchScreen += SkipTutorial;
			// A touch anywhere calls SkipTutorial, but only when the saved tutorialSkippable flag
			// is true.
			gameObject.AddComponent<UIFullScreenSkip>().isReady = true;
		}
		
		backgroundLight.alpha = 0.0f;
	}
	
	public void EndTutorial() {
		UIFullScreenSkip.onTouchScreen -= SkipTutorial;
		PlayVoice(FireFliesGameDefinitions.VO_Matched4);
		LoadLevel();
		tutorialPlayer = null;
		
	}
	
	public void SkipTutorial() {
		AudioManager.StopSoundOfType(SoundType.SFX);
		// Cleanup runs before EndTutorial so the tutorial's own objects are gone before the first
		// level is built.
		tutorialPlayer.Cleanup();
		tutorialPlayer = null;
		EndTutorial();
	}
	
	FireFliesTutorial tutorialPlayer;
	
	public void PlayVoice(string file) {
		// Only enqueues the clip; playback happens in Update.
		voiceQueue.Add(file);
	}
	
	public void NextVoice() {
		// Expects a non-empty queue; Update checks the count before calling.
		string file = voiceQueue.First();
		voiceQueue.RemoveAt(0);
		
		AudioManager.StopSoundOfType(SoundType.VO);
		AudioManager.Play(file, SoundType.VO, 1.0f);
	}
	
	/// <summary>
	/// Stops the current line and drops all queued ones, so old feedback never plays after new
	/// feedback.
	/// </summary>
	public void StopVoice() {
		AudioManager.StopSoundOfType(SoundType.VO);
		voiceQueue.Clear();
	}
	
	public void AdjustCurriculum() {
		int oldCurriculumLevel = curriculumLevel;
		
		// Only reached from RightAnswer with rightAnswers at 14 or more, so the divisor is never
		// zero.
		float proportion = (float)rightAnswers / (rightAnswers + wrongAnswers);
		
		// Examples: 14 right and 2 wrong gives 0.875, which raises the level (capped at 4). 14
		// right and 60 wrong gives about 0.19, which lowers it (not below 1). Anything from 0.2 to
		// 0.8 keeps it.
		if (proportion < .20f)
			curriculumLevel = Mathf.Max(1, curriculumLevel - 1);
		else if (proportion > .80f)
			curriculumLevel = Mathf.Min(4, curriculumLevel + 1);

		rightAnswers = 0;
		wrongAnswers = 0;
		
		Constants.CurrentUserData().firefliesData["curriculumLevel"] = curriculumLevel.ToString();
		Constants.CurrentUserData().firefliesData["rightAnswers"] = rightAnswers.ToString();
		Constants.CurrentUserData().firefliesData["wrongAnswers"] = wrongAnswers.ToString();
		
		// The flag makes the next LoadLevel play the new level's hint immediately. It is not set
		// when the new level is 4.
		if (oldCurriculumLevel != curriculumLevel && curriculumLevel != 4)
			Constants.CurrentUserData().firefliesData["curriculumAdjusted"] = "true";
		
		SaveLoadData.SaveData();
	}
	
	public void RightAnswer() {
		rightAnswers     ++;
		// A right answer ends the streak, so the next wrong answer gets the first-tier feedback
		// again.
		wrongAnswersThisLevel = 0;
		Constants.CurrentUserData().firefliesData["rightAnswers"] = rightAnswers.ToString();
		
		// Each batch of 14 right answers triggers an adjustment, which resets both counts.
		if(rightAnswers >= 14)
			AdjustCurriculum();
	}
	
	public void WrongAnswer(string letter) {
		// The letter passed in belongs to the bug that was given first to SelectBugs.
		wrongAnswersThisGame ++;
		wrongAnswers     ++;
		wrongAnswersThisLevel ++;

		// Clears any queued match lines so the wrong-answer line plays at once.
		StopVoice();
		
		switch(wrongAnswersThisLevel) {
			case 1:
				PlayVoice(FireFliesGameDefinitions.VO_Wrong1);
				break;
			case 2:
				// Different VO for difficulty 3. It's the only level in which we need this extra switch statement, the player can determine the upper/lower by sound alone in other levels.
				if(curriculumThisLevel == 3) {
					PlayVoice(FireFliesGameDefinitions.VO_Wrong2_L3);
					PlayVoice(LetterSoundsUpperLower[letter]);
				} else {
					PlayVoice(FireFliesGameDefinitions.VO_Wrong2_L124);
				}
				break;
			// Third and later wrong answers: every bug whose letter matches ignoring case,
			// including the one passed in, plays its correct animation to show the answer. All
			// other bugs go idle without glowing.
			default:// 3
				PlayVoice(FireFliesGameDefinitions.VO_Wrong3);
				foreach(BuggaBug bug in bugs) {
					bug.glowing = false;
					bug.PlayIdle(null);
					if(bug.letter.ToLower() == letter.ToLower()) {
						bug.PlayIdleGlow(null);
						bug.isDragging = true;
						bug.PlayCorrectAnswer(bug.ResetAfterWrong);
					}
				}
				break;
		}
		
		Constants.CurrentUserData().firefliesData["wrongAnswers"] = wrongAnswers.ToString();
		SaveLoadData.SaveData();
	}
	
	public void Update() {
		// Pumps the voice queue one clip at a time.
		if (!AudioManager.IsPlaying(SoundType.VO)) {
			if (voiceQueue.Count > 0) {
				NextVoice();
			}
		} 
	}
	
	bool destroyWhiteout = true;

	void LateUpdate () {
		// Runs once, after the first frame has rendered.
		if (destroyWhiteout) {
			whiteoutTexture.enabled = false;
			LoadingManager.Instance.HideLoading();
			destroyWhiteout = false;
		}
	}

	public void FixedUpdate() {
		if (killTimeouts) {
			return;
		}
		
		// Sparkle sprites are hidden once their animation has stopped.
		if(!leftLanternSparkleAnimation.isPlaying) {
			leftLanternSparkle.enabled = false;
			leftLanternSparkleAnimation.enabled = false;
		}
		if(!rightLanternSparkleAnimation.isPlaying) {
			rightLanternSparkle.enabled = false;
			rightLanternSparkleAnimation.enabled = false;
		}

		// The payoff view fades in at 1 alpha per second, and out at 2 per second together with
		// the lantern sprites.
		if(payoffView.alpha < 1 && GameState == FireFliesGame.State.PAYOFF) {
			payoffView.alpha += Time.fixedDeltaTime;
			payoffViewContainer.alpha += Time.fixedDeltaTime;
		}
		
		float viewA = payoffView.alpha;
		
		if(payoffView.alpha > 0 && GameState != FireFliesGame.State.PAYOFF) {
			payoffView.alpha -= Time.fixedDeltaTime * 2;
			payoffViewContainer.alpha -= Time.fixedDeltaTime * 2;
			leftLanternLight.alpha -= Time.fixedDeltaTime * 2;
			leftLanternOn.alpha -= Time.fixedDeltaTime * 2;
			rightLanternLight.alpha -= Time.fixedDeltaTime * 2;
			rightLanternOn.alpha -= Time.fixedDeltaTime * 2;
			stillFading = true;
		}
		
		// When a fade step leaves the alpha unchanged, the fade is over or clamped. Everything is
		// then set to exactly 0 once. This also zeroes the lantern fill on the first fixed step.
		if(payoffView.alpha == viewA && stillFading) {
			payoffView.alpha = 0.0f;
			payoffViewContainer.alpha = 0.0f;
			leftLanternLight.alpha = 0;
			leftLanternOn.alpha = 0;
			rightLanternLight.alpha = 0;
			rightLanternOn.alpha = 0;
			stillFading = false;
		}
		
		// The lit background fades in during payoff and out while playing. In LANTERNS it keeps
		// whatever PostMatchSequence set, such as 0.5 after the first lantern.
		if(backgroundLight.alpha < 1 && GameState == FireFliesGame.State.PAYOFF) {
			backgroundLight.alpha += Time.fixedDeltaTime;
		}
		if(backgroundLight.alpha > 0 && GameState == FireFliesGame.State.PLAYING) {
			backgroundLight.alpha -= Time.fixedDeltaTime * 2;
		}
		
		// LoadLevel sets one second here. Fades keep running, but sparkles, glows and bug movement
		// wait, so the new row holds off screen before flying in.
		if(updateDelay > 0) {
			updateDelay -= Time.fixedDeltaTime;
			return;
		}
		
		
		lanternSparkleTime += Time.fixedDeltaTime;
		
		// Every 5 seconds in LANTERNS, each unlit lantern that is not already sparkling starts a
		// sparkle with a sound.
		if(GameState == FireFliesGame.State.LANTERNS && lanternSparkleTime > 5) {
			lanternSparkleTime = 0;
			if(leftLanternLight.alpha < 1 && !leftLanternSparkle.enabled) {
				leftLanternSparkle.enabled = true;
				NGUITools.BringForward(leftLanternSparkle.gameObject);
				leftLanternSparkleAnimation.enabled = true;
				leftLanternSparkleAnimation.Reset();
				AudioManager.Play("BB_lantern_sparkle", SoundType.SFX, 0.5f);
			}
			if(rightLanternLight.alpha < 1 && !rightLanternSparkle.enabled) {
				rightLanternSparkle.enabled = true;
				NGUITools.BringForward(rightLanternSparkle.gameObject);
				rightLanternSparkleAnimation.enabled = true;
				rightLanternSparkleAnimation.Reset();
				AudioManager.Play("BB_lantern_sparkle", SoundType.SFX, 0.5f);
			}
		}
		
		// Iterates a copy because finished glows are removed from glowArray inside the loop.
		List<BugGlow> tempList = new List<BugGlow>(glowArray);
		foreach(BugGlow glow in tempList) {
			if(glow.GameUpdate(Time.fixedDeltaTime)) {
				glowArray.Remove(glow);
				NGUITools.Destroy(glow.gameObject);
			}
		}
		
		foreach(BuggaBug bug in bugs) {
			bug.GameUpdate(Time.fixedDeltaTime);
			if(bug.glowing) {
				// GetTrail may return null; only real glows are tracked.
				BugGlow newGlow = bug.GetTrail(Time.fixedDeltaTime);
				if(newGlow != null) {
					glowArray.Add(newGlow);
				}
			}
		}
	}
	
	/// <summary>
	/// Linear scan by local distance. Returns null when no other bug is in play.
	/// </summary>
	public BuggaBug GetClosestBuggaBug(BuggaBug selection) {
		float distance =  float.MaxValue;
		BuggaBug closest = null;
		foreach(BuggaBug bug in bugs) {
			if(bug == selection) continue;
			float mag = (bug.transform.localPosition - selection.transform.localPosition).magnitude;
			if(mag < distance) {
				distance = mag;
				closest = bug;
			}
		}
		return closest;
	}
	
	public void LoadLevel() {
		if(tutorialHand != null) {
			Destroy(tutorialHand.gameObject);
		}
		// Re-enables touches and restarts the hint timer before anything else.
		IgnoreTouches(false);
		ResetTimeout();
		// Advances the round on every call except the first after Awake or PlayAgain.
		if(level > 1) round++;
		
		level = 2;
		// Game over after round 2. With 0 to 3 wrong answers the player gets 3 stars, with 4 or 5
		// gets 2, and with more gets 1. Touches stay off.
		if(round > 2) {
			IgnoreTouches(true);
			
			if(wrongAnswersThisGame <= 3) {
				MinigameManager.Instance.EarnStar(3);
			} else if(wrongAnswersThisGame <= 5) {
				MinigameManager.Instance.EarnStar(2);
			} else {
				MinigameManager.Instance.EarnStar(1);
			}
			wrongAnswersThisGame = 0;
			
			CancelInvoke("Timeout");
			MinigameManager.Instance.GameCompleted();
			return;
		} else if(round > 1) {
			PlayVoice(FireFliesGameDefinitions.VO_Matched6);
		}
		
		curriculumThisLevel = curriculumLevel;
		wrongAnswersThisLevel = 0;
		// Level 4 plays a random earlier level for each round.
		if(curriculumThisLevel > 3) {
			curriculumThisLevel = NGUITools.RandomRange(1, 3);
		}
		
		leftLantern.alpha = 1;
		leftLanternSparkle.enabled = false;
		leftLanternSparkleAnimation.enabled = false;
		rightLantern.alpha = 1;
		rightLanternSparkle.enabled = false;
		rightLanternSparkleAnimation.enabled = false;
		
		List<Transform> availableLocations = new List<Transform>(bugLocations);
		List<string[]> rolledLetters = new List<string[]>(LetterChoices);
		
		totalPairs = 6;
		if(round == 1) totalPairs = 4;

		// Add two BuggaBugs sharing a random letter for each letter pair
		for(int i = 0; i < totalPairs; i++) {
			// Picks a group, removes it, then picks one letter inside it.
			string[] myLetterSet = rolledLetters.Random();
			rolledLetters.Remove(myLetterSet);

			String myLetter = myLetterSet.Random();
			
			// The first bug is upper case at curricula 1 and 3 and lower case at 2. The second bug
			// is upper case only at 1. Pairs therefore look like A/A, a/a and A/a for curricula 1,
			// 2 and 3.
			if(curriculumThisLevel == 1 || curriculumThisLevel == 3)
				myLetter = myLetter.ToUpper();
			else
				myLetter = myLetter.ToLower();

			Transform location = availableLocations.Random();
			availableLocations.Remove(location);
			
			BuggaBug bug = NGUITools.AddChild(buggaBugsParent, buggaBugPrefab).GetComponent<BuggaBug>();
			bug.manager = this;
			bug.InitWithLetterAndLevel(myLetter, curriculumThisLevel);
			// startLocation keeps the random location picked above, while the bug itself is first
			// placed on a row below.
			bug.startLocation = location.localPosition;
			bugs.Add(bug);

			if(curriculumThisLevel == 1)
				myLetter = myLetter.ToUpper();
			else
				myLetter = myLetter.ToLower();
			
			location = availableLocations.Random();
			availableLocations.Remove(location);
			
			bug = NGUITools.AddChild(buggaBugsParent, buggaBugPrefab).GetComponent<BuggaBug>();
			bug.manager = this;
			bug.InitWithLetterAndLevel(myLetter, curriculumThisLevel);
			bug.startLocation = location.localPosition;
			bugs.Add(bug);
		}
		
		List<BuggaBug> tempBugs = new List<BuggaBug>(bugs);
		int numBug = 0;
		// put BuggaBugs on the trail
		while(tempBugs.Count > 0) {
			numBug++;
			BuggaBug bug = tempBugs.Random();
			tempBugs.Remove(bug);
			// Bug n sits at ScreenWidth/2 − 110·n. For example, with ScreenWidth 1136 the first
			// bug is at 458 and the fourth at 128.
			bug.transform.localPosition = new Vector2((FireFliesGame.ScreenWidth / 2f) - 110f*numBug, 0.0f);
			bug.moveLocation = bug.transform.localPosition;
			// The bug starts one screen width further left and moves to its row spot through
			// moveOverride.
			bug.transform.ShiftLocalX(-FireFliesGame.ScreenWidth);
			bug.moveOverride = true;
			bug.moveOverrideSelfCancel = true;
			NGUITools.BringForward(bug.gameObject);
		}
		
		AudioManager.PlayLoop("BB_BeeBuzz_02", SoundType.SFX, 0.05f);
		AudioManager.PlayLoop("BB_crickets",   SoundType.SFX, 0.3f);
		
		GameState = FireFliesGame.State.PLAYING;
		
		// A pending curriculum change is consumed here and triggers the new level's hint straight
		// away.
		if(Constants.CurrentUserData().firefliesData.ContainsKey("curriculumAdjusted") ?
		   bool.Parse(Constants.CurrentUserData().firefliesData["curriculumAdjusted"])
		   : false) {
			Constants.CurrentUserData().firefliesData["curriculumAdjusted"] = "false";
			SaveLoadData.SaveData();
			Timeout();
		}
		
		ResetTimeout();
		
		updateDelay = 1;
	}
	
	public void PlayAgain() {
		// Level 1 stops the next LoadLevel from advancing the round, so play restarts at the
		// 4-pair round.
		round = 1;
		level = 1;
		AudioManager.StopSoundOfType(SoundType.SFX);
		AudioManager.StopSoundOfType(SoundType.VO);
		StopVoice();
		PlayVoice(FireFliesGameDefinitions.VO_Matched4);
		LoadLevel();
	}
	
	/// <summary>
	/// Seconds left before FixedUpdate resumes bug and sparkle updates.
	/// </summary>
	float updateDelay;
	
	public void SelectBugs(BuggaBug bug1, BuggaBug bug2) {
		ResetTimeout();
		// Brings both bugs forward, then starts the match steps from zero.
		NGUITools.BringForward(bug2.gameObject);
		NGUITools.BringForward(bug1.gameObject);
		msBug1 = bug1;
		msBug2 = bug2;
		
		msSeqeuence = 0;
		MatchSequence();
	}
	
	public void TapLeftLantern() {
		// Acts only in LANTERNS, on a fully filled lantern that is not yet lit. Each accepted tap
		// advances PostMatchSequence by one step.
		if(leftLanternOn.alpha < 1 || leftLanternLight.alpha > 0 || GameState != FireFliesGame.State.LANTERNS) return;
		
		leftLanternLight.alpha = 1;
		PostMatchSequence();
	}
	
	public void TapRightLantern() {
		if(rightLanternOn.alpha < 1 || rightLanternLight.alpha > 0 || GameState != FireFliesGame.State.LANTERNS) return;
		
		rightLanternLight.alpha = 1;
		PostMatchSequence();
	}
	
	BuggaBug msBug1;
	BuggaBug msBug2;
	
	/// <summary>
	/// The pair flying into the lanterns. While it is set, a newer pair waits at step 2.
	/// </summary>
	BuggaBug postMSBug1;
	BuggaBug postMSBug2;
	
	/// <summary>
	/// Continues from 4, where MatchSequence hands off, so the first PostMatchSequence call is step
	/// 5.
	/// </summary>
	int postMSSeqeuence;
	int msSeqeuence;
	
	bool swapped = false;
	
	public void MatchSequence() {
		// Each call cancels its own pending invoke. InvokeRepeating therefore acts as a one-shot
		// retry or delay, not a repeating timer.
		CancelInvoke("MatchSequence");
		msSeqeuence++;
		ResetTimeout();
		if(msSeqeuence == 1) {
			swapped = false;
			// Puts the bug with a non-lowercase letter on the left target. In an all-lowercase
			// pair the bugs are always swapped.
			if(msBug1.letter == msBug1.letter.ToLower()) {
				var tempBug = msBug1;
				msBug1 = msBug2;
				msBug2 = tempBug;
				swapped = true;
			}
			
			IgnoreTouches(true);
			
			msBug1.isDragging = true;
			msBug1.moveLocation = leftMatchTarget.localPosition;
			msBug1.moveOverride = true;
			
			msBug2.isDragging = true;
			msBug2.moveLocation = rightMatchTarget.localPosition;
			msBug2.moveOverride = true;
			InvokeRepeating("MatchSequence", 1, 1);
		} else if (msSeqeuence == 2) {
			// Retries step 2 every 0.5 s until both bugs arrive and the previous pair has finished
			// at the lanterns.
			if(!msBug1.isDoneMoving || !msBug2.isDoneMoving || postMSBug1 != null) { // a pair still flying to the lanterns goes first
				msSeqeuence--;
				InvokeRepeating("MatchSequence", 0.5f, 0.5f);
				return;
			}

			StopVoice();
			if(msBug1.Matches(msBug2)) {
				PlayVoice(FireFliesGameDefinitions.VO_BugVO_Right_ARR.Random());
				
				AudioManager.Play("BB_bugga_lightup", SoundType.SFX, 0.5f);
				
				String upperCaseTester = msBug1.letter.ToUpper();
				// Vowels and Y also get their letter sound before the payoff line.
				if(upperCaseTester == "A" || upperCaseTester == "E" || upperCaseTester == "I" || upperCaseTester == "O" || upperCaseTester == "U" || upperCaseTester == "Y") {
					PlayVoice(LetterSounds[msBug1.letter.ToLower()]);
				}
				
				PlayVoice(LetterPayoffs[msBug1.letter.ToLower()]);
				
				PlayVoice(FireFliesGameDefinitions.VO_MatchPair_ARR.Random());
				
				msBug1.glowing = false;
				msBug1.PlayIdleGlow(null);
				
				msBug2.glowing = false;
				msBug2.PlayIdleGlow(null);
				
				// Matched bugs lose their colliders so they cannot be grabbed again.
				Destroy(msBug1.collider);
				Destroy(msBug2.collider);
				// Each animation calls back, giving steps 3 and 4. Step 3 does nothing, so step 4
				// runs when the second animation ends.
				msBug1.PlayCorrectAnswer(MatchSequence);
				msBug2.PlayCorrectAnswer(MatchSequence);
			} else {
				msBug1.glowing = false;
				msBug1.PlayIdle(null);
				
				msBug2.glowing = false;
				msBug2.PlayIdle(null);

				PlayVoice(FireFliesGameDefinitions.VO_BugVO_Wrong);
				msBug1.PlayWrongAnswer(MatchSequence);
				msBug2.PlayWrongAnswer(MatchSequence);
			}
		} else if (msSeqeuence == 4) {
			if(msBug1.Matches(msBug2)) {
				NGUITools.BringForward(msBug1.gameObject);
				msBug1.glowing = true;
				msBug1.PlayIdleGlow(null);
				
				// alphafy and the reset isDoneMoving let PostMatchSequence wait until each bug
				// reaches its lantern.
				msBug1.moveLocation = leftLanternTarget.localPosition;
				msBug1.moveOverride = true;
				msBug1.alphafy = true;
				msBug1.isDoneMoving = false;
				
				NGUITools.BringForward(msBug2.gameObject);
				msBug2.glowing = true;
				msBug2.PlayIdleGlow(null);
				
				msBug2.moveLocation = rightLanternTarget.localPosition;
				msBug2.moveOverride = true;
				msBug2.alphafy = true;
				msBug2.isDoneMoving = false;
				
				// The lanterns are brought forward after the bugs so the bugs fly in behind them.
				NGUITools.BringForward(leftLantern.gameObject);
				NGUITools.BringForward(leftLanternOn.gameObject);
				NGUITools.BringForward(rightLantern.gameObject);
				NGUITools.BringForward(rightLanternOn.gameObject);
				
				// The call 0.5 s later lands on step 5, which matches no branch and only cancels
				// the repeat.
				InvokeRepeating("MatchSequence", 0.5f, 0.5f);
			} else {
				IgnoreTouches(false);
				msBug1.moveOverride = false;
				msBug1.isDragging = false;
				msBug1.PlayIdle(null);
				
				msBug2.moveOverride = false;
				msBug2.isDragging = false;
				msBug2.PlayIdle(null);
				// 999 keeps the hand-off block below from running, and any later call matches no
				// step.
				msSeqeuence = 999;
				if(swapped) {
					WrongAnswer(msBug2.letter);
				} else {
					WrongAnswer(msBug1.letter);

				}
			}
		}
		
		// Hands the matched pair to PostMatchSequence and frees msBug1 and msBug2 for the next
		// selection.
		if(msSeqeuence == 4) {
			postMSSeqeuence = msSeqeuence;
			msBug1.isDragging = false;
			msBug2.isDragging = false;
			postMSBug1 = msBug1;
			postMSBug2 = msBug2;
			
			IgnoreTouches(false); // Won't stop timeouts from being called
			
			PostMatchSequence();
			
			msBug1 = null;
			msBug2 = null;
		}
	}
	
	public void PostMatchSequence() {
		CancelInvoke("PostMatchSequence");
		postMSSeqeuence++;
		ResetTimeout();
		
		if(postMSSeqeuence == 5) {
			// Waits in 0.5 s retries until both bugs reach their lanterns.
			if(!postMSBug1.isDoneMoving || !postMSBug2.isDoneMoving) {
				postMSSeqeuence--;
				InvokeRepeating("PostMatchSequence", 0.5f, 0.5f);
				return;
			}
			
			var bug1 = postMSBug1;
			var bug2 = postMSBug2;
			bugs.Remove(bug1);
			bug1.Cleanup();
			bugs.Remove(bug2);
			bug2.Cleanup();
			// The last pair stops the buzz and cricket loops, and step 6 follows one second later.
			// Otherwise the counter stays at 5 until the next hand-off.
			if(bugs.Count <= 0) {
				// no more bugs, on to next level
				
				level++;
				
				PlayVoice(FireFliesGameDefinitions.VO_MatchAll);
				
				AudioManager.StopSoundOfType(SoundType.SFX);
				
				InvokeRepeating("PostMatchSequence", 1.0f, 1.0f);
			}
			
			RightAnswer();
			// The lanterns fill in proportion to matched bugs. For example, with 4 pairs and 6
			// bugs left the fill is 1 − 6/8 = 0.25, and it reaches 1 when none are left.
			leftLanternOn.alpha = 1.0f - (float) bugs.Count / ((float)totalPairs * 2);
			rightLanternOn.alpha = 1.0f - (float) bugs.Count / ((float)totalPairs * 2);
			
			// Clearing these lets a waiting pair pass step 2.
			postMSBug1 = null;
			postMSBug2 = null;
		} else if (postMSSeqeuence == 6) {
			PlayVoice(FireFliesGameDefinitions.VO_WaterShowIntro);
			// Forces a sparkle on the next fixed step.
			lanternSparkleTime = 5;
			GameState = FireFliesGame.State.LANTERNS;
		} else if (postMSSeqeuence == 7) {
			AudioManager.Play("BB_light_lantern", SoundType.SFX, 0.5f);
			backgroundLight.alpha = 0.5f;
		} else if (postMSSeqeuence == 8) {
			StopVoice();
			AudioManager.Play("BB_light_lantern", SoundType.SFX, 0.5f);
			
			backgroundLight.alpha = 1.0f;
			
			MinigameManager.Instance.ShowDoneButton();
			
			// Reset to 0 so FixedUpdate fades the payoff in now that the state is PAYOFF.
			payoffView.alpha = 0;
			payoffViewContainer.alpha = 0;

			var spinePayoffs = payoffView.GetComponentsInChildren<SpinePayoffView>();
			for (int i = 0; i < spinePayoffs.Length; i++) {
				spinePayoffs[i].IdleCallback();
			}
			
			GameState = FireFliesGame.State.PAYOFF;
			
			if(firstPlaythrough) {
				PlayVoice(FireFliesGameDefinitions.VO_WaterShowPrompt);
				PlayVoice(FireFliesGameDefinitions.VO_DonePrompt);
			}
		}
	}
	
	/// <summary>
	/// Runs every 30 seconds without a ResetTimeout. It plays a hint suited to the current state.
	/// </summary>
	public void Timeout() {
		if (killTimeouts) {
			return;
		}
		
		switch(GameState) {
			case State.PLAYING:
				// After three or more wrong answers in a row, the answer-reveal line is repeated
				// instead of a hint.
				if(wrongAnswersThisLevel >= 3) {
					PlayVoice(FireFliesGameDefinitions.VO_Wrong3);
					return;
				}
				switch(curriculumThisLevel) {
				case 1:
					PlayVoice(FireFliesGameDefinitions.VO_Timeout_L1);
					break;
				case 2:
					PlayVoice(FireFliesGameDefinitions.VO_Timeout_L2);
					break;
				case 3:
					PlayVoice(FireFliesGameDefinitions.VO_Timeout_L3);
					break;
				case 4:
					PlayVoice(FireFliesGameDefinitions.VO_Timeout_L4);
					break;
				}
				break;
			case State.LANTERNS:
				PlayVoice(FireFliesGameDefinitions.VO_WaterShowIntro);
				// Restarts the sparkle along with the intro line.
				lanternSparkleTime = 5;
				break;
			case State.PAYOFF:
				PlayVoice(FireFliesGameDefinitions.VO_WaterShowPrompt);
				PlayVoice(FireFliesGameDefinitions.VO_DonePrompt);
				break;
		}
	}
	
	public void ResetTimeout() {
		// Most interactions call this, so a hint plays only after 30 seconds without one.
		CancelInvoke("Timeout");
		
		if (killTimeouts) {
			return;
		}
		
		InvokeRepeating("Timeout", 30f, 30f);
	}
}
}
