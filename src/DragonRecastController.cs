/*
 * Recast panel where the player picks one hero, equipment, treasure or dress into a material slot.
 * The server is then asked for a preview of the returns and the gold cost, and a second request
 * with is_start set confirms the recast. The selection comes back through OnRecast, which fills
 * the slot and sends the preview. The model's StartRecastResult then enables the preview and
 * recast buttons and shows the cost. DragonController handles the confirmed reply, plays the
 * effect and then calls OnIsStartRecastResult to clear this panel.
 */
using System;
using UnityEngine;
using System.Collections;

public class DragonRecastController : Controller
{
    private UIButton mBtnExplain;
    private DragonRecastExplainController mExplain;
    private DragonMaterial mMaterialRenders;
    private UIButton mBtnPreview;
    private UILabel mLblMoney;
    private UIButton mBtnRecast;

    private TweenScale mTweenScale;

    private UISprite mBg;

    private UIButton mBtnShop;

    /// <summary>
    /// Copy of the items chosen in the selector, handed back to the selector when it reopens. Only
    /// the first entry is recast.
    /// </summary>
    private ArrayList mSelectItems;

    /// <summary>
    /// Id sent as recastid: htid for a hero, etid for the other kinds.
    /// </summary>
    private int mRecastid;
    /// <summary>
    /// Kind sent as type, set in OnRecast: 1 for hero, 2 for equipment, 3 for treasure, 4 for
    /// dress. It is reused by OnClickRecast.
    /// </summary>
    private int mType;

    private System.Object mRewardData;

  

    /// <summary>
    /// Category passed to the selector. It starts at 7, the hero branch in OnRecast, and afterwards
    /// follows what the selector returns.
    /// </summary>
    private int mMajorType = 7;
    private DragonModel mDragonModel;
    protected override void Start()
    {
        Transform bottom = UnityHelper.Get<Transform>(transform, "Bottom");
        // Anchors the bottom strip 160 above the screen bottom, so a real height of 960 puts it at
        // -800.
        bottom.localPosition = new Vector3(0, -Config.RealHeight + 160, 0);
        mDragonModel = ModelManager.GetModel<DragonModel>();
        mDragonModel.AddObserver("StartRecastResult", OnStartRecastResult);
        mBtnExplain = UnityHelper.Get<UIButton>(transform, "Border/BtnExplain");
        mExplain = UnityHelper.Get<DragonRecastExplainController>(transform, "Explain");
        EventDelegate.Add(mBtnExplain.onClick, OnClickExplain);
        mMaterialRenders = UnityHelper.Get<DragonMaterial>(transform, "Materials/Item");
        UIEventListener.Get(mMaterialRenders.gameObject).onClick = OnClickRender;
        mBtnPreview = UnityHelper.GetButton(transform, "Border/BtnPreview");
        mBtnPreview.isEnabled = false;
        EventDelegate.Add(mBtnPreview.onClick, OnClickPreview);
        mLblMoney = UnityHelper.GetLabel(transform, "Bottom/Money/LabelMoney");
        mLblMoney.text = string.Empty;
        mLblMoney.MakePixelPerfect();
        mBtnRecast = UnityHelper.GetButton(transform, "Materials/BtnRecast");
        // Recast and preview stay disabled until a preview reply arrives.
        mBtnRecast.isEnabled =false;
        EventDelegate.Add(mBtnRecast.onClick, OnClickRecast);
        mTweenScale = mBtnRecast.GetComponentInChildren<TweenScale>();
        mTweenScale.duration = 0.6f;
        SetTweenScale(mBtnRecast.isEnabled);
        mBtnShop = UnityHelper.GetButton(transform, "Border/BtnShop");
        EventDelegate.Add(mBtnShop.onClick, OnClickShop);
        UILabel lbl = UnityHelper.GetLabel(bottom, "Money/LabelDesc");
        lbl.text = "消耗金判：";
        lbl.MakePixelPerfect();

        mSelectItems = new ArrayList();
        mBg = UnityHelper.GetSprite(transform, "Materials/bg");
        base.Start();
    }

    /// <summary>
    /// When enabled, the recast button pulses between its size and 1.2 times it. When disabled, it
    /// tweens once to scale 1 and stays there.
    /// </summary>
    private void SetTweenScale(bool Bool)
    {
        if (Bool)
        {
            mTweenScale.to = new Vector3(1.2f,1.2f,1.2f);
            mTweenScale.style = UITweener.Style.PingPong;
     
        }
        else
        {
            mTweenScale.to = Vector3.one;
            mTweenScale.style = UITweener.Style.Once;
        }
        mTweenScale.ResetToBeginning();
        mTweenScale.PlayForward();
    }

    public void SetVistable(bool Bool)
    {
        // Acts only while this panel is active, so the hidden tab is left untouched during the
        // effect.
        if(gameObject.activeSelf)
        {
            mBtnRecast.gameObject.SetActive(Bool);
            mBg.gameObject.SetActive(Bool);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if(mDragonModel != null)
        {
            mDragonModel.RemoveObserver("StartRecastResult", OnStartRecastResult);
            mDragonModel = null;
        }
    }

    private void OnClickShop()
    {
        AudioManager.GetInstance().PlaySound("icon_button");
        ModuleManager.Show("SecretStore");
    }

    private void OnClickRecast()
    {
        ASObject obj = new ASObject();
        obj["type"] = mType;
        obj["recastid"] = mRecastid;
        // Sends the mType and mRecastid from the last preview. IsStart is set on the shared model
        // first, so the reply is routed as a confirmation.
        obj["is_start"] = 1;
        mDragonModel.IsStart = 1;
        mDragonModel.DoStartRecastRequest(obj);
    }

    public void OnIsStartRecastResult()
    {
        Clean();
    }
    private void OnClickRender(GameObject go)
    {
        DragonSelectController.Show(mMajorType, OnRecast, "Recast", mSelectItems);
    }

    private void OnRecast(string type, System.Object sender, System.Object data)
    {
        if(type == "Recast")
        {
            mMajorType = (int)sender;
            // The selector's list is copied into a new list rather than kept.
            mSelectItems = new ArrayList();
            ArrayList selectItems = (ArrayList)data;
            for(int i = 0; i < selectItems.Count; i++)
            {
                mSelectItems.Add(selectItems[i]);
            }
            // An empty selection clears the slot and cost instead of asking for a preview.
            if(mSelectItems.Count > 0)
            {
                // Describes the chosen object for the model, which appends it to the returned
                // rewards. Its ctype and bid follow mMajorType.
                ResourceValue item = new ResourceValue();
                // Only the first selected item is used, cast to the value type that matches the
                // category.
                if (mMajorType == 7)
                {
                    mMaterialRenders.SetData(mSelectItems[0] as HeroValue);
                    mRecastid = (mSelectItems[0] as HeroValue).htid;
                    item.id = (mSelectItems[0] as HeroValue).hero_id;
                    item.num = 1;
                    item.ctype = "hero";
                    item.bid = 7;
                    mType = 1;
                }
                if (mMajorType == 1)
                {
                    mMaterialRenders.SetData(mSelectItems[0] as CopyEquipValue);
                    mRecastid = (mSelectItems[0] as CopyEquipValue).etid;
                    item.id = (mSelectItems[0] as CopyEquipValue).item_id;
                    item.num = 1;
                    item.ctype = "item";
                    item.bid = 1;
                    mType = 2;
                }
                if (mMajorType == 3)
                {
                    mMaterialRenders.SetData(mSelectItems[0] as TreasureValue);
                    mRecastid = (mSelectItems[0] as TreasureValue).etid;
                    item.id = (mSelectItems[0] as TreasureValue).item_id;
                    item.num = 1;
                    item.ctype = "treasure";
                    item.bid = 3;
                    mType = 3;
                }
                if (mMajorType == 5)
                {
                    mMaterialRenders.SetData(mSelectItems[0] as EquipDressValue);
                    mRecastid = (mSelectItems[0] as EquipDressValue).etid;
                    item.id = (mSelectItems[0] as EquipDressValue).item_id;
                    item.num = 1;
                    item.ctype = "dress";
                    item.bid = 5;
                    mType = 4;
                }
                ASObject obj = new ASObject();
                obj["type"] = mType;
                obj["recastid"] = mRecastid;
                // is_start 0 asks only for a preview. The model is given the same flag and the
                // item before the request goes out.
                obj["is_start"] = 0;
                mDragonModel.IsStart = 0;
                mDragonModel.Item = item;
                mDragonModel.DoStartRecastRequest(obj);
            }
            else
            {
                Clean();
            }
        }
    }

    private void OnStartRecastResult(System.Object data)
    {
        // The reply is ignored until the model holds a reward list.
        if (mDragonModel.Rewards == null) return;
        mBtnPreview.isEnabled = true;
        mBtnRecast.isEnabled = true;
        SetTweenScale(mBtnRecast.isEnabled);
        
        ArrayList items = new ArrayList();
        for (int i = 0;i < mDragonModel.Rewards.Count; i ++)
        {
            // Rewards that ToValueByBID turns into null are left out of the preview list.
            System.Object rewards = mDragonModel.Rewards[i].ToValueByBID();
            if(rewards != null)
            {
                items.Add(rewards);
            }
        }
        mRewardData = items;
        // The gold value from the preview reply is shown as the cost.
        mLblMoney.text = mDragonModel.Gold.ToString();
        mLblMoney.MakePixelPerfect();
    }

    private void OnClickPreview()
    {
        AudioManager.GetInstance().PlaySound("icon_button");
        DragonRewardPopupController.Show(mRewardData, "[ffd800]重鑄後，您可獲得", true);
    }

    private void OnClickExplain()
    {
        AudioManager.GetInstance().PlaySound("icon_button");
        mExplain.gameObject.SetActive(true);
    }

    public void Clean()
    {
        // Uses Unity's object null check. The tab switch in DragonController can call Clean before
        // this panel's Start has looked up its controls, and in that case Clean does nothing.
        if(mLblMoney)
        {
            mLblMoney.text = string.Empty;
            mBtnRecast.isEnabled = false;
            mBtnPreview.isEnabled = false;
            // SetData with no argument empties the material slot back to its plus sign.
            mMaterialRenders.SetData();
            SetTweenScale(mBtnRecast.isEnabled);
        }
    }
}
