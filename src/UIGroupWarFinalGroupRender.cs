/*
 * Shows one entry in a final group: a family's pattern, name and platform id. CommitData only
 * fills these fields. SetNormal, SetEmpty and SetUnknown switch which of the entry, the empty
 * placeholder and the unknown placeholder is visible, and SetWinStatus marks the entry as winner
 * or loser.
 */
using UnityEngine;

public class UIGroupWarFinalGroupRender : UIItemRenderer
{
    private UIPatternItemRenderer mPattern;

    private UILabel mName;

    private UILabel mServer;

    private GameObject mEmpty;

    private GameObject mUnknown;

    private GameObject mWin;

    private UISprite[] mPatternParts;

    /// <summary>
    /// Lets Initialize run its lookups once, so the public setters can be called before or after
    /// Start.
    /// </summary>
    private bool mIsInit;

    protected override void Start()
    {
        Initialize();
        base.Start();
    }

    private void Initialize()
    {
        if (!mIsInit)
        {
            mIsInit = true;
            mPattern = UnityHelper.Get<UIPatternItemRenderer>(transform, "PatternItemRenderer");
            mName = UnityHelper.GetLabel(transform, "Name/Label");
            mServer = UnityHelper.GetLabel(transform, "Server");
            mEmpty = UnityHelper.GetObject(transform, "Empty");
            mUnknown = UnityHelper.GetObject(transform, "Unknown");
            mWin = UnityHelper.GetObject(transform, "Win");
            // The lookup includes inactive children, so every pattern sprite is recoloured even
            // while parts are hidden.
            mPatternParts = mPattern.GetComponentsInChildren<UISprite>(true);
        }
    }

    protected override void CommitData()
    {
        GroupWarGroupInfoValue value = mData as GroupWarGroupInfoValue;
        if (value != null)
        {
            mPattern.Data = value.pattern;
            mName.text = value.family_name;
            mServer.text = "[" + value.platformid + "]";
        }
    }

    public void SetWinStatus(int status)
    {
        Initialize();
        // Status 1 shows the win mark and leaves the pattern white; any other value hides the mark
        // and greys the pattern.
        if (status == 1)
        {
            mWin.SetActive(true);
            for (int i = 0; i < mPatternParts.Length; i++)
            {
                mPatternParts[i].color = Color.white;
            }
        }
        else
        {
            mWin.SetActive(false);
            for (int i = 0; i < mPatternParts.Length; i++)
            {
                mPatternParts[i].color = Color.gray;
            }
        }
    }

    /// <summary>
    /// Restores the full entry view, white pattern and no placeholder or win mark; this is the
    /// state to use after SetEmpty, SetUnknown or a loss.
    /// </summary>
    public void SetNormal()
    {
        Initialize();
        for (int i = 0; i < mPatternParts.Length; i++)
        {
            mPatternParts[i].color = Color.white;
        }
        mPattern.gameObject.SetActive(true);
        mName.transform.parent.gameObject.SetActive(true);
        mServer.gameObject.SetActive(true);
        mUnknown.SetActive(false);
        mEmpty.SetActive(false);
        mWin.SetActive(false);
    }

    /// <summary>
    /// SetEmpty and SetUnknown hide the entry and the win mark and differ only in which placeholder
    /// they show.
    /// </summary>
    public void SetEmpty()
    {
        Initialize();
        mPattern.gameObject.SetActive(false);
        mName.transform.parent.gameObject.SetActive(false);
        mServer.gameObject.SetActive(false);
        mUnknown.SetActive(false);
        mEmpty.SetActive(true);
        mWin.SetActive(false);
    }

    public void SetUnknown()
    {
        Initialize();
        mPattern.gameObject.SetActive(false);
        mName.transform.parent.gameObject.SetActive(false);
        mServer.gameObject.SetActive(false);
        mUnknown.SetActive(true);
        mEmpty.SetActive(false);
        mWin.SetActive(false);
    }

}
