using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UISprite))]
public class UIAnimation : MonoBehaviour
{
	public EventDelegate.Callback onFinished;		// Delegate for when the animation finishes
	public int framerate = 30;						// How many frames per second does the animation play at?
	public string prefix = string.Empty;			// Prefix for the sprite name, usually the animation name
	public bool pixelSnap = false;					// Whether to auto-resize the sprite, snapping it to pixel borders
	public bool loop = true;						// Should the animation automatically loop when it finishes
	public bool destroyOnFinish = false;			// Should the animation GameObject be automatically destroyed when the animation finishes?
	public bool isPlay = false;						// State: play or pause

	protected UISprite mSprite;								// Target sprite to animate
	protected float mDelta = 0f;							// Delta time since last update
	protected int mIndex = 0;								// Frame index
	protected List<string> mSpriteNames = new List<string>();	// List of sprite names to use
	protected bool mIsBuild = false;
    protected Dictionary<int, EventDelegate.Callback> mFrameEvent;
	
	public bool isPlaying { get { return isPlay; } }

	void Start ()	
	{ 
		if (!mIsBuild) RebuildSpriteList();
	}

	protected virtual void Update()
	{
		// If the framerate is above 0, playback is active, and there is more than one frame
		if (isPlay && mSpriteNames.Count > 1 && Application.isPlaying && framerate > 0f)
		{
			mDelta += Time.deltaTime;

			// Time to advance the frame?
			float rate = 1f / framerate;

			if (rate < mDelta)
			{
				// Carries over the leftover time so the average rate stays at framerate; if the
				// frame took longer than two frame slots, only one frame advances per Update.
				mDelta = (rate > 0f) ? mDelta - rate : 0f;

				// Increment the index
				if (++mIndex >= mSpriteNames.Count)
				{
					mIndex = 0;
					// At the end of the cycle playback stops unless looping; onFinished and
					// destroy only fire for non-looping runs.
					isPlay = loop;

					if (!loop)
					{
						if (onFinished != null)
							onFinished();
						if (destroyOnFinish)
							Destroy(gameObject);
					}
				}

                // Frame events fire only for non-looping animations, with the index after it has
                // wrapped, so a handler on frame 0 runs at the end.
                if (!loop && mFrameEvent != null && mFrameEvent.ContainsKey(mIndex))
                {
                    mFrameEvent[mIndex]();
                }

				// Convert the frame's integer into a string the atlas understands
				if (isPlay)
				{
					mSprite.spriteName = mSpriteNames[mIndex];
					if (pixelSnap) mSprite.MakePixelPerfect();
				}
			}
		}
	}

	public void RebuildSpriteList ()
	{
		// Automatically find the sprite renderer
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		// Frame order is the sorted sprite names, so numbered frames need zero padding ("run10"
		// would sort before "run2").
		mSpriteNames.Clear();

		if (mSprite != null && mSprite.atlas != null)
		{
			List<UISpriteData> sprites = mSprite.atlas.spriteList;

			for (int i = 0, imax = sprites.Count; i < imax; ++i)
			{
				UISpriteData sp = sprites[i];
				// An empty prefix takes every sprite in the atlas.
				if (string.IsNullOrEmpty(prefix) || sp.name.StartsWith(prefix))
					mSpriteNames.Add(sp.name);
			}

			mSpriteNames.Sort();
			if (mSpriteNames.Count > 0) mSprite.spriteName = mSpriteNames[0];
		}
	}

	/// <summary>
	/// Start playing the animation.
	/// </summary>
	public void Play ()
	{ 
		isPlay = true;
	}

	/// <summary>
	/// Pause the animation.
	/// </summary>
	public void Pause ()
	{ 
		isPlay = false;
	}

	/// <summary>
	/// Reset the animation to the beginning.
	/// </summary>
	public void ResetToBeginning ()
	{
		// Also restarts playback, not only the frame index.
		isPlay = true;
		mIndex = 0;

		if (mSprite != null && mSpriteNames.Count > 0)
		{
			mSprite.spriteName = mSpriteNames[mIndex];
			if (isPlay && pixelSnap) mSprite.MakePixelPerfect();
		}
	}

    public void AddEvent(int frame, EventDelegate.Callback callback)
    {
        // Only logs; the event is still registered, and a frame equal to the count is accepted
        // though it can never be reached.
        if (frame > mSpriteNames.Count)
        {
            Logger.Log("Error: " + this.name + " Wrong event callback!");
        }
        if (mFrameEvent == null)
        {
            mFrameEvent = new Dictionary<int, EventDelegate.Callback>();
        }
        // A second callback for the same frame is ignored.
        if (!mFrameEvent.ContainsKey(frame))
        {
            mFrameEvent.Add(frame, callback);
        }
    }

    public void ClearFrameEvent()
    {
        // The map is created lazily, so it may not exist if no event was ever added.
        if (mFrameEvent != null) mFrameEvent.Clear();
        mFrameEvent = null;
    }

    public int height
    {
        get
        {
            if (mSprite == null)
            {
                mSprite = GetComponent<UISprite>();
            }
            return mSprite.height;
        }
        set
        {
            if (mSprite == null)
            {
                mSprite = GetComponent<UISprite>();
            }
            mSprite.height = value;
        }
    }

    public int width
    {
        get
        {
            if (mSprite == null)
            {
                mSprite = GetComponent<UISprite>();
            }
            return mSprite.width;
        }
        set
        {
            if (mSprite == null)
            {
                mSprite = GetComponent<UISprite>();
            }
            mSprite.width = value;
        }
    }

    public int depth
    {
        set
        {
            if (mSprite == null)
            {
                mSprite = GetComponent<UISprite>();
            }
            mSprite.depth = value;
        }
    }

    public int CurrentFrame
    {
        set
        {
            // Not checked against the frame count; an index out of range throws on the next frame
            // change.
            mIndex = value;
        }
    }
}
