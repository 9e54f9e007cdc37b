/*
 * Runs the hero awakening screen. Start builds the layout once: it creates four material slots and
 * three awakening skill slots and places the panels according to the screen height. CommitData
 * redraws everything from the AwakeVO held in mData. It parses the hero's awakening config strings
 * to show the next level's costs, required materials, max-level state and skill unlock levels, and
 * enables the awaken button only when all four equipment slots are filled. Clicks are forwarded
 * through onTrigger with an AwakeEventType. PlayEffect, OnClearAwakeHero and OnClearAwakeEquip are
 * public feedback hooks that nothing in this class calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 英雄覺醒UI
/// </summary>
public class AwakeCanvas : UIScriptBehaviour
{
    private UITexture mHero;
    private UILabel mLblAwakeLevel;
    private GameObject mHeroCanvas;
    private UISprite mAdd;

    /// <summary>
    /// Glow sprite over the hero portrait; CommitData shows it and swaps its atlas according to
    /// awaken_eff.
    /// </summary>
    private UISprite mAwakeSkillEffect;
    private UISpriteAnimation mAwakeSkillEffectAni;

    private UIButton mBtnBag;    //覺醒背包
    private UIButton mBtnStore;  //訓練營商店

    /// <summary>
    /// Four material slots; index j holds the material with place j+1 and maps to awaken_equip(j+1)
    /// in CommitData.
    /// </summary>
    private List<AwakeMaterial> mMaterialRenders;
    private UIButton mBtnAwake;

    private UILabel mLblDesc;

    /// <summary>
    /// Shared by silver and gold costs, so if a level lists both, the one parsed last decides the
    /// sprite and label.
    /// </summary>
    private UISprite mSilverItem;     //銀卡
    private UILabel mLblSilverNum;
    private UISprite mOtherItem;      //覺突晶石
    private UILabel mLblOtherNum;
    /// <summary>
    /// Starts hidden; OnClearAwakeHero shows it and tweens it, and TweenPosFinish hides it again
    /// and resets it.
    /// </summary>
    private UISprite mImgClear;
    private UIGoodsItemRenderer mHeroItemRender;
    private UILabel mLblHeroItemNum;
    private UILabel mLblMax;
    private UILabel mLblSpendDesc;
    /// <summary>
    /// Three skill slots in place order 1..3; CommitData indexes them by position alongside
    /// add_awaken_skill and the hero's awaken_skill list.
    /// </summary>
    private List<AwakeSkillItemRenderer> mAwakeSkillRenders;
    /// <summary>
    /// Screen-lock object created lazily by PlayEffect and reused on later calls.
    /// </summary>
    private GameObject mLocker;

    private UIButton mBtnLook;
    /// <summary>
    /// Built in CommitData only when the next level raises the rage skill; OnClickLook shows it in
    /// the alert.
    /// </summary>
    private string mStrDesc;

    protected override void Start()
    {
        Transform tranBottom = UnityHelper.Get<Transform>(this.transform, "Bottom");
        // Anchors the bottom panel 410 units above the screen's bottom edge (250 + 40 + 5*24). For
        // example, with RealHeight 960 the y is -480 + 410 = -70.
        tranBottom.localPosition = new Vector3(0f, (-Config.RealHeight / 2f) + 250 + 40 + (5 * 24));

        UISprite spItemCanvas = UnityHelper.GetSprite(tranBottom, "ItemCanvas");
        var grid = UnityHelper.Get<UIGrid>(spItemCanvas, "ItemSelect/Bg/Grid");
        GameObject oldRender = AssetManager.LoadAtModule("AwakeMaterial", "Awake");

        mMaterialRenders = new List<AwakeMaterial>();
        // Exactly four slots are made because CommitData and the awaken_equip1..4 checks index
        // slots 0 to 3 directly.
        for (var i = 0; i < 4; i++)
        {
            GameObject item = Instantiate(oldRender) as GameObject;
            item.transform.parent = grid.transform;
            item.transform.localScale = Vector3.one;
            mMaterialRenders.Add(item.GetComponent<AwakeMaterial>());
            // Every slot routes to OnClickRender, which reads the clicked slot's own Data, so one
            // handler serves all four.
            UIEventListener.Get(mMaterialRenders[i].gameObject).onClick = OnClickRender;
        }
        // Asks the grid to lay out the newly parented items.
        grid.repositionNow = true;

        mLblDesc = UnityHelper.GetLabel(tranBottom, "DescCanvas/Label");
        // Placeholder text shown until CommitData replaces it with the next-level description.
        mLblDesc.text = "5星夥伴，且達到70級以及進階+5才可進行覺醒";
        mLblDesc.MakePixelPerfect();

        Transform tranBorder = UnityHelper.Get<Transform>(this.transform, "Border");
        // Pins the top border 50 units below the screen's top edge. For example, RealHeight 960
        // gives y = 430.
        tranBorder.localPosition = new Vector3(0f, (Config.RealHeight / 2f) - 50);

        mBtnBag = UnityHelper.GetButton(this.transform, "Border/BtnBag");
        EventDelegate.Add(mBtnBag.onClick, new EventDelegate.Callback(OnClickBag));

        mBtnStore = UnityHelper.GetButton(this.transform, "Border/BtnStore");
        EventDelegate.Add(mBtnStore.onClick, new EventDelegate.Callback(OnClickStore));

        var gridSkill = UnityHelper.Get<UIGrid>(tranBorder, "AwakeSkillCanvas");
        mHero = UnityHelper.Get<UITexture>(this.transform, "HeroCanvas/Hero");
        // Cleared so no portrait shows until CommitData loads the hero body image.
        mHero.mainTexture = null;

        // Heights up to 960 get a 0.8 scale. The side buttons and skill grid then move 80 units
        // further out (±320 instead of ±240) to stay clear of the portrait.
        if (Config.RealHeight < 961)
        {
            tranBorder.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            mHero.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            mBtnBag.transform.localPosition = new Vector3(-320, 0);
            // Only x is changed for the store button; its prefab y is kept so it stays below the
            // bag button.
            mBtnStore.transform.localPosition = new Vector3(-320, mBtnStore.transform.localPosition.y);
            gridSkill.transform.localPosition = new Vector3(320, -40);
        }
        else
        {
            tranBorder.localScale = Vector3.one;
            mHero.transform.localScale = Vector3.one;
            mBtnBag.transform.localPosition = new Vector3(-240, 0);
            mBtnStore.transform.localPosition = new Vector3(-240, mBtnStore.transform.localPosition.y);
            gridSkill.transform.localPosition = new Vector3(240, -40);
        }

        mLblAwakeLevel = UnityHelper.GetLabel(tranBottom, "AwakeTittle/Label");
        mLblAwakeLevel.text = string.Empty;
        mLblAwakeLevel.MakePixelPerfect();

        mSilverItem = UnityHelper.GetSprite(spItemCanvas, "ItemSilver");
        // Cost icons stay hidden until CommitData finds a cost entry for the next level.
        mSilverItem.gameObject.SetActive(false);
        mLblSilverNum = UnityHelper.GetLabel(spItemCanvas, "ItemSilver/Label");
        mLblSilverNum.text = "0";
        mLblSilverNum.MakePixelPerfect();
        mOtherItem = UnityHelper.GetSprite(spItemCanvas, "ItemOther");
        mOtherItem.gameObject.SetActive(false);
        mLblOtherNum = UnityHelper.GetLabel(spItemCanvas, "ItemOther/Label");
        mLblOtherNum.text = "0";
        mLblOtherNum.MakePixelPerfect();

        GameObject itemHero = UnityHelper.GetObject(tranBottom, "ItemCanvas/ItemHero");
        GameObject itemRenderMat = AssetManager.LoadAtControls("GoodsItemRenderer");
        // A generic goods renderer is placed inside ItemHero to show the hero itself as a cost;
        // its name label is hidden so only the icon and the count label show.
        GameObject itemRenderReMat = Instantiate(itemRenderMat) as GameObject;
        itemRenderReMat.transform.parent = itemHero.transform;
        itemRenderReMat.transform.localScale = Vector3.one;
        itemRenderReMat.transform.localPosition = Vector3.zero;
        mHeroItemRender = itemRenderReMat.GetComponent<UIGoodsItemRenderer>();
        UnityHelper.GetLabel(mHeroItemRender, "Name").gameObject.SetActive(false);
        mHeroItemRender.gameObject.SetActive(false);
        mLblHeroItemNum = UnityHelper.GetLabel(itemHero, "Label");
        mLblHeroItemNum.text = string.Empty;
        mLblHeroItemNum.MakePixelPerfect();

        GameObject awakeObj = AssetManager.LoadAtModule("AwakeSkillItemRenderer", "Awake");
        mAwakeSkillRenders = new List<AwakeSkillItemRenderer>();
        for (int i = 0; i < 3; i++)
        {
            GameObject item = Instantiate(awakeObj) as GameObject;
            item.transform.parent = gridSkill.transform;
            item.transform.localScale = Vector3.one;

            AwakeSkillItemRenderer awakeSkillItemRenderer = item.GetComponent<AwakeSkillItemRenderer>();
            // Each skill slot gets a placeholder VO whose place (1 to 3) is set before any hero
            // data arrives.
            AwakenSkillVO vo = new AwakenSkillVO();
            vo.place = i + 1;
            awakeSkillItemRenderer.Data = vo;
            // Clicks on a skill slot come back through OnClickSkill with an event type and that
            // slot's data.
            awakeSkillItemRenderer.eventHandler = OnClickSkill;
            mAwakeSkillRenders.Add(awakeSkillItemRenderer);
        }
        gridSkill.repositionNow = true;
        
        mHeroCanvas = UnityHelper.GetObject(this.transform, "HeroCanvas");
        // The hero area is clickable even before a hero is chosen; OnHero then forwards a null
        // mData.
        UIEventListener.Get(mHeroCanvas.gameObject).onClick = OnHero;

        mAdd = UnityHelper.GetSprite(mHeroCanvas, "Add");
        // The plus sprite marks an empty hero slot; CommitData hides it once a hero is set.
        mAdd.gameObject.SetActive(true);

        mAwakeSkillEffect = UnityHelper.GetSprite(mHero, "Effect/Sprite");
        mAwakeSkillEffect.gameObject.SetActive(false);
        mAwakeSkillEffectAni = UnityHelper.Get<UISpriteAnimation>(mHero, "Effect/Sprite");

        mBtnAwake = UnityHelper.GetButton(spItemCanvas, "BtnAwake");
        // Disabled until CommitData sees all four equipment slots filled.
        mBtnAwake.isEnabled = false;
        EventDelegate.Add(mBtnAwake.onClick, new EventDelegate.Callback(OnClickAwake));
        UILabel lblBtnAwakeDesc = UnityHelper.GetLabel(mBtnAwake, "Label");
        lblBtnAwakeDesc.text = "覺醒";
        lblBtnAwakeDesc.MakePixelPerfect();

        mImgClear = UnityHelper.GetSprite(mHeroCanvas, "Clear/ImgClear");
        mImgClear.gameObject.SetActive(false);

        mLblMax = UnityHelper.GetLabel(spItemCanvas, "Label");
        // Shown by CommitData in place of the awaken button when the hero is already at the last
        // nomal_spend level.
        mLblMax.text = "[FFDE00]已達到最高覺醒等級";
        mLblMax.MakePixelPerfect();
        mLblMax.gameObject.SetActive(false);

        mBtnLook = UnityHelper.GetButton(tranBottom, "DescCanvas/BtnLook");
        mBtnLook.gameObject.SetActive(false);
        EventDelegate.Add(mBtnLook.onClick, new EventDelegate.Callback(OnClickLook));
        UILabel lblBtnLook = UnityHelper.GetLabel(mBtnLook, "Label");
        lblBtnLook.text = "[ffff00]檢視";
        lblBtnLook.MakePixelPerfect();

        mLblSpendDesc = UnityHelper.GetLabel(spItemCanvas, "LabelDesc");
        mLblSpendDesc.text = "[ffff00]覺醒消耗";
        mLblSpendDesc.MakePixelPerfect();
        mLblSpendDesc.gameObject.SetActive(false);

        base.Start();
    }

    /// <summary>
    /// 操作-商店按鈕按下
    /// </summary>
    private void OnClickStore()
    {
        this.onTrigger(AwakeEventType.ON_CLICK_STORE, null);
    }

    /// <summary>
    /// 操作-覺醒等級檢視按鈕按下
    /// </summary>
    private void OnClickLook()
    {
        // mStrDesc is set only when the next level raises the rage skill, and that is also the
        // only case in which CommitData shows this button.
        Alert.Show(this.mStrDesc + "\n[FFDE00](角色每覺醒5級，會提升1次怒技強度)", "怒氣技能強度提升", 1u, null, null);        
    }

    /// <summary>
    /// 操作-清空夥伴覺醒列表
    /// </summary>
    public void OnClearAwakeHero()
    {
        mImgClear.gameObject.SetActive(true);
        // Pops the image from its current scale down to 1 in 0.2s; TweenPosFinish then fades it
        // out.
        var tw = TweenScale.Begin(mImgClear.gameObject, 0.2f, Vector3.one);
        EventDelegate.Add(tw.onFinished, TweenPosFinish);
    }

    #region TweenPos動畫回調
    private void TweenPosFinish()
    {
        // Fades out over 1.5s. The completion callback restores the hidden, scale 2, alpha 1 state
        // so the next OnClearAwakeHero starts from the same pose.
        var tween = TweenAlpha.Begin(mImgClear.gameObject, 1.5f, 0f);
        EventDelegate.Add(tween.onFinished, () => 
        {
            mImgClear.gameObject.SetActive(false);
            mImgClear.transform.localScale = new Vector3(2f, 2f, 2f);
            mImgClear.alpha = 1f;
        });
    }
    #endregion

    /// <summary>
    /// 操作-按覺醒按鈕
    /// </summary>
    private void OnClickAwake()
    {
        // Passes the current AwakeVO so the listener knows which hero to awaken.
        this.onTrigger(AwakeEventType.ON_CLICK_AWAKEN_HERO_TO_AWAKE, mData);
    }

    /// <summary>
    /// 操作-英雄頭像按鈕
    /// </summary>
    /// <param name="go"></param>
    private void OnHero(GameObject go)
    {
        this.onTrigger(AwakeEventType.ON_CLICK_AWAKEN_HERO, this.mData);
    }

    /// <summary>
    /// 操作-英雄技能物件按鈕
    /// </summary>
    /// <param name="type"></param>
    /// <param name="data"></param>
    private void OnClickSkill(string type, object data)
    {
        // Skill slots may raise other event types; only ON_CLICK_AWAKEN_SKILL is forwarded and the
        // rest are ignored.
        if (type == AwakeEventType.ON_CLICK_AWAKEN_SKILL)
        {
            this.onTrigger(AwakeEventType.ON_CLICK_AWAKEN_SKILL, data);
        }
    }

    /// <summary>
    /// 操作-背包按鈕
    /// </summary>
    private void OnClickBag()
    {
        this.onTrigger(AwakeEventType.ON_CLICK_AWAKE_BAG, null);
    }

    /// <summary>
    /// 穿戴覺醒裝備
    /// </summary>
    /// <param name="go"></param>
    private void OnClickRender(GameObject go)
    {
        // Clicks are ignored until a hero is set. The slot's Data is expected to be the
        // AwakeBagValue that CommitData assigned.
        if (mData != null)
        {
            var awakeRender = go.GetComponent<AwakeMaterial>();
            AwakeBagValue vo = (AwakeBagValue)awakeRender.Data;
            this.onTrigger(AwakeEventType.ON_CLICK_AWAKE_EQUIP, vo);
        }
    }

    /// <summary>
    /// 操作-卸下裝備之後彈出飄字提示
    /// </summary>
    /// <param name="data"></param>
    public void OnClearAwakeEquip(object data)
    {
        // The payload must be a string; the message floats in green over the hero canvas.
        string tempString = (string)data;
        FloatText.show(tempString, 40, ColorConfig.GreenString, 0, -70, 0, 40, 1, 888, false, "normal", mHeroCanvas.transform);
    }

    /// <summary>
    /// 操作-播放特效
    /// </summary>
    /// <param name="data"></param>
    public void PlayEffect(object data)
    {
        //清空材料顯示
        for (int i = 0; i < mMaterialRenders.Count; i++)
        {
            // Slots are emptied first, so the animations start from blank slots.
            mMaterialRenders[i].SetData(null);
        }

        // The locker blocks input during the animation. It is created once per canvas and only
        // toggled afterwards.
        if (mLocker == null)
        {
            mLocker = EffectManager.LockScreen(transform);
        }
        mLocker.SetActive(true);

        for (int i = 0; i < mMaterialRenders.Count; i++)
        {
            UIAnimation frameAnim = EffectManager.Show("Strengthen", "release_", mMaterialRenders[i].transform);
            // isLast is a fresh local in each iteration, so each delayed closure keeps its own
            // value rather than sharing the loop counter.
            bool isLast = i == mMaterialRenders.Count - 1;

            frameAnim.depth = 40;
            frameAnim.width = 80;
            frameAnim.height = 78;
            frameAnim.framerate = 12;
            frameAnim.Play();
            AudioManager.GetInstance().PlaySound("qianghua");
            // After 0.5s, each slot's release animation (passed in as arg) shrinks and flies
            // toward the hero portrait over 0.4s.
            UpdateManager.GetInstance().DelayCall((arg) =>
            {
                UIAnimation ani = arg as UIAnimation;

                //转换英雄头像的插入点到背包格子坐标系上
                var heroIconInContainerPos = ani.transform.parent.InverseTransformPoint(mHeroCanvas.transform.position);

                TweenScale.Begin(ani.gameObject, 0.4f, new Vector3(0.6f, 0.6f, 1));
                var tween = TweenPosition.Begin(ani.gameObject, 0.4f, heroIconInContainerPos);
                tween.method = UITweener.Method.EaseOut;
                EventDelegate.Add(tween.onFinished, () =>
                {
                    UnityEngine.Object.Destroy(ani.gameObject);
                    // This runs once for each of the four animations. Each run hides the shared
                    // locker and destroys its own animation; only the last slot's run starts the
                    // success effect.
                    mLocker.SetActive(false);
                    if (!isLast)
                    {
                        return;
                    }

                    //播放完 
                    HeroReliveSuccPopup.ShowEffect(() =>
                    {
                        // data must be an AwakeVO. Its awaken_lv is matched against
                        // add_awaken_skill entries of the form "levelOpen,place" separated by '|'.
                        AwakeVO vo = (AwakeVO)data;
                        XmlHero xmlHero = XmlModel.Get<XmlHero>(vo.heroinfo.hero_id);
                        XmlHeroAwaken xmlHeroAwaken = XmlModel.Get<XmlHeroAwaken>(xmlHero.awaken_line);
                        var skillArray = xmlHeroAwaken.add_awaken_skill.Split('|');
                        for (int k = 0; k < skillArray.Length; k++)
                        {
                            var idAndLvOpen = skillArray[k].Split(',');
                            if (vo.heroinfo.awaken_lv == int.Parse(idAndLvOpen[0]))
                            {
                                // place is 1-based, so subtracting 1 indexes awaken_skill. For
                                // example, "10,1|20,2|30,3" with awaken_lv 20 matches "20,2" and
                                // fires HERO_AWAKEN_CLEAR with awaken_skill[1].
                                var id = int.Parse(idAndLvOpen[1]) - 1;
                                this.onTrigger(AwakeEventType.HERO_AWAKEN_CLEAR, vo.heroinfo.awaken_skill[id]);
                            }
                        }

                        // Plays the clear animation and then asks listeners to refresh the hero
                        // info with the same VO.
                        this.OnClearAwakeHero();
                        this.onTrigger(AwakeEventType.AWAKE_HERO_INFO, vo);
                    }, mHeroCanvas.transform);
                }, true);
            }, 0.5f, frameAnim);
        }
    }

    protected override void CommitData()
    {
        // With no hero set, nothing is changed and the screen keeps its previous state.
        if (mData != null)
        {
            mAdd.gameObject.SetActive(false);
            mSilverItem.gameObject.SetActive(false);
            mOtherItem.gameObject.SetActive(false);
            // Hidden first so it reappears only if an awaken_eff entry qualifies below.
            mAwakeSkillEffect.gameObject.SetActive(false);
            mLblSpendDesc.gameObject.SetActive(true);

            AwakeVO vo = (AwakeVO)mData;
            XmlHero xmlHero = XmlModel.Get<XmlHero>(vo.heroinfo.hero_id);

            if (!string.IsNullOrEmpty(xmlHero.awaken_eff))
            {
                // awaken_eff is "minLevel,effectName" pairs separated by '|'. Every entry at or
                // below the current level reloads the atlas, so the last qualifying entry in
                // string order wins. For example, "5,a|10,b" at level 12 ends with AwakeSkill_b.
                var effArray = xmlHero.awaken_eff.Split('|');
                for (int i = 0; i < effArray.Length; i++)
                {
                    var lvAndEff = effArray[i].Split(',');
                    if (vo.heroinfo.awaken_lv >= int.Parse(lvAndEff[0]))
                    {
                        mAwakeSkillEffect.gameObject.SetActive(true);
                        mAwakeSkillEffect.spriteName = string.Empty;
                        string path = AssetURI.GetUIEffectsPath("AwakeSkill_" + lvAndEff[1]);
                        UIAtlas tempAtlas = AssetManager.Load<UIAtlas>(path);
                        mAwakeSkillEffect.atlas = tempAtlas;
                        mAwakeSkillEffect.MakePixelPerfect();
                        mAwakeSkillEffectAni.RebuildSpriteList();
                    }
                }
            }

            mHero.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xmlHero.body_img));
            mLblAwakeLevel.text = "[ff0000]覺醒 [00ff00]+" + vo.heroinfo.awaken_lv;
            mLblAwakeLevel.MakePixelPerfect();

            //是否達到最高覺醒等級
            XmlHeroAwaken xmlHeroAwaken = XmlModel.Get<XmlHeroAwaken>(xmlHero.awaken_line);
            if (xmlHeroAwaken != null)
            {                
                // add_baseskill is a comma list of levels that raise the rage skill. The check is
                // against awaken_lv + 1, the level this awakening would reach.
                var arrayAwakePlus = xmlHeroAwaken.add_baseskill.Split(',');
                for (int i = 0; i < arrayAwakePlus.Length; i++)
                {
                    // A match sets the look-button state and breaks; a non-match resets to the
                    // plain state. For example, "5,10,15" at awaken_lv 9 ends on the match at 10,
                    // and at awaken_lv 6 it ends in the plain state.
                    if (vo.heroinfo.awaken_lv + 1 == int.Parse(arrayAwakePlus[i]))
                    {
                        mBtnLook.gameObject.SetActive(true);
                        mLblDesc.width = 470;
                        XmlBaseSkill xmlbSkill = XmlModel.Get<XmlBaseSkill>(xmlHero.rageskill_id);
                        mStrDesc = "本次覺醒後，怒：" + AwakeHelper.GetDesc(xmlbSkill, int.Parse(arrayAwakePlus[i]), "[ffffff]", "[00ff00]");
                        mLblDesc.text = "[FFDE00]本次覺醒後，[FF8A00]角色的怒氣技能強度將獲得提升\n[FFDE00]已穿戴的覺醒飾物屬性將被角色吸收";
                        break;
                    }
                    else
                    {
                        mBtnLook.gameObject.SetActive(false);
                        mLblDesc.width = 580;
                        mLblDesc.text = "[FFDE00]本次覺醒後，已穿戴的覺醒飾物屬性將被角色吸收";
                    }           
                }                
                mLblDesc.MakePixelPerfect();

                // nomal_spend entries are "level_costs" separated by '|'. The last entry's level
                // is taken as the cap, so "1_…|2_…|3_…" with awaken_lv 3 shows the max label and
                // hides the awaken button.
                var arrayNormalSpend = xmlHeroAwaken.nomal_spend.Split('|');
                var maxOne = arrayNormalSpend[arrayNormalSpend.Length - 1].Split('_');
                if (vo.heroinfo.awaken_lv >= int.Parse(maxOne[0]))
                {
                    mLblMax.gameObject.SetActive(true);
                    mBtnAwake.gameObject.SetActive(false);
                    mLblSpendDesc.gameObject.SetActive(false);
                }
                else
                {
                    mLblMax.gameObject.SetActive(false);
                    mBtnAwake.gameObject.SetActive(true);
                    mLblSpendDesc.gameObject.SetActive(true);
                }

                for (int i = 0; i < arrayNormalSpend.Length; i++)
                {
                    var data = arrayNormalSpend[i].Split('_');
                    if (vo.heroinfo.awaken_lv + 1 == int.Parse(data[0]))
                    {
                        var bidIdNumArray = data[1].Split(',');
                        for (int j = 0; j < bidIdNumArray.Length; j++)
                        {
                            // Each cost is three ':'-separated fields: the second is the item id
                            // and the third the required amount. The first is not read here.
                            var newData = bidIdNumArray[j].Split(':');
                            var bid = int.Parse(newData[1]);
                            // The code treats 99901 as silver and 99902 as gold, comparing against
                            // the user's silver or gold and showing only the required amount, red
                            // if short and green otherwise.
                            if (bid == 99901)
                            {
                                mSilverItem.gameObject.SetActive(true);
                                mSilverItem.spriteName = "coin_silver";
                                string tempColor = GlobalModel.GetUser().silver < int.Parse(newData[2]) ? "[ff0000]" : "[00ff00]";
                                mLblSilverNum.text = tempColor + newData[2];
                            }
                            else if (bid == 99902)
                            {
                                mSilverItem.gameObject.SetActive(true);
                                mSilverItem.spriteName = "gold";
                                string tempColor = GlobalModel.GetUser().gold < int.Parse(newData[2]) ? "[ff0000]" : "[00ff00]";
                                mLblSilverNum.text = tempColor + newData[2];
                            }
                            else
                            {
                                mOtherItem.gameObject.SetActive(true);

                                var xmlItemDirect = XmlModel.Get<XmlItemDirect>(bid);
                                mOtherItem.spriteName = xmlItemDirect.head_icon;
                                GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
                                DirectValue directValue = globalModel.GetDirectByID(bid);
                                // A missing direct-item record counts as 0 owned, so the label
                                // reads e.g. "0/3" in red.
                                int num = 0;
                                if (directValue != null)
                                {
                                    num = directValue.num;
                                }
                                string tempColor = num < int.Parse(newData[2]) ? "[ff0000]" : "[00ff00]";
                                mLblOtherNum.text = tempColor + num + "/" + newData[2];
                            }
                        }
                    }
                }

                mLblSilverNum.MakePixelPerfect();
                mLblOtherNum.MakePixelPerfect();

                // Reset before parsing so the hero cost appears only when a special_spend entry
                // matches the next level.
                mHeroItemRender.gameObject.SetActive(false);
                mLblHeroItemNum.text = string.Empty;

                var arraySpecialSpend = xmlHeroAwaken.special_spend.Split('|');
                // Only strings with more than one '|' entry are parsed. A single entry, or an
                // empty string, which Split returns as one element, leaves the hero cost hidden.
                if (arraySpecialSpend.Length > 1)
                {
                    for (int i = 0; i < arraySpecialSpend.Length; i++)
                    {
                        var data = arraySpecialSpend[i].Split('_');
                        // Entries are "level_count". The hero cost is this same hero, compared
                        // against the count GlobalModel returns for its hero_id and htid.
                        if (vo.heroinfo.awaken_lv + 1 == int.Parse(data[0]))
                        {                            
                            mHeroItemRender.gameObject.SetActive(true);
                            ResourceValue resoureValue = new ResourceValue();
                            resoureValue.id = vo.heroinfo.hero_id;
                            resoureValue.num = 1;
                            resoureValue.bid = 7;
                            mHeroItemRender.Data = resoureValue.ToValueByBID();
                            GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
                            int heroCount = globalModel.GetHeroesCountByID(vo.heroinfo.hero_id, vo.heroinfo.htid);
                            string tempColor = heroCount < int.Parse(data[1]) ? "[ff0000]" : "[00ff00]";
                            mLblHeroItemNum.text = tempColor + heroCount + "/" + data[1];
                        }
                    }
                }
                mLblHeroItemNum.MakePixelPerfect();

                var arrayAwakeSpend = xmlHeroAwaken.awaken_spend.Split('|');
                for (int i = 0; i < arrayAwakeSpend.Length; i++)
                {
                    // awaken_spend entries are "level_costs". Each cost is "bid:itemId:num", and
                    // cost j goes into material slot j, so a level can list at most four.
                    var equipArray = arrayAwakeSpend[i].Split('_');                    
                    if (vo.heroinfo.awaken_lv + 1 == int.Parse(equipArray[0]))
                    {
                        string[] bidIdNumArray = equipArray[1].Split(',');
                        for (int j = 0; j < bidIdNumArray.Length; j++)
                        {
                            string[] newData = bidIdNumArray[j].Split(':');

                            AwakeBagValue value = new AwakeBagValue();
                            value.bid = int.Parse(newData[0]);
                            value.item_id = int.Parse(newData[1]);
                            value.num = int.Parse(newData[2]);

                            GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
                            AwakeBagValue temp = globalModel.GetAwakeEquipByID(value.item_id);
                            int tempNum = 0;
                            int tempEtid = 0;
                            if (temp != null)
                            {
                                tempNum = temp.num;
                                tempEtid = temp.etid;
                            }
                            value.place = j + 1;
                            // The configured amount read into value.num is replaced by the owned
                            // count and etid of that item from GlobalModel, or 0 for both when it
                            // is not owned.
                            value.num = tempNum;
                            value.etid = tempEtid;

                            // The slot is cleared through SetData(null) before the new value is
                            // assigned through Data.
                            mMaterialRenders[j].SetData(null);
                            mMaterialRenders[j].Data = value;
                        }
                    }
                }

                int tempCount = 0;
                // Each nonzero awaken_equip field marks the matching slot as equipped. This reuses
                // the AwakeBagValue the loop above stored in that slot, so that loop must have
                // filled it.
                if (vo.heroinfo.awaken_equip.awaken_equip1 != 0)
                {
                    tempCount++;

                    AwakeBagValue value = (AwakeBagValue)mMaterialRenders[0].Data;
                    value.equip = 1;
                    mMaterialRenders[0].SetData(value);
                }
                if (vo.heroinfo.awaken_equip.awaken_equip2 != 0)
                {
                    tempCount++;

                    AwakeBagValue value = (AwakeBagValue)mMaterialRenders[1].Data;
                    value.equip = 1;
                    mMaterialRenders[1].SetData(value);
                }
                if (vo.heroinfo.awaken_equip.awaken_equip3 != 0)
                {
                    tempCount++;

                    AwakeBagValue value = (AwakeBagValue)mMaterialRenders[2].Data;
                    value.equip = 1;
                    mMaterialRenders[2].SetData(value);
                }
                if (vo.heroinfo.awaken_equip.awaken_equip4 != 0)
                {
                    tempCount++;

                    AwakeBagValue value = (AwakeBagValue)mMaterialRenders[3].Data;
                    value.equip = 1;
                    mMaterialRenders[3].SetData(value);
                }


                // The button is enabled only when all four slots are equipped; three of four keeps
                // it disabled.
                if (tempCount == 4)
                {
                    mBtnAwake.isEnabled = true;
                }
                else
                {
                    mBtnAwake.isEnabled = false;
                }

                for (int i = 0; i < mAwakeSkillRenders.Count; i++)
                {
                    // A fresh VO resets id, level and wash each commit. add_awaken_skill needs at
                    // least three entries, since entry i supplies slot i's unlock level.
                    AwakenSkillVO awakenSkillVO = new AwakenSkillVO();
                    awakenSkillVO.place = i + 1;
                    var skillArray = xmlHeroAwaken.add_awaken_skill.Split('|');
                    var idAndLvOpen = skillArray[i].Split(',');
                    awakenSkillVO.lvOpen = int.Parse(idAndLvOpen[0]);
                    mAwakeSkillRenders[i].Data = awakenSkillVO;
                } 

                // Only the first awaken_skill.Count slots get a learned skill. awaken_wash_skill
                // is read at the same index, so it needs at least as many entries.
                for (int i = 0; i < vo.heroinfo.awaken_skill.Count; i++)
                {
                    AwakenSkillVO temp = (AwakenSkillVO) mAwakeSkillRenders[i].Data;
                    temp.id = vo.heroinfo.awaken_skill[i].id;
                    temp.level = vo.heroinfo.awaken_skill[i].level;
                    temp.place = i + 1;
                    temp.wash = vo.heroinfo.awaken_wash_skill[i].id;
                    mAwakeSkillRenders[i].Data = temp;
                }                
            }
        }
    }
}
