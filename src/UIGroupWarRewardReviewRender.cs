/*
 * Shows one battle tier's reward row from XmlGvGBattle: the info text plus one goods item per
 * battle_reward entry, preceded by a zuhui item when zuhui is set. Renderers are pooled in mGoods
 * and extras are hidden. Clicks open the item popup.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 跨服战奖励回顾Render
/// </summary>
public class UIGroupWarRewardReviewRender : UIItemRenderer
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
    /// 结算奖励道具Render列表
    /// </summary>
    List<UIGoodsItemRenderer> mGoods;

    protected override void Start()
    {
        mTitle = UnityHelper.GetLabel(transform, "Title/Label");
        mGrid = UnityHelper.Get<UIGrid>(transform, "Grid");

        mRender = AssetManager.LoadAtControls("GoodsItemRenderer");
        mGoods = new List<UIGoodsItemRenderer>();

        base.Start();
    }

    protected override void CommitData()
    {
        var data = mData as XmlGvGBattle;
        mTitle.text = data.info;

        var goods = data.battle_reward.Split('|');

        var list = new List<string>();
        // A non-empty zuhui is placed first as a pseudo-entry with bid -1; e.g. zuhui '7' becomes
        // '-1:7:1'.
        if (data.zuhui != string.Empty)
        {
            list.Add("-1:" + data.zuhui + ":1");
        }
        list.AddRange(goods);

        // The pool grows only when this row needs more items than earlier rows did.
        for (int i = mGoods.Count; i < list.Count; i++)
        {
            var obj = NGUITools.AddChild(mGrid.gameObject, mRender);
            var render = obj.GetComponent<UIGoodsItemRenderer>();
            render.eventHandler = OnClickGoods;
            mGoods.Add(render);
        }

        mGrid.repositionNow = true;

        for (int i = 0; i < mGoods.Count; i++)
        {
            if (i < list.Count)
            {
                var cfg = list[i].Split(':');
                // Ordinary entries parse as bid:id:num. The -1 marker instead loads XmlGVGZuHui by
                // the id string and passes that config to the renderer directly.
                if (cfg[0] != "-1")
                {
                    var res = new ResourceValue();
                    res.bid = int.Parse(cfg[0]);
                    res.id = int.Parse(cfg[1]);
                    res.num = int.Parse(cfg[2]);

                    mGoods[i].Data = res.ToValueByBID();
                    mGoods[i].gameObject.SetActive(true);
                }
                else
                {
                    var xml = XmlModel.Get<XmlGVGZuHui>(cfg[1]);
                    mGoods[i].Data = xml;
                    mGoods[i].gameObject.SetActive(true);
                }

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
