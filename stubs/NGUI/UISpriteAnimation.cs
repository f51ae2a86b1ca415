// Stand-in for NGUI 3.x UISpriteAnimation: cycles the UISprite's spriteName through the atlas names starting with namePrefix
// (sorted; an atlas without such names gives 8 placeholder frames prefix01..prefix08), framesPerSecond in unscaled time;
// a non-looping one stops at its end (isPlaying false).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Update adds unscaled time and steps one frame per 1/framesPerSecond seconds, so at 30 fps a 0.1
/// s hitch steps three frames; a non-looping run halts on its last frame.
/// </summary>
public class UISpriteAnimation : MonoBehaviour
{
	const int PlaceholderFrames = 8;

	[SerializeField] protected int mFPS = 30;
	[SerializeField] protected string mPrefix = "";
	[SerializeField] protected bool mLoop = true;
	[SerializeField] protected bool mSnap = true;

	protected UISprite mSprite;
	protected float mDelta = 0f;
	protected int mIndex = 0;
	protected bool mActive = true;
	protected List<string> mSpriteNames = new List<string>();

	public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }
	public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; RebuildSpriteList(); } } }
	public bool loop { get { return mLoop; } set { mLoop = value; } }
	public bool isPlaying { get { return mActive; } }

	protected virtual void Start() { RebuildSpriteList(); }

	protected virtual void Update()
	{
		if (!mActive || mSpriteNames.Count < 2 || mFPS <= 0) return;
		mDelta += Time.unscaledDeltaTime;
		float rate = 1f / mFPS;
		while (mActive && mDelta >= rate)
		{
			mDelta -= rate;
			if (++mIndex >= mSpriteNames.Count)
			{
				mIndex = 0;
				mActive = mLoop;
			}
			if (mActive) Show();
		}
	}

	public void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		if (mSprite != null && mSprite.atlas != null)
		{
			foreach (UISpriteData s in mSprite.atlas.spriteList)
				if (string.IsNullOrEmpty(mPrefix) || s.name.StartsWith(mPrefix)) mSpriteNames.Add(s.name);
			mSpriteNames.Sort();
		}
		if (mSpriteNames.Count < 2)
		{
			mSpriteNames.Clear();
			for (int i = 1; i <= PlaceholderFrames; ++i) mSpriteNames.Add(mPrefix + i.ToString("00"));
		}
	}

	public void Reset()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		if (mSpriteNames.Count == 0) RebuildSpriteList();
		Show();
	}

	void Show()
	{
		if (mSprite == null || mSpriteNames.Count == 0) return;
		mSprite.spriteName = mSpriteNames[mIndex];
		if (mSnap) mSprite.MakePixelPerfect();
	}
}
