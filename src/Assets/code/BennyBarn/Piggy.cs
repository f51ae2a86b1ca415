/*
 * Drives one draggable pig widget in a minigame. It shows a localized word, plays sprite-frame
 * animations through UISpriteAnimation and plist-driven animations through an AnimationPlayer, and
 * reports touches, releases and drags to the owning BennyBarnGame. InitializeWithWord must run
 * first because it creates the player that most other methods use, and SetAsMamma may then switch
 * the instance into a separate mamma mode. Every animation records a name in currentAnimationName,
 * and when an animation ends, FinishAnimation reads that name to pick what plays next, so lying,
 * rolling, standing and idling chain as a state machine. Stopping prefixes the name with STOP_, so
 * a late finish only sets a still sprite instead of continuing the chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace BennyBarn
{
	public class Piggy : UIDragDropItem
	{
		/// <summary>
		/// Describes one sprite-frame clip. animName is the sprite name prefix fed to
		/// UISpriteAnimation, and fps and loop configure it. callFinishAnimation decides whether a
		/// watcher coroutine calls FinishAnimation once the frames stop.
		/// </summary>
		private struct AnimationInfo
		{
			public string name;
			public bool callFinishAnimation;
			public string animName;
			public int fps;
			public bool loop;

			public AnimationInfo(string name, bool callFinishAnimation, string animName, int fps, bool loop)
			{
				this.name = name;
				this.callFinishAnimation = callFinishAnimation;
				this.animName = animName;
				this.fps = fps;
				this.loop = loop;
			}
		}

		/// <summary>
		/// Keyed by the state names used in currentAnimationName and looked up by Idle, Roll and
		/// PayoffRoutine. Only the looping idle entries have callFinishAnimation false, so they run
		/// until something else replaces them. SetAsMamma sets this to null, and the mamma code
		/// paths never index it.
		/// </summary>
		Dictionary<string, AnimationInfo> animationDictionary = new Dictionary<string, AnimationInfo>
		{
			{ "TO_IDLE_LIE", new AnimationInfo("pigToIdleLie", true, "pig_toidlelie_", 12, false) },
			{ "IDLE_LIE", new AnimationInfo("pigIdleLie", false, "pig_idlelie_", 6, true) },
			{ "IDLE_STAND", new AnimationInfo("pigIdleStand", false, "pig_idlestand_", 6, true) },
			{ "OINK", new AnimationInfo("pigOink", true, "pig_oink_", 12, false) },
			{ "TO_ROLL", new AnimationInfo("pigToRoll", true, "pig_toroll_", 12, false) },
			{ "ROLL", new AnimationInfo("pigRoll", true, "pig_roll_", 12, false) },
			{ "PAYOFF1", new AnimationInfo("pigPayoff", true, "pig_payoff1_", 12, false) },
			{ "PAYOFF2", new AnimationInfo("pigPayoff", true, "pig_payoff2_", 12, false) },
			{ "PAYOFF3", new AnimationInfo("pigPayoff", true, "pig_payoff3_", 12, false) },
		};

		/// <summary>
		/// Still-frame sprite names used when an animation is stopped or finished. SetAsMamma
		/// replaces the whole set with a single IDLE entry, which is the only key the mamma
		/// branches read.
		/// </summary>
		Dictionary<string, string> imageDictionary = new Dictionary<string, string>()
		{
			{ "IDLE_STAND", "pig_idlestand_001" },
			{ "IDLE_STAND_DIRTY", "pig_idlestanddirty_001" },
			{ "IDLE_LIE", "pig_idlelie_001" },
		};

		[SerializeField]
		UILabel wordLabel;

		[SerializeField]
		UISprite pigSprite;

		[SerializeField]
		UISprite mudSprite;

		[SerializeField]
		UISpriteAnimation spriteAnimation;

		/// <summary>
		/// The normal word colour. Highlight swaps wordLabel to highlightColor, and DeHighlight or
		/// HightlightSign(false) restore this one.
		/// </summary>
		Color textColor = new Color(0.3254902f, 0.2f, 0.06666667f);
		Color highlightColor = new Color(0.9372549f, 0.015686275f, 0.14509805f);
		string word;
		/// <summary>
		/// The local position captured by InitializeWithWord or UpdateStablePosition;
		/// BackToStablePosition tweens back to it.
		/// </summary>
		Vector2 stablePosition;

		/// <summary>
		/// IsPlaying and IsIdle together describe the animation state. Oink and Payoff start only
		/// when nothing plays or the current animation is an idle one. The PREPARE_ steps start
		/// their next animation at once only when IsPlaying is false.
		/// </summary>
		public bool IsPlaying
		{
			get;
			private set;
		}

		public bool IsIdle
		{
			get;
			private set;
		}

		public bool IsStanding
		{
			get;
			set;
		}

		public bool HasRolled
		{
			get;
			set;
		}

		public bool IsMamma
		{
			get;
			set;
		}

		public bool IsInStall
		{
			get;
			set;
		}

		public bool IsReturning
		{
			get;
			set;
		}

		AnimationPlayer player;
		string currentAnimationName = string.Empty;

		[HideInInspector]
		public BennyBarnGame bennyBarnGame;

		/// <summary>
		/// Holds the frame rate saved by ExitPopupPause, so that ExitPopupResume can restore it.
		/// </summary>
		int spriteAnimationFPS
		{
			get;
			set;
		}

		/// <summary>
		/// Freezes both animation systems while a popup is shown: the player component is disabled,
		/// and the sprite animation's frame rate is saved and set to 0. Calls must pair with
		/// ExitPopupResume; a second pause before resuming would save 0, and the resume would then
		/// restore 0.
		/// </summary>
		public void ExitPopupPause()
		{
			if (player != null)
			{
				player.enabled = false;
			}
			spriteAnimationFPS = spriteAnimation.framesPerSecond;
			spriteAnimation.framesPerSecond = 0;
		}

		public void ExitPopupResume()
		{
			if (player != null)
			{
				player.enabled = true;
			}
			spriteAnimation.framesPerSecond = spriteAnimationFPS;
		}

		/// <summary>
		/// Moves the pig sprite to the given atlas and restarts the sprite animation from the dirty
		/// standing prefix, without looping.
		/// </summary>
		public void SetPayoffAtlas(UIAtlas atlas)
		{
			pigSprite.atlas = atlas;
			spriteAnimation.enabled = true;
			spriteAnimation.namePrefix = imageDictionary["IDLE_STAND_DIRTY"];
			spriteAnimation.loop = false;
			spriteAnimation.Reset();
		}

		/// <summary>
		/// Stacks the three widgets by NGUI depth so the word sits above the mud, which sits above
		/// the pig; for example, order 10 gives pig 10, mud 11 and label 12. mudSprite may be null
		/// here.
		/// </summary>
		public void SetRenderOrder(int order)
		{
			pigSprite.depth = order;
			if (mudSprite != null)
			{
				mudSprite.depth = order + 1;
			}
			wordLabel.depth = order + 2;
		}

		public int GetRenderOrder()
		{
			return pigSprite.depth;
		}

		public bool WordIsVisible()
		{
			return wordLabel.enabled;
		}

		/// <summary>
		/// The player lives on its own GameObject created by AnimationPlayer.New, so it is
		/// destroyed together with this piggy.
		/// </summary>
		void OnDestroy()
		{
			if (player != null)
			{
				Destroy(player.gameObject);
			}
		}

		/// <summary>
		/// Resets the piggy to a standing, non-playing state with a hidden word and builds a fresh
		/// AnimationPlayer. It must run before any animation method, since those dereference
		/// player.
		/// </summary>
		public void InitializeWithWord(string word)
		{
			this.word = word;
			stablePosition = transform.localPosition;

			wordLabel.color = textColor;
			wordLabel.text = Localization.Localize(word);
			wordLabel.enabled = false;

			currentAnimationName = string.Empty;
			IsPlaying = false;
			IsIdle = false;
			IsStanding = true;
			HasRolled = false;

			// The ReplaceAnimationItem calls bind node names used by the loaded plists to this
			// piggy's own widgets; both unnamed nodes start bound to the mud sprite.
			player = AnimationPlayer.New();
			player.Callback = FinishAnimation;
			player.ReplaceAnimationItem("root_textbox", wordLabel);
			player.ReplaceAnimationItem("root_mamma", pigSprite);
			player.ReplaceAnimationItem("root_Unnamed_1", mudSprite);
			player.ReplaceAnimationItem("root_Unnamed_2", mudSprite);
			player.ReplaceAnimationItem("root_pig", pigSprite);
			player.ReplaceAnimationItem("root_mud", mudSprite);

			// Position modifiers for the regular layout; SetAsMamma overwrites them with its own
			// pair.
			player.xPositionModifier = -157;
			player.yPositionModifier = -123.5f;
		}

		/// <summary>
		/// Switches this instance to the mamma role: the word is shown at once, the sprite-clip
		/// table is discarded and only the mamma still frame remains. Idle, Oink, CorrectAnswer and
		/// WrongAnswer then take their mamma branches, while Roll and Payoff return without acting.
		/// </summary>
		public void SetAsMamma()
		{
			IsMamma = true;
			wordLabel.enabled = true;
			player.xPositionModifier = -137;
			player.yPositionModifier = -102;
			animationDictionary.Clear();
			animationDictionary = null;

			imageDictionary.Clear();
			imageDictionary = new Dictionary<string, string>
			{
				{ "IDLE", "mamapig_idle_001" },
			};


		}

		/// <summary>
		/// Polls once per frame until the sprite animation stops, then hands control to
		/// FinishAnimation. It is always started and stopped by its string name, because Unity's
		/// StopCoroutine(string) only cancels coroutines started that way; stopping first leaves
		/// one watcher per piggy.
		/// </summary>
		IEnumerator CallFinishAnimationAfterAnimationDone()
		{
			while (spriteAnimation.isPlaying)
			{
				yield return null;
			}
			FinishAnimation();
			yield return SceneManager.Instance.sync();
		}

		/*********************************************
		 * 	WORD
		 */

		public bool HasWord()
		{
			// Compares only against string.Empty, so a null word counts as having a word. Run uses
			// this result to choose the dirty or the clean run plist.
			return word != string.Empty;
		}

		/// <summary>
		/// Changes the word and the label text without touching colour or visibility.
		/// </summary>
		public void SetWord(string word)
		{
			this.word = word;
			wordLabel.text = Localization.Localize(word);
		}

		public string GetWord()
		{
			return word;
		}

		public void Highlight()
		{
			wordLabel.color = highlightColor;
		}

		public void DeHighlight()
		{
			wordLabel.color = textColor;
		}

		/****************************************************************
		 * 	Animation
		 */

		public void Oink()
		{
			spriteAnimation.enabled = false;

			// Oink only interrupts an idle animation or no animation at all; a non-idle animation
			// in progress is left to finish.
			if (IsPlaying && !IsIdle)
			{
				return;
			}

			// Int Range excludes its maximum, so soundNumber runs from 169 to 173. For 169, 170,
			// 172 and 173, a true RandomBool adds _ALT. For 169 or 173, a one-in-three draw then
			// overrides that with _ALT2. For example, 173 with both draws hitting gives
			// GBW_WH_173_ALT2, while 171 never gets a suffix.
			int soundNumber = UnityEngine.Random.Range(0, 5) + 169;
			string playSound = "GBW_WH_" + soundNumber;

			if (soundNumber == 169 || soundNumber == 170 || soundNumber == 172 || soundNumber == 173)
			{
				if (Utilities.RandomBool())
				{
					playSound = "GBW_WH_" + soundNumber + "_ALT";
				}
			}
			if (soundNumber == 169 || soundNumber == 173)
			{
				if (UnityEngine.Random.Range(0, 3) == 0)
				{
					playSound = "GBW_WH_" + soundNumber + "_ALT2";
				}
			}

			AudioManager.Play(playSound);

			// Passing true renames the current state with STOP_, so the interrupted animation's
			// finish only sets a still frame; the callback is then reattached before the oink
			// plist plays.
			StopAllAnimationsAndPreventCallback(true);

			player.Callback = FinishAnimation;

			if (IsMamma)
			{
				player.LoadPlist("Minigames/BennyBarn/Animations/mammapig textbox_oink.plist");
				// For the mamma, the oink plist's second unnamed node drives the pig sprite;
				// FinishAnimation rebinds that node to the mud sprite on its first line.
				player.ReplaceAnimationItem("root_Unnamed_2", pigSprite);
				player.Play();
			}
			else
			{
				player.LoadPlist("Minigames/BennyBarn/Animations/pig textbox_oink.plist");
				player.Play();
			}
			IsIdle = false;
			IsPlaying = true;
			currentAnimationName = "OINK";
		}

		/// <summary>
		/// Stops without the STOP_ rename, so a later FinishAnimation still follows the normal
		/// chain for the current name.
		/// </summary>
		public void StopAllAnimations()
		{
			StopAllAnimationsAndPreventCallback(false);
		}

		public void HightlightSign(bool highlight)
		{
			wordLabel.color = highlight ? highlightColor : textColor;
		}

		/// <summary>
		/// Halts both animation systems and clears IsPlaying and IsIdle. With preventCallback true,
		/// the name becomes STOP_ plus the old one, so OINK becomes STOP_OINK. A second call gives
		/// STOP_STOP_OINK, which no FinishAnimation branch matches.
		/// </summary>
		public void StopAllAnimationsAndPreventCallback(bool preventCallback)
		{
			if (preventCallback)
			{
				currentAnimationName = "STOP_" + currentAnimationName;
			}

			spriteAnimation.enabled = false;

			// The callback is detached for the duration of Stop and then restored, so the stop
			// itself is not routed into FinishAnimation.
			AnimationPlayer.callback tempCallback = player.Callback;
			player.Callback = null;
			player.Stop();
			player.Callback = tempCallback;

			IsPlaying = false;
			IsIdle = false;
		}

		/// <summary>
		/// Plays the run plist. The RUN branch of FinishAnimation calls Run again, so a regular
		/// piggy keeps running until something stops it or changes the state name.
		/// </summary>
		public void Run()
		{
			spriteAnimation.enabled = false;

			IsIdle = false;
			IsPlaying = true;

			player.Callback = FinishAnimation;

			if (HasWord())
			{
				player.LoadPlist("Minigames/BennyBarn/Animations/pig textbox_rundirty.plist");
			}
			else
			{
				player.LoadPlist("Minigames/BennyBarn/Animations/pig textbox_runclean.plist");
			}
			player.Play();

			currentAnimationName = "RUN";
		}

		/// <summary>
		/// Starts an idle animation. For the mamma, the argument is ignored and the mamma idle
		/// plist always plays, so values such as MAMMA_DEFAULT work there. For other piggies, the
		/// sprite-frame branches configure UISpriteAnimation from animationDictionary, and an
		/// unknown value only disables the sprite animation.
		/// </summary>
		public void Idle(string whatToDo)
		{
			spriteAnimation.enabled = false;

			if (IsMamma)
			{
				currentAnimationName = "IDLE";
				IsIdle = true;
				IsPlaying = true;

				player.Callback = FinishAnimation;
				player.LoadPlist("Minigames/BennyBarn/Animations/mammapig textbox_idle.plist");
				player.Play();

			}
			else if (whatToDo == "TO_IDLE_LIE")
			{
				// TO_IDLE_LIE does not loop and has callFinishAnimation set. Its watcher therefore
				// reaches FinishAnimation, which marks the pig as lying and switches to the
				// looping IDLE_LIE clip.
				spriteAnimation.enabled = true;
				spriteAnimation.namePrefix = animationDictionary[whatToDo].animName;
				spriteAnimation.loop = animationDictionary[whatToDo].loop;
				spriteAnimation.framesPerSecond = animationDictionary[whatToDo].fps;
				currentAnimationName = whatToDo;
				spriteAnimation.Reset();
				if (animationDictionary[whatToDo].callFinishAnimation)
				{
					StopCoroutine("CallFinishAnimationAfterAnimationDone");
					StartCoroutine("CallFinishAnimationAfterAnimationDone");
				}

				IsIdle = true;
				IsPlaying = true;
			}
			else if (whatToDo == "IDLE_LIE")
			{
				spriteAnimation.enabled = true;
				spriteAnimation.namePrefix = animationDictionary[whatToDo].animName;
				spriteAnimation.loop = animationDictionary[whatToDo].loop;
				spriteAnimation.framesPerSecond = animationDictionary[whatToDo].fps;
				currentAnimationName = whatToDo;
				spriteAnimation.Reset();
				if (animationDictionary[whatToDo].callFinishAnimation)
				{
					StopCoroutine("CallFinishAnimationAfterAnimationDone");
					StartCoroutine("CallFinishAnimationAfterAnimationDone");
				}

				IsIdle = true;
				IsPlaying = true;
			}
			else if (whatToDo == "PREPARE_FOR_IDLE_LIE")
			{
				// Only records the request while something is already playing; the
				// PREPARE_FOR_IDLE_LIE branch of FinishAnimation then starts IDLE_LIE once the
				// current animation ends.
				currentAnimationName = whatToDo;
				if (!IsPlaying)
				{
					Idle("IDLE_LIE");
				}
				IsIdle = true;
				IsPlaying = true;
			}
			else if (whatToDo == "IDLE_STAND")
			{
				// Unlike the other idle branches, IDLE_STAND leaves IsIdle and IsPlaying as they
				// were.
				spriteAnimation.enabled = true;
				spriteAnimation.namePrefix = animationDictionary[whatToDo].animName;
				spriteAnimation.loop = animationDictionary[whatToDo].loop;
				spriteAnimation.framesPerSecond = animationDictionary[whatToDo].fps;
				currentAnimationName = whatToDo;
				spriteAnimation.Reset();
				if (animationDictionary[whatToDo].callFinishAnimation)
				{
					StopCoroutine("CallFinishAnimationAfterAnimationDone");
					StartCoroutine("CallFinishAnimationAfterAnimationDone");
				}
			}
			else if (whatToDo == "IDLE_STAND_DIRTY")
			{
				// The dirty idle plist repeats, because FinishAnimation's IDLE_STAND_DIRTY branch
				// calls this branch again.
				player.Callback = FinishAnimation;
				player.LoadPlist("Minigames/BennyBarn/Animations/pig textbox_idledirty.plist");
				player.Play();
				currentAnimationName = whatToDo;
				IsIdle = true;
				IsPlaying = true;
			}
		}

		/// <summary>
		/// Drives the lie-down, roll and stand-up sequence for a regular piggy, with
		/// FinishAnimation advancing from step to step. A normal roll goes through
		/// TO_IDLE_LIE_FOR_ROLL, TO_ROLL and ROLL, then waits in PREPARE_TO_STAND until it is
		/// resumed into STAND. The _FOR_STAND and _TO_STAND variants run straight through to STAND.
		/// </summary>
		public void Roll(string whatToDo)
		{
			spriteAnimation.enabled = false;

			if (IsMamma)
			{
				return;
			}
			else if (whatToDo == "TO_IDLE_LIE")
			{
				// Interrupts whatever was playing, with the STOP_ rename, before the lie-down clip
				// starts. The distinct name TO_IDLE_LIE_FOR_ROLL makes FinishAnimation continue
				// into TO_ROLL rather than into the lying idle.
				StopAllAnimationsAndPreventCallback(true);
				IsIdle = false;
				IsPlaying = true;
				spriteAnimation.enabled = true;
				spriteAnimation.namePrefix = animationDictionary[whatToDo].animName;
				spriteAnimation.loop = animationDictionary[whatToDo].loop;
				spriteAnimation.framesPerSecond = animationDictionary[whatToDo].fps;
				currentAnimationName = "TO_IDLE_LIE_FOR_ROLL";
				spriteAnimation.Reset();
				if (animationDictionary[whatToDo].callFinishAnimation)
				{
					StopCoroutine("CallFinishAnimationAfterAnimationDone");
					StartCoroutine("CallFinishAnimationAfterAnimationDone");
				}

				IsStanding = false;
				
				// The same sound pick as in Oink but without the _ALT2 step, so names run from
				// GBW_WH_169 to GBW_WH_173 with an optional _ALT.
				int soundNumber = UnityEngine.Random.Range(0, 5) + 169;
				string playSound = "GBW_WH_" + soundNumber;

				if (soundNumber == 169 || soundNumber == 170 || soundNumber == 172 || soundNumber == 173)
				{
					if (Utilities.RandomBool())
					{
						playSound = "GBW_WH_" + soundNumber + "_ALT";
					}
				}

				AudioManager.Play(playSound);
			}
			else if (whatToDo == "PREPARE_FOR_TO_ROLL_FOR_STAND")
			{
				// Each PREPARE_ branch either starts the next step at once when nothing plays, or
				// leaves the name for the matching FinishAnimation branch to start that step when
				// the current clip ends.
				currentAnimationName = whatToDo;
				if (!IsPlaying)
				{
					Roll("TO_ROLL_FOR_STAND");
				}
			}
			else if (whatToDo == "TO_ROLL" || whatToDo == "TO_ROLL_FOR_STAND")
			{
				// Both names play the same TO_ROLL clip. Only the recorded name differs, and it
				// decides whether FinishAnimation continues into ROLL or into ROLL_TO_STAND.
				IsIdle = false;
				IsPlaying = true;
				spriteAnimation.enabled = true;
				spriteAnimation.namePrefix = animationDictionary["TO_ROLL"].animName;
				spriteAnimation.loop = animationDictionary["TO_ROLL"].loop;
				spriteAnimation.framesPerSecond = animationDictionary["TO_ROLL"].fps;
				currentAnimationName = whatToDo;
				spriteAnimation.Reset();
				if (animationDictionary["TO_ROLL"].callFinishAnimation)
				{
					StopCoroutine("CallFinishAnimationAfterAnimationDone");
					StartCoroutine("CallFinishAnimationAfterAnimationDone");
				}
			}
			else if (whatToDo == "PREPARE_FOR_ROLL_TO_STAND")
			{
				currentAnimationName = whatToDo;
				if (!IsPlaying)
				{
					Roll("ROLL_TO_STAND");
				}
			}
			else if (whatToDo == "ROLL" || whatToDo == "ROLL_TO_STAND")
			{
				// Both names play the ROLL clip and start the mud sound coroutine. ROLL then
				// pauses in PREPARE_TO_STAND, while ROLL_TO_STAND continues straight into STAND.
				IsIdle = false;
				IsPlaying = true;
				HasRolled = true;
				spriteAnimation.enabled = true;
				spriteAnimation.namePrefix = animationDictionary["ROLL"].animName;
				spriteAnimation.loop = animationDictionary["ROLL"].loop;
				spriteAnimation.framesPerSecond = animationDictionary["ROLL"].fps;
				currentAnimationName = whatToDo;
				spriteAnimation.Reset();
				if (animationDictionary["ROLL"].callFinishAnimation)
				{
					StopCoroutine("CallFinishAnimationAfterAnimationDone");
					StartCoroutine("CallFinishAnimationAfterAnimationDone");
				}

				StartCoroutine("RollMudSFX");
			}
			else if (whatToDo == "PREPARE_TO_STAND")
			{
				currentAnimationName = whatToDo;
				if (!IsPlaying)
				{
					Roll("STAND");
				}
			}
			else if (whatToDo == "STAND")
			{
				// The stand-up is plist-driven; its FinishAnimation branch shows the word, hides
				// the mud and sets the dirty standing frame.
				IsIdle = false;
				IsPlaying = true;

				player.Callback = FinishAnimation;
				player.LoadPlist("Minigames/BennyBarn/Animations/pig textbox_stand.plist");
				player.Play();
				currentAnimationName = whatToDo;
			}
			else if (whatToDo == "MOCK_START_ROLL")
			{
				// A mock roll repeats the same clip order, keyed on the MOCK_ name left by the
				// previous step. Any other name starts TO_IDLE_LIE, followed by TO_ROLL with the
				// mud sound, then ROLL, then the stand plist. Unlike the real sequence, it leaves
				// IsPlaying, IsIdle, IsStanding and HasRolled untouched.
				if (currentAnimationName == "MOCK_ROLL")
				{
					currentAnimationName = "MOCK_STAND";
					player.Callback = FinishAnimation;
					player.LoadPlist("Minigames/BennyBarn/Animations/pig textbox_stand.plist");
					player.Play();
				}
				else if (currentAnimationName == "MOCK_TO_ROLL")
				{
					spriteAnimation.enabled = true;
					spriteAnimation.namePrefix = animationDictionary["ROLL"].animName;
					spriteAnimation.loop = animationDictionary["ROLL"].loop;
					spriteAnimation.framesPerSecond = animationDictionary["ROLL"].fps;
					currentAnimationName = "MOCK_ROLL";
					spriteAnimation.Reset();
					if (animationDictionary["ROLL"].callFinishAnimation)
					{
						StopCoroutine("CallFinishAnimationAfterAnimationDone");
						StartCoroutine("CallFinishAnimationAfterAnimationDone");
					}
				}
				else if (currentAnimationName == "MOCK_TO_IDLE_LIE_FOR_ROLL")
				{
					spriteAnimation.enabled = true;
					spriteAnimation.namePrefix = animationDictionary["TO_ROLL"].animName;
					spriteAnimation.loop = animationDictionary["TO_ROLL"].loop;
					spriteAnimation.framesPerSecond = animationDictionary["TO_ROLL"].fps;
					currentAnimationName = "MOCK_TO_ROLL";
					spriteAnimation.Reset();
					if (animationDictionary["TO_ROLL"].callFinishAnimation)
					{
						StopCoroutine("CallFinishAnimationAfterAnimationDone");
						StartCoroutine("CallFinishAnimationAfterAnimationDone");
					}
					StartCoroutine("RollMudSFX");
				}
				else
				{
					spriteAnimation.enabled = true;
					spriteAnimation.namePrefix = animationDictionary["TO_IDLE_LIE"].animName;
					spriteAnimation.loop = animationDictionary["TO_IDLE_LIE"].loop;
					spriteAnimation.framesPerSecond = animationDictionary["TO_IDLE_LIE"].fps;
					currentAnimationName = "MOCK_TO_IDLE_LIE_FOR_ROLL";
					spriteAnimation.Reset();
					if (animationDictionary["TO_IDLE_LIE"].callFinishAnimation)
					{
						StopCoroutine("CallFinishAnimationAfterAnimationDone");
						StartCoroutine("CallFinishAnimationAfterAnimationDone");
					}
				}
			}
		}

		/// <summary>
		/// Plays the mud sound at half volume twice, 0.5 s and 1.3 s after the start, then waits on
		/// the scene manager's sync.
		/// </summary>
		IEnumerator RollMudSFX()
		{
			yield return new WaitForSeconds(0.5f);
			AudioManager.Play("Pigs_Roll_in_Mud_SFX_01", SoundType.SFX, 0.5f);
			yield return new WaitForSeconds(0.8f);
			AudioManager.Play("Pigs_Roll_in_Mud_SFX_01", SoundType.SFX, 0.5f);
			yield return SceneManager.Instance.sync();
		}

		public void CorrectAnswer()
		{
			CorrectAnswer(null, false);
		}

		/// <summary>
		/// Interrupts the current animation with the STOP_ rename, plays the correct-answer plist
		/// and plays an oink picked as in Roll. Only the mamma can route the sound through
		/// PritevioEncourage, which is passed as AudioManager's callback when encourage is true.
		/// </summary>
		public void CorrectAnswer(Dictionary<string, object> details, bool encourage)
		{
			int soundNumber = UnityEngine.Random.Range(0, 5) + 169;
			string playSound = "GBW_WH_" + soundNumber;

			if (soundNumber == 169 || soundNumber == 170 || soundNumber == 172 || soundNumber == 173)
			{
				if (Utilities.RandomBool())
				{
					playSound = "GBW_WH_" + soundNumber + "_ALT";
				}
			}

			IsIdle = false;
			IsPlaying = true;

			if (IsMamma)
			{
				StopAllAnimationsAndPreventCallback(true);
				player.Callback = FinishAnimation;
				player.LoadPlist("Minigames/BennyBarn/Animations/mammapig textbox_ca.plist");
				player.Play();
				currentAnimationName = "CA";
				if (encourage)
				{
					AudioManager.Play(playSound, SoundType.SFX, 1f, PritevioEncourage);
				}
				else
				{
					AudioManager.Play(playSound);
				}
			}
			else
			{
				StopAllAnimationsAndPreventCallback(true);
				player.Callback = FinishAnimation;
				player.LoadPlist("Minigames/BennyBarn/Animations/pig textbox_ca.plist");
				player.Play();
				currentAnimationName = "CA";
				AudioManager.Play(playSound);
			}
		}

		/// <summary>
		/// Tells the game which role answered wrongly: the mamma goes in the second argument, and
		/// any other piggy goes in the first.
		/// </summary>
		public void WrongAnswerForMe()
		{
			if (IsMamma)
			{
				bennyBarnGame.WrongAnswerWithArguments(null, this);
			}
			else
			{
				bennyBarnGame.WrongAnswerWithArguments(this, null);
			}
		}

		public void WrongAnswer()
		{
			WrongAnswer(null);
		}

		/// <summary>
		/// A regular piggy reports the wrong answer at once. The mamma first plays its wrong-answer
		/// plist and a GBW_WH_216 sound, with or without _ALT2, then reports through
		/// WrongAnswerForMe, passed as the sound's callback.
		/// </summary>
		public void WrongAnswer(Dictionary<string, object> details)
		{
			if (!IsMamma)
			{
				WrongAnswerForMe();
			}
			else
			{
				StopAllAnimationsAndPreventCallback(true);
				IsIdle = false;
				IsPlaying = true;
				player.Callback = FinishAnimation;
				
				player.LoadPlist("Minigames/BennyBarn/Animations/mammapig textbox_wa.plist");
				
				player.ReplaceAnimationItem("root_Unnamed_2", pigSprite);
				player.Play();
				currentAnimationName = "WA";
				AudioManager.Play("GBW_WH_216" + (Utilities.RandomBool() ? "_ALT2" : string.Empty), SoundType.SFX, 1f, WrongAnswerForMe);
			}
		}

		public void Payoff()
		{
			// Ignored for the mamma and while a non-idle animation plays. Otherwise, the current
			// animation is stopped with the STOP_ rename before the payoff coroutine starts.
			if (IsMamma || (IsPlaying && !IsIdle))
			{
				return;
			}
			StopAllAnimationsAndPreventCallback(true);
			StartCoroutine(PayoffRoutine());
		}

		IEnumerator PayoffRoutine()
		{
			// payoffChoice runs from 1 to 3 and selects PAYOFF1 to PAYOFF3. The oink is picked as
			// in Oink, and then a true RandomBool replaces it with one of four squeals, Pig
			// Squeal_SFX_01 to Pig Squeal_SFX_04.
			int payoffChoice = UnityEngine.Random.Range(0, 3) + 1;

			int choice = UnityEngine.Random.Range(0, 5) + 169;
			string soundName = "GBW_WH_" + choice;

			if (choice == 169 || choice == 170 || choice == 172 || choice == 173)
			{
				if (Utilities.RandomBool())
				{
					soundName = "GBW_WH_" + choice + "_ALT";
				}
			}
			if (choice == 169 || choice == 173)
			{
				if (UnityEngine.Random.Range(0, 3) == 0)
				{
					soundName = "GBW_WH_" + choice + "_ALT2";
				}
			}

			if (Utilities.RandomBool())
			{
				choice = UnityEngine.Random.Range(0, 4) + 1;
				soundName = "Pig Squeal_SFX_0" + choice;
			}

			AudioManager.Play(soundName);


			spriteAnimation.enabled = true;
			spriteAnimation.namePrefix = animationDictionary["PAYOFF" + payoffChoice].animName;
			spriteAnimation.loop = animationDictionary["PAYOFF" + payoffChoice].loop;
			spriteAnimation.framesPerSecond = animationDictionary["PAYOFF" + payoffChoice].fps;
			spriteAnimation.Reset();
			if (animationDictionary["PAYOFF" + payoffChoice].callFinishAnimation)
			{
				StopCoroutine("CallFinishAnimationAfterAnimationDone");
				StartCoroutine("CallFinishAnimationAfterAnimationDone");
			}
			currentAnimationName = "PAYOFF";
			IsIdle = false;
			IsPlaying = true;

			// Mud sound timing depends on the clip: choice 1 plays it at 0.8 s and again at 1.6 s,
			// choice 3 plays it once at 0.9 s, and choice 2 never plays it. Every payoff clip has
			// callFinishAnimation set, so the watcher ends it in FinishAnimation's PAYOFF branch
			// and the dirty idle.
			if (payoffChoice != 2)
			{
				if (payoffChoice == 1)
				{
					yield return new WaitForSeconds(0.8f);
				}
				if (payoffChoice == 3)
				{
					yield return new WaitForSeconds(0.9f);
				}
				AudioManager.Play("Pigs_Roll_in_Mud_SFX_01", SoundType.SFX, 0.5f);
				if (payoffChoice == 1)
				{
					yield return new WaitForSeconds(0.8f);
					AudioManager.Play("Pigs_Roll_in_Mud_SFX_01", SoundType.SFX, 0.5f);
				}
			}
			yield return SceneManager.Instance.sync();
		}

		/// <summary>
		/// Called by the player callback and by the watcher coroutine whenever an animation ends,
		/// and it reads currentAnimationName to choose the next step. Plain names continue the
		/// chain, STOP_ names only set a still frame or return, and a name with no branch falls
		/// through after the rebinding.
		/// </summary>
		public void FinishAnimation()
		{
			// Restores the binding that the mamma's oink and wrong-answer plists redirect to the
			// pig sprite, before any next plist is loaded.
			player.ReplaceAnimationItem("root_Unnamed_2", mudSprite);

			if (currentAnimationName == "RUN")
			{
				if (IsMamma)
				{
					return;
				}
				Run();
			}
			else if (currentAnimationName == "STOP_RUN")
			{
				return;
			}
			else if (currentAnimationName == "OINK")
			{
				if (IsMamma)
				{
					pigSprite.spriteName = imageDictionary["IDLE"];
					Idle("IDLE");
				}
				else
				{
					pigSprite.spriteName = imageDictionary["IDLE_STAND_DIRTY"];
					Idle("IDLE_STAND_DIRTY");
				}
			}
			else if (currentAnimationName == "STOP_OINK")
			{
				if (IsMamma)
				{
					pigSprite.spriteName = imageDictionary["IDLE"];
				}
				else
				{
					pigSprite.spriteName = imageDictionary["IDLE_STAND_DIRTY"];
				}
			}
			else if (currentAnimationName == "TO_IDLE_LIE")
			{
				if (IsMamma)
				{
					return;
				}
				IsStanding = false;
				Idle("IDLE_LIE");
			}
			else if (currentAnimationName == "STOP_TO_IDLE_LIE")
			{
				if (IsMamma)
				{
					return;
				}
				pigSprite.spriteName = imageDictionary["IDLE_LIE"];
			}
			else if (currentAnimationName == "TO_IDLE_LIE_FOR_ROLL")
			{
				if (IsMamma)
				{
					return;
				}
				IsPlaying = false;
				IsIdle = false;
				currentAnimationName = "IDLE_LIE";
				IsStanding = false;
				Roll("TO_ROLL");
			}
			else if (currentAnimationName == "PREPARE_FOR_IDLE_LIE")
			{
				if (IsMamma)
				{
					return;
				}
				Idle("IDLE_LIE");
			}
			else if (currentAnimationName == "TO_ROLL")
			{
				if (IsMamma)
				{
					return;
				}
				IsPlaying = false;
				IsIdle = false;
				Roll("ROLL");
			}
			else if (currentAnimationName == "PREPARE_FOR_TO_ROLL_FOR_STAND")
			{
				if (IsMamma)
				{
					return;
				}
				Roll("TO_ROLL_FOR_STAND");
			}
			else if (currentAnimationName == "TO_ROLL_FOR_STAND")
			{
				if (IsMamma)
				{
					return;
				}
				IsPlaying = false;
				IsIdle = false;
				Roll("ROLL_TO_STAND");
			}
			else if (currentAnimationName == "PREPARE_FOR_ROLL_TO_STAND")
			{
				if (IsMamma)
				{
					return;
				}
				Roll("ROLL_TO_STAND");
			}
			else if (currentAnimationName == "ROLL")
			{
				if (IsMamma)
				{
					return;
				}
				IsPlaying = false;
				IsIdle = false;
				// A finished normal roll stops here without standing up; RunCurrentAnimation or
				// Roll("PREPARE_TO_STAND") must later start STAND.
				currentAnimationName = "PREPARE_TO_STAND";
				HasRolled = true;
			}
			else if (currentAnimationName == "ROLL_TO_STAND")
			{
				if (IsMamma)
				{
					return;
				}
				IsPlaying = false;
				IsIdle = false;
				HasRolled = true;
				Roll("STAND");
			}
			else if (currentAnimationName == "PREPARE_TO_STAND")
			{
				if (IsMamma)
				{
					return;
				}
				Roll("STAND");
			}
			else if (currentAnimationName == "STAND")
			{
				if (IsMamma)
				{
					return;
				}
				wordLabel.enabled = true;
				mudSprite.enabled = false;
				pigSprite.spriteName = imageDictionary["IDLE_STAND_DIRTY"];
			}
			else if (currentAnimationName == "IDLE_STAND_DIRTY")
			{
				if (IsMamma)
				{
					return;
				}
				Idle("IDLE_STAND_DIRTY");
			}
			else if (currentAnimationName == "STOP_IDLE_STAND_DIRTY")
			{
				if (IsMamma)
				{
					return;
				}
				pigSprite.spriteName = imageDictionary["IDLE_STAND_DIRTY"];
			}
			else if (currentAnimationName == "CA")
			{
				// Idle ignores its argument for the mamma, so MAMMA_DEFAULT simply replays the
				// mamma idle plist.
				if (IsMamma)
				{
					pigSprite.spriteName = imageDictionary["IDLE"];
					Idle("MAMMA_DEFAULT");
				}
				else
				{
					pigSprite.spriteName = imageDictionary["IDLE_STAND_DIRTY"];
					Idle("IDLE_STAND_DIRTY");
				}
			}
			else if (currentAnimationName == "STOP_CA")
			{
				if (IsMamma)
				{
					pigSprite.spriteName = imageDictionary["IDLE"];
				}
				else
				{
					pigSprite.spriteName = imageDictionary["IDLE_STAND_DIRTY"];
				}
			}
			else if (currentAnimationName == "PAYOFF")
			{
				if (IsMamma)
				{
					return;
				}
				pigSprite.spriteName = imageDictionary["IDLE_STAND_DIRTY"];
				Idle("IDLE_STAND_DIRTY");
			}
			else if (currentAnimationName == "STOP_PAYOFF")
			{
				if (IsMamma)
				{
					return;
				}
				pigSprite.spriteName = imageDictionary["IDLE_STAND_DIRTY"];
			}
			else if (currentAnimationName == "IDLE")
			{
				// The mamma idle repeats through this branch; a regular piggy never records IDLE,
				// so it returns.
				if (!IsMamma)
				{
					return;
				}
				pigSprite.spriteName = imageDictionary["IDLE"];
				Idle("MAMMA_DEFAULT");
			}
			else if (currentAnimationName == "WA")
			{
				if (!IsMamma)
				{
					return;
				}
				pigSprite.spriteName = imageDictionary["IDLE"];
				Idle("MAMMA_DEFAULT");
			}
			else if (currentAnimationName == "STOP_WA")
			{
				if (IsMamma)
				{
					pigSprite.spriteName = imageDictionary["IDLE"];
				}
			}
			else if (currentAnimationName == "STOP")
			{
				return;
			}
			else if (currentAnimationName == "MOCK_TO_IDLE_LIE_FOR_ROLL")
			{
				// Each MOCK_ step re-enters Roll, which advances according to the current MOCK_
				// name.
				Roll("MOCK_START_ROLL");
			}
			else if (currentAnimationName == "MOCK_TO_ROLL")
			{
				Roll("MOCK_START_ROLL");
			}
			else if (currentAnimationName == "MOCK_ROLL")
			{
				Roll("MOCK_START_ROLL");
			}
			else if (currentAnimationName == "MOCK_STAND")
			{
				wordLabel.enabled = true;
				mudSprite.enabled = false;
				pigSprite.spriteName = imageDictionary["IDLE_STAND_DIRTY"];
			}
		}

		/// <summary>
		/// Moves a rolling piggy on towards standing by turning the current name into its PREPARE_
		/// form. Each branch leaves a name that no later test here matches, so at most one applies.
		/// For example, during TO_ROLL the name becomes PREPARE_FOR_ROLL_TO_STAND; when the clip
		/// ends, FinishAnimation runs ROLL_TO_STAND and then STAND.
		/// </summary>
		public void RunCurrentAnimation()
		{
			if (currentAnimationName == "TO_IDLE_LIE_FOR_ROLL")
			{
				Roll("PREPARE_FOR_TO_ROLL_FOR_STAND");
			}
			if (currentAnimationName == "PREPARE_TO_STAND")
			{
				Roll("PREPARE_TO_STAND");
			}
			if (currentAnimationName == "ROLL")
			{
				Roll("PREPARE_TO_STAND");
			}
			if (currentAnimationName == "TO_ROLL")
			{
				Roll("PREPARE_FOR_ROLL_TO_STAND");
			}
		}

		public void StopAnim(string animName)
		{
			StopAnim(animName, true);
		}

		/// <summary>
		/// The STOP_ rename, when requested, is applied before anything stops. ANY_IDLE freezes the
		/// matching still frame of whichever idle was running and keeps IsIdle true, IDLE clears
		/// IsIdle, and RUN stops only the player. IsPlaying is cleared only when the sprite
		/// animation is disabled or no longer playing.
		/// </summary>
		public void StopAnim(string animName, bool preventCallBack)
		{
			string oldAnimationName = currentAnimationName;
			if (preventCallBack)
			{
				currentAnimationName = "STOP_" + currentAnimationName;
			}
			if (animName == "ANY_IDLE")
			{
				IsIdle = true;
				if (oldAnimationName == "IDLE_LIE")
				{
					spriteAnimation.enabled = false;
					pigSprite.spriteName = imageDictionary["IDLE_LIE"];
				}
				if (oldAnimationName == "IDLE_STAND")
				{
					spriteAnimation.enabled = false;
					pigSprite.spriteName = imageDictionary["IDLE_STAND"];
				}
				if (oldAnimationName == "IDLE_STAND_DIRTY")
				{
					player.Stop();
					pigSprite.spriteName = imageDictionary["IDLE_STAND_DIRTY"];
				}
			}
			else if (animName == "PAYOFF")
			{
				spriteAnimation.enabled = false;
			}
			else if (animName == "RUN")
			{
				player.Stop();
			}
			else
			{
				spriteAnimation.enabled = false;
				if (animName == "IDLE")
				{
					IsIdle = false;
				}
			}
			if (!spriteAnimation.enabled || !spriteAnimation.isPlaying)
			{
				IsPlaying = false;
			}
		}

		public void PritevioEncourage()
		{
			bennyBarnGame.Pritevio.Encourage();
		}

		/***********************
		 * POSITION STUFF
		 */
		public Vector2 GetStablePosition()
		{
			return stablePosition;
		}


	    
		/// <summary>
		/// Call after moving the piggy to a new resting place, so that later returns target that
		/// spot.
		/// </summary>
		public void UpdateStablePosition()
		{
			stablePosition = transform.localPosition;
		}

		void Returned()
		{
			IsReturning = false;
		}

		/// <summary>
		/// Marks the piggy as returning and tweens it to stablePosition over 0.9 s, scaled by
		/// Time.timeScale because ignoreTimeScale is false. The one-shot onFinished delegate clears
		/// IsReturning, which blocks touch and drag handling until then.
		/// </summary>
		public void BackToStablePosition()
		{
			IsReturning = true;
			TweenPosition tween = TweenPosition.Begin(gameObject, 0.9f, stablePosition);
			tween.ignoreTimeScale = false;
			EventDelegate.Add(tween.onFinished, Returned, true);
		}
  
		/// <summary>
		/// A press is reported unless the piggy is returning. A release is reported only for a
		/// draggable piggy, one whose word is visible and that is not the mamma, not in a stall and
		/// not returning.
		/// </summary>
		public void OnPress(bool pressed)
		{
			if (pressed && !IsReturning)
			{
				bennyBarnGame.PiggyTouched(this);
			}
			else if (!pressed && wordLabel.enabled && !IsMamma && !IsInStall && !IsReturning)
			{
				bennyBarnGame.PiggyReleased(this);
			}
		}

		/// <summary>
		/// Uses the same condition as a release: only a draggable piggy moves with the drag, and
		/// any other piggy stays put and reports the drag to the game.
		/// </summary>
		protected override void OnDragDropMove(Vector3 delta)
		{
			if (wordLabel.enabled && !IsMamma && !IsInStall && !IsReturning)
			{
				base.OnDragDropMove(delta);
			}
			else
			{
				bennyBarnGame.PiggyDragged(this);
			}
		}
	}
}
