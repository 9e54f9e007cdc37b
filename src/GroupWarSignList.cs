/*
 * Lists sign-up rows from data given from outside. CommitData puts mData into the layout, and
 * closing only hides the panel, so it can be shown again.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class GroupWarSignList : UIScriptBehaviour
{
    private UIListLayout mLayout;

    protected override void Start()
    {
        mLayout = UnityHelper.Get<UIListLayout>(transform, "ScrollView/Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("GroupWarSignRender", "GroupWar");

        UIButton mClose = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(mClose.onClick, OnClickClose);

        base.Start();
    }

    protected override void CommitData()
    {
        // The as-cast gives null when mData is not a ListCollection, and the layout then receives
        // that null.
        ListCollection data = mData as ListCollection;
        mLayout.DataProvider = data;
    }

    private void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
