using UnityEngine;

namespace IsaGarden
{
	// The plist AnimationPlayer of the Fire Flies, under the name Isa's Garden gives it (the tutorial).
	public class IsaGardenAnimationPlayer : FireFlies.AnimationPlayer
	{
		public static new IsaGardenAnimationPlayer New()
		{
			GameObject go = new GameObject("AnimationPlayer");
			return go.AddComponent<IsaGardenAnimationPlayer>();
		}
	}
}
