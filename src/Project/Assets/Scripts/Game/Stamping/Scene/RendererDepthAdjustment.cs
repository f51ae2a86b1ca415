using UnityEngine;

// Gives a renderer its own material and sets its render queue.
public class RendererDepthAdjustment : MonoBehaviour
{
	private Renderer _renderer;

	public void Initialize()
	{
		_renderer = GetComponent<Renderer>();
		if (_renderer != null && _renderer.sharedMaterial != null)
		{
			_renderer.sharedMaterial = new Material(_renderer.sharedMaterial);
		}
	}

	public void SetDefaultQueue(int queue)
	{
		if (_renderer == null) Initialize();
		if (_renderer != null && _renderer.sharedMaterial != null)
		{
			_renderer.sharedMaterial.renderQueue = queue;
		}
	}
}
