/*
 * Shows one ResourceValue as a goods item, and when the add button is clicked it raises
 * Join_allocation with that resource to the item's event handler.
 */
using UnityEngine;

public class UIAllRewardItemRenderer : UIItemRenderer 
{
    private UIGoodsItemRenderer mGoods;
    private UIButton mAddBtn;
    protected override void Start()
    {
        mGoods = UnityHelper.Get<UIGoodsItemRenderer>(gameObject.transform, "GoodsItemRenderer");
        mAddBtn = UnityHelper.GetButton(gameObject.transform,"AddBtn");

        base.Start();
        EventDelegate.Add(mAddBtn.onClick, OnAdd);
    }
    protected override void CommitData()
    {
        if (mData != null)
        {
            ResourceValue value = mData as ResourceValue;
            mGoods.Data = value.ToValue() ;
            

        }
    }
    void OnAdd()
    {
        eventHandler("Join_allocation", mData);
    }
}
