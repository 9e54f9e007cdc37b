/*
 * Shows another top-up reward screen variant on top of AccPayController's view and list code,
 * backed by AccPayGiftModel. Start registers observers, puts a copy of the shared AccPay prefab
 * under this object, removes the copy's AccPayController, binds widgets with InitView, and then
 * sends the list request with the selected activity id before moving the description, title and
 * figure. CommitData fills the list as the base does, with a three-line description, and stores
 * per-tier rewards on AccPayGiftModel. Claims send the gold value and activity id, and the reward
 * reply marks matching rows as claimed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AccPayGiftController : AccPayController
{
    private AccPayGiftModel mAccPayGiftModel;

    private int activityID;

    /// <summary>
    /// base.Start is not called, so the base's AccPayModel request and art choice never run; the
    /// activity id is read here into activityID.
    /// </summary>
    protected override void Start()
    {
        mAccPayGiftModel = ModelManager.GetModel<AccPayGiftModel>();

        mAccPayGiftModel.AddObserver("GetAccPayListResult", OnGetAccPayGiftListResult);
        mAccPayGiftModel.AddObserver("GetAccPayRewardResult", OnGetAccPayGiftRewardResult);

        MoreActivityModel moreModel = ModelManager.GetModel<MoreActivityModel>();
        ASObject aso = new ASObject();
        activityID = moreModel.selectID;

        GameObject ui = AssetManager.LoadAtModule("AccPayModule", "AccPay");
        GameObject go = Instantiate(ui) as GameObject;
        go.transform.parent = gameObject.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        // The copy's own AccPayController is removed so this controller is the one driving its
        // widgets.
        Destroy(go.GetComponent<AccPayController>());

        InitView(go.transform);
        aso["activity_id"] = activityID;
        // The request is sent after InitView has bound the widgets that CommitData writes to.
        mAccPayGiftModel.DoGetAccPayGiftListRequest(aso);
        
        mPnlDesc.transform.localPosition = new Vector3(-Config.RealWidth / 4 + 50, -Config.RealHeight + mBgHeight + 10);
        // The description panel is made 120 high and its label moved up to fit the extra third
        // line CommitData writes, and the title sits 15 above the panel.
        mPnlDesc.height = 120;
        mLblDesc.transform.localPosition = new Vector3(0, 45);
        mTittle.transform.localPosition = new Vector3(mPnlDesc.transform.localPosition.x, mPnlDesc.transform.localPosition.y + mTittle.height + 15);
        UITexture tex_main = UnityHelper.Get<UITexture>(go, "Background");
        // Ids 69 to 73 inclusive choose the first art and title set, and any other id gets the
        // second.
        if (activityID >= 69 && activityID<=73)
        {
            tex_main.mainTexture = AssetManager.Load<Texture>(AssetURI.GetSpritePath("Background", "background670"));
            mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath("body_qingshilang"));
            mLblTittle.text = "每日累儲";
        }
        else
        {
            tex_main.mainTexture = AssetManager.Load<Texture>(AssetURI.GetSpritePath("Background", "background11"));
            mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath("body_jianlu"));
            mLblTittle.text = "儲值有禮";
        }        
        // The figure sits at x = -60 instead of at the left edge InitView uses.
        mBody.transform.localPosition = new Vector3(-60, -mBgHeight / 2 - 80);        
        mLblTittle.MakePixelPerfect();
    }

    protected override void OnDestroy()
    {
        if (mAccPayGiftModel != null)
        {
            mAccPayGiftModel.RemoveObserver("GetAccPayListResult", OnGetAccPayGiftListResult);
            mAccPayGiftModel.RemoveObserver("GetAccPayRewardResult", OnGetAccPayGiftRewardResult);

            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            mAccPayGiftModel = null;
        }
    }

    protected override void OnClickReward(string type, object data)
    {
        if (type == "clickReward")
        {
            ASObject obj = data as ASObject;

            ASObject qMsg = new ASObject();
            qMsg["gold"] = obj["val"];
            qMsg["activity_id"] = activityID;
            // Kept on AccPayGiftModel so the reward reply can select this tier's reward list.
            mAccPayGiftModel.Index = (int)obj["index"];

            mAccPayGiftModel.DoGetAccPayRewardGiftRequest(qMsg);
        }
    }

    private void OnGetAccPayGiftRewardResult(object data)
    {
        for (int i = 0; i < mGiftCollection.Count; i++)
        {
            ASObject obj = (ASObject)mGiftCollection[i];
            // Rows are matched by gold value, so every tier with that value becomes flag 2.
            if ((int)obj["val"] == (int)data)
            {
                obj["flag"] = 2;
                mGiftContent.DataProvider.UpdateItem(obj);
            }
        }
    }

    private void OnGetAccPayGiftListResult(object data)
    {
        mData = data;
        CommitData();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            AccPayVO vo = mData as AccPayVO;

            mLblTime.text = "活動剩餘時間：" + RemainTime.SetDayLeftTime(vo.remainingTime);
            mLblTime.MakePixelPerfect();

            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);

            // The timer runs only while time remains; otherwise the label is set once.
            if (vo.remainingTime > 0)
            {
                UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1.0f, -1);
            }

            mLblDesc.text = "[ffff00]活動期間，[ff6600]累計儲值金判\n[ffff00]達到一定數額後即可領取[00ffff]對應獎勵\n[ffff00](活動次日零點重置)";
            mLblDesc.MakePixelPerfect();

            //----------奖励循环显示按钮Reward
            mGiftCollection.Clear();

            List<List<ResourceValue>> rewards = new List<List<ResourceValue>>();

            for (int i = 0; i < vo.listvo.Count; i++)
            {
                ASObject obj = new ASObject();
                obj["val"] = vo.listvo[i].ngold;
                string colorStr = string.Empty;
                if (vo.pgold < vo.listvo[i].ngold)
                {
                    colorStr = "[ff0000]";
                }
                obj["round"] = "[00ff00]儲值滿" + vo.listvo[i].ngold + "金判即可獲得 " + colorStr + "(" + vo.pgold + "/" + vo.listvo[i].ngold + ")";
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
                // Built the same way as AccPayController.CommitData; only the description text and
                // the model that receives Rewards differ.
                obj["flag"] = vo.listvo[i].has;



                mGiftCollection.Add(obj);

                rewards.Add(reList);
            }

            mGiftContent.DataProvider = mGiftCollection;

            // Rewards stays in row order, so each row's index selects its reward list.
            mAccPayGiftModel.Rewards = rewards;
            GetListFlag();
        }
    }
}
