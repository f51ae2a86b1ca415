/*
 * Runs one round-based nut machine mini-game as a single MonoBehaviour. Awake sizes and places the
 * scene, and Start loads saved progress, builds a level and plays the drive-in presentation. Play
 * then moves between GameState values through string-named coroutines that start one another:
 * Presentation, Gameplay, GameRun, EndRound and GameCarInteract. NutMachine reports each run back
 * through RunFinished, and counting finished runs decides when the car is full. ScrollView is a
 * self-rescheduling step driven by the shared currScrollConfiguration dictionary, which
 * CarMoveToPosition also reads, and both hand control on through SendMessage callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace NutMachine {
	public class NutMachineView : MonoBehaviour {
		/// <summary>
		/// Reads the state of the enabled view; instance is set in OnEnable and set back to null in
		/// OnDisable, so this only has a value while a view is enabled.
		/// </summary>
		public static GameState CurrentGameState { get { return instance.gameState; } }
		/// <summary>
		/// Set to the enabled component in OnEnable; the static accessors CurrentGameState and
		/// IsToolDraggingAllowed reach fields through it.
		/// </summary>
		private static NutMachineView instance = null;

		/// <summary>
		/// NONE until Start, PRESENTATION during drive-in and tutorial, PLAY while slots are
		/// filled, RUN while nuts are counted into the car, END while the car leaves, CAR_INTERACT
		/// during the payoff, and OFF after completion or shutdown.
		/// </summary>
		public enum GameState{NONE, PRESENTATION, PLAY, RUN, END, CAR_INTERACT, OFF}

		[SerializeField] private UITexture whiteoutTexture;

		/// <summary>
		/// Each list holds the prefab names for one GadgetType (HH, HL, LH, LL);
		/// SetGadgetNamesArray picks from the list that matches a slot's type, and the chosen name
		/// becomes a path under Minigames/NutMachine/Gadgets/.
		/// </summary>
		private List<string> gadgetHH_Names = new List<string> {"pneumatichand", "cart", "corkscrew", "elevatedbelt"};
		private List<string> gadgetHL_Names = new List<string> {"slide", "hamstertube", "ramp"};
		private List<string> gadgetLH_Names = new List<string> {"springboard", "escalator", "fan", "platform", "waterspout"};
		private List<string> gadgetLL_Names = new List<string> {"groundconveyor", "spoonboard", "wheel"};

		#region Constants
		// Constants for HD assets
		private float xratio = 0.46f;
		private float yratio = 0.41f;

		// Constants shared by InitScene(), AfterFirstNutRun() and ResetLocalPositions()
		private float timefactor = 3f;
		/// <summary>
		/// Multiplies every scroll and car speed and acceleration below, e.g. the drive-in scroll
		/// speed 8000 becomes 13600.
		/// </summary>
		private float speedratio = 1.7f;
		private float distanceOffsetRatioForSubsequentRun = 1.3f;
		private float distanceOffsetRatioForReturnSubsequent = 1.15f;
		// Declare as HD
		private float MAINTREE_X = 44;
		/// <summary>
		/// HD layout values are stored at half scale; placement code doubles them and negates Y,
		/// e.g. TREE1 goes to (764, -147).
		/// </summary>
		private float MAINTREE_4_OFFSETX = 49;
		private float MAINTREE_Y = 66;
		private float TREE1_X = 382;
		private float TREE1_Y = 73.5f;
		private float TREE2_X = 216;
		private float TREE2_Y = 62;
		private float TREE1_4_X = 389;
		private float TREE1_4_Y = 73.5f;
		private float TREE2_4_X = 762;
		private float TREE2_4_Y = 62;
		private float ACORN_FUNNEL_TREE_4_OFFSET_X = 82;
		private float ACORN_FUNNEL_TREE_4_OFFSET_Y = 2;
		private float ACORN_FUNNEL_TREE_OFFSET_X = 61.5f;
		private float ACORN_FUNNEL_TREE_OFFSET_Y = 2;
		private float GADGETPLAYAREA_X = 222;
		private float GADGETPLAYAREA_Y = 206;
		private float GADGETPLAYAREA4_X = 260;
		private float GADGETPLAYAREA4_Y = 205;
		private float TICO_X = 442;
		private float TICO_Y = 128.5f;
		private float CAR_X = 516;
		private float CAR_Y = 236.5f;
		private float DONE_X = 437;
		private float DONE_Y = 290;
		// Used by InitScene(), AfterFirstNutRun and StepForTutorial
		private float TOOLBOX_CENTER_Y = 285;
		/// <summary>
		/// Local offset of the tutorial hand from the toolbox gadget it is parented to, used for
		/// both tutorial hand steps.
		/// </summary>
		private float TOOLBOX_CENTEROFFSET_X = 32.8f;
		private float TOOLBOX_CENTEROFFSET_Y = 45.8f;
		private float NUTMACHINE_CENTEROFFSET_X = 28f;
		private float NUTMACHINE_CENTEROFFSET_Y = 54f;

		// Constants for phone5 resolution assets
		private float xratio_phone5 = 0.55f;
		private float yratio_phone5 = 0.41f;
		// Constants shared by InitScene(), AfterFirstNutRun and ResetLocalPositions()
		private float distanceOffsetRatioForSubsequentRun_phone5 = 1.2f;
		private float distanceOffsetRatioForReturnSubsequent_phone5 = 1.1f;
		// Declare as phone5
		private float MAINTREE_X_phone5 = 46;
		private float MAINTREE_4_OFFSETX_phone5 = 75;
		private float MAINTREE_Y_phone5 = 66;
		private float TREE1_X_phone5 = 508;
		private float TREE1_Y_phone5 = 73.5f;
		private float TREE2_X_phone5 = 341;
		private float TREE2_Y_phone5 = 62;
		private float TREE1_4_X_phone5 = 389;
		private float TREE1_4_Y_phone5 = 73.5f;
		private float TREE2_4_X_phone5 = 762;
		private float TREE2_4_Y_phone5 = 62;
		private float ACORN_FUNNEL_TREE_4_OFFSET_X_phone5 = 88;
		private float ACORN_FUNNEL_TREE_4_OFFSET_Y_phone5 = 2;
		private float ACORN_FUNNEL_TREE_OFFSET_X_phone5 = 89;
		private float ACORN_FUNNEL_TREE_OFFSET_Y_phone5 = 2;
		private float GADGETPLAYAREA_X_phone5 = 293;
		private float GADGETPLAYAREA_Y_phone5 = 215;
		private float GADGETPLAYAREA4_X_phone5 = 333;
		private float GADGETPLAYAREA4_Y_phone5 = 215;
		private float TICO_X_phone5 = 535;
		private float TICO_Y_phone5 = 91;
		private float CAR_X_phone5 = 586;
		private float CAR_Y_phone5 = 160;
		private float DONE_X_phone5 = 515;
		private float DONE_Y_phone5 = 290;
		// Used by InitScene(), AfterFirstNutRun and StepForTutorial
		private float TOOLBOX_CENTER_Y_phone5 = 285;
		private float TOOLBOX_CENTEROFFSET_X_phone5 = 38.8f;
		private float TOOLBOX_CENTEROFFSET_Y_phone5 = 45.8f;
		private float NUTMACHINE_CENTEROFFSET_X_phone5 = 33;
		private float NUTMACHINE_CENTEROFFSET_Y_phone5 = 54;
		#endregion

		#region Workaround for iPad 1
		/// <summary>
		/// IsTablet is true for Kindle or tablet devices as reported by AndroidPhoneOrTablet; IsRD
		/// is set in Awake when either screen side is at least 1920 pixels and picks the RD atlas,
		/// background and skeleton data instead of HD.
		/// </summary>
		public static bool IsTablet { get; set; }
		public static bool IsRD { get; set; }
		#endregion

		[SerializeField] private Transform background;
		private UITexture backgroundTexture;

		[SerializeField] private UISprite gadgetPlayArea;
		[SerializeField] private UISprite toolbar;

		[SerializeField] private Transform mainTree;
		[SerializeField] private Transform mainTreeOverlay;
		[SerializeField] private Transform mainTreeNuts;
		[SerializeField] private Transform tree1;
		[SerializeField] private Transform tree2;

		[SerializeField] private Transform acornFunnel;
		[SerializeField] private UISprite carFunnel;

		/// <summary>
		/// Tutorial pointer hand; the tutorial steps parent it to toolbox gadgets, tween it and
		/// fade it out.
		/// </summary>
		[SerializeField] private Transform theHandThatIs;

		// TreeNuts
		[SerializeField] private Transform[] treeNuts;
		/// <summary>
		/// Filled in Awake with 13 positions; treeNuts[i] takes entry i, so treeNuts must not have
		/// more than 13 elements.
		/// </summary>
		private Vector3[] nutsArrayPositions;

		[SerializeField] private SpineDepthContainer machineSpineContainer;
		[SerializeField] private UIWidget mainTreeWidget;
		[SerializeField] private UIWidget tree1Widget;
		[SerializeField] private UIWidget tree2Widget;

		[SerializeField] private Tico tico;
		[SerializeField] private TicoCar ticoCar;

		[SerializeField] private NutMachine nutMachine;

		private Dictionary<string, System.Object> nutmachineViews;

		// Tools in Machine and ToolBox
		private Transform[] toolViews;

		// MainTree parts
		private Dictionary<string, System.Object> mainTreeTopViews;
		private GameState gameState = GameState.NONE;

		/// <summary>
		/// Passed to GadgetConfiguration.GetToolSet; SetupLevel sets 0.6, 0.65 or 0.75 for levels 1
		/// to 3.
		/// </summary>
		private float difficulty; // 0.50 to 1.00
		/// <summary>
		/// Four or five; the machine is built with one extra slot for the car, and layout branches
		/// (grid X, play area sprite, tree offsets) only handle these two values.
		/// </summary>
		private int noOfToolsInMachine; // Excluding Free or Car
		private int noOfPrefixedSlots; // Including the Free in the Machine
		private int noOfToolsInToolBox; // Total quantity

		/// <summary>
		/// Runs needed to fill the car, picked per round in SetupLevel; the count prompt is GBW_TN_
		/// plus nutsNeeded + 16, e.g. 3 plays GBW_TN_19.
		/// </summary>
		private int nutsNeeded;

		private int treeWiggleCount;

		/// <summary>
		/// Machine slot indexes that hold a pre-placed gadget; wrong-answer handling and
		/// AddGadgetsToContainer both look indexes up here.
		/// </summary>
		private List<int> prefixedAnswerSlots;
		private List<string> machineGadgetNameArray;
		private List<string> toolboxGadgetNameArray;

		/// <summary>
		/// Shared scroll state. Callers write keys and then call ScrollView; each scroll step reads
		/// a copy and then replaces the whole dictionary, so writes made during a running scroll
		/// only matter if the step reads them afterwards.
		/// </summary>
		private Dictionary<String, System.Object> currScrollConfiguration = new Dictionary<string, object>();
		/// <summary>
		/// Car state kept across CarMoveToPosition steps; ScrollViewRoutine switches TYPE to TYPE2
		/// when the scroll enters its stopping phase, which is what lets the car start moving.
		/// </summary>
		private Dictionary<String, System.Object> carMoveConfiguration = new Dictionary<string, object>();
		/// <summary>
		/// nutCounterValue counts tree taps during RUN and drives the counting audio;
		/// nutCounterForRunFinished counts runs reported finished in RUN, and the round ends when
		/// it reaches nutsNeeded.
		/// </summary>
		private int nutCounterValue;
		private int nutCounterForRunFinished;
		/// <summary>
		/// While true, TreePressed ignores taps; presentation steps set it, and
		/// ResetTapLockAndWiggleTree or a run failure clears it.
		/// </summary>
		private bool treeTapLock;
		/// <summary>
		/// Set by the TREE_TAP tutorial step; the next SUCCESS with it set marks the player as
		/// returning and moves to INTRO_PROMPT_TUTORIAL instead of counting.
		/// </summary>
		private bool trialRunOn;
		/// <summary>
		/// Last payoff animation chosen, so CAR_INTERACT_KUDOS never picks the same one twice in a
		/// row; reset to 0 by CAR_INTERACT_PROMPT.
		/// </summary>
		private int payoffposition;
		private bool payoffPlayed;
		/// <summary>
		/// True from the first successful run in PLAY until AFTER_CAR_FILL_PROMPT; while set, taps
		/// and dragging are refused and the timeout uses 14 seconds.
		/// </summary>
		private bool runJustBegan;
		/// <summary>
		/// Set while a wrong-answer line plays so a FAILED_NEED_TOOL result does not start
		/// GBW_TN_08 over it; ResetWAPlaying clears it when that audio ends.
		/// </summary>
		private bool wrongAnswerPlaying = false;
		private bool homebuttonpressed = false;

		/// <summary>
		/// Set by a tree tap and cleared in RunFinished; IsToolDraggingAllowed refuses dragging
		/// while it is set.
		/// </summary>
		private bool machineIsRunning = false;
		private int gameLevel;                                  // 1 to 3
		private int numWrongAnswers;                            // Check prev round
		private int starsEarned;                                // To Store
		private int numOfRounds;
		/// <summary>
		/// The last two per-round scores are kept and saved; REWARDS averages the previous score
		/// with the current one.
		/// </summary>
		private float score_last_session;
		private float score_lastbutone_session;
		/// <summary>
		/// Saved flag that is true once the tutorial trial run has succeeded; with
		/// new_power_on_session false it makes Start play INTRORUN2, which skips the tutorial.
		/// </summary>
		private bool isNotFirstTime;
		private bool new_power_on_session;

		#region NGUI references
		[SerializeField] private UIAtlas referenceAtlas;
		[SerializeField] private UIRoot uiRoot;
		[SerializeField] private ToolboxGrid toolboxGrid;
		[SerializeField] private UIGrid machineGrid;
		#endregion

		#region Overrides
		#region Event binding
		/// <summary>
		/// Registers this view as the static instance and subscribes to the mini-game buttons;
		/// OnDisable undoes both.
		/// </summary>
		private void OnEnable() {
			instance = this;
			UIButtonReceiver.onClickButton += OnClickButton;
		}
		private void OnDisable() {
			instance = null;
			UIButtonReceiver.onClickButton -= OnClickButton;
			// Drops the HD or RD atlas that Awake swapped in, so the shared reference atlas does
			// not keep it after this view is gone.
			if(referenceAtlas.replacement != null) {
				referenceAtlas.replacement = null;
				referenceAtlas.spriteMaterial = null;
			}
		}
		private void OnClickButton(MINIGAME_BUTTON button) {
			switch(button) {
			case MINIGAME_BUTTON.CLOSE:
			case MINIGAME_BUTTON.MAP:
			case MINIGAME_BUTTON.BACKPACK:
				Debug.Log("Click Close/Backpack/Map Button");
				// Whiteout and loading cover the exit; pending Invokes and coroutines are stopped
				// before Shutdown so no scroll step, timeout or wiggle runs against the cleared
				// scene.
				whiteoutTexture.enabled = true;
				LoadingManager.Instance.ShowLoading();
				CancelInvoke();
				StopAllCoroutines();
				AudioManager.ClearAudio();
				Shutdown();
				break;

			case MINIGAME_BUTTON.DONE:
				Debug.Log("Click Done Button");
				DonePressed();
				break;

			case MINIGAME_BUTTON.PLAY_AGAIN:
				Debug.Log("Click Playagain Button");
				PlayAgain();
				break;
			}
		}
		#endregion

		private void Awake() {
			// Workaround for iPad 1
			IsTablet = AndroidPhoneOrTablet.IsDeviceAKindle() || AndroidPhoneOrTablet.IsDeviceATablet();
			// Either side at 1920 or more counts, so a 1920x1080 screen selects RD.
			IsRD = Screen.width >= 1920 || Screen.height >= 1920;

			// Replace the atlasses.
			// The book will replace the tag back to "Atlas_Reference".
			string atlasResType = IsRD ? "RD" : "HD";
			// Builds the replacement atlas path from the reference name, e.g. an atlas named
			// Foo_Reference on HD loads Minigames/NutMachine/Atlases/HD/Foo_HD.
			referenceAtlas.replacement = (Resources.Load("Minigames/NutMachine/Atlases/" + atlasResType + "/" + referenceAtlas.name.Replace("_Reference", string.Empty) + "_" + atlasResType) as GameObject).GetComponent<UIAtlas>();

			nutsArrayPositions = new Vector3[] {
				new Vector3(65, -23), new Vector3(60, -92), new Vector3(141, -38), new Vector3(135, -126),
				new Vector3(194, -101), new Vector3(243, -65), new Vector3(256, -128), new Vector3(305, -32),
				new Vector3(440, -64), new Vector3(422, -134), new Vector3(534, -41), new Vector3(551, -111), new Vector3(624, -24)
			};

			// Applies the fixed positions by index; Awake also re-places them each time the scene
			// loads.
			for(int i = 0; i < treeNuts.Length; i++)
				treeNuts[i].localPosition = nutsArrayPositions[i];

			prefixedAnswerSlots = new List<int>();
			machineGadgetNameArray = new List<string>();
			toolboxGadgetNameArray = new List<string>();

			gameState = GameState.NONE;

			// Preload and cache texture components
			backgroundTexture = background.GetComponent<UITexture>();
			backgroundTexture.mainTexture = Resources.Load("Minigames/NutMachine/Atlases/" + atlasResType + "/BG_nutty_forest") as Texture;

			carFunnel.enabled = false;

			// Adjust background width according to current resolution
			int backgroundTextureWidth = backgroundTexture.width;
			// Ensure that the dimensions of the background frame will cover the camera screen
			backgroundTexture.width = (int)(Screen.width * uiRoot.pixelSizeAdjustment);
			// The background is widened to the screen width in UI units and placed so that its
			// right edge stays where the unwidened texture's right edge was. Example: an original
			// width of 1024 widened to 1200 gives x = 600 - 176 = 424, so the extra width extends
			// to the left.
			background.SetLocalPosition(backgroundTexture.width * 0.5f - (backgroundTexture.width - backgroundTextureWidth), -uiRoot.manualHeight * 0.5f, 0);

			//Use HD as default
			tree1.SetLocalPosition(TREE1_X*2, TREE1_Y*-2, 0);
			// Initial HD placement; SetupLevel and the scroll steps later move these pieces again.
			tree2.SetLocalPosition(TREE2_X*2, TREE2_Y*-2, 0);
			mainTree.SetLocalPosition(MAINTREE_X*2, MAINTREE_Y*-2, 0);
			tico.transform.SetLocalPosition(TICO_X*2, TICO_Y*2, 0);
			// The car starts at the background's X, off to one side; the drive-in presentation
			// moves it from there.
			ticoCar.transform.SetLocalPosition(background.transform.localPosition.x, CAR_Y*-2, 0);

			// NOTE: The background's center does NOT sit at the origin, so we shift everything relative to its offset in order to position things properly.
			transform.SetLocalX(-(backgroundTexture.width * 0.5f - (backgroundTexture.width - backgroundTextureWidth)));

			// Tico and the car must be initialised here before Start calls InitDepth on them.
			tico.Init();
			ticoCar.Init();
		}

		/// <summary>
		/// Order matters: LoadLevel supplies gameLevel, SetupLevel turns it into slot counts and
		/// layout, and Initialize builds gadgets from those counts before the presentation starts.
		/// </summary>
		private IEnumerator Start() {
			LoadLevel();
			SetupLevel();
			Initialize();
			gameState = GameState.PRESENTATION;

			tico.InitDepth();
			ticoCar.InitDepth();

			// INTRORUN leads into the full tutorial; INTRORUN2 goes straight to the
			// subsequent-round prompt for a returning player, but not in a fresh power-on session.
			if (!new_power_on_session && isNotFirstTime) {
				Presentation("INTRORUN2");
			}
			else {
				Presentation("INTRORUN");
			}

			// Waits one frame so the first scroll and placement have been applied before the
			// whiteout and loading screen are removed.
			yield return null;
			whiteoutTexture.enabled = false;
			LoadingManager.Instance.HideLoading();
			yield return SceneManager.Instance.sync();
		}
		#endregion

		#region Game events

		#region NutMachine events
		/// <summary>
		/// Clears machineIsRunning at once so dragging can resume, then handles the result in a
		/// coroutine; the dictionary must carry "runResult", and failure results also carry
		/// "wrongGadget".
		/// </summary>
		public void RunFinished(Dictionary<String, System.Object> runResultDictionary) {
			machineIsRunning = false;
			StartCoroutine("RunFinishedRoutine", runResultDictionary);
		}

		private IEnumerator RunFinishedRoutine(Dictionary<String, System.Object> runResultDictionary) {
			string runResult = (string) runResultDictionary["runResult"];

			if (runResult == "SUCCESS") {
				// First time keeping track
				if (trialRunOn) {
					// Tutorial trial run succeeded: the player is marked as returning, and the
					// round restarts as real play without counting this run.
					isNotFirstTime = true;
					trialRunOn = false;

					Gameplay("INTRO_PROMPT_TUTORIAL");

					yield break;
				}
				// First successful run in PLAY: further runs stop, taps lock and the state becomes
				// RUN, and Tico cheers before the car fill prompt.
				if (gameState == GameState.PLAY) {
					nutMachine.StopAllRuns();
					treeTapLock = true;

					// Change State
					gameState = GameState.RUN;

					// Stays set until AFTER_CAR_FILL_PROMPT, which keeps taps and dragging blocked
					// while the prompts play.
					runJustBegan = true;

					tico.Celebrate();

					//Tico cheers
					yield return new WaitForSeconds(AudioManager.Play("GBW_TN_16"));

					Gameplay("CAR_FILL_PROMPT");
				}
				else if (gameState == GameState.RUN) {
					// Each success in RUN adds one; when the count reaches nutsNeeded, Tico
					// celebrates and the round ends.
					nutCounterForRunFinished++;

					if (nutCounterForRunFinished >= nutsNeeded) {
						tico.StopAllAnimations();
						tico.Celebrate(lipFlapAfter: true);
						yield return new WaitForSeconds(AudioManager.Play("GBW_TN_58"));
						EndRound("CAR_FILLED");
					}
				}
			}
			else if (runResult == "RUN_INCOMPLETE") {       // Once tree is tap mid-run
				// A run cut short by another tap still counts towards filling the car in RUN, but
				// ends the round without the GBW_TN_58 line.
				if (gameState == GameState.RUN) {
					nutCounterForRunFinished++;

					if (nutCounterForRunFinished >= nutsNeeded) {
						tico.Celebrate();
						EndRound("CAR_FILLED");
					}
				}
			}
			else if (runResult == "FAILED_NEED_TOOL") {
				// To cover: Tool is not a Tool at all (Free slot is treated as "FAILED_NEED_TOOL")
				nutMachine.StopAllRuns();
				// A missing tool is not counted as a wrong answer; the tree is unlocked again so
				// the player can retry.
				tico.WrongAnswer();

				treeTapLock = false;

				// Tico says: "Nice stab... But I need a tool. Hint: What's not a tool?"
				if (!wrongAnswerPlaying)
					AudioManager.Play("GBW_TN_08");
			}
			else if (runResult == "FAILED_NEED_ACROSS" || runResult == "FAILED_NEED_DOWN" || runResult == "FAILED_NEED_UP") {
				// A wrong-direction failure counts as a wrong answer, and REWARDS later turns that
				// count into the round score.
				nutMachine.StopAllRuns();
				treeTapLock = false;

				// Counter of wrong answers
				numWrongAnswers++;

				// Figure out which wrong gadget the player has placed
				var wrongGadget = (MachineGadget)runResultDictionary["wrongGadget"];
				List<MachineGadget> nutMachineGadgets = nutMachine.ReturnGadgetsInOrder();
				List<GadgetConfiguration.GadgetType> currentMachineConfiguration = nutMachine.ReturnGadgetTypesInOrder();
				// Machine index of the gadget that failed; the code may move it to the slot just
				// before.
				int wrongAnswerPosition = nutMachineGadgets.IndexOf(wrongGadget);

				// Check prefixed positions
				bool wasAPrefixed = false;
				// If the failing slot is pre-placed, the hint targets the slot just before it
				// instead, since the pre-placed gadget itself is not swapped out.
				for (int i = 0; i < prefixedAnswerSlots.Count; i++) {
					if (prefixedAnswerSlots[i] == wrongAnswerPosition) {
						wrongAnswerPosition--;
						wasAPrefixed = true;
						break;
					}
				}

				wrongAnswerPlaying = true;

				// Remove wrong gadget from the machine temporarily to see where the hint gadget will be returned from
				List<GadgetConfiguration.GadgetType> currentToolsetConfiguration = toolboxGrid.ReturnGadgetTypesInOrder();
				// Removes the wrong gadget's type and asks GetIndexInToolset for a fitting toolbox
				// tool. If none fits (-1) and the slot was not pre-placed, the type is restored
				// and the slot before it is emptied instead.
				GadgetConfiguration.GadgetType tempWrong = currentMachineConfiguration[wrongAnswerPosition];
				currentMachineConfiguration[wrongAnswerPosition] = GadgetConfiguration.GadgetType.NONE;

				if (!wasAPrefixed && GadgetConfiguration.GetIndexInToolset(currentToolsetConfiguration, (int)GadgetConfiguration.MachineConfiguration.TRYAGAIN, currentMachineConfiguration) == -1) {
					wrongAnswerPosition--;
					currentMachineConfiguration[wrongAnswerPosition] = tempWrong;
				}

				// Second lookup with the chosen slot emptied; its result picks the toolbox gadget
				// that will be highlighted as the hint.
				wrongGadget = nutMachineGadgets[wrongAnswerPosition];
				currentMachineConfiguration[wrongAnswerPosition] = GadgetConfiguration.GadgetType.NONE;

				int toolIndex = GadgetConfiguration.GetIndexInToolset(currentToolsetConfiguration, (int)GadgetConfiguration.MachineConfiguration.TRYAGAIN, currentMachineConfiguration);

				Gadget hintGadget = toolboxGrid.ReturnGadgetsInOrder()[toolIndex];

				// PopOut the wrong tool in the machine
				var machineDragDropItem = wrongGadget.gameObject.GetComponentInParents<NutMachineDragDropItem>();
				// Pops the placed gadget back out: the slot's name is kept, the drag item is
				// re-parented to the toolbox and released, the old slot is destroyed, and a FREE
				// slot with the same name is added so the slot index by name does not change.
				if (machineDragDropItem != null) {
					// Return the wrong gadget
					string indexName = machineDragDropItem.mParent.name;
					GameObject indexParent = machineDragDropItem.mParent.gameObject;
					machineDragDropItem.mParent = toolboxGrid.transform;
					machineDragDropItem.OnDragDropRelease(null);
					Destroy(indexParent);

					// Add a free slot again to the machine grid
					GameObject skeletonGO = NGUITools.AddChild(machineGrid.gameObject, Resources.Load("Minigames/NutMachine/Gadgets/" + "FREE MachineGadget") as GameObject);
					MachineGadget machineGadget = skeletonGO.GetComponentInChildren<MachineGadget>();
					machineGadget.transform.parent.name = indexName;
					machineGadget.Init(machineGrid);

					machineGrid.repositionNow = true;
					// Points the local list at the new FREE slot so the highlight below lands on
					// it and not on the destroyed gadget.
					nutMachineGadgets[wrongAnswerPosition] = machineGadget;
				}

				wrongGadget = nutMachineGadgets[wrongAnswerPosition];

				// From the third wrong answer in a round, the empty slot and then the replacement
				// tool are highlighted in turn, over 1.3, 1.4, 1 and 0.5 second waits.
				if (numWrongAnswers >= 3) {
					tico.WrongAnswer();
					AudioManager.Play("GBW_TN_15", onDonePlaying: ResetWAPlaying);

					yield return new WaitForSeconds(1.3f);

					// Highlight the gadget that needs changing.
					wrongGadget.Highlight();

					yield return new WaitForSeconds(1.4f);

					// Highlight the replacement.
					hintGadget.Highlight();

					yield return new WaitForSeconds(1f);

					// Remove highlight on wrong gadget
					wrongGadget.DeHighlight();

					yield return new WaitForSeconds(0.5f);

					// Remove highlight on replacement
					hintGadget.DeHighlight();
				}
				else {
					tico.WrongAnswer();
					// Before the third wrong answer only one of two random lines plays; both
					// branches clear wrongAnswerPlaying when their audio ends.
					AudioManager.Play("Pritevio_ExtraLines_" + (Utilities.RandomBool() ? "10" : "9"), onDonePlaying: ResetWAPlaying);
				}
			}

			yield return SceneManager.Instance.sync();
		}

		private void ResetWAPlaying() {
			wrongAnswerPlaying = false;
		}

		/// <summary>
		/// Sets END at once, so timeouts and taps stop reacting while the ending plays.
		/// </summary>
		private void EndRound(string whatToPlay) {
			gameState = GameState.END;
			StartCoroutine("EndRoundRoutine", whatToPlay);
		}

		private IEnumerator EndRoundRoutine(string whatToPlay) {
			// Ending chain: CAR_FILLED plays GBW_TN_39 and starts CAR_REVERSE; the reverse scroll
			// ends in AfterCarReverse, which starts PAYOFF.
			if (whatToPlay == "CAR_FILLED") {
				AudioManager.StopSoundOfType(SoundType.VO);
				TreeWiggle(false);
				tico.Idle();

				yield return new WaitForSeconds(AudioManager.Play("GBW_TN_39"));

				// Call next play part
				EndRound("CAR_REVERSE");
			}
			else if (whatToPlay == "CAR_REVERSE") {
				tico.Walk("TURN");
				yield return new WaitForSeconds(0.5f);
				// Tico walks for 2 seconds to the car's position raised by half the car's height;
				// the loop below waits until the tween disables itself.
				TweenPosition walkToCarTween = TweenPosition.Begin(tico.gameObject, 2.0f, ticoCar.transform.localPosition + new Vector3(0, ticoCar.Height * 0.5f));
				walkToCarTween.ignoreTimeScale = false;
				tico.Walk("RIGHT");

				while(walkToCarTween.enabled)
					yield return null;

				yield return new WaitForSeconds(0.25f);

				// State Changes
				carFunnel.enabled = false;
				ticoCar.ChangeImage(true);
				tico.Hide();

				// With the car and scenery parented to the background, ScrollViewRoutine takes the
				// branch that shifts them all left together.
				ticoCar.transform.parent = background;

				toolbar.parent.transform.parent = background;
				gadgetPlayArea.transform.parent = background;

				mainTree.parent = background; 
				tree1.parent = background;
				tree2.parent = background;

				// Car will reverse to the start
				currScrollConfiguration["FORWARD_TAG"] = true;  // Reverse by giving a positive speed
				// Reverses by driving the scroll forward over the car's current X; STOPSPEED is
				// 30000 * 1.7 = 51000, and the 1 second DELAY is handled by ScrollViewRoutine.
				currScrollConfiguration["READYTOSTOP_TAG"] = true;
				currScrollConfiguration["DISTANCETOSTOP"] = ticoCar.transform.localPosition.x;  // Car horizontal position gives the distance to reverse
				currScrollConfiguration["SPEED"] = 10 * speedratio;
				currScrollConfiguration["ACCELERATION"] = 1000 * speedratio;
				currScrollConfiguration["STOPSPEED"] = 30000 * speedratio;
				currScrollConfiguration["SCROLL_ACCELERATE"] = 0;
				currScrollConfiguration["CALLBACK_OBJECT"] = this;
				currScrollConfiguration["CALLBACK_SELECTOR"] = "AfterCarReverse";
				currScrollConfiguration["CALLBACK_PARAMETER"] = string.Empty;
				currScrollConfiguration["DELAY"] = 1.0f;

				ScrollView();
			}
			else if (whatToPlay == "PAYOFF") {
				AudioManager.StopSoundOfType(SoundType.VO);

				// State Changes
				ticoCar.Idle();

				// The PAYOFF scroll runs at a constant 13600 with no stop distance, so scenery
				// slides left and fades once the main tree passes -2500; the Done button only
				// appears after the machine container's alpha reaches 0.
				AudioManager.PlayLoop("TM-Tico Drives In_SFX_01", SoundType.SFX);

				currScrollConfiguration["SCROLL_ACCELERATE"] = 0;
				currScrollConfiguration["SPEED"] = 8000f * speedratio;
				currScrollConfiguration["READYTOSTOP_TAG"] = false;
				currScrollConfiguration["STOP_TAG"] = false;
				ScrollView();

				// Call next play part
				GameCarInteract("CAR_INTERACT_PROMPT");
				while (machineSpineContainer.alpha > 0)
					yield return null;

				MinigameManager.Instance.ShowDoneButton();
			}

			yield return SceneManager.Instance.sync();
		}
		#endregion

		#region Presentation
		private void Presentation(string whatToPlay) {
			StartCoroutine("PresentationRoutine", whatToPlay);
		}

		/// <summary>
		/// Runs by name, which lets a tween's onFinished call it without arguments.
		/// </summary>
		private void FadeOutHand() {
			StartCoroutine("FadeOutHandRoutine");
		}

		private IEnumerator FadeOutHandRoutine() {
			// Fades over 1 second, deactivates the hand, then sets alpha back to 1 with a
			// zero-length tween so the next SetActive shows it at once.
			TweenAlpha tween = TweenAlpha.Begin(theHandThatIs.gameObject, 1f, 0f);
			tween.ignoreTimeScale = false;

			while(tween.enabled)
				yield return null;

			NGUITools.SetActive(theHandThatIs.gameObject, false);

			// Reset the next tween so that it's instant the next time it needs to be tweened.
			TweenAlpha tween2 = TweenAlpha.Begin(theHandThatIs.gameObject, 0f, 1f);
			tween2.ignoreTimeScale = false;

			yield return SceneManager.Instance.sync();
		}

		private IEnumerator PresentationRoutine(string whatToPlay) {
			// Each presentation step locks the tree; gameplay steps unlock it later.
			treeTapLock = true;
			if (whatToPlay == "INTRORUN" || whatToPlay == "INTRORUN2") {
				ticoCar.SetDefaultRenderQueue(3050);

				// State Changes
				ticoCar.Idle();
				// The car starts at local X 0 and CarMoveToPosition (TYPE1) tracks it against half
				// the background width.
				ticoCar.transform.SetLocalX(0);

				AudioManager.PlayLoop("TM-Tico Drives In_SFX_01", SoundType.SFX);

				carMoveConfiguration["SPEED"] = 2500f * speedratio;     // The transition speed of Car when it's moving in place (brief moment)
				carMoveConfiguration["ENDPOSITION"] = backgroundTexture.width * 0.5f;
				carMoveConfiguration["TYPE"] = "TYPE1";
				// Read before the reset below, so it holds the previous scroll speed, which is 0
				// right after Initialize.
				carMoveConfiguration["LAST_SCROLL_SPEED"] = currScrollConfiguration["SPEED"];
				carMoveConfiguration["TICO_WALK_TAG"] = true;
				CarMoveToPosition("");

				ResetScrollConfiguration("DEFAULT");

				// Starts at 13600 with SCROLL_ACCELERATE -1 so the scroll slows down. STOP_TAG
				// arms the stopping phase, which fires CarMoveToPosition with the ready-to-stop
				// parameter; when the scroll stops, ResetScrollConfiguration runs with
				// RESET_BACKGROUND.
				currScrollConfiguration["SPEED"] = 8000 * speedratio;     //scrollSpeed
				currScrollConfiguration["ACCELERATION"] = 4 * speedratio;   //scrollAcceleration
				// One step is 1/256 second divided by timefactor 3, i.e. 1/768 second.
				currScrollConfiguration["TIMEELAPSED"] = 1f /256 / timefactor;
				currScrollConfiguration["SCROLL_ACCELERATE"] = -1;
				currScrollConfiguration["STOP_TAG"] = true;
				currScrollConfiguration["READYTOSTOP_TAG"] = false;
				currScrollConfiguration["DISTANCE_OFFSET"] = 0f;
				currScrollConfiguration["CALLBACK_OBJECT"] = this;
				currScrollConfiguration["CALLBACK_SELECTOR"] = "ResetScrollConfiguration";
				currScrollConfiguration["CALLBACK_PARAMETER"] = "RESET_BACKGROUND";
				currScrollConfiguration["READYTOSTOP_CALLBACK_OBJECT"] = this;
				currScrollConfiguration["READYTOSTOP_CALLBACK_SELECTOR"] = "CarMoveToPosition";
				// The car's arrival then continues into the tutorial for INTRORUN, or into the
				// subsequent-round prompt for INTRORUN2.
				currScrollConfiguration["READYTOSTOP_CALLBACK_PARAMETER"] = whatToPlay == "INTRORUN" ? "START_TUTORIAL" : "CONTINUE_SUBSEQUENT";
				currScrollConfiguration["DELAY"] = 0f;
				ScrollView();
			}
			else if (whatToPlay == "START_TUTORIAL") {
				AudioManager.StopSoundOfType(SoundType.VO);

				// Waits half a second longer than the line's length before the next step.
				yield return new WaitForSeconds(0.5f + AudioManager.Play("GBW_TN_01"));
				Presentation("CONTINUE_TUTORIAL");
			}
			else if (whatToPlay == "CONTINUE_TUTORIAL") {
				AudioManager.StopSoundOfType(SoundType.VO);
				yield return new WaitForSeconds(AudioManager.Play("GBW_TN_02"));
				Presentation("WALK_SEQUENCE");
			}
			else if (whatToPlay == "WALK_SEQUENCE") {
				Presentation("HAND_MOVE_TUTORIAL1");
			}
			else if (whatToPlay == "HAND_MOVE_TUTORIAL1") {
				// Calculate the correct gadget not counting the prefixed gadget in machine
				List<GadgetConfiguration.GadgetType> currToolboxConfiguration = toolboxGrid.ReturnGadgetTypesInOrder();
				// Finds the first empty machine slot and the toolbox index that fits it. The
				// simulated placement updates both lists, and the loop ends by setting i to Count.
				List<GadgetConfiguration.GadgetType> currMachineConfiguration = nutMachine.ReturnGadgetTypesInOrder();

				int correctAnswer = -1;
				int emptySlot = -1;
				for (int i = 0; i < currMachineConfiguration.Count; i++) {
					if (currMachineConfiguration[i] == GadgetConfiguration.GadgetType.NONE) {
						int toolIndex = GadgetConfiguration.GetIndexInToolset(currToolboxConfiguration, (int)GadgetConfiguration.MachineConfiguration.TRYAGAIN, currMachineConfiguration);
						correctAnswer = toolIndex;
						emptySlot = i;

						// Now update the configurations of both the toolset and machine to simulate the preview behavior
						currMachineConfiguration[i] = currToolboxConfiguration[toolIndex];
						currToolboxConfiguration[toolIndex] = GadgetConfiguration.GadgetType.NONE;

						// Break from loop
						i = currMachineConfiguration.Count;
					}
				}
				List<Gadget> gadgetsInToolBox = toolboxGrid.ReturnGadgetsInOrder();
				List<MachineGadget> gadgetsInNutMachine = nutMachine.ReturnGadgetsInOrder();

				Vector3 gadgetInToolBoxCenter = gadgetsInToolBox[correctAnswer].transform.position;
				// Only local values; nothing below reads them.
				Vector3 gadgetInNutMachineBoxCenter = gadgetsInNutMachine[emptySlot].transform.parent.localPosition + new Vector3(75, -75);
				gadgetInNutMachineBoxCenter = gadgetsInNutMachine[emptySlot].transform.parent.TransformPoint(gadgetInNutMachineBoxCenter);

				// Attach the hand to the correct tool
				theHandThatIs.parent = gadgetsInToolBox[correctAnswer].transform;
				// The hand rides on the correct toolbox gadget so it moves with it into the
				// machine.
				theHandThatIs.SetLocalPosition(TOOLBOX_CENTEROFFSET_X, TOOLBOX_CENTEROFFSET_Y, 0);

				// Create the Skeleton Animation Container
				GameObject skeletonGO = NGUITools.AddChild(gadgetsInToolBox[correctAnswer].gameObject, Resources.Load("Minigames/NutMachine/Gadgets/" + gadgetsInToolBox[correctAnswer].name.Replace("(Clone)", string.Empty) + " MachineGadget") as GameObject);
				// Adds the gadget's machine version under the toolbox gadget as a display-only
				// copy: its collider and event triggers are disabled so the player cannot interact
				// with it.
				skeletonGO.name = "MachineSkeletonAnimation";
				skeletonGO.collider.enabled = false;

				SkeletonAnimation[] gadgetAnimations = skeletonGO.GetComponentsInChildren<SkeletonAnimation>();
				UIEventTrigger[] gadgetEventTriggers = skeletonGO.GetComponentsInChildren<UIEventTrigger>();
				for (int i = 0; i < gadgetEventTriggers.Length; i++)
					gadgetEventTriggers[i].enabled = false;

				MachineGadget machineGadget = null;
				for (int i = 0; i < gadgetAnimations.Length; i++) {
					SkeletonAnimation gadgetAnimation = gadgetAnimations[i];
					if (machineGadget == null) {
						machineGadget = gadgetAnimation.GetComponent<MachineGadget>();
						// The first MachineGadget found is initialised against the grid looked up
						// by the name "Machine Grid" and supplies the skeleton name used for every
						// animation in the copy.
						machineGadget.Init(GameObject.Find("Machine Grid").GetComponent<UIGrid>());
					}

					gadgetAnimation.skeletonDataAsset = Resources.Load("Minigames/NutMachine/SkeletonData/" + machineGadget.skeletonName + (IsRD ? "_RD" : "_HD")) as SkeletonDataAsset;
					gadgetAnimation.Initialize();

					DepthAdjustment gadgetAnimationDepthAdjustment = gadgetAnimation.GetComponent<DepthAdjustment>();
					gadgetAnimationDepthAdjustment.Initialize();
					// Queue 4000 keeps the moving copy drawn above the machine until it lands,
					// where it is set back to 3005 + i * 15.
					gadgetAnimationDepthAdjustment.SetDefaultQueue(4000);
				}

				machineGadget.Idle();

				// Hide the Tool from the ToolBox
				UISprite[] sprites = gadgetsInToolBox[correctAnswer].GetComponentsInChildren<UISprite>();
				// Hides the toolbox icon so only the machine version is visible while it moves.
				foreach (var sprite in sprites)
					sprite.enabled = false;

				// Free up the draggability of the Tool
				// Destroy child by child... Also destroy the slot no.
				foreach (Transform child in gadgetsInNutMachine[emptySlot].transform.parent)
					Destroy(child.gameObject);

				// Destroy takes effect after the current update, so the loop above can walk the
				// slot's children. The toolbox gadget then takes the slot's place and the toolbox
				// grid closes the gap.
				gadgetsInToolBox[correctAnswer].transform.parent = gadgetsInNutMachine[emptySlot].transform.parent;
				toolboxGrid.repositionNow = true;

				// Animate the Tool and the Tool-In-Machine going to the Machine
				NGUITools.SetActive(theHandThatIs.gameObject, true);

				// Slides into the slot over 1 second; the next step waits 1.1 seconds so the tween
				// has finished before the position is zeroed.
				TweenPosition gadgetTween = TweenPosition.Begin(gadgetsInToolBox[correctAnswer].gameObject, 1f, gadgetsInToolBox[correctAnswer].GetComponentInChildren<MachineGadget>().SkeletonOffset);
				gadgetTween.ignoreTimeScale = false;

				AudioManager.Play("GBW_TN_03");

				yield return new WaitForSeconds(1.1f);

				theHandThatIs.parent = this.transform;

				gadgetsInToolBox[correctAnswer].transform.localPosition = Vector3.zero;

				MachineGadget[] machineGadgets = gadgetsInToolBox[correctAnswer].GetComponentsInChildren<MachineGadget>();
				for (int i = 0; i < machineGadgets.Length; i++) {
					MachineGadget gadget = machineGadgets[i];

					// Offset, test run and render queue are applied after landing, stacked by
					// child index so later parts draw above earlier ones.
					gadget.ApplyOffset();
					gadget.RunTest();

					DepthAdjustment gadgetAnimationDepthAdjustment = gadget.GetComponent<DepthAdjustment>();
					gadgetAnimationDepthAdjustment.Initialize();
					gadgetAnimationDepthAdjustment.SetDefaultQueue(3005 + i * 15);
				}

				yield return new WaitForSeconds(0.1f);
				Presentation("HAND_MOVE_TUTORIAL2");
			}
			else if (whatToPlay == "HAND_MOVE_TUTORIAL2") {
				// Repeats once per empty slot until the machine reports full, then moves to the
				// tree tap demo.
				if (nutMachine.IsFull()) {
					Presentation("TREE_TAP");
					yield break;
				}

				List<GadgetConfiguration.GadgetType> currToolboxConfiguration = toolboxGrid.ReturnGadgetTypesInOrder();
				List<GadgetConfiguration.GadgetType> currMachineConfiguration = nutMachine.ReturnGadgetTypesInOrder();

				int correctAnswer = -1;
				int emptySlot = -1;
				for (int i = 0; i < currMachineConfiguration.Count; i++) {
					if (currMachineConfiguration[i] == GadgetConfiguration.GadgetType.NONE) {
						int toolIndex = GadgetConfiguration.GetIndexInToolset(currToolboxConfiguration, (int)GadgetConfiguration.MachineConfiguration.TRYAGAIN, currMachineConfiguration);
						correctAnswer = toolIndex;
						emptySlot = i;

						// Now update the configurations of both the toolset and machine to simulate the preview behavior
						currMachineConfiguration[i] = currToolboxConfiguration[toolIndex];
						currToolboxConfiguration[toolIndex] = GadgetConfiguration.GadgetType.NONE;

						// Break from loop
						i = currMachineConfiguration.Count;
					}
				}

				List<Gadget> gadgetsInToolBox = toolboxGrid.ReturnGadgetsInOrder();
				List<MachineGadget> gadgetsInNutMachine = nutMachine.ReturnGadgetsInOrder();

				Vector3 gadgetInToolBoxCenter = gadgetsInToolBox[correctAnswer].transform.position;

				NGUITools.SetActive(theHandThatIs.gameObject, true);

				theHandThatIs.parent = gadgetsInToolBox[correctAnswer].transform;
				// Local value only; nothing below reads it.
				Vector3 gadgetInNutMachineBoxCenter = theHandThatIs.localPosition;

				// The hand is already a child of the target gadget, so this tweens it onto that
				// gadget from wherever it was.
				TweenPosition handTween = TweenPosition.Begin(theHandThatIs.gameObject, 1.0f, new Vector3(TOOLBOX_CENTEROFFSET_X, TOOLBOX_CENTEROFFSET_Y));
				handTween.ignoreTimeScale = false;

				yield return new WaitForSeconds(1.1f);

				// Create the Skeleton Animation Container
				GameObject skeletonGO = NGUITools.AddChild(gadgetsInToolBox[correctAnswer].gameObject, Resources.Load("Minigames/NutMachine/Gadgets/" + gadgetsInToolBox[correctAnswer].name.Replace("(Clone)", string.Empty) + " MachineGadget") as GameObject);
				skeletonGO.name = "MachineSkeletonAnimation";
				skeletonGO.collider.enabled = false;

				SkeletonAnimation[] gadgetAnimations = skeletonGO.GetComponentsInChildren<SkeletonAnimation>();
				UIEventTrigger[] gadgetEventTriggers = skeletonGO.GetComponentsInChildren<UIEventTrigger>();
				for (int i = 0; i < gadgetEventTriggers.Length; i++)
					gadgetEventTriggers[i].enabled = false;

				MachineGadget machineGadget = null;
				for (int i = 0; i < gadgetAnimations.Length; i++) {
					SkeletonAnimation gadgetAnimation = gadgetAnimations[i];
					if (machineGadget == null) {
						machineGadget = gadgetAnimation.GetComponent<MachineGadget>();
						machineGadget.Init(GameObject.Find("Machine Grid").GetComponent<UIGrid>());
					}

					gadgetAnimation.skeletonDataAsset = Resources.Load("Minigames/NutMachine/SkeletonData/" + machineGadget.skeletonName + (IsRD ? "_RD" : "_HD")) as SkeletonDataAsset;
					gadgetAnimation.Initialize();

					DepthAdjustment gadgetAnimationDepthAdjustment = gadgetAnimation.GetComponent<DepthAdjustment>();
					gadgetAnimationDepthAdjustment.Initialize();
					gadgetAnimationDepthAdjustment.SetDefaultQueue(4000);
				}

				machineGadget.Idle();

				// Hide the Tool from the ToolBox
				UISprite[] sprites = gadgetsInToolBox[correctAnswer].GetComponentsInChildren<UISprite>();
				// Sprites named "hand" stay visible because the hand is now a child of this gadget
				// and would otherwise be hidden with the tool icon.
				foreach (var sprite in sprites) {
					if (sprite.name == "hand")
						sprite.enabled = true;
					else
						sprite.enabled = false;
				}

				// Free up the draggability of the Tool
				// Destroy child by child... Also destroy the slot no.
				foreach (Transform child in gadgetsInNutMachine[emptySlot].transform.parent)
					Destroy(child.gameObject);

				gadgetsInToolBox[correctAnswer].transform.parent = gadgetsInNutMachine[emptySlot].transform.parent;
				toolboxGrid.repositionNow = true;

				TweenPosition gadgetTween = TweenPosition.Begin(gadgetsInToolBox[correctAnswer].gameObject, 1f, gadgetsInToolBox[correctAnswer].GetComponentInChildren<MachineGadget>().SkeletonOffset);
				gadgetTween.ignoreTimeScale = false;

				yield return new WaitForSeconds(1.1f);

				// Check if Empty slots are all filled
				if (nutMachine.EmptySlots() == 1) {
					// The hand fades out when EmptySlots reports 1.
					FadeOutHand();
				}

				theHandThatIs.parent = this.transform;
				gadgetsInToolBox[correctAnswer].transform.localPosition = Vector3.zero;

				MachineGadget[] machineGadgets = gadgetsInToolBox[correctAnswer].GetComponentsInChildren<MachineGadget>();
				for (int i = 0; i < machineGadgets.Length; i++) {
					MachineGadget gadget = machineGadgets[i];

					gadget.ApplyOffset();
					gadget.RunTest();

					DepthAdjustment gadgetAnimationDepthAdjustment = gadget.GetComponent<DepthAdjustment>();
					gadgetAnimationDepthAdjustment.Initialize();
					gadgetAnimationDepthAdjustment.SetDefaultQueue(3005 + i * 15);
				}

				yield return new WaitForSeconds(0.1f);
				Presentation("HAND_MOVE_TUTORIAL2");
			}
			else if (whatToPlay == "TREE_TAP") {
				AudioManager.StopSoundOfType(SoundType.VO);
				// The next SUCCESS while this is set ends the tutorial in RunFinishedRoutine.
				trialRunOn = true;

				// Correct Tool should be fine, so set the tap
				theHandThatIs.SetLocalPosition(mainTree.localPosition.x + 150, mainTree.localPosition.y + 50, 0);
				// Placed 150 right and 50 up from the main tree and hidden until the voice line
				// has run for 1 second.
				NGUITools.SetActive(theHandThatIs.gameObject, false);

				AudioManager.Play("GBW_TN_04");
				yield return new WaitForSeconds(1f);

				NGUITools.SetActive(theHandThatIs.gameObject, true);

				// A short press-and-release motion; when the second tween finishes, FadeOutHand is
				// called.
				TweenPosition handTween = TweenPosition.Begin(theHandThatIs.gameObject, 0.3f, new Vector3(theHandThatIs.localPosition.x + 10 * xratio, theHandThatIs.localPosition.y - 10));
				handTween.ignoreTimeScale = false;

				yield return new WaitForSeconds(0.29f);

				handTween = TweenPosition.Begin(theHandThatIs.gameObject, 0.3f, new Vector3(theHandThatIs.localPosition.x - 10, theHandThatIs.localPosition.y + 10));
				handTween.ignoreTimeScale = false;
				EventDelegate.Add(handTween.onFinished, FadeOutHand, true);

				yield return new WaitForSeconds(0.2f);

				nutMachine.RunMachine(new Acorn(0, 100));
				// The demo starts one acorn itself instead of waiting for a tap.
				nutMachine.ClearRunLock();
			}
			else if (whatToPlay == "START_SUBSEQUENT") {
				// Same drive-in as INTRORUN except that the car is not reset to X 0, and the
				// engine sound is played once after all SFX are stopped.
				ticoCar.SetDefaultRenderQueue(3050);

				ticoCar.Idle();

				carMoveConfiguration["SPEED"] = 2500 * speedratio;     // The transition speed of Car when it's moving in place (brief moment)
				carMoveConfiguration["ENDPOSITION"] = backgroundTexture.width * 0.5f;
				carMoveConfiguration["TYPE"] = "TYPE1";
				carMoveConfiguration["LAST_SCROLL_SPEED"] = currScrollConfiguration["SPEED"];
				carMoveConfiguration["TICO_WALK_TAG"] = true;
				CarMoveToPosition("");

				ResetScrollConfiguration("DEFAULT");

				currScrollConfiguration["SPEED"] = 8000 * speedratio;     //scrollSpeed
				currScrollConfiguration["ACCELERATION"] = 4 * speedratio;   //scrollAcceleration
				currScrollConfiguration["TIMEELAPSED"] = 1f / 256 / timefactor;
				currScrollConfiguration["SCROLL_ACCELERATE"] = -1;
				currScrollConfiguration["STOP_TAG"] = true;
				currScrollConfiguration["READYTOSTOP_TAG"] = false;
				currScrollConfiguration["DISTANCE_OFFSET"] = 0f;
				currScrollConfiguration["CALLBACK_OBJECT"] = this;
				currScrollConfiguration["CALLBACK_SELECTOR"] = "ResetScrollConfiguration";
				currScrollConfiguration["CALLBACK_PARAMETER"] = "RESET_BACKGROUND";
				currScrollConfiguration["READYTOSTOP_CALLBACK_OBJECT"] = this;
				currScrollConfiguration["READYTOSTOP_CALLBACK_SELECTOR"] = "CarMoveToPosition";
				// Subsequent rounds always continue to CONTINUE_SUBSEQUENT when the car arrives.
				currScrollConfiguration["READYTOSTOP_CALLBACK_PARAMETER"] = "CONTINUE_SUBSEQUENT";
				currScrollConfiguration["DELAY"] = 0f;
				ScrollView();

				// Tico Drives In SFX
				AudioManager.StopSoundOfType(SoundType.SFX);
				AudioManager.Play("TM-Tico Drives In_SFX_01", SoundType.SFX);
			}
			else if (whatToPlay == "CONTINUE_SUBSEQUENT") {
				AudioManager.StopSoundOfType(SoundType.VO);

				yield return new WaitForSeconds(AudioManager.Play("GBW_TN_05"));
				// Hands over from the presentation to play prompts.
				Gameplay("INTRO_PROMPT");
			}

			yield return SceneManager.Instance.sync();
		}
		#endregion

		#region Main loop
		private void ToolsHighlight() {
			StartCoroutine("ToolsHighlightRoutine");
		}

		/// <summary>
		/// Highlights the toolbox for 2.1 seconds, pauses 1.8 seconds, then highlights the empty
		/// machine slots for 2.1 seconds.
		/// </summary>
		private IEnumerator ToolsHighlightRoutine() {
			// Highlight the Toolbox
			toolboxGrid.HighlightAll();

			yield return new WaitForSeconds(2.1f);

			// Remove Highlight on the Toolbox
			toolboxGrid.DeHighlightAll();

			yield return new WaitForSeconds(1.8f);

			// Highlight the Machine Empty gadgets
			nutMachine.HighlightEmptySlots();

			yield return new WaitForSeconds(2.1f);

			// Remove Highlight on the EmptySlots
			nutMachine.DeHighlightEmptySlots();

			yield return SceneManager.Instance.sync();
		}

		private void ClearToolsHighlight() {
			// Stops the sequence by name and removes any highlight it had left on.
			StopCoroutine("ToolsHighlightRoutine");

			toolboxGrid.DeHighlightAll();
			nutMachine.DeHighlightAll();
		}

		/// <summary>
		/// Public so other components can start gameplay steps by name.
		/// </summary>
		public void Gameplay(string whatToPlay) {
			StartCoroutine("GameplayRoutine", whatToPlay);
		}

		private IEnumerator GameplayRoutine(string whatToPlay) {
			if (whatToPlay == "INTRO_PROMPT_TUTORIAL") {
				// Clears the trial run: everything is stopped and emptied, one frame passes, then
				// Initialize builds a new configuration with the same level values.
				gameState = GameState.PLAY;
				AudioManager.StopSoundOfType(SoundType.VO);
				AudioManager.StopSoundOfType(SoundType.SFX);

				nutMachine.StopAllRuns();
				nutMachine.RevertToEmpty();

				toolboxGrid.RevertToEmpty();

				yield return null;

				tico.Clear();
				Initialize();
				tico.Idle();

				treeTapLock = true;
				ToolsHighlight();

				StopCoroutine("TimeoutRepeatRoutine");
				// Only one timeout timer runs; it is always stopped by name before being started
				// again.
				StartCoroutine("TimeoutRepeatRoutine", 30f);

				yield return new WaitForSeconds(AudioManager.Play("GBW_TN_06"));

				// Unlocks taps without wiggling the tree.
				ResetTapLockAndWiggleTree(false);
			}
			else if (whatToPlay == "TIMEOUT_KILL") {
				StopCoroutine("TimeoutRepeatRoutine");
			}
			else if (whatToPlay == "INTRO_PROMPT") {
				AudioManager.StopSoundOfType(SoundType.VO);
				gameState = GameState.PLAY;

				yield return new WaitForSeconds(1f);

				string fileName = string.Empty;

				// What does Tico Ask?
				if (nutMachine.HowManySlotsToFill() > 1)
					fileName = "GBW_TN_06";
				else
					fileName = "GBW_TN_07";

				// Highlight and timer start before the line, so the highlight plays during Tico's
				// request.
				ToolsHighlight();

				StopCoroutine("TimeoutRepeatRoutine");
				StartCoroutine("TimeoutRepeatRoutine", 30f);

				yield return new WaitForSeconds(AudioManager.Play(fileName));
				ResetTapLockAndWiggleTree(false);
			}
			else if (whatToPlay == "TIMEOUT_PROMPT") {
				// In CAR_INTERACT, the timeout only repeats the payoff lines.
				if (gameState == GameState.CAR_INTERACT) {
					yield return new WaitForSeconds(AudioManager.Play("GBW_TN_44"));
					AudioManager.Play("GBW_TN_45");
					yield break;
				}

				if (gameState != GameState.PLAY && gameState != GameState.RUN)
					yield break;

				ClearToolsHighlight();

				// In PLAY the prompt depends on how many slots remain (more than one, exactly one,
				// or none, in which case the tree wiggles).
				string fileName = string.Empty;

				// What does Tico Ask?
				if (gameState == GameState.PLAY && nutMachine.HowManySlotsToFill() > 1)
					fileName = "GBW_TN_06";
				else if (gameState == GameState.PLAY && nutMachine.HowManySlotsToFill() == 1)
					fileName = "GBW_TN_07";
				else if (gameState == GameState.PLAY) {
					fileName = "GBW_TN_47";
					treeWiggleCount = 0;
					TreeWiggle(false);
					TreeWiggle(true);
					Invoke("TreeWiggleFalse", 4f);
				}
				else if (gameState == GameState.RUN && nutCounterValue < nutsNeeded) {
					// In RUN the prompt depends on taps so far. Example with nutsNeeded 4: no taps
					// replays GBW_TN_20, one or two taps play GBW_TN_52, three taps play
					// GBW_TN_47B.
					if (nutCounterValue == 0)
						fileName = "GBW_TN_" + (nutsNeeded + 16);
					else if (nutCounterValue < nutsNeeded - 1)
						fileName = "GBW_TN_52";
					else
						fileName = "GBW_TN_47B";

					treeWiggleCount = 0;
					TreeWiggle(false);
					TreeWiggle(true);
					Invoke("TreeWiggleFalse", 4f);
				}
				else yield break;

				AudioManager.StopSoundOfType(SoundType.VO);
				AudioManager.Play(fileName);

				// Only the slot-filling prompts restart the tool highlight sequence.
				if (fileName == "GBW_TN_06" || fileName == "GBW_TN_07") {
					ToolsHighlight();
				}
			}
			else if (whatToPlay == "TIMEOUT_REPEAT") {
				if (gameState != GameState.PLAY && gameState != GameState.RUN && gameState != GameState.CAR_INTERACT)
					yield break;

				// Chooses the next wait: 14 seconds in RUN, 0.5 seconds to poll while a voice line
				// plays or the machine is locked in PLAY. Otherwise, outside RUN with runJustBegan
				// false, it plays the timeout prompt and waits 30 seconds.
				StopCoroutine("TimeoutRepeatRoutine");
				float delay = 30;
				if (gameState == GameState.RUN && runJustBegan) {
					delay = 14;
				}
				else if (AudioManager.IsPlaying(SoundType.VO)) {
					delay = 0.5f;
				}
				else if (gameState == GameState.PLAY && nutMachine.IsLocked()) {
					delay = 0.5f;
				}
				else if (gameState != GameState.RUN && !runJustBegan) {
					Gameplay("TIMEOUT_PROMPT");
				}
				else if (gameState == GameState.RUN) {
					delay = 14;
				}
				StartCoroutine("TimeoutRepeatRoutine", delay);
			}
			else if (whatToPlay == "TIMEOUT_RESET") {
				// Restarts the countdown after player activity: 14 seconds in RUN, 30 otherwise.
				if (gameState != GameState.PLAY && gameState != GameState.RUN && gameState != GameState.CAR_INTERACT)
					yield break;

				StopCoroutine("TimeoutRepeatRoutine");
				float delay;
				if (gameState == GameState.RUN) {
					delay = 14;
				}
				else {
					delay = 30;
				}
				StartCoroutine("TimeoutRepeatRoutine", delay);
			}
			else if (whatToPlay == "POSITION_NOT_EMPTY") {
				// Only answered in PLAY, so late events in other states stay silent.
				if (gameState != GameState.PLAY)
					yield break;

				AudioManager.StopSoundOfType(SoundType.VO);
				AudioManager.Play("GBW_TN_48");
			}
			else if (whatToPlay == "TAP_PROMPT") {
				// Unlocks and wiggles the tree; the spoken tap hint only plays while numOfRounds
				// is 3 or less.
				gameState = GameState.PLAY;

				Gameplay("TIMEOUT_RESET");

				treeTapLock = false;

				treeWiggleCount = 0;
				TreeWiggle(false);
				TreeWiggle(true);
				Invoke("TreeWiggleFalse", 4f);

				if (numOfRounds <= 3) {
					AudioManager.StopSoundOfType(SoundType.VO);
					AudioManager.Play("GBW_TN_47");
				}
			}
			else if (whatToPlay == "CAR_FILL_PROMPT") {
				AudioManager.StopSoundOfType(SoundType.VO);
				gameState = GameState.RUN;

				// Run counting starts fresh for this car; the prompt is GBW_TN_ plus nutsNeeded +
				// 16, e.g. 5 nuts play GBW_TN_21.
				nutCounterForRunFinished = 0;

				yield return new WaitForSeconds(AudioManager.Play("GBW_TN_" + (nutsNeeded + 16)));

				Gameplay("AFTER_CAR_FILL_PROMPT");
			}
			else if (whatToPlay == "AFTER_CAR_FILL_PROMPT") {
				// Ends the runJustBegan block, then unlocks the tree with a wiggle and restarts
				// the 14-second timeout.
				runJustBegan = false;
				ResetTapLockAndWiggleTree(true);
				Gameplay("TIMEOUT_RESET");
			}

			yield return SceneManager.Instance.sync();
		}

		/// <summary>
		/// One pending timeout; when it fires it asks TIMEOUT_REPEAT to decide both the next prompt
		/// and the next wait.
		/// </summary>
		private IEnumerator TimeoutRepeatRoutine(float delay) {
			yield return new WaitForSeconds(delay);
			Gameplay("TIMEOUT_REPEAT");

			yield return SceneManager.Instance.sync();
		}

		private void GameRun(string whatToPlay) {
			// Every GameRun step also forces the state to RUN.
			gameState = GameState.RUN;
			StartCoroutine("GameRunRoutine", whatToPlay);
		}

		private IEnumerator GameRunRoutine(string whatToPlay) {
			if (whatToPlay == "NUT_RUN_COUNT") {
				AudioManager.StopSoundOfType(SoundType.VO);

				tico.StopAllAnimations();
				tico.LipFlap();

				// One per counted tap. Lines ending in "a" are for counts below nutsNeeded and "b"
				// for the final count, e.g. with 3 nuts: 1a, 2a, 3b.
				nutCounterValue++;

				if (nutCounterValue < nutsNeeded)
					yield return new WaitForSeconds(AudioManager.Play("Pritevio_Extra_Counting_Spanish_" + nutCounterValue + "a"));
				else
					yield return new WaitForSeconds(AudioManager.Play("Pritevio_Extra_Counting_Spanish_" + nutCounterValue + "b"));
				GameRun("NUT_RUN_COUNT_EXTRA");
			}
			else if (whatToPlay == "NUT_RUN_COUNT_EXTRA") {
				AudioManager.StopSoundOfType(SoundType.VO);
				tico.Gesture(NGUITools.RandomRange(1, 2));

				if (nutCounterValue < nutsNeeded)
					yield return new WaitForSeconds(AudioManager.Play("Pritevio_Extra_Counting_" + nutCounterValue + "a"));
				else
					yield return new WaitForSeconds(AudioManager.Play("Pritevio_Extra_Counting_" + nutCounterValue + "b"));

				// After the counting line, half the time a random cheer from five lines also
				// plays.
				if (Utilities.RandomBool()) {
					string[] choices = {"GBW_TN_38", "GBW_TN_53", "GBW_TN_54", "GBW_TN_55", "GBW_TN_56"};
					AudioManager.Play(choices.Random());
				}
			}

			yield return SceneManager.Instance.sync();
		}
		#endregion

		#region Action calls
		public void PrefixedAnswerSlotPressed() {
			// Attached to pre-placed slots in AddGadgetsToContainer; only in PLAY with an unlocked
			// machine does it tell the player the slot is taken.
			if (nutMachine.IsLocked() || gameState != GameState.PLAY)
				return;

			AudioManager.StopSoundOfType(SoundType.VO);
			AudioManager.Play("GBW_TN_48");
		}

		public void TicoCarPressed() {
			// Each tap on the car during the payoff plays a kudos animation and restarts the
			// timeout.
			if (gameState == GameState.CAR_INTERACT) {
				GameCarInteract("CAR_INTERACT_KUDOS");
				Gameplay("TIMEOUT_RESET");
			}
		}

		public void TreePressed() {
			if (gameState == GameState.PLAY || gameState == GameState.RUN) {
				if (!runJustBegan) {
					// Refreshes the machine container's depth and alpha before any early return.
					machineSpineContainer.UpdateContainer();
					machineSpineContainer.UpdateAlpha();

					if (gameState == GameState.PLAY) {
						// In PLAY a tap is ignored while any acorn is still inside the machine.
						List<MachineGadget> nutMachineGadgets = nutMachine.ReturnGadgetsInOrder();
						foreach (var g in nutMachineGadgets)
							if (g.currentAcorn != null)
								return;
					}

					// A tap runs only when unlocked, with nuts still needed, and with the first
					// two machine slots free of acorns; the tree then locks until a reset.
					if (!treeTapLock && nutCounterValue < nutsNeeded && nutMachine.ReturnGadgetsInOrder()[0].currentAcorn == null && nutMachine.ReturnGadgetsInOrder()[1].currentAcorn == null) {
						// A preview still playing on the first slot is stopped so the new run
						// starts from it.
						if (gameState == GameState.PLAY && nutMachine.ReturnGadgetsInOrder()[0].IsPreviewPlaying)
							nutMachine.ReturnGadgetsInOrder()[0].StopRun();

						AudioManager.Play("TM-Nut Drops_SFX_01", SoundType.SFX);

						Gameplay("TIMEOUT_RESET");

						TreeWiggle(false);

						treeTapLock = true;
						nutMachine.ClearRunLock();
						nutMachine.RunMachine(new Acorn(0, 100));
						machineIsRunning = true;

						// In RUN every accepted tap is counted, and the tree unlocks again 3
						// seconds later.
						if (gameState == GameState.RUN)
							GameRun("NUT_RUN_COUNT");

						// Once the tap count reaches nutsNeeded, the tree stays locked for the
						// rest of the round.
						if (nutCounterValue >= nutsNeeded) return;

						if (gameState == GameState.RUN)
							Invoke("ResetTapLockAndWiggleTreeTrue", 3f);
					}
				}
			}
		}

		public static bool IsToolDraggingAllowed() {
			// Dragging tools is allowed only in PLAY, after the first-run prompts, and while no
			// run is in progress.
			return NutMachineView.instance.gameState == GameState.PLAY && !NutMachineView.instance.runJustBegan && !NutMachineView.instance.machineIsRunning;
		}

		private void GameCarInteract(string whatToPlay) {
			// The REWARDS step also passes through here, so the state is CAR_INTERACT while
			// rewards are given.
			gameState = GameState.CAR_INTERACT;
			StartCoroutine("GameCarInteractRoutine", whatToPlay);
		}

		private IEnumerator GameCarInteractRoutine(string whatToPlay) {
			if (whatToPlay == "CAR_INTERACT_PROMPT") {
				payoffposition = 0;

				AudioManager.StopSoundOfType(SoundType.VO);

				Gameplay("TIMEOUT_RESET");

				// The two payoff lines play only once across sessions, since payoffPlayed is
				// saved.
				if (!payoffPlayed) {
					payoffPlayed = true;

					yield return new WaitForSeconds(AudioManager.Play("GBW_TN_44"));
					AudioManager.Play("GBW_TN_45");
				}
			}
			else if (whatToPlay == "CAR_INTERACT_KUDOS") {
				int choice = NGUITools.RandomRange(1, 3);

				// A new payoff starts only when the car is not animating or is idling.
				if (!ticoCar.IsPlaying || (ticoCar.IsPlaying && ticoCar.IsIdle)) {
					while (choice == payoffposition)
						choice = NGUITools.RandomRange(1, 3);

					payoffposition = choice;

					ticoCar.Payoff(choice);

					// Payoff 1 delays its sound by half a second after the animation starts.
					if (choice == 1)
						yield return new WaitForSeconds(0.5f);

					AudioManager.Play("TM-Payoff-" + choice + "_SFX_01", SoundType.SFX);
				}
			}
			else if (whatToPlay == "REWARDS") {
				Gameplay("TIMEOUT_RESET");
				AudioManager.StopSoundOfType(SoundType.VO);

				numOfRounds ++;

				// Update stars earned
				float score_curr_session = (float)numWrongAnswers / (numWrongAnswers + noOfToolsInMachine);
				// Score is wrong answers over wrong plus machine tools, e.g. 1 wrong with 4 tools
				// gives 0.2; it is averaged with the previous round's score before that score is
				// replaced.
				float average_score = (score_last_session + score_curr_session) / 2;

				score_lastbutone_session = score_last_session;
				score_last_session = score_curr_session;

				// Stars come every second round: average below 0.1 gives 3, below 0.3 gives 2,
				// otherwise 1. Below 0.5 the level rises (max 3), above 0.8 it falls (min 1), e.g.
				// an average of 0.15 gives 2 stars and a level up.
				if (numOfRounds % 2 == 0) {                // Earn a star every two sessions
					if (average_score < 0.1f)
						starsEarned = 3;
					else if (average_score < 0.3f)
						starsEarned = 2;
					else
						starsEarned = 1;
					MinigameManager.Instance.EarnStar(starsEarned);
					starsEarned = 0;

					// Update Difficult according to average score
					if (average_score < 0.5f)
						gameLevel = Mathf.Min(gameLevel + 1, 3);
					else if (average_score > 0.8f)
						gameLevel = Mathf.Max(gameLevel - 1, 1);

					AudioManager.StopSoundOfType(SoundType.SFX);
					gameState = GameState.OFF;
					// Even rounds end the session here; odd rounds go straight to another round
					// through PlayAgain.
					MinigameManager.Instance.GameCompleted();
				}
				else
					PlayAgain();
			}

			yield return SceneManager.Instance.sync();
		}

		/// <summary>
		/// Same building order as Start, but the presentation is START_SUBSEQUENT, with no
		/// tutorial.
		/// </summary>
		private void InitScene() {
			SetupLevel();
			Initialize();
			gameState = GameState.PRESENTATION;

			Presentation("START_SUBSEQUENT");
		}

		private void DonePressed() {
			Gameplay("TIMEOUT_KILL");
			GameCarInteract("REWARDS");
		}

		private void PlayAgain() {
			// Moves the scenery and car back under this view, undoing the re-parenting done in
			// CAR_REVERSE, so the next drive-in positions them relative to the view again.
			toolbar.transform.parent.parent = this.transform;
			gadgetPlayArea.transform.parent = this.transform;

			mainTree.parent = this.transform;
			tree1.parent = this.transform;
			tree2.parent = this.transform;

			ticoCar.transform.parent = this.transform;

			StartCoroutine("PlayAgainRoutine");
		}

		private IEnumerator PlayAgainRoutine() {
			ClearLevel();

			// One frame between clearing and rebuilding, so destroyed gadgets are gone before new
			// ones are added.
			yield return null;

			InitScene();

			yield return SceneManager.Instance.sync();
		}
		#endregion

		#region Scroll Animation
		/// <summary>
		/// One scroll step per call; ScrollViewRoutine schedules the next call with Invoke until
		/// the speed reaches 0.
		/// </summary>
		private void ScrollView() {
			StartCoroutine("ScrollViewRoutine");
		}

		private IEnumerator ScrollViewRoutine() {
			// Every value is read from a copy; the shared dictionary is replaced at the end of the
			// step.
			Dictionary<string, System.Object> currConfigurationDictionary =
				new Dictionary<string, System.Object>(currScrollConfiguration);

			// If there is delay
			float delay = currConfigurationDictionary.ContainsKey("DELAY") ? (float)currConfigurationDictionary["DELAY"] : 0f;
			// A delay is used once: it is set to 0 in the shared dictionary and the step is
			// invoked again after the delay, e.g. 1 second for CAR_REVERSE.
			if (delay > 0f) {
				currScrollConfiguration["DELAY"] = 0f;
				Invoke("ScrollView", delay);
				yield break;
			}

			float stopSpeed = currConfigurationDictionary.ContainsKey("STOPSPEED") ? (float)currConfigurationDictionary["STOPSPEED"] : 0f;
			float speed = (float)currConfigurationDictionary["SPEED"];
			float acceleration = (float)currConfigurationDictionary["ACCELERATION"];
			float dt = (float)currConfigurationDictionary["TIMEELAPSED"];
			int scrollAccelerate = (int)currConfigurationDictionary["SCROLL_ACCELERATE"];
			bool stopTag = (bool)currConfigurationDictionary["STOP_TAG"];
			// These keys are read with direct casts, so they must exist. ResetScrollConfiguration
			// writes them all, and every step writes them back.
			bool readyForReadyToStopTag = (bool)currConfigurationDictionary["READYFORREADYTOSTOP_TAG"];
			bool readyToStopTag = (bool)currConfigurationDictionary["READYTOSTOP_TAG"];
			float distanceToStop = (float)currConfigurationDictionary["DISTANCETOSTOP"];
			float distanceOffset = (float)currConfigurationDictionary["DISTANCE_OFFSET"];
			bool forwardTag = (bool)currConfigurationDictionary["FORWARD_TAG"];
			bool backwardTag = (bool)currConfigurationDictionary["BACKWARD_TAG"];
			bool isRunning = true;
			string callbackSelector = (string)currConfigurationDictionary["CALLBACK_SELECTOR"];
			NutMachineView callbackObject = (NutMachineView)currConfigurationDictionary["CALLBACK_OBJECT"];
			string callbackParameter = (string)currConfigurationDictionary["CALLBACK_PARAMETER"];
			string readyToStopCallbackSelector = (string)currConfigurationDictionary["READYTOSTOP_CALLBACK_SELECTOR"];
			NutMachineView readyToStopCallbackObject = (NutMachineView)currConfigurationDictionary["READYTOSTOP_CALLBACK_OBJECT"];
			string readyToStopCallbackParameter = (string)currConfigurationDictionary["READYTOSTOP_CALLBACK_PARAMETER"];

			// Distance moved this step, e.g. speed 13600 with dt 1/768 gives about 17.7 units.
			float distanceToMove = speed * dt + 0.5f * acceleration * dt * dt;
			float speedSign = 0;
			if (speed > 0)
				speedSign = 1;
			else if (speed < 0)
				speedSign = -1;
			// In the stopping phase the remaining distance shrinks by each step's distance and
			// snaps to 0 below 1.
			if (readyToStopTag)
				distanceToStop -= distanceToMove;
			if (distanceToStop < 1)
				distanceToStop = 0;

			// visible gadgetPlayArea, toolbar, mainTreeTop

			if (distanceToStop != 0) {
				// While a stop distance remains, the play area, toolbar, machine and trees are
				// shown.
				machineSpineContainer.alpha = 1;
				gadgetPlayArea.alpha = 1;
				toolbar.panel.alpha = 1;
				mainTreeWidget.alpha = 1;
				tree1Widget.alpha = 1;
				tree2Widget.alpha = 1;
			}

			// With the car under the background (reverse and payoff), the car and scenery all
			// shift left by this step's distance while distance remains; afterwards only scenery
			// keeps moving.
			if (ticoCar.transform.parent == background && distanceToStop > 0) {
				ticoCar.transform.ShiftLocalX(-distanceToMove);
				toolbar.parent.transform.ShiftLocalX(-distanceToMove);
				gadgetPlayArea.transform.ShiftLocalX(-distanceToMove);
				mainTree.ShiftLocalX(-distanceToMove);
				tree1.ShiftLocalX(-distanceToMove);
				tree2.ShiftLocalX(-distanceToMove);
			}
			else if (ticoCar.transform.parent == background) {
				// Scenery is hidden once the main tree passes -2500; PAYOFF waits for the
				// machine's alpha to reach 0 before showing Done.
				if (mainTree.localPosition.x < -2500f) {
					machineSpineContainer.alpha = 0;
					gadgetPlayArea.alpha = 0;
					toolbar.panel.alpha = 0;
					mainTreeWidget.alpha = 0;
					tree1Widget.alpha = 0;
					tree2Widget.alpha = 0;
				}

				toolbar.parent.transform.ShiftLocalX(-distanceToMove);
				gadgetPlayArea.transform.ShiftLocalX(-distanceToMove);
				mainTree.ShiftLocalX(-distanceToMove);
				tree1.ShiftLocalX(-distanceToMove);
				tree2.ShiftLocalX(-distanceToMove);
			}
			else if (!stopTag || readyForReadyToStopTag || readyToStopTag) {
				// With the car under the view (drive-in), scenery is placed at the remaining
				// distance plus its layout X, so it slides in and settles on layout when the
				// distance reaches 0, e.g. tree1 ends at 764 with five tools.
				toolbar.parent.transform.SetLocalX(distanceToStop - this.transform.localPosition.x);
				if (noOfToolsInMachine == 4) {
					gadgetPlayArea.transform.SetLocalX(distanceToStop + GADGETPLAYAREA4_X*2);
					mainTree.SetLocalX(distanceToStop + MAINTREE_4_OFFSETX*2);
					tree1.SetLocalX(distanceToStop + TREE1_4_X*2);
					tree2.SetLocalX(distanceToStop + TREE2_4_X*2);
				}
				else if (noOfToolsInMachine == 5) {
					gadgetPlayArea.transform.SetLocalX(distanceToStop + GADGETPLAYAREA_X*2);
					mainTree.SetLocalX(distanceToStop);
					tree1.SetLocalX(distanceToStop + TREE1_X*2);
					tree2.SetLocalX(distanceToStop + TREE2_X*2);
				}
			}

			Rect rect = backgroundTexture.uvRect;

			// The background texture scrolls through its UV rect by distance/1000 per step, e.g.
			// 17.7 units moves it 0.0177. It wraps to 0 outside -1..1.
			rect.x += distanceToMove/1000;

			if (rect.x > 1 || rect.x < -1) {
				rect.x = 0;
			}

			backgroundTexture.uvRect = rect;
			// Helper for the stop distance. With positive speed and the background at half its
			// width, offset equals the width.
			float offset = speedSign * (background.localPosition.x - backgroundTexture.width * 0.5f) + backgroundTexture.width;

			// Stopping runs in phases: the first step with STOP_TAG arms it. The next step sets
			// the stop distance and the ready-to-stop flag, switches the car to TYPE2 and fires
			// the ready-to-stop callback.
			if (stopTag && !readyForReadyToStopTag) {
				readyForReadyToStopTag = true;
				stopTag = true;		// stopTag is not reset to false
			}
			else if (stopTag && readyForReadyToStopTag && !readyToStopTag) {
				// Prepare for Car Moving to end position
				ticoCar.Wave();

				// Set terminating point
				distanceToStop = speedSign * (backgroundTexture.width + offset + distanceOffset);
				// The stop distance is speed sign times (width + offset + distance offset); e.g.
				// with the background at half its width and no offset it is twice the width.
				readyToStopTag = true;
				stopTag = false;
				readyForReadyToStopTag = false;

				// Setup scroll circumstances
				scrollAccelerate = 0;
				distanceOffset = 0.0f;
				// Written into the shared dictionary before the callback, so a CarMoveToPosition
				// started by it reads the new stop distance.
				currScrollConfiguration["DISTANCETOSTOP"] = distanceToStop;
				carMoveConfiguration["TYPE"] = "TYPE2";

				if (readyToStopCallbackObject != null) {
					if (readyToStopCallbackParameter != string.Empty)
						readyToStopCallbackObject.SendMessage(readyToStopCallbackSelector, readyToStopCallbackParameter);
					else
						readyToStopCallbackObject.SendMessage(readyToStopCallbackSelector);
				}
			}
			else if (stopTag && readyToStopTag) {
				stopTag = false;
			}
			Dictionary<string, System.Object> configDictionary = new Dictionary<string, System.Object>();

			// Forward mode (car reverse): while distance remains, speed grows by 15% per step, and
			// acceleration is set to reach the stop speed exactly at the stop distance, a = (vs² -
			// v²) / (2d).
			if (forwardTag) {
				if (distanceToStop > 1) {
					if (!AudioManager.IsPlaying("TM-Car Engine Revving_SFX_01", SoundType.SFX))
						AudioManager.Play("TM-Car Engine Revving_SFX_01", SoundType.SFX);
					// Right motion
					float newspeed = speed + acceleration * dt;
					speed = 1.15f * newspeed;	// Cater for the distance moved
					acceleration = (stopSpeed * stopSpeed - speed * speed) / (2 * distanceToStop);
				}
				else {
					speed = 0;
					acceleration = 0;
					scrollAccelerate = 0;
					readyToStopTag = false;
					stopTag = false;
				}
				// Forward motion ends when speed falls to 0, or when it reaches a positive stop
				// speed.
				if (speed <= 0) {
					acceleration = 0;
					speed = 0;
					forwardTag = false;		//Stop the Engine
					isRunning = false;
				}
				if (speed >= stopSpeed && stopSpeed > 0) {
					acceleration = 0;
					speed = 0;
					forwardTag = false;
					isRunning = false;
				}
			}
			else if (backwardTag) {
				if (distanceToStop < 1) {
					// Left motion
					float newspeed = speed + acceleration * dt;
					acceleration = (stopSpeed * stopSpeed - speed * speed) / (2 * distanceToStop);
					acceleration /= 1.2f;
					speed = 1.15f * newspeed;       // Cater for the distance moved
				}
				else {
					speed = 0;
					acceleration = 0;
					scrollAccelerate = 0;
					readyToStopTag = false;
					stopTag = false;
				}
				if (speed >= 0) {
					acceleration = 0;
					speed = 0;
					forwardTag = false;		//Stop the Engine
					isRunning = false;
				}
				if (speed <= stopSpeed && stopSpeed < 0) {
					acceleration = 0;
					speed = 0;
					forwardTag = false;
					isRunning = false;
				}
			}
			else {
				// Acceleration
				if (!readyToStopTag) {
					// Free scroll: speed is capped by zeroing acceleration above 1500 * 1.7 = 2550
					// unless SCROLL_ACCELERATE is negative, and a negative SCROLL_ACCELERATE
					// forces a deceleration of 4096 * 1.7 = 6963.2 per second.
					speed += acceleration * dt;

					// TimeElapsed is not good enough. Use the distanceToMove by speed alone
					if (speed > 1500 * speedratio && scrollAccelerate >= 0) {
						acceleration = 0;
					}
					else if (scrollAccelerate > 0) {
						acceleration = 1.1f * acceleration;
					}
					if (scrollAccelerate < 0) {	// Identify if we stop on our own
						acceleration = -4096 * speedratio;
					}
				}
				else {
					// ReadyToStopTag is only used when player is manually scrolling/dragging the background
					scrollAccelerate = -1;

					if (distanceToStop > 1) {
						float newspeed = speed + acceleration * dt;
						// Braking is chosen so speed reaches 0 as distance reaches 0, e.g. v =
						// 13600 and d = 2000 give a = -46240.
						acceleration = -1 * speed * speed / (2 * distanceToStop);
						speed = newspeed;
					}
					else {
						speed = 0;
						acceleration = 0;
						scrollAccelerate = 0;
						readyToStopTag = false;
						stopTag = false;
						readyForReadyToStopTag = false;
						isRunning = false;
					}
				}
				// Stopping criteria
				if (speed <= 0) {
					// Free scrolling stops as soon as speed is no longer positive.
					acceleration = 0;
					speed = 0;
					isRunning = false;
				}
			}

			// STOPSPEED and DELAY are not copied, so later steps read STOPSPEED as 0 and DELAY as
			// absent.
			configDictionary["SPEED"] = speed;
			configDictionary["ACCELERATION"] = acceleration;
			configDictionary["TIMEELAPSED"] = 1f/256 / timefactor;
			configDictionary["SCROLL_ACCELERATE"] = scrollAccelerate;
			configDictionary["STOP_TAG"] = stopTag;
			configDictionary["READYFORREADYTOSTOP_TAG"] = readyForReadyToStopTag;
			configDictionary["READYTOSTOP_TAG"] = readyToStopTag;
			configDictionary["DISTANCETOSTOP"] = distanceToStop;
			configDictionary["DISTANCE_OFFSET"] = distanceOffset;
			configDictionary["FORWARD_TAG"] = forwardTag;
			configDictionary["BACKWARD_TAG"] = backwardTag;
			configDictionary["IS_RUNNING"] = isRunning;
			configDictionary["CALLBACK_OBJECT"] = callbackObject;
			configDictionary["CALLBACK_SELECTOR"] = callbackSelector;
			configDictionary["CALLBACK_PARAMETER"] = callbackParameter;
			configDictionary["READYTOSTOP_CALLBACK_OBJECT"] = readyToStopCallbackObject;
			configDictionary["READYTOSTOP_CALLBACK_SELECTOR"] = readyToStopCallbackSelector;
			configDictionary["READYTOSTOP_CALLBACK_PARAMETER"] = readyToStopCallbackParameter;
			currScrollConfiguration = configDictionary;

			if (speed == 0) {
				ticoCar.ChangeImage(true);
				// On stop the car is shown in its other image at queue 3014, and the final
				// callback runs with its parameter, or without one if the parameter is empty.
				ticoCar.SetDefaultRenderQueue(3014);

				if (callbackObject != null) {
					if (callbackParameter != string.Empty)
						callbackObject.SendMessage(callbackSelector, callbackParameter);
					else
						callbackObject.SendMessage(callbackSelector);
				}
				yield break;
			}

			// The next step is scheduled after dt, so the scroll runs at about 768 steps per
			// second, limited by frame rate.
			Invoke("ScrollView", dt);

			yield return SceneManager.Instance.sync();
		}

		private void CarMoveToPosition(string whatToDo) {
			StartCoroutine("CarMoveToPositionRoutine", whatToDo);
		}

		/// <summary>
		/// Car stepping driven by the scroll. TYPE1 only adjusts the car's speed by one sixteenth
		/// of each change in scroll speed and does not move the car; it loops every dt until
		/// ScrollViewRoutine switches to TYPE2.
		/// </summary>
		private IEnumerator CarMoveToPositionRoutine(string whatToDo) {
			Dictionary<string, System.Object> configurationDictionary =
				new Dictionary<string, System.Object>(currScrollConfiguration);

			float dt = (float)configurationDictionary["TIMEELAPSED"];
			float scrollSpeed = (float)configurationDictionary["SPEED"];
			float scrollDistanceToStop = (float)configurationDictionary["DISTANCETOSTOP"];

			float carSpeed = (float)carMoveConfiguration["SPEED"];
			// Remaining distance starts as minus the car's X, and the target is added below.
			float carDistanceToStop = -ticoCar.transform.localPosition.x;
			float carDistanceToMove = 0;

			if ((string)carMoveConfiguration["TYPE"] == "TYPE1") {
				float endPosition = (float)carMoveConfiguration["ENDPOSITION"];

				carDistanceToStop += endPosition;

				float lastscrollSpeed = (float)carMoveConfiguration["LAST_SCROLL_SPEED"];
				carDistanceToMove = carSpeed * dt;
				carSpeed += (scrollSpeed - lastscrollSpeed) / 16.0f;

				carMoveConfiguration["SPEED"] = carSpeed;
				carMoveConfiguration["LAST_SCROLL_SPEED"] = scrollSpeed;
			}
			else {
				// TYPE2 target is CAR_X * 2 = 1032. When the scroll has stopped, or is within 2 of
				// stopping, the car jumps the rest of the way.
				carDistanceToStop += CAR_X*2;
				if (scrollSpeed == 0 || scrollDistanceToStop > 0 && scrollDistanceToStop < 2) {
					carDistanceToMove = carDistanceToStop;
					carSpeed = 0;
				}
				else if (scrollDistanceToStop != 0) {
					carDistanceToMove = carSpeed * dt;
					// Speed moves towards the value that makes the car arrive when the scroll
					// stops, blended with the old speed, e.g. remaining 500, scroll 10000 over
					// 2000 and car 2000 give (2500 + 4000) / 3 ≈ 2167.
					carSpeed = (carDistanceToStop * scrollSpeed / scrollDistanceToStop + 2 * carSpeed) / 3.0f;
				}
				else {
					carDistanceToMove = 0;
					carSpeed = 0;
				}

				carMoveConfiguration["SPEED"] = carSpeed;
				ticoCar.transform.ShiftLocalX(carDistanceToMove);

				// Within a quarter of the background width, the pending presentation step fires
				// once (whatToDo becomes DONE_CALLING) and Tico waits off to the right of the car.
				if (carDistanceToStop < backgroundTexture.width/4) {
					if (whatToDo == "START_TUTORIAL" || whatToDo == "CONTINUE_SUBSEQUENT")
						Presentation(whatToDo);

					whatToDo = "DONE_CALLING";

					tico.transform.localPosition = new Vector2(backgroundTexture.width + (ticoCar.collider as BoxCollider).size.x / 2, ticoCar.transform.localPosition.y);

					// On arrival, or once the car has stopped while TICO_WALK_TAG is still set,
					// the tag is cleared so Tico's reveal and walk run only once. Tico appears
					// after 1 second, then after 2 more the funnel opens and Tico walks to (884,
					// -257).
					if (carDistanceToStop <= carDistanceToMove || (carSpeed == 0 && (bool)carMoveConfiguration["TICO_WALK_TAG"])) {
						carMoveConfiguration["TICO_WALK_TAG"] = false;
						tico.transform.localPosition = new Vector2(backgroundTexture.width + (ticoCar.collider as BoxCollider).size.x / 2, ticoCar.transform.localPosition.y);

						yield return new WaitForSeconds(1f);

						tico.Show();

						yield return new WaitForSeconds(2f);

						carFunnel.enabled = true;
						ticoCar.ChangeImage(false);
						AudioManager.StopSoundOfType(SoundType.SFX);

						// Walk down and stand beside funnel
						tico.Walk("LEFT");
						TweenPosition tween = TweenPosition.Begin(tico.gameObject, 2.0f, new Vector3(TICO_X*2, TICO_Y*-2));
						tween.ignoreTimeScale = false;
						EventDelegate.Add(tween.onFinished, tico.Idle, true);
					}
				}
			}

			// Keeps stepping every dt until the remaining distance is covered.
			if (carDistanceToStop > carDistanceToMove) {
				yield return new WaitForSeconds(dt);
				CarMoveToPosition(whatToDo);
			}

			yield return SceneManager.Instance.sync();
		}

		private void ResetScrollConfiguration(String whatToDo) {
			// Stops any running scroll step and its pending Invoke first, then writes every key
			// ScrollViewRoutine casts. Used as a scroll callback with RESET_BACKGROUND; only
			// CAR_STOPANIMATIONS does anything extra.
			StopCoroutine("ScrollViewRoutine");
			CancelInvoke("ScrollView");

			// Reset the configuration back to default first
			currScrollConfiguration["DELAY"] = 0f;
			currScrollConfiguration["SPEED"] = 0f;
			currScrollConfiguration["ACCELERATION"] = 0f;
			currScrollConfiguration["TIMEELAPSED"] = 1f/256 / timefactor;
			currScrollConfiguration["SCROLL_ACCELERATE"] = 0;
			currScrollConfiguration["STOP_TAG"] = false;
			currScrollConfiguration["READYFORREADYTOSTOP_TAG"] = false;
			currScrollConfiguration["READYTOSTOP_TAG"] = false;
			currScrollConfiguration["DISTANCETOSTOP"] = 0f;
			currScrollConfiguration["STOPSPEED"] = 0f;
			currScrollConfiguration["DISTANCE_OFFSET"] = 0f;
			currScrollConfiguration["FORWARD_TAG"] = false;
			currScrollConfiguration["BACKWARD_TAG"] = false;
			currScrollConfiguration["IS_RUNNING"] = false;
			currScrollConfiguration["CALLBACK_OBJECT"] = null;
			currScrollConfiguration["CALLBACK_SELECTOR"] = null;
			currScrollConfiguration["CALLBACK_PARAMETER"] = string.Empty;
			currScrollConfiguration["READYTOSTOP_CALLBACK_OBJECT"] = null;
			currScrollConfiguration["READYTOSTOP_CALLBACK_SELECTOR"] = null;
			currScrollConfiguration["READYTOSTOP_CALLBACK_PARAMETER"] = string.Empty;

			if (whatToDo == "CAR_STOPANIMATIONS")
				ticoCar.StopAllAnimations();
		}

		/// <summary>
		/// Callback named by CAR_REVERSE; clears the scroll state before PAYOFF starts a new
		/// scroll.
		/// </summary>
		private void AfterCarReverse() {
			ResetScrollConfiguration("DEFAULT");
			EndRound("PAYOFF");
		}
		#endregion

		#region Manipulation Of Game Objects and Reference

		private void ClearLevel() {
			// Saves first; SaveLevel also marks the session as no longer a new power-on.
			SaveLevel();
			AudioManager.ClearAudio();

			nutMachine.StopAllRuns();
			nutMachine.RevertToEmpty();
			nutMachine.Clear();
			toolboxGrid.RevertToEmpty();
			toolboxGrid.Clear();
			prefixedAnswerSlots.Clear();
			machineGadgetNameArray.Clear();
			toolboxGadgetNameArray.Clear();

			ticoCar.StopAllAnimations();
			ticoCar.Clear();

			tico.StopAllAnimations();
			tico.Clear();
		}

		private void ClearScene() {
			ClearLevel();
			currScrollConfiguration.Clear();
		}

		private void Shutdown() {
			// OFF stops timeout prompts and tap handling from acting after the scene is cleared.
			gameState = GameState.OFF;
			ClearScene();
			StopCoroutine("ScrollViewRoutine");
		}

		private void Initialize() {
			AudioManager.ClearAudio();
			AudioManager.PlayLoop("nutmachineThemeLoop", SoundType.MUSIC);

			ResetScrollConfiguration("DEFAULT");

			// The machine gets one slot more than its tool count, for the car. Names are generated
			// before the containers are filled, and the toolbox is filled before the machine.
			nutMachine.Initialize(noOfToolsInMachine + 1, this,false ,IsRD);
			SetGadgetNamesArray();

			AddGadgetsToContainer("toolbox");
			AddGadgetsToContainer("machine");
		}

		private void AddGadgetsToContainer(string containerName) {
			List<string> containerNameArray;
			if (containerName == "toolbox")
				containerNameArray = toolboxGadgetNameArray;
			else if (containerName == "machine")
				containerNameArray = machineGadgetNameArray;
			else return;

			// Used as the slot index and written as the slot parent's name, which wrong-answer
			// handling keeps when it swaps a slot.
			int gadgetIndex = 0;

			foreach (var gadgetString in containerNameArray) {
				// Exclude "car"
				if (gadgetString != "car" && gadgetString != string.Empty && containerName == "toolbox") {
					NGUITools.AddChild(toolboxGrid.gameObject, Resources.Load("Minigames/NutMachine/Gadgets/" + gadgetString) as GameObject);
				}
				else if (gadgetString != "car") {
					// For the machine, indexes in prefixedAnswerSlots get the named gadget's full
					// animated prefab, with a press warning and a PrefixedDragDropSurface. Other
					// indexes get a FREE slot, and "car" gets the CAR prefab.
					if (prefixedAnswerSlots.Contains(gadgetIndex)) {       // Prefixed gadget
						GameObject skeletonGO = NGUITools.AddChild(machineGrid.gameObject, Resources.Load("Minigames/NutMachine/Gadgets/" + gadgetString + " MachineGadget") as GameObject);

						SkeletonAnimation[] gadgetAnimations = skeletonGO.GetComponentsInChildren<SkeletonAnimation>();

						MachineGadget machineGadget = null;
						for (int i = 0; i < gadgetAnimations.Length; i++) {
							SkeletonAnimation gadgetAnimation = gadgetAnimations[i];
							if (machineGadget == null) {
								machineGadget = gadgetAnimation.GetComponent<MachineGadget>();
								machineGadget.Init(machineGrid);
								gadgetAnimation.transform.parent.name = gadgetIndex.ToString();

								// Add a PrefixedAnswerSlotPressed Callback
								gadgetAnimation.transform.parent.GetComponent<UIEventTrigger>().onPress.Add(new EventDelegate(PrefixedAnswerSlotPressed));

								// Add a Drag Drop Surface that gives a warning when it's dragged
								gadgetAnimation.transform.parent.gameObject.AddComponent<PrefixedDragDropSurface>().nutMachineView = this;
							}

							// Skeleton data is loaded per gadget as its skeleton name plus _RD or
							// _HD.
							gadgetAnimation.skeletonDataAsset = Resources.Load("Minigames/NutMachine/SkeletonData/" + machineGadget.skeletonName + (IsRD ? "_RD" : "_HD")) as SkeletonDataAsset;
							gadgetAnimation.Initialize();

							DepthAdjustment gadgetAnimationDepthAdjustment = gadgetAnimation.GetComponent<DepthAdjustment>();
							gadgetAnimationDepthAdjustment.Initialize();
							gadgetAnimationDepthAdjustment.SetDefaultQueue(3005 + i * 15);
							gadgetAnimation.Initialize();
						}

						machineGadget.Idle();

						machineSpineContainer.UpdateContainer();
						machineSpineContainer.UpdateAlpha();
					}
					else {                                           // Free Slot and Normal Gadget
						MachineGadget machineGadget = NGUITools.AddChild(machineGrid.gameObject, Resources.Load("Minigames/NutMachine/Gadgets/" + "FREE MachineGadget") as GameObject).GetComponentInChildren<MachineGadget>();
						machineGadget.transform.parent.name = gadgetIndex.ToString();
						machineGadget.Init(machineGrid);
					}
				}
				// Add Car Outside
				else if (gadgetString == "car") {
					MachineGadget machineGadget = NGUITools.AddChild(machineGrid.gameObject, Resources.Load("Minigames/NutMachine/Gadgets/" + "CAR MachineGadget") as GameObject).GetComponentInChildren<MachineGadget>();
					machineGadget.transform.parent.name = gadgetIndex.ToString();
					machineGadget.Init(machineGrid);
				}

				gadgetIndex++;
			}
			machineGrid.Reposition();

			// Reposition ToolboxGrid pop-in immediately
			toolboxGrid.animateSmoothly = false;
			// The toolbox snaps into place without animating, then smooth animation is turned back
			// on for later moves.
			toolboxGrid.Reposition();
			toolboxGrid.animateSmoothly = true;
		}

		private void SetGadgetNamesArray() {
			List<GadgetConfiguration.GadgetType> patternArray = null;
			List<GadgetConfiguration.GadgetType> tempMachineConfiguration = new List<GadgetConfiguration.GadgetType>();
			List<GadgetConfiguration.GadgetType> tempToolSet = null;
			// Retries the whole random pattern until GetToolSet finds a toolbox for it. The
			// pattern has tools + 1 entries, and every index marked FREE is recorded as a
			// pre-placed slot.
			while (tempToolSet == null) {
				patternArray = GadgetConfiguration.RandomPatternArray(noOfToolsInMachine+1,noOfPrefixedSlots+1, true);

				prefixedAnswerSlots.Clear();
				for (int i = 0; i < patternArray.Count; i++) {
					if (patternArray[i] == GadgetConfiguration.GadgetType.FREE) {
						prefixedAnswerSlots.Add(i);
					}
				}

				tempMachineConfiguration = GadgetConfiguration.RandomPreFixedSlotConfigurationForPatternArray(patternArray, GadgetConfiguration.GadgetType.HH);
				tempToolSet = GadgetConfiguration.GetToolSet(noOfToolsInToolBox, difficulty, tempMachineConfiguration);
			}

			// Generate Tool Configuration from Tool Names
			// Prevent 3 Identical Names from popping up in the toolboxGadgetNameArray
			toolboxGadgetNameArray.Clear();
			for (int i = 0; i < tempToolSet.Count; i++) {
				String gadgetName;
				List<string> gadgetNames;
				int gadgetNameCount = 0;

				if (tempToolSet[i] == GadgetConfiguration.GadgetType.HH) {
					gadgetNames = gadgetHH_Names;
				}
				else if (tempToolSet[i] == GadgetConfiguration.GadgetType.HL) {
					gadgetNames = gadgetHL_Names;
				}
				else if (tempToolSet[i] == GadgetConfiguration.GadgetType.LH) {
					gadgetNames = gadgetLH_Names;
				}
				else if (tempToolSet[i] == GadgetConfiguration.GadgetType.LL) {
					gadgetNames = gadgetLL_Names;
				}
				else {
					// Non-tool types keep their position as an empty name so indexes line up with
					// the tool set.
					toolboxGadgetNameArray.Add(string.Empty);
					continue;
				}
				gadgetName = gadgetNames.Random();

				// Prevent three identical gadget selections
				do {
					// Pick another name if this one is already there twice
					if (gadgetNameCount > 1)
						gadgetName = gadgetNames.Random();
					// A name already present twice is redrawn, so no toolbox name appears three
					// times; each redraw recounts from zero.
					gadgetNameCount = 0;

					// Count the existing toolboxGadgetName --> 0, 1 or 2 here
					if (toolboxGadgetNameArray.Contains(gadgetName)) {
						for (int j = 0; j < toolboxGadgetNameArray.Count; j++) {
							if (toolboxGadgetNameArray[j] == gadgetName) {
								gadgetNameCount++;
							}
						}
					}
				} while (gadgetNameCount > 1);

				toolboxGadgetNameArray.Add(gadgetName);
			}

			machineGadgetNameArray.Clear();

			for (int i = 0; i < tempMachineConfiguration.Count; i++) {
				GadgetConfiguration.GadgetType tempGadget = tempMachineConfiguration[i];
				// Machine names are drawn until they are distinct within the machine, and the last
				// entry is always "car".
				if (i != tempMachineConfiguration.Count - 1) {           // Every gadget except the last one; the last one is the car
					string gadgetName;

					if (tempGadget == GadgetConfiguration.GadgetType.HH) {
						do {
							gadgetName = gadgetHH_Names.Random();
						} while (machineGadgetNameArray.Contains(gadgetName));
					}
					else if (tempGadget == GadgetConfiguration.GadgetType.HL) {
						do {
							gadgetName = gadgetHL_Names.Random();
						} while (machineGadgetNameArray.Contains(gadgetName));
					}
					else if (tempGadget == GadgetConfiguration.GadgetType.LH) {
						do {
							gadgetName = gadgetLH_Names.Random();
						} while (machineGadgetNameArray.Contains(gadgetName));
					}
					else if (tempGadget == GadgetConfiguration.GadgetType.LL) {
						do {
							gadgetName = gadgetLL_Names.Random();
						} while ((machineGadgetNameArray.Contains(gadgetName)));
					}
					else {
						machineGadgetNameArray.Add(string.Empty);
						continue;
					}
					machineGadgetNameArray.Add(gadgetName);
				}
				else {
					machineGadgetNameArray.Add("car");
				}
			}
		}

		private void SetupLevel() {
			numWrongAnswers = 0;
			treeTapLock = true;
			trialRunOn = false;
			// Randomize the number of runs needed
			nutsNeeded = NGUITools.RandomRange(1, 10);
			// Both counters and the tap lock restart for each round.
			nutCounterValue = 0;
			runJustBegan = false;

			// Level table: level 1 has 4 machine tools, 2 pre-placed slots, 3 toolbox tools and
			// difficulty 0.6. Level 2 has 5, 2, 5 and 0.65; level 3 has 5, 2, 5 and 0.75.
			if (gameLevel == 1) {
				difficulty = 0.6f;
				noOfToolsInMachine = 4;
				noOfPrefixedSlots = 2;
				noOfToolsInToolBox = 3;
			}
			if (gameLevel == 2) {
				difficulty = 0.65f;
				noOfToolsInMachine = 5;
				noOfPrefixedSlots = 2;
				noOfToolsInToolBox = 5;
			}
			if(gameLevel == 3){
				difficulty = 0.75f;
				noOfToolsInMachine = 5;
				noOfPrefixedSlots = 2;
				noOfToolsInToolBox = 5;
			}

			// The "_32" toolbar is used only on non-RD screens whose camera aspect is exactly 1.5.
			toolbar.spriteName = "toolbar" + (!IsRD && Camera.main.aspect == 1.5f ? "_32" : string.Empty);
			toolbar.MakePixelPerfect();
			toolbar.parent.transform.SetLocalY(TOOLBOX_CENTER_Y*-2);

			// Grid X, funnel position and play area sprite follow the machine size.
			if (noOfToolsInMachine == 4) {
				machineGrid.transform.SetLocalX(-305);
				acornFunnel.localPosition = new Vector3 (ACORN_FUNNEL_TREE_4_OFFSET_X*2, ACORN_FUNNEL_TREE_4_OFFSET_Y*-2);
				gadgetPlayArea.spriteName = "gadget_play_area_4";
				gadgetPlayArea.MakePixelPerfect();
			}
			else if (noOfToolsInMachine == 5) {
				machineGrid.transform.SetLocalX(-365);
				acornFunnel.localPosition = new Vector3 (ACORN_FUNNEL_TREE_OFFSET_X*2, ACORN_FUNNEL_TREE_OFFSET_Y*-2);
				gadgetPlayArea.spriteName = "gadget_play_area";
				gadgetPlayArea.MakePixelPerfect();
			}

			// Everything starts hidden; ScrollViewRoutine shows it again while the drive-in still
			// has distance to cover.
			machineSpineContainer.alpha = 0;
			machineSpineContainer.UpdateContainer();
			machineSpineContainer.UpdateAlpha();
			gadgetPlayArea.alpha = 0;
			toolbar.gameObject.GetComponentInParents<UIPanel>().alpha = 0;

			mainTreeWidget.alpha = 0;
			tree1Widget.alpha = 0;
			tree2Widget.alpha = 0;
		}
		#endregion

		#region Tree Manipulation
		private void ResetTapLockAndWiggleTreeTrue() {
			ResetTapLockAndWiggleTree(true);
		}

		private void ResetTapLockAndWiggleTree(bool value) {
			// Unlocks only in PLAY, or in RUN while nuts are still needed; with true the tree also
			// wiggles for 4 seconds.
			if ((gameState == GameState.RUN && nutCounterValue < nutsNeeded) || gameState == GameState.PLAY) {
				treeTapLock = false;

				if (value) {
					treeWiggleCount = 0;
					TreeWiggle(false);
					TreeWiggle(true);
					Invoke("TreeWiggleFalse", 4f);
				}
			}
		}

		private void TreeWiggleFalse() {
			TreeWiggle(false);
		}

		private void TreeWiggle(bool value) {
			if (value) {    // Blinking On
				StartCoroutine("TreeWiggleRoutine", value);
			}
			else {            // Blinking Off
				StopCoroutine("TreeWiggleRoutine");
			}
		}

		private IEnumerator TreeWiggleRoutine(bool value) {
			// Folds the step into 0,1,2,3,2,1 and tilts every nut by offset * 5 * Mathf.Deg2Rad.
			int offset = treeWiggleCount%6;
			if (offset > 3) {
				offset = 6 - offset;
			}

			for (int i = 0; i < treeNuts.Length; i++) {
				treeNuts[i].SetZRotation(offset * 5*Mathf.Deg2Rad);
			}


			// Runs 15 quick steps of 15 ms, then pauses 0.8 seconds; it restarts itself until
			// TreeWiggle(false) stops it by name.
			if (treeWiggleCount < 15) {
				treeWiggleCount++;
				yield return new WaitForSeconds(0.015f);
			}
			else {
				treeWiggleCount = 0;
				yield return new WaitForSeconds(0.8f);
			}
			TreeWiggle(true);

			yield return SceneManager.Instance.sync();
		}
		#endregion

		#region Save/Load
		private void LoadLevel() {
			if (Constants.CurrentUserData() != null) {
				// Saved values are strings; a missing key falls back to a default, and without
				// user data the player is treated as new.
				isNotFirstTime = Constants.CurrentUserData().nutMachineData.ContainsKey("IS_NOT_FIRST_TIME") ? bool.Parse(Constants.CurrentUserData().nutMachineData["IS_NOT_FIRST_TIME"]) : false;
			}
			else {
				isNotFirstTime = false;
			}

			// Progress is only loaded for a returning player; a new player starts at level 1 with
			// zeroed scores.
			if (isNotFirstTime) {
				new_power_on_session = Constants.CurrentUserData().nutMachineData.ContainsKey("NEW_POWER_ON_SESSION") ? bool.Parse(Constants.CurrentUserData().nutMachineData["NEW_POWER_ON_SESSION"]) : true;

				gameLevel = Constants.CurrentUserData().nutMachineData.ContainsKey("GAMELEVEL") ?
					int.Parse(Constants.CurrentUserData().nutMachineData["GAMELEVEL"]) :
					1;

				score_last_session = Constants.CurrentUserData().nutMachineData.ContainsKey("SCORE_LAST_SESSION") ? float.Parse(Constants.CurrentUserData().nutMachineData["SCORE_LAST_SESSION"]) : 0f;

				score_lastbutone_session = Constants.CurrentUserData().nutMachineData.ContainsKey("SCORE_LASTBUTONE_SESSION") ? float.Parse(Constants.CurrentUserData().nutMachineData["SCORE_LASTBUTONE_SESSION"]) : 0f;

				starsEarned = Constants.CurrentUserData().nutMachineData.ContainsKey("STARS_EARNED") ? int.Parse(Constants.CurrentUserData().nutMachineData["STARS_EARNED"]) : 0;

				numOfRounds = Constants.CurrentUserData().nutMachineData.ContainsKey("NUMBER_OF_ROUNDS") ? int.Parse(Constants.CurrentUserData().nutMachineData["NUMBER_OF_ROUNDS"]) : 0;

				payoffPlayed = Constants.CurrentUserData().nutMachineData.ContainsKey("PAYOFF_PLAYED") ? bool.Parse(Constants.CurrentUserData().nutMachineData["PAYOFF_PLAYED"]) : false;
			}
			else {
				new_power_on_session = true;
				gameLevel = 1;      // Do not randomize gameLevel for the first time. Start off at level 1.
				score_last_session = 0f;
				score_lastbutone_session = 0f;
				starsEarned = 0;
				numOfRounds = 0;
				payoffPlayed = false;
			}
		}

		private void SaveLevel() {
			// Without user data nothing is saved.
			if (Constants.CurrentUserData() == null) return;

			// Marks later loads in this session as not a new power-on, which together with
			// isNotFirstTime selects INTRORUN2.
			new_power_on_session = false;
			Constants.CurrentUserData().nutMachineData["NEW_POWER_ON_SESSION"] = new_power_on_session.ToString();

			Constants.CurrentUserData().nutMachineData["GAMELEVEL"] = gameLevel.ToString();
			Constants.CurrentUserData().nutMachineData["NUMBER_OF_ROUNDS"] = numOfRounds.ToString();
			Constants.CurrentUserData().nutMachineData["SCORE_LAST_SESSION"] = score_last_session.ToString();
			Constants.CurrentUserData().nutMachineData["SCORE_LASTBUTONE_SESSION"] = score_lastbutone_session.ToString();
			Constants.CurrentUserData().nutMachineData["IS_NOT_FIRST_TIME"] = isNotFirstTime.ToString();
			Constants.CurrentUserData().nutMachineData["PAYOFF_PLAYED"] = payoffPlayed.ToString();
			Constants.CurrentUserData().nutMachineData["STARS_EARNED"] = starsEarned.ToString();

			// Persists all values written above together.
			SaveLoadData.SaveData();
		}
		#endregion
		#endregion
	}
}
