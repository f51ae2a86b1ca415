// Stand-in for TouchScript.TouchManager, TouchScript.Layers.CameraLayer and TouchScript.Hit.ITouchHit (TouchScript ~5):
// names only, so that the game's `using TouchScript.*` lines compile; gestures read the player's pointer themselves.
using UnityEngine;

namespace TouchScript
{
	public class TouchManager : MonoBehaviour
	{
	}
}

namespace TouchScript.Layers
{
	public class CameraLayer : MonoBehaviour
	{
	}
}

namespace TouchScript.Hit
{
	public interface ITouchHit
	{
		Transform Transform { get; }
	}
}
