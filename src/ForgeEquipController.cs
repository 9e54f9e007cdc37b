/*
 * Drives an equipment forging screen, in which the player picks an equipment, spends materials to
 * raise its forge value, and previews the item it becomes at the next forge level. Start builds
 * the view, subscribes to the forge model and, if an equipment is already selected, asks the model
 * to initialize it. The model's InitSucceed payload (a ForgeEquipBaseValue) goes to OnInitSucceed,
 * which combines it with XML config to fill the tips, the old and new equipment slots, the
 * progress bar, the cost list and the attribute list. Forging calls DoForgeEquip;
 * ForgeEquipSucceed either opens a level-up popup and redraws after a delay, or flashes the
 * progress bar and redraws at once. The level-up fields set in OnInitSucceed, the two EquipValue
 * previews, and the model's IsCanLoop flag are shared across these handlers.
 */
using System;
using UnityEngine;

public class ForgeEquipController : Controller
{
    /// <summary>
    /// Forge model fetched in InitEvent; OnDestroy sets it to null, and a pending delayed redraw
    /// checks that.
    /// </summary>
    private IForgeEquipModel mModel;
    private GlobalModel mGlobalModel;

    #region 顶部UI
    private GameObject mTop;
    private UITexture mOldEquip;
    private UITexture mNewEquip;
    private UISprite mOldEquipQuality;
    private UISprite mNewEquipQuality;
    private UIButton mAddEquip;
    #endregion

    #region 中间UI
    private GameObject mCenter;
    private UIPanel mScrollView;
    private UIListContent mListContent;
    private UIPanel mAttributeScrollView;
    private UIListContent mAttributeListContent;
    private UILabel mCostSliver;
    private UILabel mTitle;
    private UILabel mTitleTips;
    #endregion

    #region 底部UI
    private GameObject mBottom;
    private UILabel mExp;
    private UIButton mForge;
    private UILabel mForgeTips1;
    private UILabel mForgeTips2;
    private UILabel mForgeTips3;
    private UILabel mForgeTips4;
    UIAnimation mForgeEffect;
    private UIAddSpriteAtLabel mAddSpriteSliver;
    private UISprite mExpEffect;
    private UIProgressBar mProgressBar;
    #endregion

    /// <summary>
    /// Equipment being forged; while it is null the forge buttons only show an alert.
    /// </summary>
    private EquipValue mOldEquipValue;
    /// <summary>
    /// Preview of the equipment after the next forge level, built in SetupEquip and completed in
    /// SetAttributeChange.
    /// </summary>
    private EquipValue mNewEquipValue;

    /// <summary>
    /// Rows for the attribute list, two attributes per row; the same instance is cleared and
    /// refilled on every redraw.
    /// </summary>
    private ListCollection mListAttribute;

    private UISprite mUp;
    private UISprite mDown;
    private UILabel mLevelUp;

    /// <summary>
    /// Last pressed state passed to OnClickForge; OnLoopForge keeps rescheduling itself only while
    /// it is true.
    /// </summary>
    private bool mLoopState;

    /// <summary>
    /// Last forge level plus one: OnInitSucceed takes it from the first field of change_id, or from
    /// the number of evolve_exp entries, so "mLevelUpPoint - 1" is the last level.
    /// </summary>
    private int mLevelUpPoint;
    /// <summary>
    /// Item id the equipment turns into after the last level, or 0 when there is none, which shows
    /// the upper-limit state.
    /// </summary>
    private int mLevelUpEquipId;

    private UITexture mBackground;

    #region 生命周期

    /// <summary>
    /// InitView must run before InitEvent, because InitEvent attaches handlers to buttons and
    /// textures that InitView looks up. The model is also obtained in InitEvent, which must happen
    /// before it is read below.
    /// </summary>
    protected override void Start()
    {
        InitView();
        InitEvent();

        base.Start();

        // Opening the screen with an equipment already selected starts loading it at once; the
        // view is filled later, in OnInitSucceed.
        if (mModel.IsSelectedEquip)
        {
            mModel.DoInitialize(mModel.SelectedEquip.etid);
        }

    }

    private void InitView()
    {
        mBackground = UnityHelper.Get<UITexture>(transform, "Background");
        // On screens at least 960 tall, the background is stretched to the full real height.
        if (Config.RealHeight >= 960)
            mBackground.height = (int)Config.RealHeight;

        mTop = UnityHelper.GetObject(transform, "Top");
        mCenter = UnityHelper.GetObject(transform, "Center");
        mBottom = UnityHelper.GetObject(transform, "Bottom");

        mForgeTips1 = UnityHelper.GetLabel(mBottom, "Tips/Tips1");
        mForgeTips2 = UnityHelper.GetLabel(mBottom, "Tips/Tips2");
        mForgeTips3 = UnityHelper.GetLabel(mBottom, "Tips/Tips3");

        // Tips4 is a child of Tips2 and carries the same text, and OnInitSucceed animates it as a
        // copy that grows and fades out when Tips2 changes.
        mForgeTips4 = UnityHelper.GetLabel(mBottom, "Tips/Tips2/Tips4");

        mForge = UnityHelper.GetButton(mBottom, "Forge");
        mForgeEffect = UnityHelper.Get<UIAnimation>(mBottom, "Forge/Fire");
        mExp = UnityHelper.GetLabel(mBottom, "Exp");
        mExpEffect = UnityHelper.GetSprite(mBottom, "Progress/ExpEffect");

        mScrollView = UnityHelper.Get<UIPanel>(mCenter, "Cost/Material/ScrollView");
        mListContent = mScrollView.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ForgeEquipMaterialItemRenderer", "ForgeEquip");
        // Clicks on material items come back through OnClickItem.
        mListContent.eventHandler = OnClickItem;

        mAttributeScrollView = UnityHelper.Get<UIPanel>(mCenter, "Cost/Attribute/ScrollView");
        mAttributeListContent = mAttributeScrollView.GetComponentInChildren<UIListContent>();
        mAttributeListContent.ItemRenderer = AssetManager.LoadAtModule("ForgeEquipAttributeItemRenderer", "ForgeEquip");

        mUp = UnityHelper.GetSprite(mCenter, "Cost/Attribute/Up");
        mDown = UnityHelper.GetSprite(mCenter, "Cost/Attribute/Down");
        mLevelUp = UnityHelper.GetLabel(mCenter, "Cost/Attribute/LevelUp");
        mCostSliver = UnityHelper.GetLabel(mCenter, "Cost/CostSliver");
        mAddSpriteSliver = mCostSliver.GetComponentInChildren<UIAddSpriteAtLabel>();
        mTitle = UnityHelper.GetLabel(mCenter, "Cost/Title");
        mTitleTips = UnityHelper.GetLabel(mCenter, "Cost/Title/Tips");

        mOldEquip = UnityHelper.Get<UITexture>(mTop, "OldEquip/Equip");
        mNewEquip = UnityHelper.Get<UITexture>(mTop, "NewEquip/Equip");
        mOldEquipQuality = UnityHelper.GetSprite(mTop, "OldEquip/Quality");
        mNewEquipQuality = UnityHelper.GetSprite(mTop, "NewEquip/Quality");
        mAddEquip = UnityHelper.GetButton(mTop, "OldEquip/Add");

        mProgressBar = UnityHelper.Get<UIProgressBar>(mBottom, "Progress/ProgressBar");

        SubUserInfoController.Show(gameObject.transform, 25, -68);

        // On wider screens (aspect above 0.7), all three sections shrink to 0.8 and the anchors
        // and top position are moved to fit.
        if (Config.Aspect > 0.7)
        {
            mTop.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            mCenter.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            mBottom.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            var centerAnchor = mCenter.GetComponentInParent<UIModuleAnchor>();
            centerAnchor.offset.y = 20;
            var downAnchor = mBottom.GetComponentInParent<UIModuleAnchor>();
            downAnchor.offset.y = 250;
            mTop.transform.localPosition = new Vector3(0, -220f, 0);
        }
    }

    private void InitEvent()
    {
        mModel = ModelManager.GetModel("ForgeEquipModel") as IForgeEquipModel;
        mModel.AddObserver("InitSucceed", OnInitSucceed);
        mModel.AddObserver("ForgeEquipSucceed", OnForgeEquipSucceed);

        EventDelegate.Add(mAddEquip.onClick, OnAddEquip);

        EventDelegate.Add(mForge.onClick, OnClickForgeOnce);

        UIEventListener.Get(mOldEquip.gameObject).onClick = OnClickOldEquip;
        UIEventListener.Get(mNewEquip.gameObject).onClick = OnClickNewEquip;

        mListAttribute = new ListCollection();

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
    }

    /// <summary>
    /// IsSelectedEquip is reset so the next time the screen opens it does not load the old
    /// selection. mModel is set to null so a delayed redraw from OnForgeEquipSucceed does nothing
    /// after the screen is gone.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("InitSucceed", OnInitSucceed);
            mModel.RemoveObserver("ForgeEquipSucceed", OnForgeEquipSucceed);
            mModel.IsSelectedEquip = false;
            mModel = null;
        }
    }

    #endregion

    #region Prorocol Handler

    /// <summary>
    /// Set by OnForgeEquipSucceed when a forge added value without a level change, so that the next
    /// OnInitSucceed flashes the progress bar.
    /// </summary>
    private bool mIsAddExp = false; 

    private void OnInitSucceed(object data)
    {
        ForgeEquipBaseValue value = data as ForgeEquipBaseValue;

        // Integer division by 10 picks the config row, and 0 falls back to 1. For example, random
        // 25 gives row 2, while random 5 or 0 gives row 1.
        int quality = 0;
        if (value.item_evolve.random != 0 && value.item_evolve.random % 10 == 0)
        {
            quality = value.item_evolve.random / 10;
        }
        else if (value.item_evolve.random != 0 && value.item_evolve.random % 10 != 0)
        {
            quality = value.item_evolve.random / 10;
        }
        if (quality == 0)
        {
            quality = 1;
        }
        var cfg = XmlModel.Get<XmlItemEvolveRandom>(quality);
        if (cfg != null)
        {
            mForgeTips1.text = "[EE7600]鍛造值滿後必然升級，當前有[-]";
            mForgeTips2.text = ColorConfig.QulityStr[cfg.info_color] + cfg.info;
            // The copy on Tips4 plays only when the tip text changes: it scales to 2 and fades to
            // 0 over 0.8, then hides and gets its alpha and scale back for the next time.
            if (mForgeTips4.text != mForgeTips2.text)
            {
                mForgeTips4.text = ColorConfig.QulityStr[cfg.info_color] + cfg.info;
                mForgeTips4.gameObject.SetActive(true);
                TweenScale.Begin(mForgeTips4.gameObject, 0.8f, new Vector3(2, 2, 2));
                TweenAlpha tweener = TweenAlpha.Begin(mForgeTips4.gameObject, 0.8f, 0);
                EventDelegate.Add(tweener.onFinished, () =>
                {
                    mForgeTips4.gameObject.SetActive(false);
                    mForgeTips4.alpha = 1;
                    mForgeTips4.transform.localScale = Vector3.one;
                });
                
            }
            mForgeTips3.text = "[EE7600]直接升級[-]";
        }

        XmlItemArm xmlEquip = XmlModel.Get<XmlItemArm>(value.item_evolve.item_id);
        XmlItemEvolve xmlEquipEvolve = XmlModel.Get<XmlItemEvolve>(xmlEquip.evolve_id);

        // change_id is read as "level,itemId". For example, "5,1002" gives a level-up point of 5
        // and a target item 1002. With no change_id, the number of evolve_exp entries sets the
        // point and the target is 0.
        if (xmlEquipEvolve.change_id != string.Empty)
        {
            mLevelUpPoint = int.Parse(xmlEquipEvolve.change_id.Split(',')[0]);
            mLevelUpEquipId = int.Parse(xmlEquipEvolve.change_id.Split(',')[1]);    
        }
        else
        {
            string[] attr = xmlEquipEvolve.evolve_exp.Split(',');
             mLevelUpPoint = attr.Length;

             mLevelUpEquipId = 0;
        }

        // This must run after the level-up fields above are set, because SetupEquip compares the
        // model's current level with mLevelUpPoint - 1 to decide how the preview is built.
        SetupEquip(mGlobalModel.GetEquipByTID(value.item_evolve.etid));

        string[] expArray = xmlEquipEvolve.evolve_exp.Split(',');
        // The fill is the current forge value over the threshold for the current level. For
        // example, evolve_exp "10,20,30" at level 1 with value 3 gives 3/20 = 0.15.
        mProgressBar.value = (float)value.item_evolve.evolve_exp / (float)(int.Parse(expArray[value.item_evolve.evolve_lv]));

        if (mIsAddExp)
        {
            // The flash sprite is sized to the same fraction of 364, so 0.15 gives a width of 54.
            // It then shrinks from a stretched scale while its alpha changes, and it hides when
            // done.
            mExpEffect.width = (int)((float)value.item_evolve.evolve_exp/(float)(int.Parse(expArray[value.item_evolve.evolve_lv])) * 364f);
            mExpEffect.alpha = 0.3f;
            mExpEffect.transform.localScale = new Vector3(1.2f, 3f, 1f);
            TweenScale.Begin(mExpEffect.gameObject, 0.8f, new Vector3(1, 1, 1));
            TweenAlpha tweener = TweenAlpha.Begin(mExpEffect.gameObject, 0.8f, 0.8f);
            EventDelegate.Add(tweener.onFinished, () =>
            {
                mExpEffect.alpha = 0;
            });
        }

        mExp.text = "鍛造值 " + value.item_evolve.evolve_exp + "/" + expArray[value.item_evolve.evolve_lv];

        // The old badge is hidden at level 0, and the new badge is hidden at the last level, where
        // there is no next level to show.
        mOldEquipQuality.gameObject.SetActive( value.item_evolve.evolve_lv == 0 ? false : true);
        mNewEquipQuality.gameObject.SetActive(value.item_evolve.evolve_lv == mLevelUpPoint - 1 ? false : true);

        mOldEquipQuality.spriteName = "evolve_" + value.item_evolve.evolve_lv;
        mNewEquipQuality.spriteName = "evolve_" + (value.item_evolve.evolve_lv + 1);

        // Both calls read mOldEquipValue, mNewEquipValue and the level-up fields, so they must
        // follow SetupEquip.
        SetEvolveCostList(value.item_evolve.evolve_lv, xmlEquip.evolve_id);
        SetAttributeChange(value.item_evolve.evolve_lv, xmlEquip.evolve_id);

        if (xmlEquipEvolve.deal_dec != string.Empty)
        {
            mTitleTips.text = xmlEquipEvolve.deal_dec;
           mTitleTips.MakePixelPerfect();
            // Shifts the title left by half the extra width of the tips plus half its own width.
            // For example, a tips width of 200 and a title width of 100 give -(50 + 50) = -100.
            int offset = -((mTitleTips.width - mTitle.width) / 2 + (mTitle.width / 2));
            mTitle.transform.localPosition = new Vector3(offset, 53, 0);
        }
        else
        {
            mTitle.transform.localPosition = new Vector3(0, 53, 0);
            mTitleTips.text = string.Empty;
        }
    }

    private void OnForgeEquipSucceed(object data)
    {
        ForgeEquipBaseValue value = data as ForgeEquipBaseValue;

        // A change of level means the equipment leveled up. The popup is shown with the old value
        // first, and only after the delay is the local copy updated and the screen redrawn.
        if (mOldEquipValue.evolve_lv != value.item_evolve.evolve_lv)
        {
            ForgeEquipLevelUpEffectPopup.Show(mOldEquipValue, data as ForgeEquipBaseValue, new EventHandler(CloseLevelUpEffect), gameObject.transform);

            UpdateManager.GetInstance().DelayCall(() =>
            {
                // For the same equipment, its level and bonuses are copied into the cached value
                // and pushed to the global model. For a different one, the global model's copy is
                // fetched instead.
                if (mOldEquipValue.etid == value.item_evolve.etid)
                {
                    mOldEquipValue.evolve_lv = value.item_evolve.evolve_lv;
                    mOldEquipValue.evolve_show = value.item_evolve.evolve_show;
                    mGlobalModel.UpdateEquip(mOldEquipValue);
                }
                else
                {
                    mOldEquipValue = mGlobalModel.GetEquipByTID(value.item_evolve.etid);
                }
                // OnDestroy clears mModel; once the screen is closed there is nothing to redraw.
                if (mModel != null)
                {
                    OnInitSucceed(data);
                }
            },2);
            // A level-up redraw must not play the progress flash.
            mIsAddExp = false;
        }
        else
        {
            LabelAlert.Show("鍛造成功！增加1點鍛造值");
            mIsAddExp = true;
            OnInitSucceed(data);
        }
    }

    /// <summary>
    /// Closing the level-up popup allows forging again, which lets a held loop in OnLoopForge send
    /// its next request.
    /// </summary>
    private void CloseLevelUpEffect(object data)
    {
        mModel.IsCanLoop = true;
    }

    #endregion

    #region UI事件

    private void OnClickItem(String type, object data)
    {
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    /// <summary>
    /// The chosen equipment comes back through CloseAddEquipEventHandler.
    /// </summary>
    private void OnAddEquip()
    {
        ForgeEquipListPopup.Show(mModel.EquipsListCollection, CloseAddEquipEventHandler, gameObject.transform);
    }

    private void OnSetDown()
    {
        CleanEquip();
    }

    /// <summary>
    /// state is true on press and false on release. On press, and only if the model allows it, one
    /// forge is sent, IsCanLoop is cleared, and OnLoopForge is scheduled after 1. On release,
    /// IsCanLoop is set again, the effect is hidden and the scheduled loop is cancelled.
    /// </summary>
    private void OnClickForge(GameObject go, bool state)
    {
        if (state && mModel.IsCanLoop)
        {
            if (mOldEquipValue == null)
            {
                LabelAlert.Show("請先選定一件裝備");
                return;
            }

            mModel.IsCanLoop = false;
            UpdateManager.GetInstance().DelayCall(OnLoopForge, 1);

            LabelAlert.Show("[d65600]長按可連續鑄造[-]");

            mModel.DoForgeEquip(mOldEquipValue.etid);
        }
        else if (!state)
        {
            mModel.IsCanLoop = true;
            mForgeEffect.gameObject.SetActive(false);
            UpdateManager.GetInstance().RemoveDelayCall(OnLoopForge);
        }

        // The immediate OnLoopForge call right after a press sees IsCanLoop already cleared and
        // only hides the effect. After a release it removes any pending call again.
        mLoopState = state;
        OnLoopForge();
    }

    private void OnClickForgeOnce()
    {
        if (mOldEquipValue == null)
        {
            LabelAlert.Show("請先選定一件裝備");
            return;
        }
        // The animation restarts on every click and hides itself when done. The request is sent at
        // once, without waiting for the animation.
        mForgeEffect.gameObject.SetActive(true);
        mForgeEffect.ResetToBeginning();
        mForgeEffect.Play();
        mForgeEffect.onFinished = () =>
        {
            mForgeEffect.gameObject.SetActive(false);
        };
        mModel.DoForgeEquip(mOldEquipValue.etid);
    }

    /// <summary>
    /// While the button is held, each pass clears IsCanLoop, sends one forge and schedules itself
    /// 0.3 later, so a new request goes out only after something sets IsCanLoop true again.
    /// Otherwise the pass just hides the effect.
    /// </summary>
    private void OnLoopForge()
    {
        if (mLoopState)
        {
            if (mModel.IsCanLoop)
            {
                mModel.IsCanLoop = false;
                mModel.DoForgeEquip(mOldEquipValue.etid);
                UpdateManager.GetInstance().DelayCall(OnLoopForge, 0.3f);
                mForgeEffect.gameObject.SetActive(true);
            }
            else
            {
                mForgeEffect.gameObject.SetActive(false);
            }
        }
        else
        {
            UpdateManager.GetInstance().RemoveDelayCall(OnLoopForge);
        }
    }

    /// <summary>
    /// Reinitializes the model with the equipment chosen in the popup; the screen redraws when the
    /// model raises InitSucceed.
    /// </summary>
    private void CloseAddEquipEventHandler(object data)
    {
        EquipValue value = data as EquipValue;
        mModel.DoInitialize(value.etid);
    }

    #endregion

    /// <summary>
    /// A null value clears the slots. Otherwise the new slot shows either a same-item copy for the
    /// next level, a capped state, or the target item from change_id.
    /// </summary>
    private void SetupEquip(EquipValue value)
    {
        if (value == null)
        {
            CleanEquip();
            return;
        }

        mOldEquip.gameObject.SetActive(true);
        mNewEquip.gameObject.SetActive(true);

        XmlItemArm xmlOldEquip = XmlModel.Get<XmlItemArm>(value.item_id);

        mOldEquip.mainTexture = AssetManager.Load<Texture>(AssetURI.GetEquipPath(xmlOldEquip.body_img));
        mOldEquipValue = value;

        // This reads the level from mModel.Data rather than from the equipment value. Below the
        // last level, the preview is the same item with its level and bonuses carried over. Its
        // evolve_lv and evolve_show are filled in later by SetAttributeChange.
        if (mModel.Data.item_evolve.evolve_lv != mLevelUpPoint - 1)
        {
            mNewEquip.mainTexture = AssetManager.Load<Texture>(AssetURI.GetEquipPath(xmlOldEquip.body_img));
            EquipValue  equipValue = new EquipValue();
            equipValue.item_id = mOldEquipValue.item_id;
            equipValue.level = mOldEquipValue.level;
            equipValue.property_add = mOldEquipValue.property_add;
            equipValue.wash_data = mOldEquipValue.wash_data;
            mNewEquipValue = equipValue;
            
        }
        else
        {

            // A target of 0 at the last level means no further forging, so the new slot is hidden
            // and the tips show the capped state.
            if (mLevelUpEquipId == 0)
            {
                mLevelUp.text = "鍛造已達到上限";
                mNewEquip.gameObject.SetActive(false);

                mForgeTips1.text = "[EE7600]鍛造值滿後必然升級，當前[-]";
                mForgeTips2.text = "[FFFFFF] 達到上限 [-]";
                mForgeTips4.text = "[FFFFFF] 達到上限 [-]";
                mForgeTips3.text = "[EE7600]無法鍛造[-]";
            }
            else
            {
                XmlItemArm xmlNewEquip = XmlModel.Get<XmlItemArm>(mLevelUpEquipId);
                mNewEquip.mainTexture = AssetManager.Load<Texture>(AssetURI.GetEquipPath(xmlNewEquip.body_img));
                EquipValue equipValue = new EquipValue();
                equipValue.item_id = xmlNewEquip.id;

                // If the target has a different quality, the preview restarts at level 1 with
                // empty bonuses. If the quality is the same, it keeps the old level and bonuses.
                if (xmlOldEquip.quality != xmlNewEquip.quality)
                {
                    equipValue.evolve_lv = 0;
                    equipValue.level = 1;
                    equipValue.evolve_show = new ForgeEquipEvolveAddValue();
                    equipValue.property_add = new AttributeAddValue();
                    equipValue.wash_data = new AttributeAddValue();
                    mLevelUp.text = "本次鍛造升級後裝備將進化\n更高的[00FF00]基礎屬性[-]、[00FF00]強化成長[-]、[00FF00]洗練上限";
                }
                else
                {
                    equipValue.evolve_lv = 0;
                    equipValue.level = mOldEquipValue.level;
                    equipValue.property_add = mOldEquipValue.property_add;
                    equipValue.wash_data = mOldEquipValue.wash_data;
                    mLevelUp.text = "本次鍛造升級後裝備將進化\n[00FF00]裝備屬性[-]大幅提升";
                }

                mNewEquipValue = equipValue;
            }
            
        }

        mOldEquip.MakePixelPerfect();
        mNewEquip.MakePixelPerfect();

        // The add button is only visible while no equipment is set; CleanEquip shows it again.
        mAddEquip.gameObject.SetActive(false);
    }

    private void SetEvolveCostList(int evolveLevel, int evolveId)
    {
        XmlItemEvolve xmlEquipEvolve = XmlModel.Get<XmlItemEvolve>(evolveId);
        if (xmlEquipEvolve == null)
        {
            return;
        }

        // evolve_spend holds one "|"-separated entry per forge level, and each entry has the form
        // "x_bid,id,num:bid,id,num…". Only the part after "_" is read.
        string[] costAttr = xmlEquipEvolve.evolve_spend.Split('|');

        // At the last level with no target item, there is nothing to pay, so the list is cleared
        // and the cost shows 0.
        if (evolveLevel == mLevelUpPoint - 1 && mLevelUpEquipId == 0)
        {
            if ((object)mListContent.DataProvider != null)
            {
               mListContent.DataProvider.Clear();
            }

            mCostSliver.text = "消耗銀幣：{daoju_01}" + 0;
            mAddSpriteSliver.Refresh();
            return;
        }

        string[] sliverAndMaterial = costAttr[evolveLevel].Split('_');
        string[] materials = sliverAndMaterial[1].Split(':');

        ListCollection collections = new ListCollection();

        for (int i = 0; i < materials.Length; i++)
        {
            ResourceValue value = new ResourceValue();
            string[] attr = materials[i].Split(',');
            value.bid = int.Parse(attr[0]);
            value.id = int.Parse(attr[1]);
            value.num = int.Parse(attr[2]);

            // The bid 9 / id 99901 entry goes to the cost label, in red when it exceeds the user's
            // silver; every other entry becomes a list item. If no entry matches, the label keeps
            // its previous text. For example, "_9,99901,500:1,2001,3" shows a cost of 500 and one
            // item with id 2001 × 3.
            if (value.bid == 9 && value.id == 99901)
            {
                string color = value.num > GlobalModel.GetUser().silver ? "[FF0000]" : "[FFFFFF]";
                mCostSliver.text = "消耗銀幣：{daoju_01}" + color + value.num;
                mAddSpriteSliver.Refresh();
            }
            else
            {
                collections.Add(value);
            }
        }
        mListContent.DataProvider = collections;
    }

    /// <summary>
    /// Shows the attribute changes for the next level and fills in the preview's evolve_lv and
    /// evolve_show. At the last level, the list stays empty and only the level-up text is shown.
    /// </summary>
    private void SetAttributeChange(int evolveLevel, int evolveId)
    {
        mListAttribute.Clear();

        if (evolveLevel == mLevelUpPoint - 1)
        {
            mListAttribute.Clear();
            mLevelUp.gameObject.SetActive(true);
        }
        else
        {
            mLevelUp.gameObject.SetActive(false);

            XmlItemEvolve xmlEquipEvolve = XmlModel.Get<XmlItemEvolve>(evolveId);
            if (xmlEquipEvolve == null)
            {
                return;
            }

            // add_attribute uses the same layout as evolve_spend: one "|" entry per level, with
            // "type,value" pairs separated by ":" after the "_".
            string[] addAttr = xmlEquipEvolve.add_attribute.Split('|');

            string[] showletAndAdd = addAttr[evolveLevel].Split('_');
            string[] allAttr = showletAndAdd[1].Split(':');

            // Each row holds two attributes, so more than four means more than two rows, and the
            // scroll arrows are shown.
            if (allAttr.Length > 4)
            {
                mUp.gameObject.SetActive(true);
                mDown.gameObject.SetActive(true);
            }
            else
            {
                mUp.gameObject.SetActive(false);
                mDown.gameObject.SetActive(false);
            }

            XmlItemArm xmlCurrentEquip = XmlModel.Get<XmlItemArm>(mOldEquipValue.item_id);
            XmlItemArm xmlTargetEquip = XmlModel.Get<XmlItemArm>(mNewEquipValue.item_id);

            // For the same quality and the same evolve table, the preview is one level above the
            // old one. For the same quality but a different table, it starts at 0. For a different
            // quality, it keeps the 0 set by SetupEquip.
            if (xmlCurrentEquip.quality == xmlTargetEquip.quality)
            {
                if (xmlCurrentEquip.evolve_id == xmlTargetEquip.evolve_id)
                {
                   mNewEquipValue.evolve_lv = mOldEquipValue.evolve_lv + 1;
                }
                else
                {
                    mNewEquipValue.evolve_lv = 0;
                }
            }

            for (int i = 0; i < allAttr.Length; i++)
            {
                string[] attrValue = allAttr[i].Split(',');

                if (mNewEquipValue.evolve_show == null)
                {
                    mNewEquipValue.evolve_show = new ForgeEquipEvolveAddValue();
                }

                // Type codes are mapped onto evolve_show fields. Codes not listed here are still
                // shown in the list but are not stored on the preview.
                if (int.Parse(attrValue[0]) == 1)
                {
                    mNewEquipValue.evolve_show.hp_area = int.Parse(attrValue[1]);
                }
                else if (int.Parse(attrValue[0]) == 2)
                {
                    mNewEquipValue.evolve_show.attack_area = int.Parse(attrValue[1]);
                }
                else if (int.Parse(attrValue[0]) == 3)
                {
                    mNewEquipValue.evolve_show.phy_attack = int.Parse(attrValue[1]);
                }
                else if (int.Parse(attrValue[0]) == 4)
                {
                    mNewEquipValue.evolve_show.mag_attack = int.Parse(attrValue[1]);
                }
                else if (int.Parse(attrValue[0]) == 5)
                {
                    mNewEquipValue.evolve_show.def_area = int.Parse(attrValue[1]);
                }
                else if (int.Parse(attrValue[0]) == 6)
                {
                    mNewEquipValue.evolve_show.phy_def = int.Parse(attrValue[1]);
                }
                else if (int.Parse(attrValue[0]) == 7)
                {
                    mNewEquipValue.evolve_show.mag_def = int.Parse(attrValue[1]);
                }
                else if (int.Parse(attrValue[0]) == 32)
                {
                    mNewEquipValue.evolve_show.final_hurt = int.Parse(attrValue[1]);
                }
                else if (int.Parse(attrValue[0]) == 34)
                {
                    mNewEquipValue.evolve_show.final_avoid = int.Parse(attrValue[1]);
                }

                // Even indices start a new row on the left and odd indices fill the right side of
                // row i / 2. For example, three attributes give the rows [a0, a1] and [a2].
                if (i % 2 == 0)
                {
                    ForgeEquipAttributeValue value = new ForgeEquipAttributeValue();
                    value.leftAttribute = allAttr[i];
                    mListAttribute.Add(value);
                }
                else if (i % 2 == 1)
                {
                    ForgeEquipAttributeValue value = mListAttribute[i / 2] as ForgeEquipAttributeValue;
                    value.rightAttribute = allAttr[i];
                    mListAttribute.UpdateItem(value);
                }
            }

            mAttributeListContent.DataProvider = mListAttribute;
        }
    }

    /// <summary>
    /// Returns the screen to its empty-slot state: the slots and badges are hidden, the add button
    /// is shown, both lists are cleared, the cost is 0, and the tips show the default text.
    /// </summary>
    private void CleanEquip()
    {
        mOldEquip.gameObject.SetActive(false);
        mNewEquip.gameObject.SetActive(false);

        mOldEquipQuality.gameObject.SetActive(false);
        mNewEquipQuality.gameObject.SetActive(false);

        mAddEquip.gameObject.SetActive(true);

        if ((object)mListContent.DataProvider != null)
        {
            mListContent.DataProvider.Clear();
        }

        if ((object)mListAttribute != null)
        {
            mListAttribute.Clear();
        }
       mCostSliver.text = "消耗銀幣：{daoju_01}" + 0;
        mAddSpriteSliver.Refresh();
        mLevelUp.gameObject.SetActive(false);

        mForgeTips1.text = "[EE7600]鍛造值滿後必然升級，當前有[-]";
        mForgeTips2.text = "[FFFFFF] 零概率 [-]";
        mForgeTips4.text = "[FFFFFF] 零概率 [-]";
        mForgeTips3.text = "[EE7600]直接升級[-]";
    }

    private void OnClickOldEquip(GameObject go)
    {
        ForgeEquipListPopup.Show(mModel.EquipsListCollection, CloseAddEquipEventHandler, gameObject.transform);
    }
    /// <summary>
    /// Opens the preview built by SetupEquip and SetAttributeChange, which is only set once an
    /// equipment has loaded.
    /// </summary>
    private void OnClickNewEquip(GameObject go)
    {
        EquipPopup.Show(mNewEquipValue, "Back", null, EquipPopup.Type.Owner);
    }

}
