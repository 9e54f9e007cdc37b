/*
 * Sign-in reward panel built from the level gift view. Start loads the LevelGift prefab, removes
 * its own controller and width adjustor, reshapes the copy, and asks SignModel for sign-in info.
 * When SinginInfoResult arrives, CommitData turns each day award into a list row, hands the reward
 * lists to SignModel, and starts a countdown of the remaining activity time. Clicking a row's
 * reward sends its day to SignModel, and SigninAwardResult marks that row as claimed. OnDestroy
 * removes both observers and the timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SignController : LevelGiftController
{
    private SignModel mSignModel;
    private SignGiftVO mData;
    private UILabel mLblDesc;
    protected override void Start()
    {
        GameObject tmpObj = AssetManager.LoadAtModule("LevelGiftModule", "LevelGift");
        GameObject tmpGO = Instantiate(tmpObj) as GameObject;
        tmpGO.transform.parent = gameObject.transform;
        tmpGO.transform.localPosition = Vector3.zero;
        tmpGO.transform.localScale = Vector3.one;
        // The prefab's own LevelGiftController and UIFullWidthAdjustor are removed so only this
        // controller drives the copied view.
        Destroy(tmpGO.GetComponent<LevelGiftController>());
        Destroy(tmpGO.GetComponent<UIFullWidthAdjustor>());
        mSignModel = ModelManager.GetModel<SignModel>();
        mSignModel.DoSinginInfoRequest();
        mSignModel.AddObserver("SinginInfoResult", OnSinginInfoResult);
        mSignModel.AddObserver("SigninAwardResult", OnSigninAwardResult);
        InitView(tmpGO.transform);
        // Depth 26 sets this panel's sort order among the other UI panels.
        tmpGO.GetComponent<UIPanel>().depth = 26;
        Transform popup = UnityHelper.Get<Transform>(tmpGO.transform, "Popup");
        Destroy(popup.gameObject.GetComponent<UIModuleAnchor>());
        popup.transform.localPosition = new Vector3(0, -233);
        Vector4 clip = mPnlReward.baseClipRegion;
        // The clip height is the screen height minus fixed bands of 120, 50, 135 and 58. With
        // RealHeight 1136 that gives 773, and y is set to minus half of that so the region extends
        // downward from the panel origin.
        clip.w = Config.RealHeight - 120 - 50 - 135 - 58;
        clip.y = -clip.w / 2;
        mPnlReward.baseClipRegion = clip;
        mPnlReward.transform.localPosition = Vector3.zero;
        UnityHelper.Get<Transform>(tmpGO.transform, "Popup/BtnPanel").gameObject.SetActive(false);
        UnityHelper.Get<Transform>(tmpGO.transform, "Popup/RewardTipBg").gameObject.SetActive(false);
        Transform icon = UnityHelper.Get<Transform>(tmpGO.transform, "Popup/Sprite");
        Destroy(icon.gameObject.GetComponent<UISprite>());

        UnityHelper.Get<Transform>(tmpGO.transform, "Background").gameObject.SetActive(false);
        UnityHelper.Get<Transform>(tmpGO.transform, "Popup/Tittle/").gameObject.SetActive(false);
        // A plain UIWidget, 640 wide and as tall as the screen, takes the place of the removed
        // sprite on the icon object.
        UIWidget widget = icon.gameObject.AddComponent<UIWidget>();
        widget.width = 640;
        widget.height = (int)Config.RealHeight;

        mLblDesc = UnityHelper.GetLabel(transform, "Label");
        // The description label is looked up on this object's own transform, not on the copy.
        mLblDesc.transform.localPosition = new Vector3(-283f, -175);
        
        InitList();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (mSignModel != null)
        {
            mSignModel.RemoveObserver("SinginInfoResult",OnSinginInfoResult);
            mSignModel.RemoveObserver("SigninAwardResult",OnSigninAwardResult);
            mSignModel = null;
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        }
    }

    protected override void OnClickClose()
    {
        Destroy(gameObject);
    }

    protected override void OnClickReward(string type, object data)
    {
        if (type == "clickReward")
        {
            ASObject day=(ASObject)data;
            ASObject obj = new ASObject();
            // Only the day number is sent; SignModel reads it back from the request to pick the
            // reward and to report which row to update.
            obj["day"] = day["val"];
            mSignModel.DoSigninAwardRequest(obj);
        }
    }

    private void OnSigninAwardResult(object data)
    {
        // Every row whose val equals the claimed day gets flag 1 and is refreshed in place in the
        // list.
        for (int i = 0; i < mListCollection.Count;i++)
        {
            ASObject item =(ASObject)mListCollection[i];
            if ((int)item["val"] == (int)data)
            {
                item["flag"] = 1;
                mListContent.DataProvider.UpdateItem(item);
            }
        }
    }

    private void OnSinginInfoResult(object obj)
    {
        mData = (SignGiftVO)obj;
        CommitData();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            mTittle.text = "簽到獎勵";
            mTittle.MakePixelPerfect();

            // The collection is rebuilt from scratch on each info reply.
            mListCollection = new ListCollection();
            List<List<ResourceValue>> rewards = new List<List<ResourceValue>>();
            for (int i = 0; i < mData.dayAwardList.Count; i++)
            {
                ASObject item = new ASObject();
                item["val"] = mData.dayAwardList[i].day;
                item["round"] = "簽到第" + mData.dayAwardList[i].day + "天";
                ArrayList tmpitems = new ArrayList();
                List<ResourceValue> reward = new List<ResourceValue>();
                for (int j = 0; j < mData.dayAwardList[i].award.Count;j++ )
                {
                    // Awards with bid 9 have ctype set to "resource" before they are converted to
                    // display values.
                    if (mData.dayAwardList[i].award[j].bid == 9)
                    {
                        mData.dayAwardList[i].award[j].ctype = "resource";
                    }
                    tmpitems.Add(mData.dayAwardList[i].award[j].ToValue());
                    reward.Add(mData.dayAwardList[i].award[j]);
                }
                item["rewardList"] = tmpitems;
                item["flag"] = mData.dayAwardList[i].flag;
                mListCollection.Add(item);
                rewards.Add(reward);
            }

            mListContent.DataProvider = mListCollection;
            // The same per-day lists go to SignModel.Rewards, which the award callback indexes by
            // day minus 1, so the list order must follow the days starting at 1.
            mSignModel.Rewards = rewards;

            GetListFlag();

            mLblDesc.text = "[10e300]活動剩餘時間: " + RemainTime.SetDayLeftTime(mData.ctime)+"[-]\n連續簽到中斷後，將從第一天重新計算！";
            mLblDesc.MakePixelPerfect();

            // Any earlier timer is removed first so repeated info replies do not stack handlers; a
            // new one starts only while ctime is positive.
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            if (mData.ctime > 0)
            {
                UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1);
            }
        }
    }

    /// <summary>
    /// Removes the Sign navigation flag only when no row has the NotStand status.
    /// </summary>
    private void CheckFlag()
    {
        for(int i=0; i<mListCollection.Count; i++)
        {
            ASObject item = (ASObject)mListCollection[i];
            if ((int)item["flag"] == (int)GiftValue.Status.NotStand)
            {
                return;
            }
        }
        NavigationHelper.RemoveFlag("Sign");
        
    }
    private void TimeHandler()
    {
        // ctime counts down by one each timer call; the label shows it until it reaches zero,
        // then the timer stops.
        mData.ctime--;
        mLblDesc.text = "[10e300]活動剩餘時間: " + RemainTime.SetDayLeftTime(mData.ctime)+ "[-]\n連續簽到中斷後，將從第一天重新計算！";
        mLblDesc.MakePixelPerfect();
        if (mData.ctime <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        }
    }
}
