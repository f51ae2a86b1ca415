using UnityEngine;

namespace IsaGarden
{
	public class FlowersController : MonoBehaviour
	{
		public Flower[] gardenFlowers;

		public static FlowersController Instance = null;
		public void Awake()
		{
			Instance = this;
		}

		/// <summary>
		/// A flower that has already grown is picked again, so howMany must not exceed the number
		/// of ungrown gardenFlowers or the loop never ends. Because i is also the skeleton copy
		/// index, howMany can be at most 10.
		/// </summary>
		public static void Bloom(int howMany)
		{
			//Stop Isa and play the seeds shaking sound
			LevelController.StopVoice();
			AudioManager.Play("IG_SeedsShaking_01");

			//Reset the current number of flowers grown back to 0.
			Flower.FlowerCount = 0;

			//Grow as many flowers as the howMany parameter requests.
			string flowerSound = string.Empty;
			for (int i = 0; i < howMany; i++)
			{
				Flower flower = Instance.gardenFlowers.Random();
				NGUITools.SetActive(flower.gameObject, true);
				
				if (flower.Grown == false)
				{
					
					flower.Grow(i);
					flowerSound = flower.flowerSound;
				}
				else
				{
					i -= 1;
				}
			}
			
			// This uses the last grown flower's sound. If howMany is 0, flowerSound is empty and
			// Substring throws.
			AudioManager.Play("IG_" + flowerSound.Substring(0, flowerSound.Length - 2) + "_grow", SoundType.SFX, 0.5f);

			if (howMany == 1)
			{
				LevelController.PlayVoice(Constants.VO_FlowersGrowOne_ARR.Random(), true, IsaController.Animation.CELEBRATE);
				LevelController.PlayVoice(Constants.VO_BudInstruxOne, false);
			}
			else
			{
				LevelController.PlayVoice(Constants.VO_FlowersGrow_ARR.Random(), true, IsaController.Animation.CELEBRATE);
				LevelController.PlayVoice(Constants.VO_BudsInstrux, false);
			}
		}

	}
}
