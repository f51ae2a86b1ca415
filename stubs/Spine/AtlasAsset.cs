// Stand-in for AtlasAsset (spine-unity 2.x, global namespace): the atlas text and its materials (one blank material).
using UnityEngine;

public class AtlasAsset : ScriptableObject
{
	public TextAsset atlasFile;
	public Material[] materials;

	public AtlasAsset()
	{
		materials = new Material[] { new Material(Shader.Find("Spine/Skeleton")) };
	}
}
