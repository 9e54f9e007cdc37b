/*
 * Shows one rank bracket's reward row: the bracket text from XmlGvGPerson.info and one goods item
 * per entry in rank_reward. Item renderers are pooled in mGoods, grown on demand, and hidden
 * rather than destroyed when a later row has fewer entries. Each renderer forwards clicks to the
 * shared item popup.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 跨服战排名奖励Render
/// </summary>
public class UIGroupWarRankRewardRender : UIItemRenderer
{
    /// <summary>
    /// 排名区间
    /// </summary>
    UILabel mTitle;

    /// <summary>
    /// 排名奖励列表容器
    /// </summary>
    UIGrid mGrid;

    /// <summary>
    /// 结算道具预制
    /// </summary>
    GameObject mRender;

    /// <summary>
    /// 滚动区域，用于穿透拖动列表
    /// </summary>
    UIScrollView mScrollView;

    /// <summary>
    /// 结算奖励道具Render列表
    /// </summary>
    List<UIGoodsItemRenderer> mGoods;

    protected override void Start()
    {
        mTitle = UnityHelper.GetLabel(transform, "Title/Label");
        // Each item gets a UIDragScrollView bound to this enclosing scroll view, so dragging on an
        // item scrolls the outer list.
        mScrollView = NGUITools.FindInParents<UIScrollView>(transform);
        mGrid = UnityHelper.Get<UIGrid>(transform, "ScrollView/Grid");
        mRender = AssetManager.LoadAtControls("GoodsItemRenderer");
        mGoods = new List<UIGoodsItemRenderer>();

        base.Start();
    }

    protected override void CommitData()
    {
        var data = mData as XmlGvGPerson;
        mTitle.text = data.info;

        // rank_reward holds '|'-separated 'bid:id:num' entries; e.g. '1:1001:5|2:0:100' gives two
        // items.
        var goods = data.rank_reward.Split('|');

        // Adds renderers only for entries beyond the pool's current size; the pool never shrinks.
        for (int i = mGoods.Count; i < goods.Length; i++)
        {
            var obj = NGUITools.AddChild(mGrid.gameObject, mRender);
            var drag = obj.AddComponent<UIDragScrollView>();
            drag.scrollView = mScrollView;
            var render = obj.GetComponent<UIGoodsItemRenderer>();
            render.eventHandler = OnClickGoods;
            mGoods.Add(render);
        }

        // The grid re-lays out its children after items are added or toggled.
        mGrid.repositionNow = true;

        for (int i = 0; i < mGoods.Count; i++)
        {
            if (i < goods.Length)
            {
                var cfg = goods[i].Split(':');
                var res = new ResourceValue();
                res.bid = int.Parse(cfg[0]);
                res.id = int.Parse(cfg[1]);
                res.num = int.Parse(cfg[2]);

                // The parsed triple is converted with ToValueByBID before being handed to the item
                // renderer.
                mGoods[i].Data = res.ToValueByBID();
                mGoods[i].gameObject.SetActive(true);
            }
            else
            {
                mGoods[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 道查看道具信息
    /// </summary>
    void OnClickGoods(string type, object data)
    {
        UIGoodsItemRenderer.ShowItem(data);
    }
}
