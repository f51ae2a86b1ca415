using UnityEngine;

// Fades the Spine objects below it: their DepthAdjustment tint takes the container's alpha.
public class SpineDepthContainer : MonoBehaviour
{
	public float alpha = 1f;

	public void Initialize()
	{
		UpdateContainer();
	}

	public void UpdateAlpha()
	{
		UpdateContainer();
	}

	public void UpdateContainer()
	{
		DepthAdjustment[] children = GetComponentsInChildren<DepthAdjustment>(true);
		for (int i = 0; i < children.Length; i++)
		{
			Color color = children[i].color;
			color.a = alpha;
			children[i].color = color;
			children[i].UpdateColor();
		}
	}
}
