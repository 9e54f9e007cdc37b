/*
 * Plays the animation shown after a forge. Show builds the popup from a prefab, stores the old
 * equipment and the server result, and calls InvalidNow. CommitData shows the old equipment and
 * its evolve badge, plays the success tip, and then hands over to StartEvolveEffect. When the item
 * id changed, StartEvolveEffect swaps the body image, may slide in the returned-materials panel,
 * and replaces the badge. Taps on the overlay only close the popup once a final tween has set
 * mCanClose. Close then calls the close handler with null and destroys the object.
 */
using System;
using UnityEngine;

//强化升级后的 动画效果弹出框
public class ForgeEquipLevelUpEffectPopup : UIAutoCommitBehaviour
{
    private UIButton mBack;
    private UIListContent mListContent;
    private UISprite mReturnMaterial;
    private UIPanel mScrollView;
    private UIListContent mListconten;
    /// <summary>
    /// Used by Show; a popup is built only while this is null.
    /// </summary>
    private static ForgeEquipLevelUpEffectPopup mInstance = null;
    protected EventHandler CloseHandler;
    private UIEquipBodyRender mEquipBodyRender;
    private ForgeEquipBaseValue mBaseData;
    private EquipValue mOldEquip;
    private UISprite mQuality; //装备品质
    private UISprite mQualityBg;//装备品质背景图片
    private UISprite mOverlay;
    private UILabel mTips;

    private UITexture mBody;

    private UISprite mSucceedTips;
    private GameObject mEquipBody;
    private UILabel mNone;
    private UILabel mMaterialTips;
    /// <summary>
    /// Set by the last tween of the badge path or of Layout; until then OnClickClose ignores taps.
    /// </summary>
    private bool mCanClose = false;
    /// <summary>
    /// True when the forged item id differs from the old equipment's; it enables the body swap and
    /// the returned-materials list.
    /// </summary>
    private bool mIsEvolve = false;
    GlobalModel mGlobalModel;

    #region 初始化
    protected override void Start()
    {
        InitView();
        base.Start();
    }

    /// <summary>
    /// Places the body renderer half the screen height below centre, then positions the other parts
    /// relative to it. For example, with Config.RealHeight 1136 the body sits at y -568, the badge
    /// at (-82, -386.5), the tips at y -798 and the materials panel at y -848.
    /// </summary>
    private void InitView()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        GameObject prefab = AssetManager.LoadAtModule("EquipBodyRender", "Controls");
        GameObject obj = Instantiate(prefab) as GameObject;
        obj.transform.parent = transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f, 0);
        obj.name = "EquipBodyRender";
        // Looked up by the name assigned just above.
        mEquipBody = transform.GetObject("EquipBodyRender");
        mEquipBodyRender = obj.GetComponentInChildren<UIEquipBodyRender>();

        mQuality = transform.GetSprite("Quality");
        mQuality.transform.localPosition = new Vector3(obj.transform.localPosition.x - 82f, obj.transform.localPosition.y + 181.5f, 0);

        mQualityBg = transform.GetSprite("QualityBg");
        mQualityBg.transform.localPosition = new Vector3(mQuality.transform.localPosition.x, mQuality.transform.localPosition.y,0);

        mOverlay = transform.GetSprite("Overlay");
        // Routes overlay taps to OnClickClose, which closes only when mCanClose is set.
        UIEventListener.Get(mOverlay.gameObject).onClick = OnClickClose;

        mTips = transform.GetLabel("Tips");
        mTips.transform.localPosition = new Vector3(0, obj.transform.localPosition.y - 230, 0);

        mBody = obj.Get<UITexture>("Body");

        mSucceedTips = transform.GetSprite("SucceedTips");
        mSucceedTips.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f, 0);

        mReturnMaterial = transform.GetSprite("ReturnMaterial");
        mScrollView = mReturnMaterial.Get<UIPanel>("ScrollView");
        mListContent = mScrollView.Get<UIListContent>("Listcontent");
        // Returned materials use the goods renderer; OnClickItem opens the detail view for a
        // clicked goods item.
        mListContent.ItemRenderer = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        mListContent.eventHandler = OnClickItem;

        mMaterialTips = mReturnMaterial.GetLabel("Tips");
        mNone = mReturnMaterial.GetLabel("None");

        mReturnMaterial.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y - 280, 0);
    }

    /// <summary>
    /// Needs mOldEquip and mBaseData from Show. The tip grows to 1.5 over 0.6s, waits 0.5s, then
    /// fades out over 0.6s, so StartEvolveEffect begins about 1.7s after the commit.
    /// </summary>
    protected override void CommitData()
    {
        // A different item id after forging means the equipment evolved into another item.
        if (mOldEquip.item_id != mBaseData.item_evolve.item_id)
        {
            mIsEvolve = true;
        }

        //展示装备
        mEquipBodyRender.Data = mOldEquip;
        // Badge name comes from the old level; for example, level 3 gives "evolve_3".
        mQuality.spriteName = "evolve_" + mOldEquip.evolve_lv;

        // 强化成功的特效
        TweenScale tweenScale = TweenScale.Begin(
            mSucceedTips.gameObject,
            0.6f,
            new Vector3(1.5f, 1.5f, 1.5f)
            );
        EventDelegate.Add(tweenScale.onFinished, delegate
        {
            UpdateManager.GetInstance().DelayCall(delegate
            {
                TweenAlpha tweenAlpha = TweenAlpha.Begin(mSucceedTips.gameObject, 0.6f, 0);
                EventDelegate.Add(tweenAlpha.onFinished, delegate
                {
                    StartEvolveEffect();
                });
            }, 0.5f);
        });
    }
    #endregion

    #region 事件
    /// <summary>
    /// Runs only when the new item has a higher quality. It hides the materials panel and the
    /// quality background, then slides the body up 105 units over 0.3s.
    /// </summary>
    private void Layout()
    {
        mReturnMaterial.alpha = 0;
        mQualityBg.gameObject.SetActive(false);

        TweenPosition tweenPosition = TweenPosition.Begin(mEquipBody, 0.3f, new Vector3(mEquipBody.transform.localPosition.x, mEquipBody.transform.localPosition.y + 105, 0));
        EventDelegate.Add(tweenPosition.onFinished, delegate
        {
            // Re-anchors the panel 280 below the body's new position, then fades it in; closing is
            // allowed once the fade ends.
            mReturnMaterial.transform.localPosition = new Vector3(mEquipBody.transform.localPosition.x, mEquipBody.transform.localPosition.y - 280, 0);
            TweenAlpha tweenAlpha = TweenAlpha.Begin(mReturnMaterial.gameObject, 0.3f, 1);
            EventDelegate.Add(tweenAlpha.onFinished, delegate
            {
                mCanClose = true;
            });
        });
    }


    /// <summary>
    /// Opens the item view only for "clickGoodsItem" events that carry data.
    /// </summary>
    private void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    /// <summary>
    /// The body animation and the material list run only when the item evolved. The badge animation
    /// below runs in every case and sets mCanClose.
    /// </summary>
    private void StartEvolveEffect()
    {
        if (mIsEvolve)
        {
            XmlItemArm xmlNew = XmlModel.Get<XmlItemArm>(mBaseData.item_evolve.item_id);
            // The body fades out over 1s while doubling in size over 0.8s. The texture is swapped
            // after the fade, while the body is invisible.
            TweenAlpha tweenBody1 = TweenAlpha.Begin(mBody.gameObject, 1f, 0);
            TweenScale.Begin(mBody.gameObject, 0.8f, new Vector3(2, 2, 2));

            EventDelegate.Add(tweenBody1.onFinished, delegate
            {
                mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetEquipPath(xmlNew.body_img));

                TweenAlpha tweenBody2 = TweenAlpha.Begin(mBody.gameObject, 1f, 1f);
                TweenScale ts2 = TweenScale.Begin(mBody.gameObject, 0.6f, Vector3.one);
                ts2.method = UITweener.Method.EaseIn;

                EventDelegate.Add(tweenBody2.onFinished, delegate
                {
                    // After the fade-in, the renderer shows the global model's record for the
                    // forged etid.
                    mEquipBodyRender.Data = mGlobalModel.GetEquipByTID(mBaseData.item_evolve.etid);
                    Destroy(tweenBody1);
                    XmlItemArm xmlOld = XmlModel.Get<XmlItemArm>(mOldEquip.item_id);
                    // A quality gain triggers Layout; otherwise only the tips label is shown.
                    if (xmlOld.quality < xmlNew.quality)
                    {
                        Layout();
                    }
                    else
                    {
                        mTips.gameObject.SetActive(true);
                    }
                });
            });

            // 返还材料
            if (mBaseData.item_evolve.award != null && mBaseData.item_evolve.award.Count > 0)
            {
                ListCollection materials = new ListCollection();

                for (int i = 0; i < mBaseData.item_evolve.award.Count; i++)
                {
                    ResourceValue value = new ResourceValue();
                    // The award type becomes the resource bid used by ToValueByBID.
                    value.bid = mBaseData.item_evolve.award[i].type;
                    value.id = mBaseData.item_evolve.award[i].id;
                    value.num = mBaseData.item_evolve.award[i].num;

                    if (value.num > 0)
                    {
                        materials.Add(value.ToValueByBID());
                    }
                }

                if (materials.Count == 0)
                {
                    mNone.gameObject.SetActive(true);
                }

                mListContent.DataProvider = materials;

                XmlItemArm xml = XmlModel.Get<XmlItemArm>(mOldEquip.item_id);

                // The tip quotes the old item's quality.
                mMaterialTips.text = "鑄造後返還" + xml.quality + "星裝備強化及洗練材料";
            }
        }
        
        // At evolve level 0 there is no old badge to fade, so the new one starts at double size
        // and zero alpha and settles over 1s. Otherwise the old badge first fades out while
        // doubling, then switches sprite and returns.
        if (mOldEquip.evolve_lv == 0)
        {
            mQuality.transform.localScale = new Vector3(2, 2, 2);
            mQuality.alpha = 0;

            mQuality.spriteName = "evolve_" + mBaseData.item_evolve.evolve_lv;
            TweenAlpha tweenAlpha = TweenAlpha.Begin(mQuality.gameObject, 1f, 1);
            TweenScale.Begin(mQuality.gameObject, 1f, Vector3.one);

            EventDelegate.Add(tweenAlpha.onFinished, delegate
            {
                mCanClose = true;
            });
        }
        else
        {
            TweenAlpha tweenAlpha = TweenAlpha.Begin(mQuality.gameObject, 1f, 0);
            TweenScale.Begin(mQuality.gameObject, 1f, new Vector3(2, 2, 2));

            EventDelegate.Add(tweenAlpha.onFinished, delegate
            {
                mQuality.spriteName = "evolve_" + mBaseData.item_evolve.evolve_lv;
                // The quality background shows only for a non-zero new level.
                mQualityBg.gameObject.SetActive(mBaseData.item_evolve.evolve_lv == 0 ? false : true);
                TweenAlpha tweenAlpha2 = TweenAlpha.Begin(mQuality.gameObject, 1f, 1);
                TweenScale.Begin(mQuality.gameObject, 1f, Vector3.one);
                EventDelegate.Add(tweenAlpha2.onFinished, delegate
                {
                    mCanClose = true;
                });
            });
        }
    }

    private void OnClickClose(GameObject go)
    {
        if (mCanClose)
        {
            Close();
        }
    }

    /// <summary>
    /// The handler gets null and is cleared before the object is destroyed.
    /// </summary>
    private void Close()
    {
        if (CloseHandler != null)
        {
            CloseHandler(null);
        }
        CloseHandler = null;
        Destroy(gameObject);
    }

    #endregion

    #region 公有方法
    /// <summary>
    /// Builds the popup under parent at the local origin and stores the arguments. While an
    /// instance is held, later calls ignore their arguments and only call InvalidNow on it.
    /// </summary>
    public static void Show(EquipValue oldEquip, ForgeEquipBaseValue data, EventHandler closeHandler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("ForgeEquipLevelUpEffectPopup", "ForgeEquip");
            GameObject obj = Instantiate(prefab) as GameObject;
            obj.name = "ForgeEquipLevelUpEffectPopup";
            obj.transform.parent = parent;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            mInstance = obj.GetComponent<ForgeEquipLevelUpEffectPopup>();
            mInstance.mBaseData = data;
            mInstance.mOldEquip = oldEquip;
            mInstance.CloseHandler = closeHandler;
        }
        mInstance.InvalidNow();
    }
    #endregion
}
