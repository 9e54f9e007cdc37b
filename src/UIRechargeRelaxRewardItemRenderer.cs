/*
 * List row renderer for a RechargeRelaxAccListValue that shows up to four of its rewards as goods
 * item icons in a grid. Each CommitData destroys the icons made the previous time and builds new
 * ones, then asks the grid to reposition. Clicking an icon opens the item detail view.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRechargeRelaxRewardItemRenderer : UIItemRenderer
{   
    private UIGrid mGrid;

    private List<GameObject> mGoodsChilds;

    protected override void Start()
    {
        
        mGrid = UnityHelper.Get<UIGrid>(transform, "Grid");

        mGoodsChilds = new List<GameObject>();

        base.Start();
    }


    protected override void CommitData()
    {
        base.CommitData();
        if (mData != null)
        {
            RechargeRelaxAccListValue record = mData as RechargeRelaxAccListValue;
            ClearGoodsChilds();
            GameObject original = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
            int num = record.reward.Count;
            // Capped at four, so a record with 6 rewards shows the first 4 and one with 2 shows 2.
            num = num > 4 ? 4 : num;
            for (int i = 0; i < num; i++)
            {
                GameObject inns = Instantiate(original) as GameObject;
                inns.transform.parent = mGrid.transform;
                inns.transform.localScale = Vector3.one;

                UIWidget wgt = inns.AddComponent<UIWidget>();
                wgt.depth = 35;

                UIGoodsItemRenderer render = inns.GetComponent<UIGoodsItemRenderer>();
                render.Data = record.reward[i].ToValue();
                render.eventHandler = new TypeEventHandler(OnShowItem);
                mGoodsChilds.Add(inns);
                UIDragScrollView ui = inns.GetComponent<UIDragScrollView>();
                ui.enabled = false;
                
            }
            // repositionNow asks the NGUI grid to lay out the new children on its next update
            // rather than immediately.
            mGrid.repositionNow = true;
        }
    }

    private void ClearGoodsChilds()
    {
        if (mGoodsChilds != null && mGoodsChilds.Count > 0)
        {
            for (int i = 0; i < mGoodsChilds.Count; i++)
            {
                Destroy(mGoodsChilds[i]);
            }
            // The list is replaced only when it held icons. Unity destroys the old GameObjects at
            // the end of the frame.
            mGoodsChilds = new List<GameObject>();
        }
    }

    private void OnShowItem(string type, object data)
    {
        if (type == "clickGoodsItem")
        {
            if (data != null)
            {
                UIGoodsItemRenderer.ShowItem(data);
            }
        }
    }
}
