/*
 * Drives the growth project screen: it sizes the reward list to the screen, asks the shared
 * GrowthProjectModel for data, and redraws when the model announces the reply. Start runs InitView
 * before InitEvent, because InitEvent wires handlers onto buttons that InitView looks up. The
 * model's open reply fills the list, sets the buy button and scrolls to the first claimable row.
 * Buy clicks and row claim clicks go back through the model as requests. OnDestroy detaches the
 * same two observers that InitEvent added.
 */
using UnityEngine;

public class GrowthProjectController : Controller
{
    private UIPanel mListPanel;
    private UIButton mButtonRecharge;
    private UIButton mButtonBuy;
    private UIListContent mListContent;
    private UIScrollView mScrollView;

    private GrowthProjectModel mGrowthProjectModel;

    protected override void Start()
    {
        InitView();
        InitEvent();
    }
    private void Update()
    {
    }

    /// <summary>
    /// The null check covers a controller destroyed before InitEvent obtained the model.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mGrowthProjectModel != null)
        {
            mGrowthProjectModel.RemoveObserver("grow_open_treasure_succeed", OnGrowOpenTreasureSucceed);
            mGrowthProjectModel.RemoveObserver("get_grow_treasure_succeed", OnGetGrowTreasureSucceed);
        }
        base.OnDestroy();
    }
    private void InitView()
    {
        mListPanel = UnityHelper.Get<UIPanel>(transform, "RewardList/ScrollPanel");
        mButtonRecharge = UnityHelper.Get<UIButton>(transform, "Recharge");
        mButtonBuy = UnityHelper.Get<UIButton>(transform, "Buy");
        mScrollView = UnityHelper.Get<UIScrollView>(transform, "RewardList/ScrollPanel");
        mListContent = mListPanel.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("GrowthProjectRewardItemRenderer", "GrowthProject");
        mListContent.eventHandler = OnClickGetReward;

        // Clip height is the screen height minus 616, centred half that height downward, so the
        // region spans from 0 to minus the height; with RealHeight 1136, w is 520 and y is -260.
        Vector4 baseClipRegion=  mListPanel.baseClipRegion;
        baseClipRegion.w = Config.RealHeight - 616;
        baseClipRegion.y = -baseClipRegion.w/2;
        mListPanel.baseClipRegion = baseClipRegion;

        UITexture bg = UnityHelper.Get<UITexture>(transform, "Background");
        bg.height = (int)Config.RealHeight;
    }
    private void InitEvent()
    {
        mGrowthProjectModel = ModelManager.GetModel<GrowthProjectModel>();
        mGrowthProjectModel.AddObserver("grow_open_treasure_succeed", OnGrowOpenTreasureSucceed);
        mGrowthProjectModel.AddObserver("get_grow_treasure_succeed", OnGetGrowTreasureSucceed);

        EventDelegate.Add(mButtonBuy.onClick, OnClickBuyProject);

        EventDelegate.Add(mButtonRecharge.onClick, OnClickRecharge);

        // Sent last, after both observers are attached, so the reply's notification reaches this
        // controller.
        mGrowthProjectModel.DoGrowOpenTreasure();
    }

    private void OnClickBuyProject()
    {
        AudioManager.PlayButtonSound();
        // Compares the user's gold with the project price; with too little gold the money alert
        // opens and no request is sent.
        if (GlobalModel.GetUser().gold < mGrowthProjectModel.growthProjectValue.buy)
        {
            MoneyAlert.Show();
            return;
        }
        mGrowthProjectModel.DoGetGrowTreasure(1);   // 购买
    }
    
    private void OnClickRecharge()
    {
        AudioManager.PlayButtonSound();
        RechargePopup.Show(1);
    }

    private void OnClickGetReward(string type, object data)
    {
        GrowthProjectItemValue vo = data as GrowthProjectItemValue;
        // The type argument is ignored, so any event the row raises, such as its click_get, claims
        // that row's level and gold.
        mGrowthProjectModel.DoGetGrowTreasure(2, vo.level, vo.gold);   // 领取
    }

    private void OnGrowOpenTreasureSucceed(object data)
    {
        mListContent.DataProvider = mGrowthProjectModel.GetRewardListConllection();

        mButtonBuy.isEnabled = (mGrowthProjectModel.growthProjectValue.get == 1) ? false : true; // “已购买”按钮的判断，程序自己实现，不能够使用服务器端的 buy 字段；

        CheckRewardListScroller();
    }

    private void CheckRewardListScroller()
    {
        // The first claimable row (status 1) wins; until one is found, each claimed row (status 2)
        // moves the target to the row after it. Statuses 2,2,0,0 give a target of 2, and 2,1,1
        // give 1.
        bool flag = false;
        int moveIndex = 0;

        for (int i = 0; i < mListContent.DataProvider.Count; i++)
        {
            GrowthProjectItemValue vo = (GrowthProjectItemValue)mListContent.DataProvider[i];
            if (!flag)
            {
                if (vo.status == 1)
                {
                    // 有可领取奖励
                    flag = true;
                    moveIndex = i;
                }
                else if (vo.status == 2)
                {
                    // 已领取
                    moveIndex = i + 1;
                }
            }
        }

        if (flag)
        {
            ScrollerRewardList(moveIndex);
        }
        else
        {
            // If every row was claimed, the target passes the end: 2,2,2 gives 3, which is clamped
            // to 2.
            if (moveIndex == mListContent.DataProvider.Count)
            {
                moveIndex = mListContent.DataProvider.Count - 1;
            }
            ScrollerRewardList(moveIndex);
        }
    }


    private void ScrollerRewardList(int pos)
    {
        // Each index moves the panel 140 units, plus an offset of 30; index 2 gives y 310, and
        // SpringPanel eases there at strength 5.
        Vector3 target = new Vector3(0, 140 * pos + 30, 0);
        SpringPanel.Begin(mScrollView.panel.cachedGameObject, target, 5);
    }

    private void OnGetGrowTreasureSucceed(object data)
    {
        
    }
}
