/*
 * Drives the accumulated top-up reward screen and is the base for the variants that derive from
 * it. Start reads the selected activity id, requests the tier list from AccPayModel, binds widgets
 * through InitView and picks art and title by id. The list reply is kept in mData. CommitData
 * turns it into one ASObject per tier for the scrolling list, builds a parallel Rewards list on
 * the model, starts a once-a-second countdown, and then scrolls to the first claimable or claimed
 * row. A claim sends the tier's gold and the activity id, and the reward reply marks matching rows
 * with flag 2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AccPayController : Controller
{
#region UI定义

    protected UILabel mLblTime;
    protected UILabel mLblTittle;
    protected UILabel mLblDesc;

    protected UITexture mBody;
    protected UISprite mPnlDesc;
    protected UISprite mTittle;
    protected UIPanel mPnlGift;
    protected UIListContent mGiftContent;
    protected ListCollection mGiftCollection;

    /// <summary>
    /// This is the height left for the gift area after fixed margins are taken from the screen
    /// height; with a RealHeight of 640 it is 640 - 326 = 314.
    /// </summary>
    protected int mBgHeight = (int)Config.RealHeight - 120 - 50 - 156;

#endregion

    private AccPayModel mAccPayModel;

    protected object mData;

    private int activity_id;

    protected override void Start()
    {
        MoreActivityModel moreModel = ModelManager.GetModel<MoreActivityModel>();
        ASObject aso = new ASObject();
        activity_id = moreModel.selectID;
        aso["activity_id"] = activity_id;
        mAccPayModel = ModelManager.GetModel<AccPayModel>();
        mAccPayModel.DoGetAccPayListRequest(aso);
        mAccPayModel.AddObserver("GetAccPayListResult", OnGetAccPayListResult);
        mAccPayModel.AddObserver("GetAccPayRewardResult", OnGetAccPayRewardResult);

        InitView(transform);
        UITexture tex_main = UnityHelper.Get<UITexture>(transform, "Background");
        // Ids 64 to 68 inclusive choose the first background, figure and title, and any other id
        // gets the second set.
        if (activity_id >= 64 && activity_id <= 68)
        {
            tex_main.mainTexture = AssetManager.Load<Texture>(AssetURI.GetSpritePath("Background","background640"));
            mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath("body_zongsan"));
            mLblTittle.text = "累儲有獎";
        }
        else
        {
            tex_main.mainTexture = AssetManager.Load<Texture>(AssetURI.GetSpritePath("Background","background11"));
            mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath("body_youmei"));
            mLblTittle.text = "儲值回饋";
        }       
        mBody.transform.localPosition = new Vector3(-Config.RealWidth / 2 - 100, -mBgHeight / 2 - 80);
        mLblTittle.MakePixelPerfect();       

        base.Start();
    }

    /// <summary>
    /// Binds widgets by child path under go and lays them out from Config's screen size and
    /// mBgHeight. Subclasses call it on a prefab copy and then move things, so it must run before
    /// any of these fields are used.
    /// </summary>
    protected void InitView(Transform go)
    {
        mLblTime = UnityHelper.GetLabel(go, "LabelTime");
        mLblTime.transform.localPosition = new Vector3(-Config.RealWidth / 2 + 20, -Config.RealHeight / 2 + 20);

        mPnlDesc = UnityHelper.GetSprite(go, "DescPnl");
        mPnlDesc.transform.localPosition = new Vector3(Config.RealWidth / 4 - 50, -Config.RealHeight + mBgHeight);
        mLblDesc = UnityHelper.GetLabel(mPnlDesc, "LabelDesc");

        mTittle = UnityHelper.GetSprite(go, "Tittle");
        mTittle.transform.localPosition = new Vector3(mPnlDesc.transform.localPosition.x, mPnlDesc.transform.localPosition.y + mTittle.height + 5);
        mLblTittle = UnityHelper.GetLabel(mTittle, "Label");

        mBody = UnityHelper.Get<UITexture>(go, "Body");
        mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath("body_youmei"));
        mBody.transform.localPosition = new Vector3(-Config.RealWidth / 2 - 100, -mBgHeight / 2 - 80);

        mPnlGift = UnityHelper.Get<UIPanel>(go, "ScrollView");
        //滑动区域大小
        Vector4 reigion = mPnlGift.baseClipRegion;
        // NGUI clip regions are (centre x, centre y, width, height); putting the centre at minus
        // half the height places the clip's top edge at the panel origin, so the list extends
        // downward. With mBgHeight 314 the height is 314/2 + 10 = 167 and the centre is -83.5.
        reigion.w = mBgHeight / 2 + 10;
        reigion.y = -reigion.w / 2f;
        mPnlGift.baseClipRegion = reigion;

        mPnlGift.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f - 10, 0);

        mGiftContent = mPnlGift.GetComponentInChildren<UIListContent>();
        mGiftContent.ItemRenderer = AssetManager.LoadAtModule("AccPayGiftItemRenderer", "AccPay");
        // Claim clicks from the item renderers arrive here as a type string plus the row's
        // ASObject.
        mGiftContent.eventHandler = OnClickReward;
        mGiftContent.itemSize = 200;
        mGiftContent.childrenCount = 6;

        mGiftCollection = new ListCollection();

        UISprite bg = UnityHelper.GetSprite(go, "Bg");
        bg.width = 600;
        // The backing sprite takes the panel's height after the clip change above, plus 10.
        bg.height = (int)mPnlGift.height + 10;
        bg.transform.localPosition = new Vector3(0, mPnlGift.transform.localPosition.y + 5);

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (mAccPayModel != null)
        {
            mAccPayModel.RemoveObserver("GetAccPayListResult", OnGetAccPayListResult);
            mAccPayModel.RemoveObserver("GetAccPayRewardResult", OnGetAccPayRewardResult);

            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            mAccPayModel = null;
        }
    }

    protected virtual void OnClickReward(string type, object data)
    {
        if (type == "clickReward")
        {
            ASObject obj = data as ASObject;

            ASObject qMsg = new ASObject();
            qMsg["gold"] = obj["val"];
            qMsg["activity_id"] = activity_id;
            // This index is stored on the model so the reply handler can show the Rewards entry
            // for this row.
            mAccPayModel.Index = (int)obj["index"];

            mAccPayModel.DoGetAccPayRewardRequest(qMsg);
        }
    }

    private void OnGetAccPayRewardResult(object data)
    {
        for (int i = 0; i < mGiftCollection.Count; i++)
        {
            ASObject obj = (ASObject)mGiftCollection[i];
            // Flag 2 means claimed: the item renderer disables the button and relabels it.
            if ((int)obj["val"] == (int)data)
            {
                obj["flag"] = 2;
                mGiftContent.DataProvider.UpdateItem(obj);
            }
        }
    }

    private void OnGetAccPayListResult(object data)
    {
        mData = data;
        CommitData();
    }

    /// <summary>
    /// Runs once a second and counts down remainingTime on the VO itself. The handler removes
    /// itself once the value reaches zero.
    /// </summary>
    protected virtual void TimeHandler()
    {
        AccPayVO vo = mData as AccPayVO;
        // vo is mData itself, so the decrement changes the stored reply in place rather than a
        // copy.
        vo.remainingTime--;
        mLblTime.text = "活動剩餘時間：" + RemainTime.SetDayLeftTime(vo.remainingTime);
        mLblTime.MakePixelPerfect();
        if (vo.remainingTime <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        }
    }

    protected virtual void CommitData()
    {
        if (mData != null)
        {
            AccPayVO vo = mData as AccPayVO;

            mLblTime.text = "活動剩餘時間：" + RemainTime.SetDayLeftTime(vo.remainingTime);
            mLblTime.MakePixelPerfect();

            // Any countdown from an earlier reply is cleared before deciding whether to start one;
            // at zero or below, the label is set once and no timer runs.
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);

            if (vo.remainingTime > 0)
            {
                UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1.0f, -1);
            }

            mLblDesc.text = "[ffff00]活動期間，[ff6600]累計儲值金判\n[ffff00]達到一定數額後即可領取[00ffff]對應獎勵";
            mLblDesc.MakePixelPerfect();

            //----------奖励循环显示按钮Reward
            mGiftCollection.Clear();

            List<List<ResourceValue>> rewards = new List<List<ResourceValue>>();

            for (int i = 0; i < vo.listvo.Count; i++)
            {
                ASObject obj = new ASObject();
                obj["val"] = vo.listvo[i].ngold;
                string colorStr = string.Empty;
                // A red tag is added only when the player is short; with pgold 1000 and ngold 800
                // there is no tag, so (1000/800) stays green.
                if (vo.pgold < vo.listvo[i].ngold)
                {
                    colorStr = "[ff0000]";
                }
                obj["round"] = "[00ff00]儲值滿" + vo.listvo[i].ngold + "金判即可獲得 " + colorStr + "(" + vo.pgold + "/" + vo.listvo[i].ngold + ")";
                // index is the tier's position and matches the slot added to rewards below.
                obj["index"] = i;
                
                ArrayList rewardsList = new ArrayList();
                List<ResourceValue> reList = new List<ResourceValue>();
                for (int j = 0; j < vo.listvo[i].reward.Count; j++)
                {
                    // Entries with bid 9 have their ctype rewritten before conversion; reList
                    // holds the same objects, so the popup list sees the change as well.
                    if (vo.listvo[i].reward[j].bid == 9)
                    {
                        vo.listvo[i].reward[j].ctype = "resource";
                    }
                    rewardsList.Add(vo.listvo[i].reward[j].ToValue());
                    reList.Add(vo.listvo[i].reward[j]);
                }
                obj["rewardList"] = rewardsList;
                // has becomes the row flag: 0 shows a disabled claim button, 1 an active one, and
                // 2 a claimed one.
                obj["flag"] = vo.listvo[i].has;

                mGiftCollection.Add(obj);

                rewards.Add(reList);
            }

            mGiftContent.DataProvider = mGiftCollection;

            mAccPayModel.Rewards = rewards;

            GetListFlag();
        }
    }

    /// <summary>
    /// Scrolls to the first row whose flag is 1 or 2, skipping rows with flag 0; if no row matches,
    /// the list stays where it is.
    /// </summary>
    protected void GetListFlag()
    {
        for (int i = 0; i < mGiftCollection.Count; i++)
        {
            if ((int)((ASObject)mGiftCollection[i])["flag"] == 1)
            {
                SetListPos(mGiftCollection, i);
                return;
            }
            else if ((int)((ASObject)mGiftCollection[i])["flag"] == 2)
            {
                SetListPos(mGiftCollection, i);
                return;
            }
        }
    }

    protected void SetListPos(ListCollection list, int index)
    {
        int tempvalue = mGiftContent.itemSize * list.Count;
        // The offset brings the given row to the top unless the rows from there on fit inside the
        // panel, in which case it shows the end of the list. With itemSize 200, 6 rows and a
        // 400-high panel: for index 2, 1200 - 400 = 800 > 400, so the offset is 400; for index 5
        // the remainder is 200, so the offset is 1200 - 400 = 800.
        int value = tempvalue - mGiftContent.itemSize * index > mPnlGift.height ? mGiftContent.itemSize * index : tempvalue - (int)mPnlGift.height;
        // SpringPanel eases the panel to the new y, and 8 is the spring strength.
        SpringPanel.Begin(mPnlGift.gameObject, new Vector3(0, mPnlGift.transform.localPosition.y + value, 0), 8);
    }
}
