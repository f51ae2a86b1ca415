using UnityEngine;

// Fades the renderers below it (Spine meshes with their own material, see RendererDepthAdjustment): their colour takes the container's alpha.
public class RendererDepthContainer : MonoBehaviour
{
	private float _alpha = 1f;

	public float alpha
	{
		get { return _alpha; }
		set
		{
			_alpha = value;
			Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
			for (int i = 0; i < renderers.Length; i++)
			{
				if (renderers[i].sharedMaterial != null)
				{
					Color color = renderers[i].sharedMaterial.color;
					color.a = _alpha;
					renderers[i].sharedMaterial.color = color;
				}
			}
		}
	}
}
