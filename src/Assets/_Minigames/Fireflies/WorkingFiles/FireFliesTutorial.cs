using UnityEngine;
using System.Collections;

namespace FireFlies
{
	// The first-time tutorial: the tutorial lines play while the hand shows a bug carried onto its match, then the game starts.
	public class FireFliesTutorial : MonoBehaviour
	{
		public FireFliesGame manager;

		IEnumerator Start()
		{
			for (int i = 0; i < FireFliesGameDefinitions.VO_Tutorial_ARR.Length; i++)
			{
				float length = AudioManager.Play(FireFliesGameDefinitions.VO_Tutorial_ARR[i], SoundType.VO);
				if (i == 1 && manager.tutorialHand != null)
				{
					manager.tutorialHand.transform.localPosition = manager.rightMatchTarget.localPosition;
					TweenPosition.Begin(manager.tutorialHand.gameObject, length, manager.leftMatchTarget.localPosition);
				}
				yield return new WaitForSeconds(length);
			}

			Destroy(this);
			manager.EndTutorial();
		}

		public void Cleanup()
		{
			StopAllCoroutines();
			AudioManager.StopSoundOfType(SoundType.VO);
			Destroy(this);
		}
	}
}
