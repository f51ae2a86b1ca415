/*
 * Initialize copies the renderer's shared material into a private one and takes that material's
 * render queue as the default. UpdateDepth then sets the queue to the default plus a depth.
 * UpdateColor tints the skeleton, or the copied material when there is no valid skeleton.
 * SetDefaultQueue and UpdateDepth run Initialize themselves if no renderer is known yet.
 */
using UnityEngine;

// Gives a Spine skeleton (or a plain mesh) its own material, so that its render queue
// and tint can be set without touching the other objects that share the material.
public class DepthAdjustment : MonoBehaviour
{
	public Color color = Color.white;

	private SkeletonAnimation _skeletonAnimation;
	private Renderer _renderer;
	private int _defaultQueue = 3000;
	private Material _material;

	public void Initialize()
	{
		Initialize(GetComponent<SkeletonAnimation>());
	}

	public void Initialize(SkeletonAnimation skeletonAnimation)
	{
		_skeletonAnimation = skeletonAnimation;
		_renderer = GetComponent<Renderer>();
		if (_renderer != null && _renderer.sharedMaterial != null)
		{
			// The copy from an earlier Initialize is destroyed before a new one is made, so
			// repeated calls do not pile up materials; OnDestroy frees the last copy.
			Destroy(_material);
			_material = new Material(_renderer.sharedMaterial);
			_renderer.sharedMaterial = _material;
			_defaultQueue = _renderer.sharedMaterial.renderQueue;
		}
	}

	void OnDestroy()
	{
		Destroy(_material);
	}

	public void SetDefaultQueue(int queue)
	{
		if (_renderer == null) Initialize();
		_defaultQueue = queue;
		ResetRenderQueue();
	}

	public void ResetRenderQueue()
	{
		UpdateDepth(0);
	}

	public void UpdateDepth(int depth)
	{
		if (_renderer == null) Initialize();
		if (_renderer != null && _renderer.sharedMaterial != null)
		{
			// With a default of 3000 and depth 50, the queue becomes 3050; ResetRenderQueue sets
			// it back to 3000.
			_renderer.sharedMaterial.renderQueue = _defaultQueue + depth;
		}
	}

	public void UpdateColor()
	{
		if (_skeletonAnimation != null && _skeletonAnimation.valid)
		{
			_skeletonAnimation.skeleton.R = color.r;
			_skeletonAnimation.skeleton.G = color.g;
			_skeletonAnimation.skeleton.B = color.b;
			_skeletonAnimation.skeleton.A = color.a;
		}
		else if (_renderer != null && _renderer.sharedMaterial != null)
		{
			_renderer.sharedMaterial.color = color;
		}
	}
}
