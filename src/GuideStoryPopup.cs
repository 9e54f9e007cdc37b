/*
 * Plays a story panel as a typewriter effect: the story's desc is split on '#' into paragraphs,
 * each revealed one character per 0.1-second tick into its own label, one character per line. The
 * static Show creates an instance under the first UI root, fades it in and then starts Play;
 * OnTimer advances through the text and pauses half a second between paragraphs. Clicking while
 * playing shows all text at once, and a later click or Skip fades the popup out, calls the close
 * callback and destroys it.
 */
using UnityEngine;

public class GuideStoryPopup : UIScriptBehaviour
{
    private UITexture mTexture;
    private UIGrid mGrid;
    private UILabel[] mLabels;
    private int mIndex1;
    private int mIndex2;
    private string[] mDescription;
    private bool mIsPlay;
    private UpdateManager mUpdateManager;
    private VoidEventHandler mOnClose;
    /// <summary>
    /// Last popup created by Show; Hide acts on this one.
    /// </summary>
    private static GuideStoryPopup mInstance = null;

    protected override void Start()
    {
        mTexture = UnityHelper.Get<UITexture>(transform, "Texture");
        mGrid = UnityHelper.Get<UIGrid>(transform, "Grid");
        mLabels = mGrid.GetComponentsInChildren<UILabel>();
        UIButton btn = UnityHelper.GetButton(transform, "Skip");
        EventDelegate.Add(btn.onClick, OnClickSkip);
        mUpdateManager = UpdateManager.GetInstance();
        base.Start();
    }

    protected override void CommitData()
    {
        XmlStory storyVo = mData as XmlStory;
        string path = AssetURI.GetSpritePath("Guide", storyVo.image);
        mTexture.mainTexture = AssetManager.Load<Texture>(path);
        mTexture.MakePixelPerfect();
        Vector3 pos = mGrid.transform.localPosition;
        // Places the grid half the texture's width and height from the origin, less 45 units.
        pos.x = mTexture.width / 2.0f - 45.0f;
        pos.y = mTexture.height / 2.0f - 45.0f;
        mGrid.transform.localPosition = pos;
        mIndex1 = 0; 
        mIndex2 = 0;
        mDescription = storyVo.desc.Split('#');
        for (int i = 0; i < mLabels.Length; ++i)
        {
            mLabels[i].gameObject.SetActive(false);
            mLabels[i].text = string.Empty;
        }
    }

    private void Play()
    {
        // Removing first keeps a second Play from registering OnTimer twice.
        mUpdateManager.RemoveTimerHandler(OnTimer);
        mUpdateManager.AddTimerHandler(OnTimer, 0.1f, -1);
        mIsPlay = true;
    }

    private void Stop()
    {
        mIsPlay = false;
        mUpdateManager.RemoveTimerHandler(OnTimer);
        UIDelayCall delayCall = GetComponent<UIDelayCall>();
        if (delayCall != null)
        {
            // Disabling the delay component stops a pending between-paragraph Play from restarting
            // the timer.
            delayCall.enabled = false;
        }
    }

    private void OnDestroy()
    {
        if (mUpdateManager != null)
        {
            mUpdateManager.RemoveTimerHandler(OnTimer);
        }
    }

    private void OnClick()
    {
        if (mIsPlay == true)
        {
            Stop();
            for (int i = 0; i < mDescription.Length; ++i)
            {
                if (i < mLabels.Length)
                {
                    // Labels are filled from the last to the first: paragraph 0 goes in the last
                    // label, and paragraphs beyond the label count are dropped.
                    int index = mLabels.Length - i - 1;
                    string text = string.Empty;
                    for (int j = 0; j < mDescription[i].Length; ++j)
                    {
                        text += mDescription[i][j] + "\n";
                    }
                    mLabels[index].text = text;
                    mLabels[index].gameObject.SetActive(true);
                }
            }
        }
        else
        {
            Hide();
        }
    }

    private void OnTimer()
    {
        if (mIndex1 < mLabels.Length)
        {
            // mIndex1 is the paragraph and mIndex2 the character within it. For desc "AB#C" with
            // two labels, ticks write A then B into the last label, then after 0.5 seconds C into
            // the first.
            int index = mLabels.Length - mIndex1 - 1;
            string text = mLabels[index].text;
            if (mIndex2 < mDescription[mIndex1].Length)
            {
                text += mDescription[mIndex1][mIndex2] + "\n";
            }
            mLabels[index].gameObject.SetActive(true);
            mLabels[index].text = text;
        }
        ++mIndex2;
        if (mIndex2 >= mDescription[mIndex1].Length)
        {
            Stop();
            mIndex2 = 0;
            mIndex1++;
            if (mIndex1 < mDescription.Length)
            {
                mIsPlay = true;
                // mIsPlay stays true through the pause, so a click during it still completes the
                // text instead of closing.
                UIDelayCall.Begin(gameObject, 0.5f, Play);
            }
        }
    }

    private void OnClickSkip()
    {
        Hide();
    }

    public static void Show(int id, VoidEventHandler onClose = null)
    {
        // Ids above 66005 are ignored, and each id plays only once per model, since it is marked
        // seen before its data is even looked up.
        if (id > 66005)
        {
            return;
        }
        GuideModel model = ModelManager.GetModel<GuideModel>();
        if (model.GetStory(id) == true)
        {
            return;
        }
        model.SetStory(id, true);
        XmlStory storyVo = XmlModel.Get<XmlStory>(id);
        if (storyVo == null) return;
        GameObject asset = AssetManager.LoadAtModule("GuideStoryPopup", "Guide");
        GameObject instance = NGUITools.AddChild(UIRoot.list[0].gameObject, asset);
        mInstance = instance.GetComponent<GuideStoryPopup>();
        mInstance.Data = storyVo;
        mInstance.mOnClose = onClose;
        TweenAlpha tweenAlpha = TweenAlpha.Begin(instance, 0.5f, 1.0f);
        tweenAlpha.from = 0.0f;
        EventDelegate.Add(tweenAlpha.onFinished, mInstance.Play, true);
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            TweenAlpha tweenAlpha = TweenAlpha.Begin(mInstance.gameObject, 0.3f, 0.0f);
            EventDelegate.Add(tweenAlpha.onFinished, delegate()
            {
                if (mInstance.mOnClose != null)
                {
                    mInstance.mOnClose();
                }
                Destroy(mInstance.gameObject);
            });
        }
    }
}
