// Stand-in for NGUI 3.x UITexture: a widget showing a whole texture; MakePixelPerfect takes the texture's size.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture { get { return mTexture != null ? mTexture : (mMat != null ? mMat.mainTexture : null); } set { mTexture = value; } }
	public Rect uvRect { get { return mRect; } set { mRect = value; } }

	public override void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex == null) return;
		width = Mathf.RoundToInt(tex.width * mRect.width);
		height = Mathf.RoundToInt(tex.height * mRect.height);
	}
}
