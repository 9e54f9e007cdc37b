/*
 * Drives a shop window with a treasure tab and a common tab, showing the shop level, build and
 * contribution figures, an item list and a refresh countdown. Tab changes and OnSend do not load
 * data themselves: they raise an open event through eventHandler, and the reply arrives as mData,
 * which CommitData renders. mTabValue guards this round trip: OnSend does nothing until a first
 * commit sets it to 1, and OnTap ignores changes while it is 2. A timer counts shop.ctime down
 * and, at zero, asks the model to reload whichever tab is on, while buy events from item cells go
 * straight to the model.
 */
using System;
using UnityEngine;

/// <summary>
/// 军团商店
/// </summary>
public class ArmyShopWin : UIScriptBehaviour
{
    /// <summary>
    /// 等级Label
    /// </summary>
    private UILabel mLvLabel; 

    /// <summary>
    /// 时间文本
    /// </summary>
    private UILabel mTimeLabel;

    /// <summary>
    /// 珍品
    /// </summary>
    private UIToggle mTabTreasure;

    /// <summary>
    /// 事件处理
    /// </summary>
    public TypeEventHandler eventHandler;

    /// <summary>
    /// 关闭处理
    /// </summary>
    private EventHandler mCloseHandler;

    /// <summary>
    /// 容器
    /// </summary>
    private UIPanel mPanel;

    protected UIListContent mListContent;

    protected ArmyGroupModel mModel;

    protected int mTabValue;  // 0: 默认; 1: 选中; 2: 等待被服务器消息;

    /// <summary>
    /// 当前建设度说明
    /// </summary>
    private UILabel mNowBuildInfo;

    /// <summary>
    /// 当前个人贡献说明
    /// </summary>
    private UILabel mNowPersonInfo;

    /// <summary>
    /// 当前升级所需说明
    /// </summary>
    private UILabel mNowUpgradeInfo;

    /// <summary>
    /// 贡献图片
    /// </summary>
    private UISprite mGongXianIcon;

    protected override void Start()
    {
        UITexture mWindBac = UnityHelper.Get<UITexture>(transform, "Background");
        // The background is moved down by half the real screen height; with RealHeight 1136 it
        // sits at y -568.
        mWindBac.transform.localPosition = new Vector3(0, -Config.RealHeight / 2);

        mLvLabel = UnityHelper.GetLabel(transform, "LvLabel");
        mTimeLabel = UnityHelper.GetLabel(transform, "TimeLabel");
        mTabTreasure = UnityHelper.Get<UIToggle>(transform, "TabCanvas/TabTreasure");
        mNowBuildInfo = UnityHelper.GetLabel(transform, "NowBuildInfo");
        mNowPersonInfo = UnityHelper.GetLabel(transform, "NowPersonInfo");
        mNowUpgradeInfo = UnityHelper.GetLabel(transform, "NowUpgradeInfo");
        mGongXianIcon = UnityHelper.GetSprite(transform, "GongXianIcon");
        mPanel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        mListContent = UnityHelper.Get<UIListContent>(mPanel, "ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ArmyShopItemRenderer", "ArmyGroup");
        mListContent.eventHandler = OnTriggerEvent;

        EventDelegate.Add(mTabTreasure.onChange, OnTap);

        mModel = ModelManager.GetModel<ArmyGroupModel>();

        // The division is integer math done before conversion to float: for a 1080 by 1920 screen,
        // 640*1920/1080 gives 1137, so the clip is 697 high and centred at y -108.5, which puts
        // its top edge 240 units above the panel origin.
        float height = 640 * Screen.height / Screen.width;
        Vector4 baseClipRegion;
        baseClipRegion = new Vector4();
        Vector4 v4 = mPanel.baseClipRegion;
        baseClipRegion.x = v4.x;
        baseClipRegion.z = v4.z;
        baseClipRegion.w = height - 440;
        baseClipRegion.y = -baseClipRegion.w / 2 + 240;

        mPanel.baseClipRegion = baseClipRegion;

        SubUserInfoController.Show(gameObject.transform, 53, -68);

        base.Start();
    }

    private void OnDestroy()
    {
        // The timer is removed on destroy so UpdateManager no longer calls Timer on this window.
        UpdateManager.GetInstance().RemoveTimerHandler(Timer);
    }

    /// <summary>
    /// 数据发生改变
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            // mData must be a FamilyShopValue here; every later step reads shop.
            FamilyShopValue shop = mData as FamilyShopValue;
            string nextLvUp;
            // The remaining requirement is max minus cur, and the label shows MAX when the two are
            // equal; for example max 500 and cur 320 show 180.
            if (shop.teachInfo.max - shop.teachInfo.cur != 0)
            {
                nextLvUp = (shop.teachInfo.max - shop.teachInfo.cur).ToString();
            }
            else
            {
                nextLvUp = "MAX";
            }
            mNowBuildInfo.text = "[ffc900]總建設度：[-]" + mModel.MyFamilyData.familyInfo.allscore;
            mNowBuildInfo.MakePixelPerfect();
            mNowPersonInfo.text = "[ffc900]個人貢獻：[-]" + shop.devote;
            mNowPersonInfo.MakePixelPerfect();
            mNowUpgradeInfo.text = "[ffc900]升級所需：[-]" + nextLvUp;
            mNowUpgradeInfo.MakePixelPerfect();
            // MakePixelPerfect resizes each label to fit its text first, so the contribution icon
            // can be placed right after the personal contribution label's width.
            mGongXianIcon.transform.localPosition = new Vector3(mNowPersonInfo.transform.localPosition.x + mNowPersonInfo.width, mGongXianIcon.transform.localPosition.y, 0);
            mLvLabel.text = "[ffc900]Lv."+shop.teachInfo.lv;

            // When the list already holds items, entries are patched in place so the scroll
            // position stays; otherwise the whole list is replaced and the panel springs down 200
            // and then back up.
            if (mListContent.DataProvider != null && mListContent.DataProvider.Count != 0)
            {
                // Every common entry gets the shop's current level before any copying.
                for (int i = 0; i < shop.shopListVO.Count; i++)
                {
                    if (shop.shopListVO[i] is FamilyShopListCommonValue)
                    {
                        (shop.shopListVO[i] as FamilyShopListCommonValue).now_level = shop.teachInfo.lv;
                    }
                }
                for (int i = 0; i < shop.shopListVO.Count; i++)
                {
                    // An entry is copied into the existing cell only when both lists have the same
                    // length and the entry and cell share a type; the first mismatch replaces the
                    // whole provider, plays the spring and ends the loop, so later entries are not
                    // patched one by one.
                    if (mListContent.DataProvider.Count == shop.shopListVO.Count && shop.shopListVO[i] is FamilyShopListCommonValue && mListContent.DataProvider[i] is FamilyShopListCommonValue)
                    {
                        (mListContent.DataProvider[i] as FamilyShopListCommonValue).Copy(shop.shopListVO[i] as FamilyShopListCommonValue);
                    }
                    else if (mListContent.DataProvider.Count == shop.shopListVO.Count && shop.shopListVO[i] is FamilyShopListValue && mListContent.DataProvider[i] is FamilyShopListValue)
                    {
                        (mListContent.DataProvider[i] as FamilyShopListValue).Copy(shop.shopListVO[i] as FamilyShopListValue);
                    }
                    else
                    {
                        mListContent.DataProvider = shop.shopListVO;
                        // The panel springs 200 down with strength 30; SpringPanelOnFinished then
                        // springs it 200 back up.
                        SpringPanel _springPanel = SpringPanel.Begin(mPanel.gameObject, new Vector3(mPanel.transform.localPosition.x, mPanel.transform.localPosition.y - 200, 0), 30);
                        _springPanel.onFinished = SpringPanelOnFinished;   
                        break;
                        
                    }
                    mListContent.DataProvider.UpdateItem(mListContent.DataProvider[i]);
                }
            }
            else
            {
                mListContent.DataProvider = shop.shopListVO;
                SpringPanel _springPanel = SpringPanel.Begin(mPanel.gameObject, new Vector3(mPanel.transform.localPosition.x, mPanel.transform.localPosition.y - 200, 0), 30);
                _springPanel.onFinished = SpringPanelOnFinished;
            }
                        

            // Any countdown from an earlier commit is removed before one is added again.
            CloseTimer();
            // On the treasure tab the time label is left as it was when ctime is 0; on the common
            // tab it is always shown. In both cases the timer starts only while ctime is above 0.
            if (mTabTreasure.value)
            {
                CloseTimer();

                if (shop.ctime > 0)
                {
                    mTimeLabel.gameObject.SetActive(true);
                    mTimeLabel.text = "重新整理倒計時:\n"+TimeHelper.GetString(shop.ctime);
                    // Timer stays registered until CloseTimer removes it.
                    UpdateManager.GetInstance().AddTimerHandler(Timer, 1, -1);
                }
            }
            else
            {
                mTimeLabel.gameObject.SetActive(true);
                mTimeLabel.text = "重置倒計時:\n" + TimeHelper.GetString(shop.ctime);
                if (shop.ctime > 0)
                {
                    UpdateManager.GetInstance().AddTimerHandler(Timer, 1, -1);
                }
            }

            // Setting 1 ends the wait begun by OnSend, so OnTap and OnSend respond again.
            mTabValue = 1;
        }
    }


    /// <summary>
    /// Each tick lowers the shared shop.ctime by one and rewrites the label; at 0 the timer stops
    /// and the model is asked to reload the tab that is on.
    /// </summary>
    private void Timer()
    {
        FamilyShopValue shop = mData as FamilyShopValue;
        if (shop.ctime > 0)
        {
            shop.ctime--;
            mTimeLabel.text = "重新整理倒計時:\n" + TimeHelper.GetString(shop.ctime);
        }
        else
        {
            CloseTimer();
            if (mTabTreasure.value)
            {
                mModel.OnFamilyStoreFine();
            }
            else
            {
                mModel.OnFamilyStoreCommon();
            }
        }
    }

    public void CloseTimer()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(Timer);
    }

    /// <summary>
    /// 显示界面
    /// </summary>
    public void OnSend()
    {
        // Before the first CommitData, mTabValue is 0 and nothing is sent.
        if (mTabValue == 0)
        {
            return;
        }
        // Set to 2 so OnTap ignores tab changes until CommitData sets it back to 1.
        mTabValue = 2;

        if (mTabTreasure.value)
        {
            eventHandler("Open_store_fine", null);
        }
        else
        {
            eventHandler("Open_store_common", null);
        }
    }

    private void SpringPanelOnFinished()
    {
        // Second half of the spring, returning the panel by the same 200 units.
        SpringPanel.Begin(mPanel.gameObject, new Vector3(mPanel.transform.localPosition.x, mPanel.transform.localPosition.y + 200, 0), 30);
    }

    /// <summary>
    /// 响应关闭按钮
    /// </summary>
    private void OnClose()
    {
        // The countdown stops before the window hides, and the close handler receives the current
        // shop data.
        CloseTimer();
        if (mCloseHandler != null)
        {
            mCloseHandler(mData);
        }
        gameObject.SetActive(false);
    }

    public EventHandler CloseHandler
    {
        set
        {
            mCloseHandler = value;
        }
    }

    private void OnTriggerEvent(string type, object data)
    {
        // Only the two buy events are forwarded, with the cell's data cast to ASObject; every
        // other event type is ignored.
        switch (type)
        {
            case "Buy_family_fine":
                mModel.OnBuyFamilyFine(data as ASObject);
                break;
            case "Buy_family_common":
                mModel.OnBuyFamilyCommon(data as ASObject);
                break;
            default:
                break;
        }
    }

    private void OnTap()
    {
        // While a request from OnSend is pending, tab changes send nothing.
        if (mTabValue == 2)
        {
            return;
        }

        // The treasure toggle fires this both when it turns on and when it turns off, and each
        // change asks for the store that matches its new state.
        if (mTabTreasure.value)
        {
            eventHandler("Open_store_fine", null);
        }
        else
        {
            eventHandler("Open_store_common", null);
        }
    }
}
