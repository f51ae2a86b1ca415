// Stand-in for NGUI 3.x UIAtlas: a sprite atlas component; `replacement` forwards a reference atlas; its list holds the sprite names
// the data uses (filled by the scene builders; a sprite of any name can be shown).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[SerializeField] Material material;
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
	[SerializeField] UIAtlas mReplacement;

	public UIAtlas replacement
	{
		get { return mReplacement; }
		set { mReplacement = value == this ? null : value; }
	}

	public Material spriteMaterial
	{
		get { return mReplacement != null ? mReplacement.spriteMaterial : material; }
		set { if (mReplacement != null) mReplacement.spriteMaterial = value; else material = value; }
	}

	// own names first; an atlas that has none shows its replacement's
	public List<UISpriteData> spriteList
	{
		get { return (mSprites.Count == 0 && mReplacement != null) ? mReplacement.spriteList : mSprites; }
		set { mSprites = value ?? new List<UISpriteData>(); }
	}
}
