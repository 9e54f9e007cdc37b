/*
 * Renders one allocation log entry. CommitData destroys the reward icons left by any previous
 * data, builds one GoodsItemRenderer per reward under the grid, fills the time and giver labels,
 * and asks the grid to reposition. When the grid finishes, Layout resizes the item through
 * UIAutoSize and only then calls the base CommitData, so the base sees the final size. Clicking a
 * reward icon opens that item's details.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAllocationLogItemRenderer : UIAdaptiveItemRenderer
{
    private UILabel mTimeLabel;
    private UILabel mInfoLabel;
    private UIGrid mGrid;
    // 自适应组件
    private UIAutoSize mAutoSize;
    protected override void Start()
    {
        mTimeLabel = UnityHelper.GetLabel(transform, "From/TimeLabel");
        mInfoLabel = UnityHelper.GetLabel(transform, "From/InfoLabel");
        mGrid = UnityHelper.Get<UIGrid>(transform,"From/RewardPanel");
        mAutoSize = gameObject.GetComponent<UIAutoSize>();
        base.Start();

    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            AllocationLogValue value = mData as AllocationLogValue;
            List<Transform> objCache = mGrid.GetChildList();
            for (int i = 0; i < objCache.Count; i++)
            {
                // Detaching first removes the child from the grid at once, because Destroy only
                // takes effect at the end of the frame, so the reposition below does not count the
                // old icons.
                objCache[i].transform.parent = null;
                Destroy(objCache[i].gameObject);
            }
            GameObject prefab = AssetManager.LoadAtControls("GoodsItemRenderer");
            for (int j = 0; j < value.reward.Count;j++ )
            {
                GameObject obj =  Instantiate(prefab) as GameObject;
                obj.transform.parent = mGrid.transform;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                UIGoodsItemRenderer goodsItemRenderer = obj.GetComponent<UIGoodsItemRenderer>();
                goodsItemRenderer.Data = value.reward[j].ToValue();
                goodsItemRenderer.eventHandler = OnEvent;
            }
            
            
            mTimeLabel.text = value.timestr;
            mTimeLabel.MakePixelPerfect();
            mInfoLabel.text = "[FFFF00]族長分配給[FF9900]" + value.nickname + "[-][-]";
            mInfoLabel.MakePixelPerfect();
            mGrid.onReposition = Layout;
            mGrid.repositionNow = true;
        }
        
    }

    public void Layout() {
        // Clearing the callback makes this a one-shot hook; the next CommitData sets it again.
        mGrid.onReposition = null;
        mAutoSize.Resize();
        base.CommitData();
    }

    void OnEvent(string type, object data)
    {
        switch (type)
        {
            case "clickGoodsItem":
                if (data != null)
                {
                    UIGoodsItemRenderer.ShowItem(data);
                }
                break;
        }
    }
}
