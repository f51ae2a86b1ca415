using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace IsaGarden
{
	/// <summary>
	/// A tappable garden flower that grows, blooms on its first tap and plays a payoff on later
	/// taps. The static members are shared by every flower in the garden.
	/// </summary>
	public class Flower : MonoBehaviour
	{
		private static List<string[]>		FlowerNames						= new List<string[]>();						//<-- Used to grab a random flower types to display it.
		/// <summary>
		/// Each entry lines up by index with FlowerNames, because Grow finds the sound group
		/// through FlowerNames.IndexOf. Both lists must keep the same order and count.
		/// </summary>
		private static List<string[]>		FlowerSoundNames				= new List<string[]>();						//<-- Used to correspond with the random selection to hold respective audio.

		public static Dictionary<string, List<SkeletonDataAsset>>
											SkeletonDataAssets;													//<-- Used to hold references to the set of skeletal animators that are used for displaying/animating the flowers.
		public SkeletonAnimation			flowerSkeleton;															//<-- Reference to the SkeletonAnimation prefab that will display the flower.

		/// <summary>
		/// This is shared by all flowers, so every flower grown in one set comes from the same
		/// style group. Bloom sets it back to null once the last flower has bloomed, so the next
		/// set picks a new group.
		/// </summary>
		private static string[]				flowerStyles					= null;										//<-- Holds the torn reference to the specific style that will be loaded.
		/// <summary>
		/// Isa's comment starts only when this is at or below zero. After she speaks it is set to
		/// 3, so the next three payoff taps pass without a comment and the fourth starts one.
		/// </summary>
		private static int					countTillIsaPayoff				= 0;										//<-- Will hold a counter for a section of comments from Isa about the player having copiously tapped flowers.

		public	  string					flowerType						= string.Empty;								//<-- Will be used to hold the direct reference to the torn style of flower loaded.
		public	  string					flowerSound						= string.Empty;								//<-- Will be used to hold the direct reference to the sound corresponding to the flower's torn style.

		static Flower()
		{
			//Load lists with titles for reference for loading styles, payoff audio, etc.
			FlowerNames.Add(new string[] { "butterfly_flower_1", "butterfly_flower_2", "butterfly_flower_3" });
			FlowerNames.Add(new string[] { "rasberry_flower_1",  "rasberry_flower_2",  "rasberry_flower_3"  });
			FlowerNames.Add(new string[] { "pinwheel_1",         "pinwheel_2",         "pinwheel_3"         });

			FlowerSoundNames.Add(new string[] { "butterfly_A", "butterfly_B", "butterfly_C" });
			FlowerSoundNames.Add(new string[] { "raspberry_A", "raspberry_B", "raspberry_C" });
			FlowerSoundNames.Add(new string[] { "spinwheel_A", "spinwheel_B", "spinwheel_C" });

			//Reset the torn flower's holder.
			flowerStyles = null;
			countTillIsaPayoff = 0;
		}

		/// <summary>
		/// Dictionary.Add throws if a key already exists, so this can only run again after
		/// GameManager.OnDisable has set SkeletonDataAssets to null. Each list ends up with 10
		/// entries: index 0 is the loaded original and 1 to 9 are copies.
		/// </summary>
		public static void LoadSkeletonDataAssets()
		{
			//Figure out whether to grab HD or RD asset paths.
			string resolution = GameManager.IsRD ? "ipadhd" : "hd";

			if (SkeletonDataAssets == null)
			{
				SkeletonDataAssets = new Dictionary<string, List<SkeletonDataAsset>>();
			}

			SkeletonDataAssets.Add("butterfly_flower", new List<SkeletonDataAsset>());
			SkeletonDataAssets.Add("rasberry_flower",  new List<SkeletonDataAsset>());
			SkeletonDataAssets.Add("pinwheel",         new List<SkeletonDataAsset>());

			foreach (string key in SkeletonDataAssets.Keys)
			{
				//This section is to create copies of a style's SkeletonDataAsset to have the flowers not be tied to one another.
				//-- For each style, load the original and make 9 copies of it so they can animate at the same time.
				//-- Using the original skeleton, retrieve it's atlas asset and material to create a new replacement for copies.
				//-- To finish, add the copied skeleton to the main list of instances.
				//--------------------------------------------------------------------//
				SkeletonDataAssets[key].Add((SkeletonDataAsset)Resources.Load(string.Format("Minigames/IsaGarden/SkeletonData/" + key + "s_" + resolution + "_SkeletonData")));

				for (int i = 0; i < 9; i++)
				{
					// First() is always the loaded original, so every copy is built from it and
					// never from an earlier copy.
					SkeletonDataAsset instance = SkeletonDataAssets[key].First();

					// Each copy gets its own material, so the renderQueue that Grow sets for one
					// flower does not change the draw order of the other flowers.
					Material replacementMaterial = new Material(instance.atlasAsset.materials.First());
					// DontSave objects are not saved with the scene and are not cleaned up
					// automatically, which is why GameManager.OnDisable releases the copies.
					replacementMaterial.hideFlags = HideFlags.DontSave;

					AtlasAsset instanceAtlas = ScriptableObject.CreateInstance<AtlasAsset>();
					instanceAtlas.hideFlags = HideFlags.DontSave;
					instanceAtlas.atlasFile = instance.atlasAsset.atlasFile;
					instanceAtlas.materials = new Material[] { replacementMaterial };

					SkeletonDataAsset replacement = ScriptableObject.CreateInstance<SkeletonDataAsset>();
					replacement.hideFlags = HideFlags.DontSave;
					replacement.atlasAsset = instanceAtlas;
					replacement.scale = instance.scale;
					replacement.skeletonJSON = instance.skeletonJSON;
					replacement.GetSkeletonData(true);
					replacement.fromAnimation = instance.fromAnimation;
					replacement.toAnimation = instance.toAnimation;
					replacement.duration = instance.duration;

					SkeletonDataAssets[key].Add(replacement);
				}
			}
		}

		public bool Grown
		{
			get;
			set;
		}

		public bool Bloomed
		{
			get;
			set;
		}

		public static int FlowerCount
		{
			get;
			set;
		}

		//Will perform when a flower that has completed it's grow animation is clicked again.
		public void Payoff()
		{
			//Do nothing while flowers are still waiting to bloom.
			if (FlowerCount > 0)
			{
				return;
			}

			//Grab, configure and start the playback of the realted payoff animation.
			flowerSkeleton.skeleton.SetToSetupPose();
			flowerSkeleton.state.SetAnimation(0, flowerType + "_payoff", false);

			//Stop any VO audio and then play audio corresponding to the flower's torn style.
			AudioManager.StopSoundOfType(SoundType.VO);
			// Dropping the last two characters turns "butterfly_A" into "butterfly", so this plays
			// "IG_butterfly_payoff". The sound name must end in a two-character suffix such as
			// "_A".
			AudioManager.Play("IG_" + flowerSound.Substring(0, flowerSound.Length - 2) + "_payoff", SoundType.SFX);

			// A new tap cancels a pending comment, so only one coroutine waits at a time, and it
			// waits for the newest payoff sound.
			StopCoroutine("IsaPayOffEvent");
			if (countTillIsaPayoff <= 0) { StartCoroutine("IsaPayOffEvent"); }
			countTillIsaPayoff--;
		}

		private IEnumerator IsaPayOffEvent()
		{
			// This must match the name played in Payoff, or the wait below ends at once.
			string payoff = "IG_" + flowerSound.Substring(0, flowerSound.Length - 2) + "_payoff";

			//Let the player satisfy their curiosity and play the selected flower's sound a couple of times before listening to Isa comment.
			//-- This is a way to encourage them to play the flower audio by playing Isa's comments AFTER..
			while (AudioManager.IsPlaying(payoff, SoundType.SFX))
			{
				yield return null;
			}

			//Leave if timeouts will have been killed before this section loaded (ie. Player clicks done button before Isa's comment)
			if (LevelController.KillTimeouts == true)
			{
				yield break;
			}

			//Reset Isa's comment counter and timeout, play Isa's comment and reset her animation back to IDLE.
			LevelController.ResetTimeout();
			LevelController.StopVoice();
			LevelController.PlayVoice(Constants.VO_TapFlowersPayoffs_ARR.Random(), true, IsaController.Animation.GESTURE_2);
			// This takes effect only after the payoff sound has finished, so taps made while it
			// was still playing counted below zero.
			countTillIsaPayoff = 3;

			yield return SceneManager.Instance.sync();
		}

		//Will perform when a flower that has completed it's grow animation is clicked for the first time.
		public void Bloom()
		{
			//Reset the timeout for Isa's comments before updating and then stopping the current.
			LevelController.ResetTimeout();
			LevelController.StopVoice();

			//Grab, configure and start the playback of the bloom animation.
			flowerSkeleton.skeleton.SetToSetupPose();
			flowerSkeleton.state.SetAnimation(0, flowerType + "_bloom", false);
			// UpdateCollider removes itself after the first Complete event, so it has to be added
			// again for each animation.
			flowerSkeleton.state.Complete += UpdateCollider;

			Bloomed = true;
			// FlowerCount counts flowers that have grown but not yet bloomed. At zero the set is
			// finished.
			FlowerCount--;

			//Play the proper Isa comment for context.
			if (LevelController.CurriculumLevel <= 1)
			{
				if (FlowerCount <= 0)
				{
					LevelController.PlayVoice(Constants.VO_CountEnd_ARR[LevelController.Answer - 1], true);
				}
				else
				{
					// With Answer 3, the first bloom leaves a count of 2, which gives index 0, and
					// the second gives index 1. The last bloom uses the End array at index 2. This
					// assumes Answer equals the number of flowers grown.
					LevelController.PlayVoice(Constants.VO_Count_ARR[(LevelController.Answer - 1) - FlowerCount], true);
				}
			}
			else
			{
				if (FlowerCount <= 0)
				{
					LevelController.PlayVoice(Constants.VO_CountSpanishEnd_ARR[LevelController.Answer - 1], false);
				}
				else
				{
					LevelController.PlayVoice(Constants.VO_CountSpanish_ARR[(LevelController.Answer - 1) - FlowerCount], false);
				}
			}

			//Play the bloom sound, and check to see if this was the last tap that lets the player hit done.
			AudioManager.Play("IG_Tap_Flower_01");
			if (FlowerCount <= 0)
			{
				//Reset the torn flower style so that the next set of flowers will have different random styles.
				flowerStyles = null;

				MinigameManager.Instance.ShowDoneButton();
				if (GameManager.FirstPlaythrough == true)
				{
					LevelController.PlayVoice(Constants.VO_TapFlowers_Instrux, false);
					LevelController.PlayVoice(Constants.VO_TapDoneInstrux, false);
				}
			}
		}
		
		public void Grow(int flowerNumber)
		{
			//Purge any rigid bodies attached to the parent hierarchy.
			Rigidbody[] bodies = gameObject.GetComponentsInParents<Rigidbody>();
			foreach (Rigidbody body in bodies)
			{
				Destroy(body);
			}
			
			//Create a new last flower reference if needed.
			if (global::Constants.CurrentUserData().isaGardenData.ContainsKey("LastFlower") == false)
			{
				global::Constants.CurrentUserData().isaGardenData["LastFlower"] = string.Empty;
			}

			//Grab a random flower style that doesn't match the last one seen.
			if (flowerStyles == null)
			{
				do
				{
					flowerStyles = FlowerNames.Random();
				} while (global::Constants.CurrentUserData().isaGardenData["LastFlower"] == flowerStyles[0]);
				global::Constants.CurrentUserData().isaGardenData["LastFlower"] = flowerStyles[0];
				SaveLoadData.SaveData();
			}
			// Within the shared group, each flower picks its own random variant.
			flowerType = flowerStyles.Random();

			//Reformat the style key to load the proper SkeletonDataAsset for animating.
			string flowerCut = flowerType.Substring(0, flowerType.Length - 2);
			// flowerNumber must be in the range 0 to 9, because each list holds 10 assets.
			flowerSkeleton.skeletonDataAsset = SkeletonDataAssets[flowerCut][flowerNumber];
			// Flowers lower on screen get a higher queue and draw on top. For example, y = 120
			// gives 3880 and y = -50 gives 4050.
			flowerSkeleton.skeletonDataAsset.atlasAsset.materials.First().renderQueue = 4000 - (int)transform.localPosition.y;

			//Initialize the flower skeleton with it's SkeletonData and register for an Animation end.
			flowerSkeleton.Initialize();
			flowerSkeleton.state.Complete += UpdateCollider;

			//Grab, configure and start the playback of the proper inital animation.
			if (flowerType.Contains("pinwheel"))
			{
				flowerSkeleton.skeleton.SetSkin("pinwheel_1");
			}

			// Only the first sound of the group is used. Payoff removes the suffix, so any entry
			// in the group would give the same base name.
			flowerSound = FlowerSoundNames[FlowerNames.IndexOf(flowerStyles)][0];
			flowerSkeleton.skeleton.SetToSetupPose();
			flowerSkeleton.state.SetAnimation(0, flowerType + "_grow", false);

			//Set the flags for Grown and the number of flowers on screen.
			Grown = true;
			FlowerCount++;
		}

		public void OnClick()
		{
			//Leave out if any animation is still running or the flower hasn't grown yet.
			if (flowerSkeleton.state.GetCurrent(0) != null || !Grown)
			{
				return;
			}

			//Set the flower off animation according to where it is in it's life cycle.
			if (!Bloomed)
			{
				Bloom();
			}
			else
			{
				Payoff();
			}
		}

		//Replace the mesh collider on the flower once an animation ends and name the skeleton after its material render queue value.
		public void UpdateCollider(object sender, Spine.CompleteArgs e)
		{
			//Remove the previous collider.
			Destroy(GetComponent<MeshCollider>());

			//Add fresh mesh collider for the new collision loaded in.
			MeshCollider poly = gameObject.AddComponent<MeshCollider>();
			poly.convex = true;

			//Deregister for an Animation end.
			flowerSkeleton.state.Complete -= UpdateCollider;
			flowerSkeleton.name			   = flowerSkeleton.skeletonDataAsset.atlasAsset.materials.First().renderQueue.ToString();	
		}
	}
}
