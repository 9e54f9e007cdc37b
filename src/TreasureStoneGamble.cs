/*宝石赌场*/

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stone gamble panel: the player puts a gem on the wheel, starts a draw, and the pointer spins to
/// the reward the server picked. Events for the parent go out through onTrigger as strings, and the
/// model's IsGambling flag blocks a second draw until the current one has ended.
/// </summary>
public class TreasureStoneGamble : UIScriptBehaviour
{
    ITreasureStoneModel mModel = null;
    GlobalModel mGlobalModel = null;
    BagModel mBagModel = null;

    GameObject mTop;
    GameObject mCenter;
    UIButton mStone;
    UIButton mBack;
    UILabel mResourceValue;
    GameObject mLuckPlate;
    UILabel mDesc;
    UISprite mRollPlate;
    UISprite mPointer;
    UISprite mLuckPlateBackground;
    UIButton mStart;
    UILabel mTips;
    TweenScale mTweenScale;
    TweenRotation mTweenRotation;
    TweenScale tweenScale1 = null;
    TweenScale tweenScale2 = null;
    List<UIGambleRewardRender> mListGambleRewardRenders = null;
    List<GameObject> mGoods = null;
    UITreasureStoneIconRenderer mIconRender =null;

    TreasureStoneValue mSelectedStone = null;    
    int mNowType;
    //转盘配置坐标
    string[] positions = new string[8]
    {
        "0,180","118,140","166,14","119,-109",
        "0,-144","-119,-109","-166,14","-118,140"
    };

    protected override void Start()
    {
        InitView();
        InitEvent();
        base.Start();
    }

    void InitView()
    {
        //查找
        mTop = UnityHelper.GetObject(this.transform, "Top");
        mCenter = UnityHelper.GetObject(this.transform, "Center");
        mStone = UnityHelper.GetButton(mTop, "Stone");
        mBack = UnityHelper.GetButton(mTop, "Back");
        mResourceValue = UnityHelper.GetLabel(mTop, "Resource/Value");

        mStart = UnityHelper.GetButton(mCenter, "Start");
        mTips = UnityHelper.GetLabel(mCenter, "Tips");
        mTips.text = ColorConfig.GreenString + "可放入五級以下寶石進行抽獎";

        mListGambleRewardRenders = new List<UIGambleRewardRender>();
        mGoods = new List<GameObject>();        

        mLuckPlate = UnityHelper.GetObject(mCenter, "LuckPlate");
        mRollPlate = UnityHelper.GetSprite(mLuckPlate, "RollPlate");
        mPointer = UnityHelper.GetSprite(mLuckPlate, "Pointer");
        mLuckPlateBackground = UnityHelper.GetSprite(mLuckPlate, "Background");
        mIconRender = UnityHelper.Get<UITreasureStoneIconRenderer>(mRollPlate, "IconRender");

        //动态加载Item
        List<XmlGemReward> config = XmlModel.GetAll<XmlGemReward>();
        GameObject goodsItem = AssetManager.LoadAtModule("GambleRewardRender", "TreasureStone");
        // Each position gets the reward config at the same index, so the reward config needs at
        // least eight entries.
        for (int i = 0; i < positions.Length; i++)
        {
            GameObject render = Instantiate(goodsItem) as GameObject;
            string[] position = positions[i].Split(',');
            render.transform.parent = mLuckPlateBackground.transform;
            render.transform.localScale = Vector3.one;
            // The scale is set to one when parenting and then reduced to 0.8 in x and y.
            render.transform.localPosition = new Vector3(int.Parse(position[0]), int.Parse(position[1]));
            render.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            mGoods.Add(render);
            UIGambleRewardRender gambleRewardRender = render.GetComponent<UIGambleRewardRender>();
            gambleRewardRender.Data = config[i];
            gambleRewardRender.eventHandler = OnTypeEvent;
            mListGambleRewardRenders.Add(gambleRewardRender);
        }
    }

    void InitEvent()
    {
        //获取Model
        mModel = ModelManager.GetModel("TreasureStoneModel") as ITreasureStoneModel;
        mModel.AddObserver("GAMBLE_STONE_SUCCEED", OnGambleStoneSucceed);
        mModel.AddObserver("GET_GAMBLE_INIT_SUCCEED", OnGetGambleInitSucceed);
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mBagModel = ModelManager.GetModel<BagModel>();

        //添加事件代理
        EventDelegate.Add(mStone.onClick, OnClickStone);
        EventDelegate.Add(mBack.onClick, OnClickBack);
        EventDelegate.Add(mStart.onClick, OnClickStart);
        // Clicking the wheel opens the list of gems that can be gambled.
        UIEventListener.Get(mRollPlate.gameObject).onClick = OnClickAdd;
    }

    void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GAMBLE_STONE_SUCCEED", OnGambleStoneSucceed);
            mModel.RemoveObserver("GET_GAMBLE_INIT_SUCCEED", OnGetGambleInitSucceed);
            mModel = null;
        }
    }

    /// <summary>
    /// Shows the value passed as Data in the resource label (the controller passes CuilianZhi); a
    /// null value changes nothing.
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            mResourceValue.text = "淬鍊值：" + mData.ToString();
        }
    }

    /// <summary>
    /// Every reward icon event is forwarded as CLICK_GAMBLE_REWARD with its data, whatever the
    /// icon's own event type.
    /// </summary>
    void OnTypeEvent(string type, object data)
    {
        if (onTrigger != null)
        {
            onTrigger("CLICK_GAMBLE_REWARD", data);
        }
    }

    void OnGetGambleInitSucceed(object data)
    {

    }

    void OnClickStart()
    {
        OnClickGamble();
    }

    /// <summary>
    /// Clears the chosen gem and restores the hint before asking the parent to hide this panel.
    /// </summary>
    void OnClickBack()
    {
        mSelectedStone = null;
        mIconRender.gameObject.SetActive(false);
        mTips.gameObject.SetActive(true);
        if (onTrigger != null)
        {
            onTrigger("CLOSE_STONE_GAMBLE", null);
        }
    }

    void OnClickAdd(GameObject obj)
    {
        CommonListPopup.Show(mModel.GambleStoneList, CloseAddStoneEventHandler, this.gameObject.transform,
            "TreasureStoneGambleDetailItemRender", "TreasureStone", "選擇寶石");
    }

    /// <summary>
    /// Takes whatever the gem popup returns as the chosen gem and shows it on the wheel; the event
    /// type is ignored.
    /// </summary>
    void CloseAddStoneEventHandler(string type, object data)
    {
        mSelectedStone = data as TreasureStoneValue;
        mIconRender.gameObject.SetActive(true);
        mIconRender.Data = mSelectedStone;
        mTips.gameObject.SetActive(false);
    }

    /// <summary>
    /// Server reply to a draw: the pointer turns to the drawn reward, and the outcome is shown once
    /// the tween ends.
    /// </summary>
    void OnGambleStoneSucceed(object data)
    {
        TreasureGambleValue value = data as TreasureGambleValue;

        int zhuanPanNum = -1;
        mTweenRotation = UITweener.Begin<TweenRotation>(mPointer.gameObject, 1.0f);
        mTweenRotation.from = new Vector3(0, 0, 0);
        // The angle is one full turn plus 45 degrees per reward id above one, negated; id 3 gives
        // (360 + 2 × 45) × -1 = -450.
        mTweenRotation.to = new Vector3(0, 0, (360 + (value.id - 1) * 45) * zhuanPanNum);
        mTweenRotation.method = UITweener.Method.EaseOut;
        // Added as one-shot, so the handler runs for this spin only; the message, flag reset and
        // value update all wait for the spin to end.
        EventDelegate.Add(mTweenRotation.onFinished, () =>
        {
            int id = value.id;

            XmlGemReward reward = XmlModel.Get<XmlGemReward>(id);
            // The reward id picks the display: 2 and 6 show the refining value gained, 8 a name
            // and text, 3 and 5 a gift-package popup, and any other id the reward popup.
            if (id == 2 || id == 6)
            {
                LabelAlert.Show(reward.info + ":" + value.culianzhi);
            }
            else if (id == 8)
            {
                LabelAlert.Show(reward.name + "," + reward.info);
            }
            else if (id == 3 || id == 5)
            {
                TreasureStoneRewardPopup.Show(value.listvo, this.CloseEventType, "[ffd800]恭喜你獲得寶石禮包！是否開啟？");
            }
            else
            {
                RewardPopup.Show(value.listvo);
            }

            // Allows the next draw, clears the gem, and takes the refining value from the server
            // result.
            mModel.IsGambling = false;
            mSelectedStone = null;
            mIconRender.gameObject.SetActive(false);
            mModel.CuilianZhi = (int)(value.actionResult.exp);
            mResourceValue.text = "淬鍊值：" + mModel.CuilianZhi;
            mTips.gameObject.SetActive(true);
        }, true);
    }

    /// <summary>
    /// Callback of the gift-package popup: each returned item is looked up in the global model by
    /// item_id and used in the given amount through the bag model.
    /// </summary>
    void CloseEventType(string type, object data)
    {
        ArrayList list = data as ArrayList;
        for (int i = 0; i < list.Count; i++)
        {
            DirectValue directValue = list[i] as DirectValue;
            DirectValue tmpDirect = mGlobalModel.GetDirectByID(directValue.item_id);
            mBagModel.DoUseDirect(tmpDirect.etid, directValue.num);
        }
    }

    void OnClickStone()
    {
        if (onTrigger != null)
        {
            onTrigger("OPEN_TREASURE_STONE_STORE", null);
        }
    }

    /// <summary>
    /// Called by the parent after a store exchange to show the new refining value.
    /// </summary>
    public void UpdateCuilian(int value)
    {
        mResourceValue.text = "淬鍊值：" + value.ToString();
    }

    /// <summary>
    /// Checks the busy flag first, then the gem; the flag is set right after sending and cleared by
    /// the model on a rejected reply or by the spin's end handler.
    /// </summary>
    void OnClickGamble()
    {
        if (mModel.IsGambling)
        {
            LabelAlert.Show("正在抽獎中");
            return;
        }

        if (mSelectedStone == null)
        {
            LabelAlert.Show("請先選擇一個寶石");
            return;
        }

        ASObject args = new ASObject();
        args["etid"] = mSelectedStone.etid;
        mModel.DoGambleStone(args);
        mModel.IsGambling = true;
    }
}
