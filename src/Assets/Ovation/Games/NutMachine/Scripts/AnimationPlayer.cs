using UnityEngine;

namespace NutMachine
{
	// The plist AnimationPlayer of the Fire Flies, with the machine gadget whose run it plays.
	public class AnimationPlayer : FireFlies.AnimationPlayer
	{
		public MachineGadget Machine;

		public static new AnimationPlayer New()
		{
			GameObject go = new GameObject("AnimationPlayer");
			return go.AddComponent<AnimationPlayer>();
		}
	}
}
