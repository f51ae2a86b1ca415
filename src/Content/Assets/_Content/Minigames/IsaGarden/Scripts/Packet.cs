using UnityEngine;

namespace IsaGarden
{
	// A seed packet with its number: dropped on the garden it is planted (GameManager.PacketDropped); a wrong one, or one dropped elsewhere, goes back.
	public class Packet : UIDragDropItem
	{
		public UILabel numberLabel;

		public bool IsAnswer { get; private set; }
		public int Number { get; private set; }

		bool hasStart;
		Vector3 startPosition;

		public void SetNumber(int number, bool isAnswer)
		{
			if (!hasStart)
			{
				hasStart = true;
				startPosition = transform.localPosition;
			}
			Number = number;
			IsAnswer = isAnswer;
			numberLabel.text = number.ToString();
			transform.localPosition = startPosition;
		}

		protected override void OnDragDropStart()
		{
			LevelController.ResetTimeout();
			base.OnDragDropStart();
		}

		protected override void OnDragDropRelease(GameObject surface)
		{
			base.OnDragDropRelease(surface);

			if (surface != null && surface == GameManager.GardenHitBox.gameObject && GameManager.PacketDropped(this))
			{
				PacketsController.Hide();
				return;
			}

			TweenPosition.Begin(gameObject, 0.3f, startPosition).ignoreTimeScale = false;
		}
	}
}
