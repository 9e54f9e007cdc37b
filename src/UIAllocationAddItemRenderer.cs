/*
 * Displays a ResourceValue as a goods item; a click anywhere on the item's own GameObject raises
 * Cancel_allocation with that resource, but only when an event handler has been assigned.
 */
using UnityEngine;

public class UIAllocationAddItemRenderer : UIItemRenderer 
{
    private UIGoodsItemRenderer mGoods;
    protected override void Start()
    {
        mGoods = UnityHelper.Get<UIGoodsItemRenderer>(gameObject.transform, "GoodsItemRenderer");

        base.Start();
        UIEventListener.Get(gameObject).onClick = OnClickItem;
    }
    protected override void CommitData()
    {
        if (mData != null)
        {
            ResourceValue value = mData as ResourceValue;
            mGoods.Data = value.ToValue();
        }
    }
    void OnClickItem( GameObject go ) 
    {
        if (eventHandler != null)
        {
            eventHandler("Cancel_allocation", mData);
        }
    }
}
