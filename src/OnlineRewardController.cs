/*
 * Online reward popup. On start it requests the award list; the result fills a countdown label,
 * the claim button state and a grid of reward icons. A one-per-call timer counts reward_cd down
 * and enables the button at zero. Claiming sends the current award id, and a successful claim
 * closes the popup and hides the city's OnlineReward entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnlineRewardController : Controller
{
    private UIButton mBtnClose;
    private UIButton mBtnReward;
    private UILabel mLblBtnReward;
    private UILabel mLblTime;
    private UIGrid mRewards;

    private List<GameObject> mGame;

    private OnlineRewardModel mOnlineRewardModel;
    private OnlineRewardVO mData;

    protected override void Start()
    {
        // The request goes out before the observers are added, and the list result drives every
        // later update through CommitData.
        mOnlineRewardModel = ModelManager.GetModel<OnlineRewardModel>();
        mOnlineRewardModel.DoGetOnlineAwardListRequest();
        mOnlineRewardModel.AddObserver("GetOnlineAwardListResult", OnGetOnlineAwardListResult);
        mOnlineRewardModel.AddObserver("GetOnlineAwardGiveResult", OnGetOnlineAwardGiveResult);

        UISprite background = UnityHelper.GetSprite(transform, "Background");
        // The background is stretched to the full screen height.
        background.height = (int)Config.RealHeight;

        mBtnClose = UnityHelper.GetButton(transform, "Canvas/BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);
        mBtnReward = UnityHelper.GetButton(transform, "Canvas/BtnReward");
        EventDelegate.Add(mBtnReward.onClick, OnClickReward);

        mRewards = UnityHelper.Get<UIGrid>(transform, "Canvas/RewardPanel/RewardList");
        mGame = new List<GameObject>();

        mLblTime = UnityHelper.GetLabel(transform, "Canvas/TimePanel/LabelTime");

        mLblBtnReward = mBtnReward.GetComponentInChildren<UILabel>();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (mOnlineRewardModel != null)
        {
            mOnlineRewardModel.RemoveObserver("GetOnlineAwardListResult", OnGetOnlineAwardListResult);
            mOnlineRewardModel.RemoveObserver("GetOnlineAwardGiveResult", OnGetOnlineAwardGiveResult);
            mOnlineRewardModel = null;
        }
    }

    private void OnGetOnlineAwardGiveResult(object data)
    {
        // Closes the popup first, which also stops the countdown, then hides the OnlineReward
        // entry in the city view.
        OnClickClose();
        CityModel mCityModel = ModelManager.GetModel<CityModel>();
        mCityModel.UpdateVisible("OnlineReward", false);
    }

    private void OnClickClose()
    {
        // The timer is removed before the object is destroyed so that TimeHandler no longer runs
        // against this popup.
        UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        Destroy(gameObject);
    }

    private void OnClickReward()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        ASObject mObj = new ASObject();
        // mData must already be loaded, since the claim is sent with its id.
        mObj["id"] = mData.id;
        mOnlineRewardModel.DoGetOnlineAwardGiveRequest(mObj);
    }

    private void OnGetOnlineAwardListResult(object data)
    {
        mData = (OnlineRewardVO)data;
        CommitData();
    }

    private void CommitData()
    {
        if (mData != null)
        {
            // The old timer is removed first so that a repeated list result never leaves two
            // countdowns running.
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            mLblTime.text = SetLeftTime(mData.reward_cd);
            mLblTime.MakePixelPerfect();

            if (mData.reward_cd > 0)
            {
                UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1.0f, -1);
            }

            // Action 0 disables the claim button and 1 enables it; any other value leaves the
            // button as it was.
            switch (mData.action)
            {
                case 0:
                    mBtnReward.isEnabled = false;
                    mLblBtnReward.color = Color.white;
                    break;
                case 1:
                    mBtnReward.isEnabled = true;
                    mLblBtnReward.color = Color.yellow;
                    break;
                case 2: break;
                default: break;
            }

            // Reward icons from an earlier result are destroyed before the grid is rebuilt.
            for (int i = 0; i < mGame.Count; i++)
            {
                Destroy(mGame[i].gameObject);
            }
            mGame.Clear();

            GameObject obj = AssetManager.LoadAtControls("GoodsItemRenderer");
            for (int i = 0; i < mData.online_award.Count; i++)
            {
                GameObject child = Instantiate(obj) as GameObject;
                child.transform.parent = mRewards.transform;
                child.transform.localScale = Vector3.one;
                UIGoodsItemRenderer item = child.GetComponent<UIGoodsItemRenderer>();

                // Awards with bid 9 get ctype "resource" before conversion, which changes how
                // ToValue builds them.
                if (mData.online_award[i].bid == 9)
                {
                    mData.online_award[i].ctype = "resource";
                }
                item.Data = mData.online_award[i].ToValue();
                item.eventHandler = OnClickItem;
                mGame.Add(child);
            }
            mRewards.repositionNow = true;
        }

    }

    private void TimeHandler()
    {
        // reward_cd drops by one each time this runs; at zero or below the button is enabled and
        // the timer removes itself.
        mData.reward_cd--;
        mLblTime.text = SetLeftTime(mData.reward_cd);
        mLblTime.MakePixelPerfect();
        if (mData.reward_cd <= 0)
        {
            mBtnReward.isEnabled = true;
            mLblBtnReward.color = Color.yellow; 
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        }
    }

    /// <summary>
    /// Formats seconds as hh:mm:ss with zero padding. For example, 3725 gives hour 1, minute 62 %
    /// 60 = 2 and second 5, so "01:02:05". Hours above 99 simply print more digits.
    /// </summary>
    private string SetLeftTime(int time)
    {
        int hour = time / 3600;
        int minute = (time / 60) % 60;
        int second = time % 60;
        string str = string.Empty;

        if (hour < 10)
        {
            str = str + "0";
        }
        str = str + hour + ":";
        if (minute < 10)
        {
            str = str + "0";
        }
        str = str + minute + ":";
        if (second < 10)
        {
            str = str + "0";
        }
        str = str + second;
        return str;
    }

    private void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem")
        {
            // Only a "clickGoodsItem" event with data opens the item detail view.
            if (data != null)
            {
                UIGoodsItemRenderer.ShowItem(data);
            }
        }
    }


}
