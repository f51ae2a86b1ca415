using UnityEngine;
using System.Collections.Generic;

namespace IsaGarden
{
	// One garden (the level prefab): picks the number Isa asks for and the numbers on the packets.
	// For the whole game: Isa's voice lines (queued, each with her animation), the idle prompts and her reaction to a wrong packet.
	public class LevelController : MonoBehaviour
	{
		const float TIMEOUT = 20f;
		const int PACKETS = 3;

		class Voice
		{
			public string name;
			public bool isaTalks;
			public IsaController.Animation animation;
		}

		public UIWidget gardenSign;
		public UILabel numberLabel;

		public static int Answer { get; private set; }
		public static int[] Choices { get; private set; }
		public static bool KillTimeouts { get; set; }
		public static bool TutorialPlaying { get; set; }

		// The curriculum is kept by the GameManager.
		public static int CurriculumLevel
		{
			get { return GameManager.CurriculumLevel; }
		}

		static LevelController driver;
		static List<Voice> voices = new List<Voice>();
		static bool talking;
		static bool timing;
		static float idleTime;

		static LevelController()
		{
			Answer = -1;
		}

		void Awake()
		{
			//A new game: drop what the last one left.
			if (driver == null)
			{
				voices.Clear();
				talking = false;
				timing = false;
			}
		}

		public int SetLevel(int level, int curriculumLevel, int lastAnswer)
		{
			//Numbers up to 5 for the first two curriculum levels, up to 10 after; never the same answer twice in a row.
			int max = curriculumLevel <= 2 ? 5 : 10;
			int answer;
			do
			{
				answer = Random.Range(1, max + 1);
			} while (answer == lastAnswer);

			List<int> others = new List<int>();
			for (int i = 1; i <= max; i++)
			{
				if (i != answer) { others.Add(i); }
			}

			int answerIndex = Random.Range(0, PACKETS);
			Choices = new int[PACKETS];
			for (int i = 0; i < PACKETS; i++)
			{
				if (i == answerIndex)
				{
					Choices[i] = answer;
				}
				else
				{
					Choices[i] = others.Random();
					others.Remove(Choices[i]);
				}
			}

			Answer = answer;
			numberLabel.text = answer.ToString();

			UITexture background = transform.Find("Background").GetComponent<UITexture>();
			if (background != null && GameManager.BackgroundTextures != null)
			{
				background.mainTexture = GameManager.BackgroundTextures[(level - 1) % GameManager.BackgroundTextures.Length];
			}

			return answer;
		}

		public static void AskForNumber()
		{
			string[] lines = CurriculumLevel <= 1 ? Constants.VO_FindNumber_ARR : Constants.VO_FindNumberSpanish_ARR;
			PlayVoice(lines[Answer - 1], true, IsaController.Animation.GESTURE_1);
		}

		public static void WrongAnswer()
		{
			ResetTimeout();
			PlayVoice(Constants.VO_WrongAnswer_ARR.Random(), true, IsaController.Animation.WRONG_ANSWER);
			AskForNumber();
		}

		public static void PlayVoice(string name, bool isaTalks)
		{
			PlayVoice(name, isaTalks, IsaController.Animation.NONE);
		}

		public static void PlayVoice(string name, bool isaTalks, IsaController.Animation animation)
		{
			Voice voice = new Voice();
			voice.name = name;
			voice.isaTalks = isaTalks;
			voice.animation = animation;
			voices.Add(voice);
		}

		public static void StopVoice()
		{
			voices.Clear();
			AudioManager.StopSoundOfType(SoundType.VO);
		}

		public static void ResetTimeout()
		{
			idleTime = 0f;
			timing = true;
		}

		// The garden is over: no more prompts, and its answer is spent so that the next garden gets set up.
		public static void KillTimeout()
		{
			timing = false;
			Answer = -1;
		}

		static void Timeout()
		{
			if (PacketsController.Showing)
			{
				AskForNumber();
			}
			else if (Flower.FlowerCount > 0)
			{
				PlayVoice(Flower.FlowerCount == 1 ? Constants.VO_BudInstruxOne : Constants.VO_BudsInstrux, false);
			}
			else
			{
				PlayVoice(Constants.VO_TapDoneInstrux, false);
			}
		}

		void Update()
		{
			//One garden plays the voices and counts the idle time for all.
			if (driver == null)
			{
				driver = this;
			}
			if (driver != this)
			{
				return;
			}

			if (!AudioManager.IsPlaying(SoundType.VO))
			{
				if (voices.Count > 0)
				{
					Voice voice = voices[0];
					voices.RemoveAt(0);
					AudioManager.Play(voice.name, SoundType.VO);
					if (voice.animation != IsaController.Animation.NONE)
					{
						IsaController.PlayAnimation(voice.animation, false);
					}
					else if (voice.isaTalks)
					{
						IsaController.PlayAnimation(IsaController.Animation.LIP_FLAP, true);
					}
					talking = voice.isaTalks || voice.animation != IsaController.Animation.NONE;
				}
				else if (talking)
				{
					talking = false;
					IsaController.PlayAnimation(IsaController.Animation.IDLE, true);
				}
			}

			if (timing && !KillTimeouts && !TutorialPlaying)
			{
				idleTime += Time.deltaTime;
				if (idleTime >= TIMEOUT)
				{
					idleTime = 0f;
					Timeout();
				}
			}
		}
	}
}
