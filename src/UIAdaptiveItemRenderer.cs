using UnityEngine;
/// <summary>
/// 可适配的UIItem 可通知item数据已经失效
/// </summary>
public class UIAdaptiveItemRenderer : UIItemRenderer
{
    /// <summary>
    /// 通知滚动区域数据已经失效
    /// </summary>
    public TypeEventHandler commitHandler;
    /// <summary>
    /// Reports after each data commit so the owning list can measure this item; commitHandler must
    /// be set before Data is assigned, or this throws.
    /// </summary>
    protected override void CommitData()
    {
        commitHandler("Datainvalid", mData);
    }

}
