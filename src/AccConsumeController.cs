/*
 * Shows the consumption-rebate version of the accumulated-reward screen, reusing
 * AccPayController's view and list code with its own AccConsumeModel. Start puts a copy of the
 * shared AccPay prefab under this object, removes the copy's AccPayController, binds the copy's
 * widgets through InitView and requests the tier list. The list reply goes into mData, and
 * CommitData rebuilds mGiftCollection along with a parallel Rewards list on the model. A claim
 * click records the row index on the model and sends the tier's gold value, and the reward reply
 * marks every tier with that value as claimed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AccConsumeController : AccPayController
{
    private AccConsumeModel mAccConsumeModel;

    /// <summary>
    /// base.Start is not called, so the base class's pay-list request, observers and background
    /// choice never run here, and all list data comes from AccConsumeModel.
    /// </summary>
    protected override void Start()
    {
        mAccConsumeModel = ModelManager.GetModel<AccConsumeModel>();
        mAccConsumeModel.DoGetAccConsumeListRequest();
        mAccConsumeModel.AddObserver("GetAccConsumeListResult", OnGetAccConsumeListResult);
        mAccConsumeModel.AddObserver("GetAccConsumeRewardResult", OnGetAccConsumeRewardResult);

        GameObject ui = AssetManager.LoadAtModule("AccPayModule", "AccPay");
        GameObject go = Instantiate(ui) as GameObject;
        go.transform.parent = gameObject.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        // The prefab carries its own AccPayController, and removing it from the copy leaves this
        // controller as the one bound to these widgets.
        Destroy(go.GetComponent<AccPayController>());

        InitView(go.transform);

        // Mirrors InitView's layout: the description panel moves from RealWidth/4 - 50 to
        // -RealWidth/4 + 50, and the title is placed again above it because it was positioned from
        // the old spot.
        mPnlDesc.transform.localPosition = new Vector3(-Config.RealWidth / 4 + 50, -Config.RealHeight + mBgHeight);
        mTittle.transform.localPosition = new Vector3(mPnlDesc.transform.localPosition.x, mPnlDesc.transform.localPosition.y + mTittle.height + 5);
        mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath("body_xinba"));
        // The figure goes to the right edge and is turned 180 degrees about Y so it faces inward.
        mBody.transform.localPosition = new Vector3(Config.RealWidth / 2 + 100, -mBgHeight / 2 - 80);
        mBody.transform.localRotation = Quaternion.Euler(0, 180, 0);
    }

    protected override void OnDestroy()
    {
        if (mAccConsumeModel != null)
        {
            mAccConsumeModel.RemoveObserver("GetAccConsumeListResult", OnGetAccConsumeListResult);
            mAccConsumeModel.RemoveObserver("GetAccConsumeRewardResult", OnGetAccConsumeRewardResult);

            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            mAccConsumeModel = null;
        }
    }

    private void OnGetAccConsumeListResult(object data)
    {
        mData = data;
        CommitData();
    }

    protected override void OnClickReward(string type, object data)
    {
        if (type == "clickReward")
        {
            ASObject obj = data as ASObject;

            ASObject qMsg = new ASObject();
            qMsg["gold"] = obj["val"];
            // The model keeps this row index so that, when the reply arrives, the popup can look
            // up Rewards at that index.
            mAccConsumeModel.Index = (int)obj["index"];

            mAccConsumeModel.DoGetAccConsumeRewardRequest(qMsg);
        }
    }

    private void OnGetAccConsumeRewardResult(object data)
    {
        for (int i = 0; i < mGiftCollection.Count; i++)
        {
            ASObject obj = (ASObject)mGiftCollection[i];
            // Rows are matched by gold value, not by index, so if two tiers share a value both get
            // flag 2.
            if ((int)obj["val"] == (int)data)
            {
                obj["flag"] = 2;
                mGiftContent.DataProvider.UpdateItem(obj);
            }
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            AccPayVO vo = mData as AccPayVO;

            mLblTittle.text = "消費返利";
            mLblTittle.MakePixelPerfect();

            mLblTime.text = "活動剩餘時間：" + RemainTime.SetDayLeftTime(vo.remainingTime);
            mLblTime.MakePixelPerfect();

            // Any earlier countdown is cleared first, and a new one is added only while time
            // remains.
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);

            if (vo.remainingTime > 0)
            {
                UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1.0f, -1);
            }

            mLblDesc.text = "[ffff00]活動期間，[ff6600]累計消費金判\n[ffff00]達到一定數額後即可領取[00ffff]對應獎勵";
            mLblDesc.MakePixelPerfect();

            //----------奖励循环显示按钮Reward
            mGiftCollection.Clear();

            List<List<ResourceValue>> rewards = new List<List<ResourceValue>>();

            for (int i = 0; i < vo.listvo.Count; i++)
            {
                ASObject obj = new ASObject();
                obj["val"] = vo.listvo[i].ngold;
                string colorStr = string.Empty;
                // Progress turns red while the player is short: pgold 300 against ngold 500 gives
                // a red (300/500), while at 500 or more it stays green.
                if (vo.pgold < vo.listvo[i].ngold)
                {
                    colorStr = "[ff0000]";
                }
                obj["round"] = "[00ff00]消費滿" + vo.listvo[i].ngold + "金判即可獲得 " + colorStr + "(" + vo.pgold + "/" + vo.listvo[i].ngold + ")";
                obj["index"] = i;

                ArrayList rewardsList = new ArrayList();
                List<ResourceValue> reList = new List<ResourceValue>();
                for (int j = 0; j < vo.listvo[i].reward.Count; j++)
                {
                    if (vo.listvo[i].reward[j].bid == 9)
                    {
                        vo.listvo[i].reward[j].ctype = "resource";
                    }
                    rewardsList.Add(vo.listvo[i].reward[j].ToValue());
                    reList.Add(vo.listvo[i].reward[j]);
                }
                obj["rewardList"] = rewardsList;
                obj["flag"] = vo.listvo[i].has;

                mGiftCollection.Add(obj);

                rewards.Add(reList);
            }

            mGiftContent.DataProvider = mGiftCollection;

            // Built in the same order as mGiftCollection, so a row's index field selects its
            // reward list.
            mAccConsumeModel.Rewards = rewards;

            GetListFlag();
        }
    }
}
