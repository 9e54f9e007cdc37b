/*
 * Shows a sprite named by the logo_pic of the XmlGVGZuHui record keyed by Data, and hides the
 * object when Data is null or empty.
 */
using UnityEngine;

public class FamilyWarLogo : UIAutoCommitBehaviour
{
    private UISprite mFamilyWarLogo;
    private string mData;
    private int mDepth;

    protected override void Start()
    {
        mFamilyWarLogo = gameObject.GetComponent<UISprite>();

        base.Start();
    }

    protected override void CommitData()
    {
        base.CommitData();
        if( mData == null || mData == string.Empty )
        {
            mFamilyWarLogo.gameObject.SetActive( false );
            return;
        }

        mFamilyWarLogo.gameObject.SetActive( true );
        XmlGVGZuHui xmlGVGZuHui = XmlModel.Get<XmlGVGZuHui>( mData );
        mFamilyWarLogo.spriteName = xmlGVGZuHui.logo_pic;

        mFamilyWarLogo.depth = mDepth;
    }

    public string Data
    {
        get { return mData; }
        set
        {
            mData = value;
            InvalidNow();
        }
    }

    /// <summary>
    /// Setting Depth does not invalidate; it is applied at the next CommitData, so it must be set
    /// before Data to take effect at once.
    /// </summary>
    public int Depth
    {
        set { mDepth = value; }
    }
}
