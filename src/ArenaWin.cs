/*
 * Renders rows of the arena screens: an exchange row that turns a config entry into an icon, name,
 * cost and remaining-count display; a challenge row for one opponent with dare, refresh and
 * rank-swap animations; and a ranking row with a formation button. Each row fills NGUI widgets
 * from its data object in CommitData. Clicks are reported to the owner through eventHandler with a
 * string key, except the formation button, which opens its popup directly. The challenge and
 * ranking rows build their layout the same way: five cloned hero slots that are found again by
 * name, a family war logo beside the nickname, a body texture taken from the first hero id, and
 * three reward counts.
 */
using System;
using UnityEngine;
/// <summary>
/// 競技場兌換物品
/// </summary>
/// 
public class UIArenaExchangeItemRenderer : UIItemRenderer
{
    private UISprite mColor;
    private UISprite mBorder;
    private UISprite mIcon;
    private UILabel mNumber;
    private UILabel mItemName;
    private UILabel mDescription;
    private UIButton mUse;
    private UILabel mPrestigeLabel;
    private UILabel mPrestigeNum;
    private UISprite mPrestigeIcon;
    private UILabel mNoteLabel;
    /// <summary>
    /// Describes the displayed reward. CommitData rebuilds it and the icon click sends it with
    /// Show_hero.
    /// </summary>
    private ResourceValue mShowData;
    /// <summary>
    /// Atlas prefab loaded for the current reward category; CommitData hands its UIAtlas component
    /// to mIcon.
    /// </summary>
    private GameObject atlas;

    protected override void Start()
    {
        mColor = UnityHelper.GetSprite(transform, "Canvas/Item/Color");
        mBorder = UnityHelper.GetSprite(transform, "Canvas/Item/Border");
        mIcon = UnityHelper.GetSprite(transform, "Canvas/Item/Icon");
        mNumber = UnityHelper.GetLabel(transform, "Canvas/Number/Label");
        mItemName = UnityHelper.GetLabel(transform, "Canvas/Name");
        mDescription = UnityHelper.GetLabel(transform, "Canvas/Description");
        mUse = UnityHelper.GetButton(transform, "Use");
        mPrestigeLabel = UnityHelper.GetLabel(transform, "PrestigeLabel");
        // mPrestigeNum and mPrestigeIcon are searched under mPrestigeLabel, so that label must be
        // resolved before them.
        mPrestigeNum = UnityHelper.GetLabel(mPrestigeLabel, "prestigeNum");
        mPrestigeIcon = UnityHelper.GetSprite(mPrestigeLabel, "Icon");
        mNoteLabel = UnityHelper.GetLabel(transform, "Canvas/NoteLabel");
        base.Start();

        EventDelegate.Add(mUse.onClick, OnUseItem);
        // The icon is a sprite rather than a UIButton, so a UIEventListener click on its
        // GameObject is used instead of EventDelegate.
        UIEventListener.Get(mIcon.gameObject).onClick = OnClickItem;
    }

    private void OnUseItem()
    {
        AudioManager.PlayButtonSound();
        // Passes the row's data, cast to ArenaExchangeListValue, to the owner under the key
        // Exchange_item; the exchange itself is handled by the listener.
        ArenaExchangeListValue value = mData as ArenaExchangeListValue;
        eventHandler.Invoke("Exchange_item", value);
    }

    private void OnClickItem(GameObject go)
    {
        AudioManager.PlayButtonSound();
        eventHandler.Invoke("Show_hero", mShowData.ToValue());
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            ArenaExchangeListValue tData = mData as ArenaExchangeListValue;
            // Looks up the exchange config by the row's exid; its exchage_things field drives
            // everything below.
            XmlRankingExchange exchangeValue = XmlModel.Get<XmlRankingExchange>(tData.exid);
            // An empty reward string returns at once, leaving every widget and mShowData as they
            // were from the previous data.
            if (exchangeValue.exchage_things == string.Empty)
            {
                return;
            }
            // exchage_things is read as category,id,count. For "3,2001,5" the treasure branch runs
            // for id 2001, mShowData gets id 2001 and num 5, and the number label shows 數量:5.
            // Fewer than three parts makes the indexing below throw, and non-numeric parts make
            // int.Parse throw.
            string[] things = exchangeValue.exchage_things.Split(',');
            // A new ResourceValue on each commit. Categories 2, 4, 5, 8 and 10 to 12 only break,
            // so their ctype is never assigned and the visuals keep their previous values, though
            // id and num are still set below.
            mShowData = new ResourceValue();
            switch (int.Parse(things[0]))
            {
                // Each filled branch follows the same recipe. It loads a category atlas and sets
                // the icon sprite. It names the colour and border frames from quality and tints
                // the name by quality. It also tags mShowData.ctype for the Show_hero listener.
                case 1:
                    XmlItemArm equip = XmlModel.Get<XmlItemArm>(things[1]);
                    atlas = AssetManager.LoadAtCommon("EquipIcon");
                    mIcon.atlas = atlas.GetComponent<UIAtlas>();
                    mIcon.spriteName = equip.head_icon;
                    mColor.spriteName = "frame_color_" + equip.quality;
                    mBorder.spriteName = "item_frame_" + equip.quality;
                    mItemName.text = equip.name;
                    mItemName.color = ColorConfig.GetColor(equip.quality);
                    mDescription.text = equip.info;
                    mShowData.ctype = "item";
                    break;
                case 2:                    
                    break;
                case 3:
                    XmlItemTreasure treasure = XmlModel.Get<XmlItemTreasure>(things[1]);
                    atlas = AssetManager.LoadAtCommon("TreasureIcon");
                    mIcon.atlas = atlas.GetComponent<UIAtlas>();
                    mIcon.spriteName = treasure.head_icon;
                    mColor.spriteName = "frame_color_" + treasure.quality;
                    mBorder.spriteName = "item_frame_" + treasure.quality;
                    mItemName.text = treasure.name;
                    mItemName.color = ColorConfig.GetColor(treasure.quality);
                    mDescription.text = treasure.info;
                    mShowData.ctype = "treasure";
                    break;
                case 4:                    
                    break;
                case 5:                    
                    break;
                case 6:
                    // Category 6 reads consumable config from the DirectIcon atlas.
                    XmlItemDirect direct = XmlModel.Get<XmlItemDirect>(things[1]);
                    atlas = AssetManager.LoadAtCommon("DirectIcon");
                    mIcon.atlas = atlas.GetComponent<UIAtlas>();
                    mIcon.spriteName = direct.head_icon;
                    mColor.spriteName = "frame_color_" + direct.quality;
                    mBorder.spriteName = "item_frame_" + direct.quality;
                    mItemName.text = direct.name;
                    mItemName.color = ColorConfig.GetColor(direct.quality);
                    mDescription.text = direct.info;
                    mShowData.ctype = "item_consume";
                    break;
                case 7:
                    // Category 7 is a hero and uses the HeadIcon atlas.
                    XmlHero hero = XmlModel.Get<XmlHero>(things[1]);
                    atlas = AssetManager.LoadAtCommon("HeadIcon");
                    mIcon.atlas = atlas.GetComponent<UIAtlas>();
                    mIcon.spriteName = hero.head_icon;
                    mColor.spriteName = "frame_color_" + hero.quality;
                    mBorder.spriteName = "item_frame_" + hero.quality;
                    mItemName.text = hero.name;
                    mItemName.color = ColorConfig.GetColor(hero.quality);
                    mDescription.text = hero.info;
                    mShowData.ctype = "hero";
                    break;
                case 8:                    
                    break;
                case 9:
                    // Category 9 reuses the DirectIcon atlas and shows the resource's name as its
                    // description as well.
                    XmlResourceBaseCell resource = XmlModel.Get<XmlResourceBaseCell>(things[1]);
                    atlas = AssetManager.LoadAtCommon("DirectIcon");
                    mIcon.atlas = atlas.GetComponent<UIAtlas>();
                    mIcon.spriteName = resource.head_icon;
                    mColor.spriteName = "frame_color_" + resource.quality;
                    mBorder.spriteName = "item_frame_" + resource.quality;
                    mItemName.text = resource.name;
                    mItemName.color = ColorConfig.GetColor(resource.quality);
                    mDescription.text = resource.name;
                    mShowData.ctype = "resource";
                    break;
                case 10:                    
                    break;
                case 11:                   
                    break;
                case 12:                   
                    break;
            }
            // Set after the switch for every category, including those whose branch is empty.
            mShowData.id = int.Parse(things[1]);
            mShowData.num = int.Parse(things[2]);
            mNumber.text = "數量:" + things[2];

            // Reputation cost is applied first. If exchange_cost_hz is also positive, it
            // overwrites the label, icon and number, so the badge cost is what shows. With neither
            // positive, these widgets keep their earlier text.
            if (exchangeValue.exchange_cost > 0)
            {
                mPrestigeLabel.text = "需要聲望:";
                mPrestigeIcon.spriteName = "daoju_shengwang";
                mPrestigeNum.text = exchangeValue.exchange_cost.ToString();
            }
            if (exchangeValue.exchange_cost_hz > 0)
            {
                mPrestigeLabel.text = "需要徽章:";
                mPrestigeIcon.spriteName = "daoju_huizhang";
                mPrestigeNum.text = exchangeValue.exchange_cost_hz.ToString();
            }
            // A per-day limit takes precedence over a lifetime limit, and both print tData.extime
            // as the count. With neither limit set, the note label is not touched.
            if (exchangeValue.times_limit_every > 0)
            {
                mNoteLabel.text = "(本日還可兌換" + tData.extime + "次)";
            }
            else if (exchangeValue.times_limit > 0)
            {
                mNoteLabel.text = "(共可兌換" + tData.extime + "次)";
            }
        }
    }
}

/// <summary>
/// Challenge-list row for one ArenaDefianterInfoValue. It shows nickname, rank, lineup, body art
/// and rewards, and animates entry and position swaps.
/// </summary>
public class UIArenaItemRenderer : UIItemRenderer
{
    //背景
    public UISprite background;

    //暱稱 ，軍團
    public UILabel nickName;
    //排名
    public UILabel rank;
    //狀態
    public UILabel statusLabel;
    //陣容
    private UIGoodsItemRenderer[] mHeroArr;
    /// <summary>
    /// Current x of the body during the entry animation; TimeHandler steps it down from this start
    /// value.
    /// </summary>
    private float mX = 406;

    //獎勵
    public UILabel rewardLabel;
    public UISprite[] rewardIcon;
    public UILabel[] rewardNum;

    //挑戰按鈕
    public UIButton dareBtn;

    //刷新按鈕
    public UIButton refreshBtn;

    //刷新消耗
    public UILabel consumeLabel;

    //軍團標籤
    public UILabel guildLabel;

    //身體
    private UITexture mBody;

    //光效
    private UISprite mShine;
    
    //載入英雄
    private GameObject mHeroCanvas;
    private UIGrid mHeroGrid;

    /// <summary>
    /// Value stored by ShowChangeEffect, which BeginChange displays once the slide-out finishes.
    /// </summary>
    private ArenaDefianterInfoValue mTempValue;
    private FamilyWarLogo mFamilyWarLogo;

    protected override void Start()
    {
        mBody = UnityHelper.Get<UITexture>(transform,"Body");
        mShine = UnityHelper.GetSprite(transform, "Body/Shine");

        mHeroCanvas = UnityHelper.GetObject(transform, "HeroCanvas");
        mHeroGrid = UnityHelper.Get<UIGrid>(transform,"HeroCanvas");

        // Builds five hero slots from the GoodsItemRenderer prefab and then looks them up again by
        // path. The names HeroImage1 to HeroImage5 set here must match the paths used in the
        // second loop.
        GameObject heroPrefab = AssetManager.LoadAtControls("GoodsItemRenderer");
        for (int i = 0; i < 5; i++)
        {
            GameObject hero = Instantiate(heroPrefab) as GameObject;
            hero.transform.parent = mHeroCanvas.transform;
            hero.name = "HeroImage" + (i + 1);
            hero.transform.localPosition = Vector3.zero;
            hero.transform.localScale = Vector3.one;
            UILabel label = UnityHelper.GetLabel(hero, "Name");
            label.gameObject.SetActive(false);
            // Slots start hidden; CommitData or SetChange activates only those that receive a hero
            // id.
            hero.SetActive(false);
        }

        // Asks the UIGrid to lay out the newly parented slots.
        mHeroGrid.repositionNow = true;

        mHeroArr = new UIGoodsItemRenderer[5];
        for (int i = 1; i < 6; i++)
        {
            mHeroArr.SetValue(UnityHelper.Get<UIGoodsItemRenderer>(transform, "HeroCanvas/HeroImage" + i), i - 1);
        }

        GameObject familyWarLogo = AssetManager.LoadAtModule("FamilyWarLogo", "Controls");
        GameObject go = GameObject.Instantiate(familyWarLogo) as GameObject;
        // The logo becomes a sibling of the nickname label, so CommitData can place it from the
        // label's local position and width.
        go.transform.parent = nickName.parent.transform;
        go.transform.localScale = Vector3.one;
        mFamilyWarLogo = go.GetComponent<FamilyWarLogo>();

        base.Start();

        EventDelegate.Add(dareBtn.onClick, OnDare);
        EventDelegate.Add(refreshBtn.onClick, OnRefresh);
    }

    private void OnDare()
    {
        AudioManager.PlayButtonSound();
        AudioManager.GetInstance().PlaySound("kaigao");
        // Challenging needs at least 2 endurance. Below that, an endurance alert shows and no
        // fight event is raised.
        if (GlobalModel.GetUser().endurace < 2)
        {
            ItemAlert.Show(ItemAlert.ENDURACE);
        }
        else
        {
            // Passes this renderer itself, so the listener can read the opponent from its data.
            eventHandler("Ranking_fight", this);
        }
    }

    private void OnRefresh()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Refresh_challenge_list",null);
    }

    public void MarkChange(ArenaDefianterInfoValue value)
    {
        // Replaces the row's data through the Data property, with no animation.
        Data = value;
    }

    #region 換位置
    /// <summary>
    /// First half of the swap: slides nickname, lineup and body to outer positions over 0.3 s and
    /// schedules BeginChange for when the slide ends. mTempValue is stored after scheduling, which
    /// works because the call is delayed.
    /// </summary>
    public void ShowChangeEffect(ArenaDefianterInfoValue value)
    {
        TweenPosition.Begin(nickName.gameObject, 0.3f, new Vector3(-570, -2, 0));
        TweenPosition.Begin(mHeroCanvas, 0.3f, new Vector3(-784, -105, 0));
        TweenPosition.Begin(mBody.gameObject, 0.3f, new Vector3(473, -184, 0));
        UpdateManager.GetInstance().DelayCall(BeginChange, 0.3f);
        mTempValue = value;
    }


    /// <summary>
    /// Vertical body offset computed by TimeHandler.
    /// </summary>
    private float mY;

    public void BeginChange()
    {
        // SetChange redraws the widgets from mTempValue but does not assign mData, so the level
        // check below still compares against the row's old data.
        SetChange(mTempValue);
        TweenPosition.Begin(nickName.gameObject, 0.3f, new Vector3(-220, -2, 0));
        TweenPosition.Begin(mHeroCanvas, 0.3f, new Vector3(-263, -105, 0));
        TweenPosition.Begin(mBody.gameObject, 0.3f, new Vector3(236, -184, 0));
        // Only when the new entry's user_level exceeds the old one is change_my_rank_finish
        // raised, 0.5 s later, carrying the old mData.
        if (mTempValue.user_level <= (mData as ArenaDefianterInfoValue).user_level)
        {
            return;
        }
        UpdateManager.GetInstance().DelayCall(EndChange, 0.5f);
    }

    private void EndChange()
    {
        eventHandler("change_my_rank_finish", mData);
    }

    /// <summary>
    /// Repeats the display steps of CommitData for a passed value, without repositioning the family
    /// war logo. The parameter shadows the mData field.
    /// </summary>
    private void SetChange(ArenaDefianterInfoValue mData)
    {
        if (mData != null)
        {
            ArenaDefianterInfoValue tData = mData;

            // Own row: hides the dare button, shows the refresh cost from ArenaModel and the
            // shine, and raises mark_my_rank with this row.
            if (tData.userid == ModelManager.GetModel<GlobalModel>().User.id)
            {
                dareBtn.gameObject.SetActive(false);
                consumeLabel.text = "消耗:[ffff00]" + ModelManager.GetModel<ArenaModel>().athleticsVal.refeash_gold + "[-]";
                mShine.gameObject.SetActive(true);                
                eventHandler("mark_my_rank", this);
            }
            else
            {
                dareBtn.gameObject.SetActive(true);               
                mShine.gameObject.SetActive(false);
            }
            if (tData.family_name != string.Empty)
            {
                nickName.text = tData.nickname + " [FFCC33][" + tData.family_name + "][-]";
            }
            else
            {
                nickName.text = tData.nickname;
            }
            rank.text = "[ffff00]排名:[-][00ff00]" + tData.order_num + "[-]";

            // Only "A" and "B" change the status gradient. Every case clears the text, so only the
            // colours differ between cases.
            switch (tData.defeated)
            {
                case "A":
                    statusLabel.gradientTop = new Color(253f / 255f, 67f / 255f, 52f / 255f);
                    statusLabel.gradientBottom = new Color(255f / 255f, 144f / 255f, 113f / 255f);
                    statusLabel.text = string.Empty;
                    break;
                case "B":
                    statusLabel.gradientTop = new Color(231f / 255f, 155f / 255f, 43f / 255f);
                    statusLabel.gradientBottom = new Color(253f / 255f, 220f / 255f, 65f / 255f);
                    statusLabel.text = string.Empty;
                    break;
                default:
                    statusLabel.text = string.Empty;
                    break;
            }
            // hero is a comma list. Its first id picks the body art and the next five fill the
            // slots.
            string[] heros = tData.hero.Split(',');
            XmlHero hero1 = XmlModel.Get<XmlHero>(heros[0]);            
            mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero1.body_img));
            // Slot i-1 takes heros[i]. For "101,102,,103" the body uses 101, slot 1 shows 102,
            // slot 2 is hidden because its entry is empty, slot 3 shows 103, and slots 4 and 5 are
            // hidden because the list ends.
            for (int i = 1; i < mHeroArr.Length + 1; i++)
            {
                if (i < heros.Length)
                {
                    if (heros[i] != null && heros[i] != string.Empty)
                    {
                        mHeroArr[i - 1].gameObject.SetActive(true);
                        ResourceValue resource = new ResourceValue();
                        resource.id = int.Parse(heros[i]);
                        resource.ctype = "hero";
                        mHeroArr[i - 1].Data = resource.ToValue();
                    }
                    else
                    {
                        mHeroArr[i - 1].gameObject.SetActive(false);
                    }
                }
                else
                {
                    mHeroArr[i - 1].gameObject.SetActive(false);
                }
            }
            // Reads exactly three reward entries, so tData.reward and rewardNum each need at least
            // three.
            for (int i = 0; i < 3; i++)
            {
                ResourceValue reward = ObjectHelper.Get<ResourceValue>(tData.reward[i]);
                rewardNum[i].text = reward.num.ToString();
            }
        }
    }
    #endregion

    #region 設置數據
    protected override void CommitData()
    {
        if (mData != null)
        {
            ArenaDefianterInfoValue tData = mData as ArenaDefianterInfoValue;

            // Own-row branch; it differs from the other branch only in dare button, cost label,
            // shine and the mark_my_rank event.
            if (tData.userid == ModelManager.GetModel<GlobalModel>().User.id)
            {
                dareBtn.gameObject.SetActive(false);
                consumeLabel.text = "消耗:[ffff00]" + ModelManager.GetModel<ArenaModel>().athleticsVal.refeash_gold + "[-]";

                mShine.gameObject.SetActive(true);

                eventHandler("mark_my_rank",this);
            }
            else
            {
                dareBtn.gameObject.SetActive(true);
                mShine.gameObject.SetActive(false);
            }
            if (tData.family_name != string.Empty)
            {
                nickName.text = tData.nickname + " [FFCC33][" + tData.family_name + "][-]";
            }
            else
            {
                nickName.text = tData.nickname;
            }

            // Gives the logo the nickname's depth and places it 20 units past the label's right
            // edge, measured as the label's local x plus its width.
            mFamilyWarLogo.Depth = nickName.depth;
            mFamilyWarLogo.Data = tData.huid;
            mFamilyWarLogo.transform.localPosition = new Vector3(nickName.transform.localPosition.x + nickName.width + 20, nickName.transform.localPosition.y + 1);

            rank.text = "[ffff00]排名:[-][00ff00]" + tData.order_num + "[-]";



            switch (tData.defeated)
            {
                case "A":
                    statusLabel.gradientTop = new Color(253f / 255f, 67f / 255f, 52f / 255f);
                    statusLabel.gradientBottom = new Color(255f / 255f, 144f / 255f, 113f / 255f);
                    statusLabel.text = string.Empty;
                    break;
                case "B":
                    statusLabel.gradientTop = new Color(231f/255f, 155f/255f, 43f/255f);
                    statusLabel.gradientBottom = new Color(253f / 255f, 220f/255f, 65f/255f);
                    statusLabel.text=string.Empty;
                    break;
                default:
                    statusLabel.text = string.Empty;
                    break;
            }

            // Same slot filling as in SetChange: the first id sets the body, the following ids
            // fill up to five slots and the rest are hidden.
            string[] heros = tData.hero.Split(',');
            XmlHero hero1 = XmlModel.Get<XmlHero>(heros[0]);
            mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero1.body_img));
            for (int i = 1; i < mHeroArr.Length + 1; i++)
            {
                if (i < heros.Length)
                {
                    if (heros[i] != null && heros[i] != string.Empty)
                    {
                        mHeroArr[i - 1].gameObject.SetActive(true);
                        ResourceValue resource = new ResourceValue();
                        resource.id = int.Parse(heros[i]);
                        resource.ctype = "hero";
                        mHeroArr[i - 1].Data = resource.ToValue();
                    }
                    else
                    {
                        mHeroArr[i - 1].gameObject.SetActive(false);
                    }
                }
                else
                {
                    mHeroArr[i - 1].gameObject.SetActive(false);
                }
            }
            for (int i = 0; i < 3; i++)
            {
                ResourceValue reward = ObjectHelper.Get<ResourceValue>(tData.reward[i]);
                rewardNum[i].text = reward.num.ToString();
            }
        }
    }
    #endregion

    #region 運算入場特效
    public void ShowEntryEffect()
    {
        // Starts the entry fall by placing the body at its start point. TimeHandler is registered
        // with UpdateManager with a -1 count and unregisters itself.
        mBody.transform.localPosition = new Vector3(438, -190, 0);
        UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 0.001f, -1);
    }

    private float mTime = 0;
    private float mAcc = 0.1f;

    /// <summary>
    /// Each tick moves the body 8 left and sets mY = -(t × t × 0.8) / 2 from the tick count t.
    /// Starting from mX = 406, the 22nd tick is the first to reach x ≤ 236 (406 - 176 = 230), where
    /// mY = -(484 × 0.8) / 2 = -193.6. That frame is still applied after the handler is removed.
    /// </summary>
    private void TimeHandler()
    {
        mTime++;
        mAcc = 0.8f;
        mX -= 8f;

        mY = -(mTime * mTime * mAcc) / 2;

        if (mX <= 236)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        }
        // Skips the move when the body texture has been destroyed while the timer is still
        // running.
        if (mBody)
        {
            mBody.transform.localPosition = new Vector3(mX, mY, 0);
        }
    }
    #endregion

}

/// <summary>
/// Ranking-list row. It uses the same nickname, logo, lineup and reward layout as the challenge
/// row, but has a button that opens the entry's formation instead of challenge actions.
/// </summary>
public class UIArenaRankItemRenderer : UIItemRenderer
{
    //背景
    public UISprite background;

    //暱稱 ，軍團
    public UILabel nickName;
    //排名
    public UILabel rank;
    //陣容
    private UIGoodsItemRenderer[] mHeroArr;

    //軍團標籤
    public UILabel guildLabel;

    //獎勵
    public UISprite[] rewardIcon;
    //獎勵數量
    public UILabel[] rewardNum;

    //陣型按鈕
    public UIButton lineUpBtn;

    //身體
    private UITexture mBody;

    //光效
    private UISprite mShine;

    //載入英雄
    private GameObject mHeroCanvas;
    private UIGrid mHeroGrid;

    private FamilyWarLogo mFamilyWarLogo;

    protected override void Start()
    {
        // The formation button is hooked before the slots are built and before base.Start.
        EventDelegate.Add(lineUpBtn.onClick, OnLineUp);
        mHeroCanvas = UnityHelper.GetObject(transform, "HeroCanvas");
        mHeroGrid = UnityHelper.Get<UIGrid>(transform, "HeroCanvas");

        GameObject heroPrefab = AssetManager.LoadAtControls("GoodsItemRenderer");
        for (int i = 0; i < 5; i++)
        {
            GameObject hero = Instantiate(heroPrefab) as GameObject;
            hero.transform.parent = mHeroCanvas.transform;
            hero.name = "HeroImage" + (i + 1);
            hero.transform.localPosition = Vector3.zero;
            hero.transform.localScale = Vector3.one;
            UILabel label = UnityHelper.GetLabel(hero, "Name");
            label.gameObject.SetActive(false);
            hero.SetActive(false);
        }

        mHeroGrid.repositionNow = true;

        mHeroArr = new UIGoodsItemRenderer[5];
        for (int i = 1; i < 6; i++)
        {
            mHeroArr.SetValue(UnityHelper.Get<UIGoodsItemRenderer>(transform, "HeroCanvas/HeroImage" + i), i - 1);
        }

        mBody = UnityHelper.Get<UITexture>(transform, "Body");
        mShine = UnityHelper.GetSprite(transform, "Body/Shine");

        GameObject familyWarLogo = AssetManager.LoadAtModule("FamilyWarLogo","Controls");
        GameObject go = GameObject.Instantiate(familyWarLogo) as GameObject;
        go.transform.parent = nickName.parent.transform;
        go.transform.localScale = Vector3.one;
        mFamilyWarLogo = go.GetComponent<FamilyWarLogo>();

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            ArenaDefianterInfoValue tData = mData as ArenaDefianterInfoValue;

            if (tData.userid == ModelManager.GetModel<GlobalModel>().User.id)
            {
                // Every branch here sets the same background sprite; the own row differs only by
                // the hidden formation button and the visible shine.
                background.spriteName = "rankings_cellbg";
                lineUpBtn.gameObject.SetActive(false);
                mShine.gameObject.SetActive(true);
            }
            else //其他用戶
            {
                mShine.gameObject.SetActive(false);
                switch (tData.order_num)
                {
                    case 1:
                        background.spriteName = "rankings_cellbg";
                        break;
                    case 2:
                        background.spriteName = "rankings_cellbg";
                        break;
                    case 3:
                        background.spriteName = "rankings_cellbg";
                        break;
                    default:
                        background.spriteName = "rankings_cellbg";
                        break;
                }
                lineUpBtn.gameObject.SetActive(true);
            }
            if (tData.family_name != string.Empty)
            {
                nickName.text = tData.nickname + " [FFCC33][" + tData.family_name + "][-]";
            }
            else
            {
                nickName.text = tData.nickname;
            }
            mFamilyWarLogo.Depth = nickName.depth;
            mFamilyWarLogo.Data = tData.huid;
            // Same logo placement as the challenge row, 20 units past the nickname, here 2 units
            // higher.
            mFamilyWarLogo.transform.localPosition = new Vector3(nickName.transform.localPosition.x + nickName.width + 20, nickName.transform.localPosition.y + 2);

            rank.text = "[ffff00]排名:[-][00ff00]" + tData.order_num + "[-]";

            // First hero id picks the body art and the next five fill the slots, as in the
            // challenge row.
            string[] heros = tData.hero.Split(',');
            XmlHero hero1 = XmlModel.Get<XmlHero>(heros[0]);

            mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero1.body_img));
            for (int i = 1; i < mHeroArr.Length + 1; i++)
            {
                if (i < heros.Length)
                {
                    if (heros[i] != null && heros[i] != string.Empty)
                    {
                        mHeroArr[i - 1].gameObject.SetActive(true);
                        ResourceValue resource = new ResourceValue();
                        resource.id = int.Parse(heros[i]);
                        resource.ctype = "hero";
                        mHeroArr[i - 1].Data = resource.ToValue();
                    }
                    else
                    {
                        mHeroArr[i - 1].gameObject.SetActive(false);
                    }
                }
                else
                {
                    mHeroArr[i - 1].gameObject.SetActive(false);
                }
            }
            for (int i = 0; i < 3; i++)
            {
                ResourceValue reward = ObjectHelper.Get<ResourceValue>(tData.reward[i]);
                rewardNum[i].text = reward.num.ToString();
            }

            
        }
    }

    //打開玩家陣型
    private void OnLineUp()
    {
        AudioManager.PlayButtonSound();
        ArenaDefianterInfoValue tValue = mData as ArenaDefianterInfoValue;
        // Opens the formation popup for this entry's userid.
        CheckFormationPopup.Show(tValue.userid);
    }
}

/// <summary>
/// Groups an opponent entry and the player's own entry with a height value.
/// </summary>
public class AreanEffectValue
{
    public ArenaDefianterInfoValue enemyValue;
    public ArenaDefianterInfoValue myValue;
    public float height;
}
