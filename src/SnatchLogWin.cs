/*
 * Shows grab log entries as a ListCollection through SnatchLogItemRenderer, and the close button
 * hides the window. On each new data set the list panel is moved back to (-260, 209) with clip y
 * offset 0, so the log starts from its top.
 */
using UnityEngine;

public class SnatchLogWin : UIItemRenderer
{
    //关闭按钮
    private UIButton mCloseBtn;
    private UIListContent mList;
    private UIPanel mPanel;

    protected override void Start()
    {
        Transform temp = UnityHelper.Get<Transform>(transform, "From");
        mCloseBtn = UnityHelper.GetButton(temp, "CloseBtn");
        mPanel = UnityHelper.Get<UIPanel>(temp, "Canvas/ScrollView");
        mList = UnityHelper.Get<UIListContent>(mPanel, "ListContent");
        mList.ItemRenderer = AssetManager.LoadAtModule("SnatchLogItemRenderer", "GrabPearl");
        
        base.Start();

        EventDelegate.Add(mCloseBtn.onClick, OnClose);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            mList.DataProvider = mData as ListCollection;
            mPanel.transform.localPosition = new Vector3(-260, 209);
            Vector2 temp = mPanel.clipOffset;
            temp.y = 0;
            mPanel.clipOffset = temp;
        }
    }

    private void OnClose()
    {
        this.gameObject.SetActive(false);
    }
}
