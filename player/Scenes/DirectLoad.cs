// Player side: a minigame scene loaded by the player itself (`load <scene>`, e.g. the Nut Machine behind the purchase gate) gets the
// minigame frame as SceneManager's entry would give it: MinigameManager puts Prefabs/MiniGameUI under the scene's "Camera".
// When the game enters the scene itself, its MinigameManager already exists and does this.
using UnityEngine;

namespace Scenes
{
	static class DirectLoad
	{
		public static void Frame(GAME_SCENE scene, string levelName)
		{
			if (Object.FindObjectOfType<MinigameManager>() == null)
				MinigameManager.Instance.CheckingLevelLoaded(scene, levelName);
		}
	}
}
