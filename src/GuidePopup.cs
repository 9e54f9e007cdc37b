/*
 * Shows a pointer card for an open condition: setting Data activates the popup and calls
 * InvalidNow, and CommitData fills the icon and description from the record. The Goto button
 * closes the card, raising onClose before deactivating, then calls ModuleManager.Hide; it does
 * nothing while no data has been set.
 */
using UnityEngine;

public class GuidePopup : UIAutoCommitBehaviour
{
    private UISprite mIcon;
    private UILabel mDescription;
    private UIButton mGoto;
    private GameObject mCircle;
    private XmlOpenConditions mData;

    public VoidEventHandler onClose;

    protected override void Start()
    {
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mDescription = UnityHelper.GetLabel(transform, "Description");
        mGoto = UnityHelper.GetButton(transform, "Goto");
        mCircle = UnityHelper.GetObject(mIcon, "Sprite");
        EventDelegate.Add(mGoto.onClick, onGoto);
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData == null)
        {
            return;
        }
        mIcon.spriteName = mData.id;
        mIcon.MakePixelPerfect();
        // The text is prefixed with a yellow colour tag, and each literal backslash-n pair in the
        // data is turned into a real line break.
        mDescription.text = "[ffff00]" + mData.point_out_desc.Replace(@"\n", "\n");
        // The circle under the icon is hidden for ids containing ActivityDungeon.
        mCircle.SetActive(mData.id.IndexOf("ActivityDungeon") == -1);
    }

    private void onGoto()
    {
        if (mData == null)
        {
            return;
        }
        OnClose();
        ModuleManager.Hide();
    }

    private void OnClose()
    {
        if (onClose != null)
        {
            onClose();
        }
        gameObject.SetActive(false);
    }

    public XmlOpenConditions Data
    {
        set
        {
            gameObject.SetActive(true);
            mData = value;
            InvalidNow();
        }
    }
}
