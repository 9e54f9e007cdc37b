/*
 * Runs a lucky-wheel activity screen. Start builds ten reward slots around the wheel, subscribes
 * to the model and requests data for the activity selected in MoreActivityModel. Every data reply
 * runs UpdateReward, which fills slots, wheel sprite, counts, description and countdown for the
 * chosen tier (mNowType 0 to 2, starting at 2). Clicking the wheel plays a short press animation,
 * then asks the model to roll. The roll reply spins the pointer to the won slot, shows the reward
 * and reloads the data. mBoxColloder is active only during the spin, and a one-second timer counts
 * the remaining time down to zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class LuckyPlateController : Controller
{
    private ILuckyPlateModel mModel;

    private GameObject mLevel;
    private GameObject mLuckPlate;
    private GameObject mBoxColloder;
    private UILabel mDesc;
    private UILabel mActivityTime;
    private UIButton mRecharge;

    private UIButton mGreenQuality;
    private UIButton mGoldQuality;
    private UIButton mDiamondQuality;

    private UISprite mRollPlate;
    private UISprite mPointer;
    private UISprite mLuckPlateBackground;
    private UILabel mTimes;
    private UILabel mBegin;
    private TweenScale mTweenScale;
    private TweenRotation mTweenRotation;
    private TweenScale tweenScale1;
    private TweenScale tweenScale2;

    /// <summary>
    /// Local x,y of the ten slots, going clockwise from the top about 36 degrees apart, matching
    /// the pointer's 36 degrees per slot.
    /// </summary>
    private string[] positions = new string[] { "0,190", "105,145", "165,60", "165,-45", "105,-145", "0,-160", "-105,-145", "-165,-45", "-165,60", "-105,145" };
    /// <summary>
    /// Tier names and their color tags, both indexed by mNowType.
    /// </summary>
    private string[] mTypes = new string[] { "青銅", "黃金", "鑽石" };
    private string[] mTypesColor = new string[] { "[2E8B57]", "[FFD700]", "[5CACEE]" };

    private List<UIGoodsItemRenderer> mGoodItemRenderers;
    private List<GameObject> mGoods;

    /// <summary>
    /// Selected tier: 0, 1 or 2, used to index listInfo and the tier arrays.
    /// </summary>
    private int mNowType;

    private int activity_id;

    protected override void Start()
    {
        InitView();
        InitEvent();
        base.Start();
    }


    private void InitView()
    {
        mGoodItemRenderers = new List<UIGoodsItemRenderer>();
        mGoods = new List<GameObject>();

        mLevel = UnityHelper.GetObject(transform, "Level");
        mLuckPlate = UnityHelper.GetObject(transform, "LuckPlate");
        mBoxColloder = UnityHelper.GetObject(transform, "BoxColloder");

        mActivityTime = UnityHelper.GetLabel(mLevel, "ActivityTime");
        mDesc = UnityHelper.GetLabel(mLevel, "Description/Desc");
        mRecharge = UnityHelper.GetButton(mLevel, "Description/Recharge");
        mGreenQuality = UnityHelper.GetButton(mLevel, "GreenQuality");
        mGoldQuality = UnityHelper.GetButton(mLevel, "GoldQuality");
        mDiamondQuality = UnityHelper.GetButton(mLevel, "DiamondQuality");

        mRollPlate = UnityHelper.GetSprite(mLuckPlate, "RollPlate");
        mPointer = UnityHelper.GetSprite(mLuckPlate, "Pointer");
        mLuckPlateBackground = UnityHelper.GetSprite(mLuckPlate, "Background");
        mTimes = UnityHelper.GetLabel(mRollPlate, "Times");
        mBegin = UnityHelper.GetLabel(mRollPlate, "Begin");
        mTweenScale = mBegin.GetComponentInChildren<TweenScale>();

        // Loaded once, then copied for each of the ten slots.
        GameObject tempGoods = (GameObject)AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");

        for (int i = 0; i < 10; i++)
        {
            GameObject go = GameObject.Instantiate(tempGoods) as GameObject;
            string[] array = positions[i].Split(',');
            go.transform.parent = mLuckPlateBackground.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(int.Parse(array[0]), int.Parse(array[1]), 0);
            go.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            // Slots stay hidden until UpdateReward gives them data.
            go.SetActive(false);
            mGoods.Add(go);
            mGoodItemRenderers.Add(go.GetComponent<UIGoodsItemRenderer>());
        }

        Layout();
    }

    private void InitEvent()
    {
        MoreActivityModel activityModel = ModelManager.GetModel<MoreActivityModel>();
        ASObject asObject = new ASObject();
        activity_id = activityModel.selectID;
        asObject["activity_id"] = activity_id;
        mNowType = 2;
        mModel = ModelManager.GetModel("LuckyPlateModel") as ILuckyPlateModel;
        mModel.AddObserver("InitSucceed", OnInitSucceed);
        mModel.AddObserver("RollLuckyPlateSucceed", OnRollLuckyPlateSucceed);

        // Observers are added before the request so the reply cannot be missed.
        mModel.DoInitialize(asObject);

        EventDelegate.Add(mGreenQuality.onClick, OnClickGreenQuality);
        EventDelegate.Add(mGoldQuality.onClick, OnClickGoldQuality);
        EventDelegate.Add(mDiamondQuality.onClick, OnClickDiamondQuality);
        EventDelegate.Add(mRecharge.onClick, OnClickRecharge);

        UIEventListener.Get(mRollPlate.gameObject).onClick = OnClickRollPlate;
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("InitSucceed", OnInitSucceed);
            mModel.RemoveObserver("RollLuckyPlateSucceed", OnRollLuckyPlateSucceed);
            // Stops the countdown so TimeHandler does not keep running after this screen is gone.
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            mModel = null;
        }
    }

    private void Layout()
    {
        // Puts the wheel in the lower part of the screen by height, e.g. RealHeight 1136 gives
        // -373 - (1136 - 503) / 2 = -689.5.
        mLuckPlate.gameObject.transform.localPosition = new Vector3(0, -373f - (Config.RealHeight - 373f - 130f) / 2f, 0);
        if (Config.Aspect > 0.7f)
        {
            mLuckPlate.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
        }
    }

    private void OnClickRecharge()
    {
        RechargePopup.Show(1, OnCloseRecharge);
    }

    /// <summary>
    /// Reloads after the recharge popup closes so counts and top-up totals are current.
    /// </summary>
    private void OnCloseRecharge(object sender)
    {
        ASObject asObject = new ASObject();
        asObject["activity_id"] = activity_id;
        mModel.DoInitialize(asObject);
    }

    private void OnClickGreenQuality()
    {
        mNowType = 0;
        UpdateReward();
    }

    private void OnClickGoldQuality()
    {
        mNowType = 1;
        UpdateReward();
    }

    private void OnClickDiamondQuality()
    {
        mNowType = 2;
        UpdateReward();
    }

    /// <summary>
    /// Scales up over 0.1s, waits 0.1s, scales back over 0.05s, then sends the roll. The true flag
    /// makes each finish handler run once, so repeated clicks do not pile up handlers.
    /// </summary>
    private void OnClickRollPlate(GameObject go)
    {
        tweenScale1 = TweenScale.Begin(mRollPlate.gameObject, 0.1f, new Vector3(1.2f, 1.2f, 1.2f));
        tweenScale1.method = UITweener.Method.EaseOut;
        EventDelegate.Add(tweenScale1.onFinished, () =>
        {
            UpdateManager.GetInstance().DelayCall(OnFinishTweenDelay, 0.1f);
        }, true);
    }

    private void OnFinishTweenDelay()
    {
        tweenScale2 = TweenScale.Begin(mRollPlate.gameObject, 0.05f, new Vector3(1f, 1f, 1f));
        tweenScale2.method = UITweener.Method.EaseIn;
        EventDelegate.Add(tweenScale2.onFinished, () =>
        {
            ASObject asObject = new ASObject();
            // The server tier number is one-based: tier 0 is sent as 1.
            asObject["ltype"] = mNowType + 1;
            asObject["activity_id"] = activity_id;
            mModel.DoRollLuckyPlate(asObject);
        }, true);
    }

    private void OnInitSucceed(object data)
    {
        UpdateReward();
    }

    /// <summary>
    /// Runs once a second, lowering the remaining seconds and removing itself at zero.
    /// </summary>
    private void TimeHandler()
    {
        mModel.Data.remainingTime--;
        mActivityTime.text = "[00ff00]活動剩餘時間：" + RemainTime.SetDayLeftTime(mModel.Data.remainingTime) + "[-]";
        if (mModel.Data.remainingTime <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        }
    }

    private void UpdateReward()
    {
        mActivityTime.text = "[00ff00]活動剩餘時間：" + RemainTime.SetDayLeftTime(mModel.Data.remainingTime) + "[-]";
        // Removed before adding so repeated refreshes never register the timer twice.
        UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        if (mModel.Data.remainingTime > 0)
        {
            UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1, -1);
        }
        // Fills as many slots as the tier has rewards; slots past that keep their earlier state.
        for (int i = 0; i < mModel.Data.listInfo[mNowType].list.Count; i++)
        {
            if (mGoodItemRenderers[i] != null)
            {
                mGoodItemRenderers[i].Data = mModel.Data.listInfo[mNowType].list[i].ToValueByBID();
                mGoodItemRenderers[i].eventHandler = OnClickItem;
                mGoods[i].SetActive(true);
            }
        }
        // With no rolls left the wheel goes gray and the pulse is held at normal size; otherwise
        // the tier's sprite pulses between 1 and 1.2 every 0.5s.
        if (mModel.Data.listInfo[mNowType].pnum < 1)
        {
            mRollPlate.spriteName = "Gray_Plate";
            mTweenScale.to = Vector3.one;
            mTweenScale.style = UITweener.Style.Once;
        }
        else
        {
            if (mNowType == 0)
            {
                mRollPlate.spriteName = "Green_Plate";
            }
            else if (mNowType == 1)
            {
                mRollPlate.spriteName = "Gold_Plate";
            }
            else if (mNowType == 2)
            {
                mRollPlate.spriteName = "Diamond_Plate";
            }
            mTweenScale.to = new Vector3(1.2f, 1.2f, 1.2f);
            mTweenScale.style = UITweener.Style.PingPong;
            mTweenScale.duration = 0.5f;
            mTweenScale.PlayForward();
        }

        // The selected tier's button gets the "Btn_Gold" sprite and the others "Btn_Diamond",
        // marking the current choice.
        if (mNowType == 0)
        {
            mGreenQuality.normalSprite = "Btn_Gold";
            mGoldQuality.normalSprite = "Btn_Diamond";
            mDiamondQuality.normalSprite = "Btn_Diamond";
        }
        else if (mNowType == 1)
        {
            mGreenQuality.normalSprite = "Btn_Diamond";
            mGoldQuality.normalSprite = "Btn_Gold";
            mDiamondQuality.normalSprite = "Btn_Diamond";
        }
        else if (mNowType == 2)
        {
            mGreenQuality.normalSprite = "Btn_Diamond";
            mGoldQuality.normalSprite = "Btn_Diamond";
            mDiamondQuality.normalSprite = "Btn_Gold";
        }

        mTimes.text = "次數:" + mModel.Data.listInfo[mNowType].pnum;
        // Once today's score reaches the tier's required amount, the text says the roll was
        // earned; until then it shows the amount still needed.
        if (mModel.Data.listInfo[mNowType].score >= mModel.Data.listInfo[mNowType].pmoney)
        {
            mDesc.text = "[00FF00]本日已成功獲得[-]\n[00FF00]" + 1 + "次[-]" + mTypesColor[mNowType] + mTypes[mNowType] + "[-][ff8400]檔轉盤次數[-]\n[ffffff]每日僅限一次[-]";
        }
        else
        {
            mDesc.text = "[ff8400]當日累積儲值[-][fff600]" + mModel.Data.listInfo[mNowType].pmoney + "[-][ff8400]金判\n即可開啟[-][00fefb]" + mTypes[mNowType] + "[-][ff8400]檔幸運轉盤[-]\n[ffffff]每日僅限一次[-]";
        }
        // Resets the pointer so the next spin starts from zero.
        mPointer.transform.localRotation = Quaternion.identity;
    }

    private void OnRollLuckyPlateSucceed(object data)
    {
        LuckyPlateRewardValue luckyPlateReward = data as LuckyPlateRewardValue;
        List<ResourceValue> rewards = new List<ResourceValue>();
        rewards.Add(luckyPlateReward.rewardinfo);
        int flag = -1;
        mTweenRotation = UITweener.Begin<TweenRotation>(mPointer.gameObject, 5);
        mTweenRotation.from = new Vector3(0, 0, 0);
        // Two full turns plus 36 degrees per slot, negated so it turns clockwise like the slot
        // layout, e.g. inkey 3 gives -828 and ends three slots along.
        mTweenRotation.to = new Vector3(0, 0, (720 + luckyPlateReward.inkey * 36) * flag);
        mTweenRotation.method = UITweener.Method.EaseOut;
        mBoxColloder.SetActive(true);
        // After the spin the reward is shown, the blocker is hidden and the data reloaded for the
        // new roll count.
        EventDelegate.Add(mTweenRotation.onFinished, () =>
        {
            RewardPopup.Show(rewards, null);
            mBoxColloder.SetActive(false);

            ASObject asObject = new ASObject();
            asObject["activity_id"] = activity_id;
            mModel.DoInitialize(asObject);

        }, true);
    }

    private void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
}
