using UnityEngine;

namespace IsaGarden
{
	// The seed packets at the bottom: they come up with the garden's numbers (Isa then asks for hers) and go down once one is planted.
	public class PacketsController : MonoBehaviour
	{
		const float MOVE_TIME = 0.5f;

		public Packet[] packets;
		public float hiddenOffset = -300f;

		static PacketsController Instance = null;
		Vector3 shownPosition;

		public static bool Showing { get; private set; }

		void Awake()
		{
			Instance = this;
			Showing = false;
			shownPosition = transform.localPosition;
			transform.localPosition = shownPosition + new Vector3(0f, hiddenOffset);
		}

		public static void Show()
		{
			for (int i = 0; i < Instance.packets.Length; i++)
			{
				Instance.packets[i].SetNumber(LevelController.Choices[i], LevelController.Choices[i] == LevelController.Answer);
			}

			TweenPosition.Begin(Instance.gameObject, MOVE_TIME, Instance.shownPosition).ignoreTimeScale = false;
			Showing = true;

			//A new garden: Isa asks for its number and prompts again when the child waits.
			LevelController.KillTimeouts = false;
			LevelController.ResetTimeout();
			LevelController.AskForNumber();
		}

		public static void Hide()
		{
			Showing = false;
			TweenPosition.Begin(Instance.gameObject, MOVE_TIME, Instance.shownPosition + new Vector3(0f, Instance.hiddenOffset)).ignoreTimeScale = false;
		}
	}
}
