// Stand-in for SkeletonDataAsset (spine-unity 2.x, global namespace): an asset naming a blank placeholder SkeletonData.
using UnityEngine;

public class SkeletonDataAsset : ScriptableObject
{
	public AtlasAsset atlasAsset;
	public TextAsset skeletonJSON;
	public float scale = 1f;
	public string[] fromAnimation = new string[0];
	public string[] toAnimation = new string[0];
	public float[] duration = new float[0];

	Spine.SkeletonData skeletonData;

	public SkeletonDataAsset()
	{
		atlasAsset = ScriptableObject.CreateInstance<AtlasAsset>();
	}

	public Spine.SkeletonData GetSkeletonData(bool quiet)
	{
		if (skeletonData == null)
			skeletonData = new Spine.SkeletonData(name);
		return skeletonData;
	}
}
