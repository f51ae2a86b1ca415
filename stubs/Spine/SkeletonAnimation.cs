// Stand-in for SkeletonAnimation (spine-unity 2.x, global namespace): a skeleton and its AnimationState, advanced every Update,
// with a placeholder quad mesh (non-zero bounds) in the MeshFilter once skeleton data is set.
using System.Runtime.CompilerServices;
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
	// half the side of the placeholder quad, in skeleton units (times skeletonDataAsset.scale)
	const float PlaceholderHalfSize = 100f;

	public SkeletonDataAsset skeletonDataAsset;
	public string initialSkinName;
	public bool loop;
	public float timeScale = 1f;
	[SerializeField] string _animationName;

	// the runtime parts live outside the component's fields, so that a copy made by Instantiate builds its own
	class Runtime
	{
		public Spine.Skeleton skeleton;
		public Spine.AnimationState state;
		public SkeletonDataAsset builtFor;
		public Mesh mesh;
	}
	static readonly ConditionalWeakTable<SkeletonAnimation, Runtime> runtimes = new ConditionalWeakTable<SkeletonAnimation, Runtime>();

	Runtime run { get { return runtimes.GetValue(this, key => new Runtime()); } }
	Spine.Skeleton _skeleton { get { return run.skeleton; } set { run.skeleton = value; } }
	Spine.AnimationState _state { get { return run.state; } set { run.state = value; } }
	SkeletonDataAsset builtFor { get { return run.builtFor; } set { run.builtFor = value; } }
	Mesh mesh { get { return run.mesh; } set { run.mesh = value; } }

	// built with skeleton data
	public bool valid { get { return _skeleton != null && builtFor != null; } }

	public Spine.Skeleton skeleton { get { Initialize(); return _skeleton; } }

	public Spine.AnimationState state { get { Initialize(); return _state; } }

	// setting it plays it on track 0 (looping if loop is set); empty clears track 0
	public string animationName {
		get {
			if (!valid)
				return _animationName;
			Spine.TrackEntry entry = _state.GetCurrent(0);
			return entry == null ? null : entry.Animation.Name;
		}
		set {
			if (valid && animationName != value) {
				if (string.IsNullOrEmpty(value))
					_state.ClearTrack(0);
				else
					_state.SetAnimation(0, value, loop);
			}
			_animationName = value;
		}
	}

	void Awake()
	{
		Initialize();
	}

	// builds the skeleton for the current skeletonDataAsset; does nothing when already built for it
	public void Initialize()
	{
		if (_skeleton != null && builtFor == skeletonDataAsset)
			return;
		builtFor = skeletonDataAsset;
		Spine.SkeletonData data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : new Spine.SkeletonData("");
		_skeleton = new Spine.Skeleton(data);
		if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default")
			_skeleton.SetSkin(initialSkinName);
		// the state (its tracks and subscribers) is kept when the data changes
		if (_state == null)
			_state = new Spine.AnimationState(data);
		if (skeletonDataAsset == null)
			return;
		BuildMesh();
		if (!string.IsNullOrEmpty(_animationName) && _state.GetCurrent(0) == null)
			_state.SetAnimation(0, _animationName, loop);
	}

	void BuildMesh()
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter == null)
			filter = gameObject.AddComponent<MeshFilter>();
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		if (meshRenderer == null)
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
		if (skeletonDataAsset.atlasAsset != null && skeletonDataAsset.atlasAsset.materials != null && skeletonDataAsset.atlasAsset.materials.Length > 0)
			meshRenderer.sharedMaterial = skeletonDataAsset.atlasAsset.materials[0];

		float half = PlaceholderHalfSize * (skeletonDataAsset.scale != 0f ? skeletonDataAsset.scale : 1f);
		if (mesh == null) {
			mesh = new Mesh();
			mesh.name = "Skeleton Mesh";
		}
		mesh.vertices = new Vector3[] {
			new Vector3(-half, -half, 0f), new Vector3(half, -half, 0f), new Vector3(-half, half, 0f), new Vector3(half, half, 0f)
		};
		mesh.uv = new Vector2[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
		mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
		mesh.RecalculateBounds();
		filter.sharedMesh = mesh;
	}

	void Update()
	{
		Initialize();
		_state.Update(Time.deltaTime * timeScale);
	}
}
