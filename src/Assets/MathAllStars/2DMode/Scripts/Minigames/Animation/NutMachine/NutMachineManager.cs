/*
 * Runs a machine-building minigame. SetupLevel gets a slot pattern and tool set from
 * GadgetConfiguration, turns the gadget types into sprite names for the machine slots and the
 * toolbox, and enables colliders only where the player may act. CheckMachine reads the active
 * machine's sprite names back into gadget types and asks GadgetConfiguration whether they form a
 * valid solution, counting each invalid full attempt. The Done button leads to RoundOver, which
 * rebuilds the level after odd rounds and, after every second round, adjusts gameLevel, awards
 * stars and completes the game.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace NutMachine {
	public class NutMachineManager : MonoBehaviour {
		private float difficulty;
		private int noOfToolsInMachine;
		private int noOfPrefixedSlots;
		private int noOfToolsInToolBox;
		private int nutsNeeded;
		private List<int> prefixedAnswerSlots;
		private List<int> machineGadgetNameArray;
		private List<int> toolboxGadgetNameArray;
		/// <summary>
		/// Ranges 1 to 3 and survives between rounds; only RoundOver changes it, clamped to that
		/// range.
		/// </summary>
		private int gameLevel = 1;
		private int numWrongAnswers;
		private int numOfRounds;
		/// <summary>
		/// Mistake ratio of the previous round, starting at 0, which RoundOver averages with the
		/// current round's ratio.
		/// </summary>
		private float score_last_session;
		/// <summary>
		/// Each list holds the sprite names for one gadget type. CheckMachine tests them in HH, HL,
		/// LH, LL order, so a name listed twice would map to the first list's type.
		/// </summary>
		private List<string> gadgetHH_names = new List<string>(){"pneumatic_hand","cart","corkscrew","elevated_belt"};
		private List<string> gadgetHL_names = new List<string>(){"slide","hamster_tube","ramp_icon"};
		private List<string> gadgetLH_names = new List<string>(){"spring","escalator","fan","platform","water_spout"};
		private List<string> gadgetLL_names = new List<string>(){"ground_conveyor","spoon_board","wheel"};
		public GameObject machine4ToolsContainer;
		public GameObject machine5ToolsContainer;
		public List<UISprite> machine4Tools;
		public List<UISprite> machine5Tools;
		public List<UISprite> toolBox;
		private List<GadgetConfiguration.GadgetType> prefixedslotConfiguration;

		/// <summary>
		/// Button events reach this manager only while it is enabled, so a disabled minigame
		/// ignores clicks.
		/// </summary>
		void OnEnable() {
			UIButtonReceiver.onClickButton += OnClickButton;
		}
		
		void OnDisable() {
			UIButtonReceiver.onClickButton -= OnClickButton;
		}
		
		private void OnClickButton(MINIGAME_BUTTON button){
			switch (button){
			case MINIGAME_BUTTON.CLOSE:
			case MINIGAME_BUTTON.MAP:
			case MINIGAME_BUTTON.BACKPACK:
				Debug.Log("Click Close/Backpack/Map Button");
				StopAllCoroutines();
				AudioManager.StopAndClearSoundPools();
				break;
			case MINIGAME_BUTTON.DONE:
				Debug.Log("Click Done Button");
				RoundOver();
				break;
			case MINIGAME_BUTTON.PLAY_AGAIN:
				Debug.Log("Click Playagain Button");
				SetupLevel();
				break;
			}
		}

		public void Awake(){
			SetupLevel();
		}

		/// <summary>
		/// Uses noOfToolsInMachine to choose the 4- or 5-slot sprite list, matching the container
		/// SetupLevel made visible.
		/// </summary>
		public void CheckMachine(){
			List<GadgetConfiguration.GadgetType> machineAnswer = new List<GadgetConfiguration.GadgetType>();
			
			List<UISprite> currentMachine;
			if (noOfToolsInMachine == 4)
				currentMachine = machine4Tools;
			else
				currentMachine = machine5Tools;
			
			foreach (UISprite sprite in currentMachine){
				if (gadgetHH_names.Contains(sprite.spriteName))
					machineAnswer.Add(GadgetConfiguration.GadgetType.HH);
				else if (gadgetHL_names.Contains(sprite.spriteName))
					machineAnswer.Add(GadgetConfiguration.GadgetType.HL);
				else if (gadgetLH_names.Contains(sprite.spriteName))
					machineAnswer.Add(GadgetConfiguration.GadgetType.LH);
				else if (gadgetLL_names.Contains(sprite.spriteName))
					machineAnswer.Add(GadgetConfiguration.GadgetType.LL);
				else if (sprite.spriteName == "car")
					machineAnswer.Add(GadgetConfiguration.GadgetType.HH);
				else {
					// Any other name, such as the empty name of a slot still unfilled, ends the
					// check without counting a wrong answer.
					Debug.Log("FAILED - MISSING A TOOL");
					return;
				}
			}

			if (GadgetConfiguration.IsValidSolution(machineAnswer)){
				Debug.Log("SUCCESS");
				MinigameManager.Instance.ShowDoneButton();
			} else {
				Debug.Log("FAILED - WRONG HEIGHT SOMEWHERE");
				// Only a full machine that fails validation raises the count that RoundOver turns
				// into a mistake ratio.
				numWrongAnswers++;
			}
		}
		


		public void RoundOver(){
			// Broadcasts the reset before scoring, since the round's state is read only from
			// fields here.
			NGUITools.Broadcast("ResetMachine");

			numOfRounds++;
			
			// Wrong attempts relative to attempts plus slots, e.g. 2 wrong with 4 tools gives 2/6
			// ≈ 0.33; zero wrong gives 0.
			float mistake_percents = (float)numWrongAnswers / (numWrongAnswers + noOfToolsInMachine);
			
			float average_skill_perfomance = (score_last_session + mistake_percents) / 2;
			
			score_last_session = mistake_percents;

			// Odd rounds just build a new level; even rounds score the pair. Example: 0 then 0.2
			// averages to 0.1, raising level 1 to 2 and earning 2 stars, since 0.1 is not below
			// 0.10.
			if (numOfRounds%2 == 0){
				// A lower average means fewer mistakes, so below 0.5 raises the level and above
				// 0.8 lowers it.
				if (average_skill_perfomance < 0.50f){
					gameLevel = Mathf.Min(gameLevel+1, 3);
				}
				else if (average_skill_perfomance > 0.80f){
					gameLevel = Mathf.Max(gameLevel-1, 1);
				}
				
				if (average_skill_perfomance < 0.10f)
					MinigameManager.Instance.EarnStar(3);
				else if (average_skill_perfomance < 0.30f)
					MinigameManager.Instance.EarnStar(2);
				else
					MinigameManager.Instance.EarnStar(1);
				
				MinigameManager.Instance.GameCompleted();
			} else {
				SetupLevel();
			}
			
		}

		public void SetupLevel(){
			// Clears the wrong-answer count so each level starts its own mistake ratio.
			numWrongAnswers = 0;

			// A gameLevel outside 1 to 3 would keep the previous level's settings; on the first
			// call from Awake it is 1.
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
			if (gameLevel == 3) {
				difficulty = 0.75f;
				noOfToolsInMachine = 5;
				noOfPrefixedSlots = 2;
				noOfToolsInToolBox = 5;
			}
			
			List<int> freeGadgetIndexes = new List<int>();
			List<string> gadgetNamesMachine = new List<string>();
			List<string> gadgetNamesToolbox = new List<string>();
			
			List<GadgetConfiguration.GadgetType> randomMachineConfiguration = null;
			prefixedslotConfiguration = null;
			List<GadgetConfiguration.GadgetType> toolboxIconGuidConfiguration = null;

			// Retries with a fresh pattern until GetToolSet returns a tool set, so the loop only
			// ends on a non-null result.
			while(toolboxIconGuidConfiguration == null){
				// Asks for one slot more than noOfToolsInMachine and one more fixed slot than
				// noOfPrefixedSlots.
				randomMachineConfiguration = GadgetConfiguration.RandomPatternArray(noOfToolsInMachine+1,noOfPrefixedSlots+1,true);
				freeGadgetIndexes.Clear();
				for (int i=0; i < randomMachineConfiguration.Count; i++){
					// Clamping makes indexes beyond a list's end reuse its last sprite, so both
					// lists get a collider state whichever machine is shown.
					machine4Tools[Mathf.Clamp(i,0,machine4Tools.Count-1)].collider.enabled = (randomMachineConfiguration[i] == GadgetConfiguration.GadgetType.NONE);
					machine5Tools[Mathf.Clamp(i,0,machine5Tools.Count-1)].collider.enabled = (randomMachineConfiguration[i] == GadgetConfiguration.GadgetType.NONE);
					
					if (randomMachineConfiguration[i] == GadgetConfiguration.GadgetType.FREE)
						freeGadgetIndexes.Add(i);
				}

				prefixedslotConfiguration = GadgetConfiguration.RandomPreFixedSlotConfigurationForPatternArray(randomMachineConfiguration,GadgetConfiguration.GadgetType.HH);

				toolboxIconGuidConfiguration = GadgetConfiguration.GetToolSet(noOfToolsInToolBox,difficulty,prefixedslotConfiguration);
			}

			gadgetNamesToolbox.Clear();
			foreach (GadgetConfiguration.GadgetType type in toolboxIconGuidConfiguration){
				if (type == GadgetConfiguration.GadgetType.HH){
					int i = 0;
					int j = 0;
					// Rerolls while the picked name already appears more than once, so each name
					// fills at most two toolbox slots.
					do {
						i = UnityEngine.Random.Range(0,gadgetHH_names.Count);
						j = 0;
						if (gadgetNamesToolbox.Contains(gadgetHH_names[i])){
							for (int k=0; k<gadgetNamesToolbox.Count; ++k){
								if (gadgetNamesToolbox[k] == gadgetHH_names[i])
									j += 1;
							}
						}
					} while (j>1);
					gadgetNamesToolbox.Add(gadgetHH_names[i]);
				}
				else if (type == GadgetConfiguration.GadgetType.HL){
					int i = 0;
					int j = 0;
					do {
						i = UnityEngine.Random.Range(0,gadgetHL_names.Count);
						j = 0;
						if (gadgetNamesToolbox.Contains(gadgetHL_names[i])){
							for (int k=0; k<gadgetNamesToolbox.Count; ++k){
								if (gadgetNamesToolbox[k] == gadgetHL_names[i])
									j += 1;
							}
						}
					} while (j>1);
					gadgetNamesToolbox.Add(gadgetHL_names[i]);
				}
				else if (type == GadgetConfiguration.GadgetType.LH){
					int i = 0;
					int j = 0;
					do {
						i = UnityEngine.Random.Range(0,gadgetLH_names.Count);
						j = 0;
						if (gadgetNamesToolbox.Contains(gadgetLH_names[i])){
							for (int k=0; k<gadgetNamesToolbox.Count; ++k){
								if (gadgetNamesToolbox[k] == gadgetLH_names[i])
									j += 1;
							}
						}
					} while (j>1);
					gadgetNamesToolbox.Add(gadgetLH_names[i]);
				}
				else if (type == GadgetConfiguration.GadgetType.LL){
					int i = 0;
					int j = 0;
					do {
						i = UnityEngine.Random.Range(0,gadgetLL_names.Count);
						j = 0;
						if (gadgetNamesToolbox.Contains(gadgetLL_names[i])){
							for (int k=0; k<gadgetNamesToolbox.Count; ++k){
								if (gadgetNamesToolbox[k] == gadgetLL_names[i])
									j += 1;
							}
						}
					} while (j>1);
					gadgetNamesToolbox.Add(gadgetLL_names[i]);
				}
				else{
					// Tool types outside the four groups get an empty sprite name.
					gadgetNamesToolbox.Add(string.Empty);
				}
			}

			gadgetNamesMachine.Clear();
			GadgetConfiguration.GadgetType tempType = GadgetConfiguration.GadgetType.NONE;
			for (int i=0; i<prefixedslotConfiguration.Count; i++){
				tempType = prefixedslotConfiguration[i];
				// The final entry is always the car, and its slot keeps its collider on in both
				// machines.
				if (i == prefixedslotConfiguration.Count-1){
					machine4Tools[machine4Tools.Count-1].collider.enabled = true;
					machine5Tools[machine5Tools.Count-1].collider.enabled = true;
					gadgetNamesMachine.Add("car");
				}
				else if (tempType == GadgetConfiguration.GadgetType.HH){
					int j = 0;
					// Rerolls until the name is new to this machine, so fixed gadgets of one type
					// never repeat.
					do {
						j = UnityEngine.Random.Range(0,gadgetHH_names.Count);
					} while (gadgetNamesMachine.Contains(gadgetHH_names[j]));
					gadgetNamesMachine.Add(gadgetHH_names[j]);
				}
				else if (tempType == GadgetConfiguration.GadgetType.HL){
					int j = 0;
					do {
						j = UnityEngine.Random.Range(0,gadgetHL_names.Count);
					} while (gadgetNamesMachine.Contains(gadgetHL_names[j]));
					gadgetNamesMachine.Add(gadgetHL_names[j]);
				}
				else if (tempType == GadgetConfiguration.GadgetType.LH){
					int j = 0;
					do {
						j = UnityEngine.Random.Range(0,gadgetLH_names.Count);
					} while (gadgetNamesMachine.Contains(gadgetLH_names[j]));
					gadgetNamesMachine.Add(gadgetLH_names[j]);
				}
				else if (tempType == GadgetConfiguration.GadgetType.LL){
					int j = 0;
					do {
						j = UnityEngine.Random.Range(0,gadgetLL_names.Count);
					} while (gadgetNamesMachine.Contains(gadgetLL_names[j]));
					gadgetNamesMachine.Add(gadgetLL_names[j]);
				}
				else{
					gadgetNamesMachine.Add(string.Empty);
				}
			}
			
			
			// Only the container matching the tool count is shown.
			NGUITools.SetActive(machine4ToolsContainer, noOfToolsInMachine==4);
			NGUITools.SetActive(machine5ToolsContainer, noOfToolsInMachine==5);
			
			// Names go only into the sprite list of the visible machine.
			for (int i = 0; i < gadgetNamesMachine.Count; i++){
				if (noOfToolsInMachine == 4)
					machine4Tools[i].spriteName = gadgetNamesMachine[i];
				else
					machine5Tools[i].spriteName = gadgetNamesMachine[i];
			}


			for (int i=0; i < gadgetNamesToolbox.Count; i++){
				toolBox[i].collider.enabled = true;
				toolBox[i].spriteName = gadgetNamesToolbox[i];
			}
			// Toolbox sprites beyond the tool set are blanked and get no collider, so they cannot
			// be picked.
			for (int i=gadgetNamesToolbox.Count; i < toolBox.Count; i++){
				toolBox[i].collider.enabled = false;
				toolBox[i].spriteName = string.Empty;
			}

		}


	}
}
