// Stand-in for UnityEngine.AnimationCurve (Unity 4): only named as a field type (NGUI's tweens, DailyImageManager); nothing evaluates it.
namespace UnityEngine
{
	public class AnimationCurve
	{
	}
}
