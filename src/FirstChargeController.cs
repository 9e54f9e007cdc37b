/*
 * First-charge screen. Start lays out the view, hooks the recharge button and fills the reward
 * list from the rewards_desc text of XmlVipLevel entry 0. Each reward becomes a ResourceValue
 * whose ctype comes from its numeric kind. Clicking a reward opens its detail through OnShowItem,
 * and the recharge button opens the recharge popup.
 */
using UnityEngine;

public class FirstChargeController : Controller
{
    private UIButton mRechargeBtn;
    private UIListContent mRewardList;
    private FirstChargeModel mModel;

    protected override void Start()
    {
        // InitializeView must run first, because it finds the button and list used just below.
        InitializeView();
        mModel = ModelManager.GetModel<FirstChargeModel>();
        EventDelegate.Add(mRechargeBtn.onClick, OnRecharge);

        XmlVipLevel vip = XmlModel.Get<XmlVipLevel>(0);
        // rewards_desc is a '|'-separated list of "kind,id,num" triples. For example,
        // "7,101,1|9,2,500" gives a hero with id 101 and count 1, then a resource with id 2 and
        // count 500.
        string[] rewards = vip.rewards_desc.Split('|');
        ListCollection descList = new ListCollection();
        for (int i = 0; i < rewards.Length; i++)
        {
            string[] reward = rewards[i].Split(',');
            ResourceValue value = new ResourceValue();
            value.id = int.Parse(reward[1]);
            value.num = int.Parse(reward[2]);
            // A kind outside 1 to 12 matches no case and leaves ctype unassigned. A non-numeric
            // part, or a triple with fewer than three parts, throws before the list is set.
            switch (int.Parse(reward[0]))
            {
                //attachment_type		物品					id			数量
                //attachment_type		1	普通物品commodity				attachment_id	num
                //attachment_type		2	碎片					attachment_id	num
                //attachment_type		3	宝物					attachment_id	num
                //attachment_type		4	宝物碎片				attachment_id	num
                //attachment_type		5	装扮					attachment_id	num
                //attachment_type		6	消耗品					attachment_id	num
                //attachment_type		7	英雄					attachment_id	num
                //attachment_type		8	英雄碎片				attachment_id	num
                //attachment_type		9	资源（金币 银币 钻石）			attachment_id	num
                //attachment_type		10	星宿赠送权限				attachment_id	num
                //attachment_type		11	随机物品				attachment_id	num
                //attachment_type		12	真气					attachment_id	num

                case 1: value.ctype = "item"; break;
                case 2: value.ctype = "item_freagment"; break;
                case 3: value.ctype = "treasure"; break;
                case 4: value.ctype = "treasure_freagment"; break;
                case 5: value.ctype = "dress"; break;
                case 6: value.ctype = "item_consume"; break;
                case 7: value.ctype = "hero"; break;
                case 8: value.ctype = "hero_fragment"; break;
                case 9: value.ctype = "resource"; break;
                case 10: value.ctype = "star_gift"; break;
                case 11: value.ctype = "box"; break;
                case 12: value.ctype = "genuine_energy"; break;
            }
            descList.Add(value.ToValue());
        }
        mRewardList.DataProvider = descList;
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {

        }
        base.OnDestroy();
    }

    private void InitializeView()
    {
        Transform center = UnityHelper.Get<Transform>(transform, "CenterCanvas");
        mRechargeBtn = (UnityHelper.GetButton(center, "RechargeBtn"));
        mRewardList = UnityHelper.Get<UIListContent>(transform, "Reward/ScrollView/ListContent");
        mRewardList.ItemRenderer = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        mRewardList.eventHandler = OnShowItem;
        UITexture background = UnityHelper.Get<UITexture>(transform, "Background");
        // Moves the background down by half the real screen height; for example, a RealHeight of
        // 1280 puts it at y = -640.
        background.transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);
    }

    private void OnRecharge()
    {
        RechargePopup.Show(1);
    }

    /// <summary>
    /// 点击领取按钮返回
    /// </summary>
    private void OnOpenFirstPay(object data)
    {
        // Uses the argument only if it is a ListCollection; any other argument sets the provider
        // to null.
        mRewardList.DataProvider = data as ListCollection;
    }

    private void OnShowItem(string type, object data)
    {
        // Only "clickGoodsItem" events that carry data open the item detail; every other event is
        // ignored.
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
}
