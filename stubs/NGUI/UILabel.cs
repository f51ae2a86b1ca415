// Stand-in for NGUI 3.x UILabel: a widget holding text, font and style; with Overflow.ResizeHeight its height follows the text.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	[SerializeField] UIFont mFont;
	[SerializeField] Font mTrueTypeFont;
	[SerializeField] int mFontSize = 16;
	[SerializeField] FontStyle mFontStyle = FontStyle.Normal;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;

	public string text { get { return mText; } set { mText = value ?? ""; Fit(); } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; Fit(); } }
	public FontStyle fontStyle { get { return mFontStyle; } set { mFontStyle = value; } }
	public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; Fit(); } }
	public override int width { get { return base.width; } set { base.width = value; Fit(); } }

	// a UIFont or a dynamic Font
	public Object ambigiousFont
	{
		get { return mFont != null ? (Object)mFont : mTrueTypeFont; }
		set { mFont = value as UIFont; mTrueTypeFont = value as Font; }
	}

	// ResizeHeight: lines of about half a font size per character, wrapped at the width
	void Fit()
	{
		if (mOverflow != Overflow.ResizeHeight) return;
		int perLine = Mathf.Max(1, Mathf.FloorToInt(mWidth / (mFontSize * 0.5f)));
		int lines = 0;
		foreach (string part in mText.Split('\n'))
			lines += Mathf.Max(1, (part.Length + perLine - 1) / perLine);
		height = lines * mFontSize;
	}
}
