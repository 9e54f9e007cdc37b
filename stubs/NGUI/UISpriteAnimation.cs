// Replaces NGUI: UISpriteAnimation, steps the sprite on its node through the atlas sprites that share a name prefix.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	protected int mFPS = 30;
	protected string mPrefix = "";
	protected bool mLoop = true;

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
		if (!mActive) return;
		// A run of no more than one frame is over at once unless it loops.
		if (mSpriteNames.Count < 2 && !mLoop) { mActive = false; return; }
		if (mSpriteNames.Count < 2 || mFPS <= 0) return;
		// A frame for each 1/fps of time gone by; past the last one it starts over, or stops without loop.
		mDelta += Time.deltaTime;
		float frameTime = 1f / mFPS;
		for (; mDelta > frameTime && mActive; mDelta -= frameTime)
		{
			if (++mIndex < mSpriteNames.Count) mSprite.spriteName = mSpriteNames[mIndex];
			else if (mLoop) mSprite.spriteName = mSpriteNames[mIndex = 0];
			else { mIndex = 0; mActive = false; }
		}
	}

	/// <summary>The frames: the atlas sprites whose names start with the prefix, in name order.</summary>
	public void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		UIAtlas atlas = mSprite != null ? mSprite.atlas : null;
		if (atlas == null) return;
		foreach (UISpriteData data in atlas.spriteList)
		{
			if (data.name.StartsWith(mPrefix ?? "")) mSpriteNames.Add(data.name);
		}
		mSpriteNames.Sort();
	}

	public void Play() { mActive = true; }

	public void Pause() { mActive = false; }

	public void ResetToBeginning()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		if (mSprite != null && mSpriteNames.Count > 0) mSprite.spriteName = mSpriteNames[mIndex];
	}
}
