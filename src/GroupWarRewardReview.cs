/*
 * Shows one of two fixed group-war battle reward lists, picked by the public type field before
 * Start runs. Start loads the row renderer, fills the list, sets the title and tip text for that
 * type and wires the close button. The close button destroys the panel and then raises OnClose.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class GroupWarRewardReview : UIScriptBehaviour
{
    private UILabel mTitle;
    private UILabel mTips;

    private UIListLayout mLayout;

    public VoidEventHandler OnClose;

    /// <summary>
    /// Read only in Start, so a caller must set it before the first frame. A value of 1 picks the
    /// first list, and any other value picks the second.
    /// </summary>
    public int type = 1;

    protected override void Start()
    {
        mTitle = UnityHelper.GetLabel(transform, "Title/Label");
        mTips = UnityHelper.GetLabel(transform, "Tips");
        mLayout = UnityHelper.Get<UIListLayout>(transform, "ScrollView/Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("GroupWarRewardReviewRender", "GroupWar");
        mLayout.DataProvider = GetDataProvider(type);

        // Both branches write the same tip text, so only the title changes with type.
        if (type == 1)
        {
            mTitle.text = "參與獎勵";
            mTips.text = "攻城戰中,各賽事在22點結束時,將向參與的玩家傳送以下獎勵:";
        }
        else
        {
            mTitle.text = "賽事獎勵";
            mTips.text = "攻城戰中,各賽事在22點結束時,將向參與的玩家傳送以下獎勵:";
        }

        UIButton mClose = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(mClose.onClick, OnClickClose);

        base.Start();
    }

    /// <summary>
    /// Builds the list from four XmlGvGBattle entries looked up by id, in this order: 1, 3, 5 and 7
    /// when type is 1, otherwise 2, 4, 6 and 8.
    /// </summary>
    private ListCollection GetDataProvider(int type)
    {
        ListCollection result = new ListCollection();
        if (type == 1)
        {
            result.Add(XmlModel.Get<XmlGvGBattle>(1));
            result.Add(XmlModel.Get<XmlGvGBattle>(3));
            result.Add(XmlModel.Get<XmlGvGBattle>(5));
            result.Add(XmlModel.Get<XmlGvGBattle>(7));
        }
        else
        {
            result.Add(XmlModel.Get<XmlGvGBattle>(2));
            result.Add(XmlModel.Get<XmlGvGBattle>(4));
            result.Add(XmlModel.Get<XmlGvGBattle>(6));
            result.Add(XmlModel.Get<XmlGvGBattle>(8));
        }
        return result;
    }

    private void OnClickClose()
    {  
        Destroy(gameObject);
        if (OnClose != null)
        {
            OnClose();
        }
    }
}
