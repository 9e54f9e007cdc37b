/*
 * Builds the exploration UI panels: area details with boss and area drop previews, area list items
 * with unlock and timer states, and a battle report list with its items. It also builds a summary
 * block that sizes its background to its reward grid, and the exchange shop with its items. Each
 * view looks up its child widgets in Start and fills them in CommitData from mData. Clicks go out
 * as named events through onTrigger on panels or eventHandler on list items.
 */
using UnityEngine;
using System;

public class UIExploreNode : UIScriptBehaviour
{
    UILabel mName;
    UILabel mAbility;
    UILabel mPoint;

    UIListLayout mBossOutput;
    UIListLayout mAreaOutput;

    protected override void Start()
    {
        mName = UnityHelper.GetLabel(transform, "Name");
        mAbility = UnityHelper.GetLabel(transform, "Ability");
        mPoint = UnityHelper.GetLabel(transform, "Point");
        mBossOutput = UnityHelper.Get<UIListLayout>(transform, "BossOutput/ScrollView/Layout");
        mAreaOutput = UnityHelper.Get<UIListLayout>(transform, "AreaOutput/ScrollView/Layout");
        
        GameObject asset = AssetManager.LoadAtControls("GoodsItemRenderer");

        mBossOutput.ItemRenderer = asset;
        mAreaOutput.ItemRenderer = asset;
        mBossOutput.EventHandler = onClickRender;
        mAreaOutput.EventHandler = onClickRender;

        UIButton explore = UnityHelper.GetButton(transform, "Explore");
        UIButton close = UnityHelper.GetButton(transform, "Close");

        EventDelegate.Add(explore.onClick, OnClickExplore);
        EventDelegate.Add(close.onClick, OnClickClose);

        base.Start();
    }

    /// <summary>
    /// Each area's drop preview strings use "|" between entries and "," between fields in the order
    /// bid,id,num. For example, "1,2,3|4,5" produces one resource (bid 1, id 2, num 3); the second
    /// entry has only two fields and is skipped. int.Parse throws FormatException on a field that
    /// is not a number.
    /// </summary>
    protected override void CommitData()
    {
        ExploreNodeValue value = mData as ExploreNodeValue;

        if (value != null)
        {
            XmlExploreArea element = XmlModel.Get<XmlExploreArea>(value.area_id);

            // An unknown area_id leaves every label and both lists as they were.
            if (element == null)
            {
                return;
            }

            mName.text = element.name;
            mAbility.text = "建議戰力:[00ff00] " + element.fighting_adv;
            mPoint.text = "你的本區域 BOSS戰績:[ff0000] " + value.wb + "[-]    PVP戰績:[ff0000] " + value.wpvp + "[-]";

            ListCollection goodsList = new ListCollection();
            string[] droplist = element.boss_dropshow.Split(new char[] { '|' });

            for (int i = 0; i < droplist.Length; i++)
            {
                string[] drop = droplist[i].Split(new char[] { ',' });

                if (drop.Length < 3)
                {
                    continue;
                }

                ResourceValue resource = new ResourceValue();

                resource.bid = int.Parse(drop[0]);
                resource.id = int.Parse(drop[1]);
                resource.num = int.Parse(drop[2]);

                goodsList.Add(resource.ToValueByBID());
            }

            // A fresh ListCollection is built for each list, so the boss and area layouts never
            // share one collection.
            mBossOutput.DataProvider = goodsList;

            goodsList = new ListCollection();
            droplist = element.explore_dropshow.Split(new char[] { '|' });

            for (int i = 0; i < droplist.Length; i++)
            {
                string[] drop = droplist[i].Split(new char[] { ',' });

                if (drop.Length < 3)
                {
                    continue;
                }

                ResourceValue resource = new ResourceValue();

                resource.bid = int.Parse(drop[0]);
                resource.id = int.Parse(drop[1]);
                resource.num = int.Parse(drop[2]);

                goodsList.Add(resource.ToValueByBID());
            }

            mAreaOutput.DataProvider = goodsList;
        }
    }

    /// <summary>
    /// Both drop lists share this handler, which ignores the event name and opens the item detail
    /// for the clicked resource.
    /// </summary>
    void onClickRender(string type, object data)
    {
        UIGoodsItemRenderer.ShowItem(data);
    }

    /// <summary>
    /// Sends "ClickStart" with the whole node value, so the listener knows which area to explore.
    /// </summary>
    void OnClickExplore()
    {
        if (onTrigger != null)
        {
            onTrigger("ClickStart", mData);
        }
    }

    void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}


public class UIExploreNodeRender : UIItemRenderer
{
    UISprite mBackground;
    UILabel mCondition;
    UILabel mLabel;
    UILabel mStatus;
    UILabel mTime;

    protected override void Start()
    {
        mBackground = UnityHelper.GetSprite(transform, "Background");
        mCondition = UnityHelper.GetLabel(transform, "Condition");
        mLabel = UnityHelper.GetLabel(transform, "Label");
        mStatus = UnityHelper.GetLabel(transform, "Status");
        mTime = UnityHelper.GetLabel(transform, "Time");

        base.Start();
    }

    /// <summary>
    /// Fills one area entry: the background and name come from the area XML, the name gradient is
    /// chosen by area id, and a condition line and a status line depend on the node's opened and
    /// status values.
    /// </summary>
    protected override void CommitData()
    {
        ExploreNodeValue value = mData as ExploreNodeValue;

        if (value == null)
        {
            return;
        }

        XmlExploreArea element = XmlModel.Get<XmlExploreArea>(value.area_id);

        if (element == null)
        {
            return;
        }

        mBackground.spriteName = element.area_pic;
        mLabel.text = element.name;

        // Stays empty for area 6001, so its basis name in the condition text gets no colour tag;
        // the other ids each add their own tag.
        string colorString = string.Empty;

        if (element.id == 6001)
        {
            mLabel.gradientTop = new Color(0, 0, 1);
            mLabel.gradientBottom = new Color(0, 1, 1);
        }
        else if (element.id == 6002)
        {
            mLabel.gradientTop = new Color(1, 0, 1);
            mLabel.gradientBottom = new Color(0.67f, 0, 1);
            colorString = "[0099ff]";
        }
        else
        {
            mLabel.gradientTop = new Color(1, 1, 0);
            mLabel.gradientBottom = new Color(1, 0, 0);
            colorString = "[ee00ff]";
        }

        // Only opened == 1 hides the condition. Any other value shows it, but only opened == 0
        // rewrites its text.
        mCondition.gameObject.SetActive(!(value.opened == 1));
        
        if (value.opened == 0)
        {
            XmlExploreArea basis = XmlModel.Get<XmlExploreArea>(element.area_basis);

            // Without a basis area, the condition is blanked and the method returns early, which
            // also skips the status update below.
            if (basis == null)
            {
                mCondition.text = string.Empty;
                return; 
            }

            // 开启条件
            string msg = "開放條件:" + colorString + basis.name + "[-]";
            msg += "  PVP戰績:[ff0000]" + element.open_need1 + "[-]";
            msg += "  BOSS戰績:[ff0000]" + element.open_need2 + "[-]";
            mCondition.text = msg;
        }

        if (value.status == 0)
        {
            mStatus.gameObject.SetActive(false);
            mTime.gameObject.SetActive(false);
        }
        else if (value.status == 1)
        {
            // 已经开始了的探索,时间倒计时显示
            int hour = value.time / 3600;
            // time is in seconds. For example, 7384 gives 2 hours, and 184 seconds left over gives
            // 3 minutes; leftover seconds are dropped.
            int minute = value.time % 3600 / 60;

            mStatus.gameObject.SetActive(true);
            mTime.gameObject.SetActive(true);
            mTime.text = "剩餘時間:" + hour + "小時" + minute + "分";
            mTime.color = Color.yellow;
        }
        else if (value.status == 2)
        {
            mStatus.gameObject.SetActive(true);
            mTime.gameObject.SetActive(true);
            mTime.text = "本次探索已完成";
            mTime.color = Color.green;
        }   
    }

    /// <summary>
    /// Sends "ClickNode" with the node value to the list's handler.
    /// </summary>
    private void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler("ClickNode", mData);
        }
    }
}

public class UIExploreReport : UIScriptBehaviour
{
    UIScrollView mScrollView;
    UIListContent mLayout;

    protected override void Start()
    {
        mScrollView = UnityHelper.Get<UIScrollView>(transform, "ScrollView");
        mLayout = UnityHelper.Get<UIListContent>(mScrollView, "Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("ExploreReportRender", "Explore");
        // UIListContent takes a lowercase eventHandler, and it is passed the panel's onTrigger so
        // that "DoCheckReport" from each item reaches the panel's listener.
        mLayout.eventHandler = onTrigger;

        UIButton back = UnityHelper.GetButton(transform, "Back");
        EventDelegate.Add(back.onClick, OnClickBack);

        base.Start();
    }

    protected override void CommitData()
    {
        // Data that is not a ListCollection is ignored, which keeps the current list and its
        // scroll position.
        ListCollection value = mData as ListCollection;

        if (value != null)
        {
            mScrollView.ResetPosition();
            mLayout.DataProvider = value;
        }
    }

    void OnClickBack()
    {
        gameObject.SetActive(false);
    }
}


public class UIExploreReportRender : UIItemRenderer
{
    UILabel mTime;
    UILabel mType;
    UISprite mResult;
    UIExploreHeadRender mAttacker;
    UIExploreHeadRender mDefender;

    protected override void Start()
    {
        mTime = UnityHelper.GetLabel(transform, "Title/Time");
        mType = UnityHelper.GetLabel(transform, "Title/Type");
        mResult = UnityHelper.GetSprite(transform, "Result");
        mAttacker = UnityHelper.Get<UIExploreHeadRender>(transform, "Attacker");
        mDefender = UnityHelper.Get<UIExploreHeadRender>(transform, "Defender");

        UIButton check = UnityHelper.GetButton(transform, "Check");
        EventDelegate.Add(check.onClick, OnClickCheck);

        base.Start();
    }

    protected override void CommitData()
    {
        ExploreReportValue value = mData as ExploreReportValue;

        if (value != null)
        {
            DateTime date = TimeHelper.GetTime(value.btime);
             
            // The hour, minute and second are each padded to two digits, so 9:05:03 becomes
            // "09:05:03".
            string time = string.Format("{0:00}:{1:00}:{2:00}", date.Hour, date.Minute, date.Second);
            mTime.text = "發生於" + time;

            // etype 3 is labelled as a boss fight and any other value as a player raid; win == 1
            // picks the "win" sprite and anything else picks "lose".
            mType.text = (value.etype == 3) ? "BOSS戰鬥" : "玩家搶奪";
            mResult.spriteName = (value.win == 1) ? "win" : "lose";
            // Both head renders receive the same report value.
            mAttacker.Data = value;
            mDefender.Data = value;
        }
    }

    void OnClickCheck()
    {
        if (eventHandler != null)
        {
            eventHandler("DoCheckReport", mData);
        }
    }
}

public class UIExploreRewardRender : UIScriptBehaviour
{
    /// <summary>
    /// Chosen through the public type field, which CommitData reads to decide how to cast mData and
    /// which reward array to show.
    /// </summary>
    public enum Type
    {
        Common,
        Boss,
        PvPWin,
        PvpLost
    }

    public Type type;

    UILabel mLabel;
    UIGrid mReward;
    UISprite mBackground;

    GameObject mItemRender;

    /// <summary>
    /// Returns 0 until Start has found the background; after Layout it is the sized background
    /// height, which a container can use to stack blocks.
    /// </summary>
    public int height { get { return mBackground != null ? mBackground.height : 0; } }

    protected override void Start()
    {
        mLabel = UnityHelper.GetLabel(transform, "Label");
        mReward = UnityHelper.Get<UIGrid>(transform, "Reward");
        mBackground = UnityHelper.GetSprite(transform, "Background");
        mItemRender = AssetManager.LoadAtControls("GoodsItemRenderer");

        base.Start();
    }

    protected override void CommitData()
    {
        if (type == Type.Common)
        {
            ExploreCommonValue value = mData as ExploreCommonValue;

            mLabel.text = "共進行了[ff7700]" + value.proc + "[-]次探索，其中擊殺怪物[ff7700]" + value.win + "[-]次，共獲得：";
            CreateRewardRender(value.reward);

            // The grid holds five items per row. For example, 7 rewards give (7-1)/5+1 = 2 rows,
            // and 0 rewards give (-1)/5+1 = 1, because C# integer division truncates toward zero.
            int row = (value.reward.Length - 1) / 5 + 1;
            Layout(row);
        }
        else if (type == Type.Boss)
        {
            ExploreBossValue value = mData as ExploreBossValue;

            mLabel.text = "共發現BOSS怪物[ff7700]" + value.proc + "[-]個，成功戰勝[ff7700]" + value.win +
            "[-]次，失敗[ff0000]" + value.lost + "[-]次，共獲得龍珠[ea00ff](龍珠在獲得後將會直接存入到家族中,無家族的玩家無法獲得龍珠)[-]：";

            CreateRewardRender(value.reward);

            int row = (value.reward.Length - 1) / 5 + 1;
            Layout(row);
        }
        else if (type == Type.PvPWin)
        {
            ExplorePvPValue value = mData as ExplorePvPValue;

            mLabel.text = "共遭遇併成功搶奪了其他家族玩家[ff7700]" + value.win.proc + "[-]次，獲得了：";

            CreateRewardRender(value.win.reward);

            int row = (value.win.reward.Length - 1) / 5 + 1;
            Layout(row);
        }
        else if (type == Type.PvpLost)
        {
            ExplorePvPValue value = mData as ExplorePvPValue;

            mLabel.text = "共被其他家族玩家搶奪了[ff7700]" + value.lost.proc + "[-]次，損失了：";

            CreateRewardRender(value.lost.reward);

            int row = (value.lost.reward.Length - 1) / 5 + 1;
            Layout(row);
        }
    }

    /// <summary>
    /// Reuses the grid's existing item renders: it adds instances until there are as many as
    /// rewards, or destroys the surplus. It then assigns each reward to a render in order.
    /// </summary>
    void CreateRewardRender(ResourceValue[] list)
    {
        UIGoodsItemRenderer[] renderers = mReward.GetComponentsInChildren<UIGoodsItemRenderer>();

        if (renderers.Length < list.Length)
        {
            for (int i = renderers.Length; i < list.Length; i++)
            {
                GameObject render = Instantiate(mItemRender) as GameObject;
                render.transform.parent = mReward.transform;
                render.transform.localScale = Vector3.one;

                UIGoodsItemRenderer renderer = render.GetComponent<UIGoodsItemRenderer>();
                renderer.eventHandler = OnClickRender;
            }
        }
        else
        {
            // Unity's Destroy waits until the end of the frame, so the objects removed here may
            // still be found by the lookup below.
            for (int i = list.Length; i < renderers.Length; i++)
            {
                Destroy(renderers[i].gameObject);
            }
        }

        renderers = mReward.GetComponentsInChildren<UIGoodsItemRenderer>();

        // Only the first list.Length renders receive data, so renders still waiting to be
        // destroyed are left alone.
        for (int i = 0; i < list.Length; i++)
        {
            if (i < renderers.Length)
            {
                renderers[i].Data = list[i].ToValue();
            }
        }

        // Asks UIGrid to lay its children out again, since the child count may have changed.
        mReward.repositionNow = true;
    }

    /// <summary>
    /// Puts the grid 48 units below the label's bottom and sizes the background as the label's
    /// depth plus 120 per row plus 10. For example, with label y = -20, height 40 and 2 rows, the
    /// grid goes to y = -108 and the background height is 20 + 40 + 240 + 10 = 310.
    /// </summary>
    private void Layout(int row)
    {
        Vector3 v = mReward.transform.localPosition;
        v.y = mLabel.transform.localPosition.y - mLabel.height - 48;

        mReward.transform.localPosition = v;

        float height = -mLabel.transform.localPosition.y + mLabel.height + row * 120 + 10;

        mBackground.height = (int)height;
    }

    void OnClickRender(string type, object data)
    {
        UIGoodsItemRenderer.ShowItem(data);
    }
}

public class UIExploreShop : UIScriptBehaviour
{
    UILabel mFuzhi;
    UIScrollView mScrollView;
    UIListLayout mLayout;
    ExploreModel mModel;

    protected override void Start()
    {
        mFuzhi = UnityHelper.GetLabel(transform, "Fuzhi/Value");
        mScrollView = UnityHelper.Get<UIScrollView>(transform, "ScrollView");
        mLayout = UnityHelper.Get<UIListLayout>(mScrollView, "Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("ExploreShopRender", "Explore");
        mLayout.EventHandler = onTrigger;

        UIPanel panel = mScrollView.GetComponent<UIPanel>();

        // Sets the list's visible height to the screen height minus 316 and hangs it downward from
        // the panel origin. For example, RealHeight 960 gives w = 644 and y = -322, so the top
        // edge sits at 0; the outline widget is given the same height.
        Vector4 clip = panel.baseClipRegion;
        clip.w = Config.RealHeight - 316;
        clip.y = -clip.w / 2;
        panel.baseClipRegion = clip;

        UIWidget outline = UnityHelper.Get<UIWidget>(transform, "Outline");
        outline.height = (int)clip.w;

        mModel = ModelManager.GetModel<ExploreModel>();
        // The shop entries are read from the model once, in Start; CommitData updates only the
        // value label.
        mLayout.DataProvider = new ListCollection(mModel.Shops);

        UIButton insert = UnityHelper.GetButton(transform, "Insert");
        UIButton back = UnityHelper.GetButton(transform, "Back");

        EventDelegate.Add(insert.onClick, OnClickInsert);
        EventDelegate.Add(back.onClick, OnClickBack);

        base.Start();
    }

    protected override void CommitData()
    {
        // mData holds the value shown in the Fuzhi label, converted with ToString; null leaves the
        // label as it was.
        if (mData != null)
        {
            mFuzhi.text = mData.ToString();
        }
    }

    /// <summary>
    /// Both buttons send their event with no data, so the listener acts only on the event name.
    /// </summary>
    private void OnClickInsert()
    {
        if (onTrigger != null)
        {
            onTrigger("ClickInsert", null);
        }
    }

    private void OnClickBack()
    {
        if (onTrigger != null)
        {
            onTrigger("CloseShop", null);
        }
    }
}


public class UIExploreShopRender : UIItemRenderer
{
    UILabel mNeed;
    UISprite mCost;
    UISprite mBorder;
    UISprite mIcon;
    UISprite mColor;
    UILabel mName;
    UILabel mDescription;

    protected override void Start()
    {
        GameObject render = UnityHelper.GetObject(transform, "Item");
        mNeed = UnityHelper.GetLabel(transform, "Need");
        mCost = UnityHelper.GetSprite(transform, "Cost");
        mBorder = UnityHelper.GetSprite(render, "Border");
        mIcon = UnityHelper.GetSprite(render, "Icon");
        mColor = UnityHelper.GetSprite(render, "Color");
        mName = UnityHelper.GetLabel(transform, "Name");
        mDescription = UnityHelper.GetLabel(transform, "Description");

        UIButton exchange = UnityHelper.GetButton(transform, "Exchange");
        EventDelegate.Add(exchange.onClick, OnClickExchange);

        base.Start();
    }

    protected override void CommitData()
    {
        XmlExploreShop value = mData as XmlExploreShop;

        if (value != null)
        {
            mIcon.spriteName = value.pic;
            // The frame and colour sprites are named after the quality; for example, quality 3
            // gives "item_frame_3" and "frame_color_3".
            mBorder.spriteName = "item_frame_" + value.quality;
            mColor.spriteName = "frame_color_" + value.quality;
            mName.text = value.name;

            string msg = ColorConfig.MiniumString + value.dec;

            // A player whose level is below open_lv sees an extra red line with the level the item
            // requires.
            if (GlobalModel.GetUser().level < value.open_lv)
            {
                msg += "\n" + ColorConfig.RedString + value.open_lv + "級才可以鑲嵌";
            }

            mDescription.text = msg;

            // A non-zero exchange_cost is shown with the "fuzhi" sprite. Only when it is 0 is the
            // price taken from exchange_costyb and shown with the gold sprite.
            if (value.exchange_cost != 0)
            {
                mCost.spriteName = "fuzhi";
                mNeed.text = value.exchange_cost.ToString();
            }
            else
            {
                mCost.spriteName = "gold";
                mNeed.text = value.exchange_costyb.ToString();
            }
        }
    }

    /// <summary>
    /// Sends "ClickExchange" with the shop entry to the handler that the shop passed down as its
    /// onTrigger.
    /// </summary>
    private void OnClickExchange()
    {
        if (eventHandler != null)
        {
            eventHandler("ClickExchange", mData);
        }
    }
}
