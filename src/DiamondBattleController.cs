/*
 * Runs the diamond battle screen. It gets the model, subscribes to its result notifications, and
 * wires child canvases whose onTrigger events it turns into model requests. Results come back
 * through the observers and reach the canvases via Data or Call. The info result is the hub: it
 * stores is_cross and stat in mCross and mStart, reopens a round in progress when the user's ctime
 * is positive, and chains the rank and mining-info requests. OnDestroy must remove the same keys
 * and handlers that Start adds.
 */
using UnityEngine;

public class DiamondBattleController : Controller
{
    IDiamondBattleModel mModel = null;
    UIScriptBehaviour mStartCanvas = null;

    UIScriptBehaviour mRankTopCanvas = null;
    UIScriptBehaviour mDescCanvas = null;
    UIScriptBehaviour mRankCanvas = null;
    UIScriptBehaviour mExplain = null;

    UIScriptBehaviour mBattleCanvas = null;
    UIScriptBehaviour mGetCanvas = null;

    UIScriptBehaviour mDriveCanvas = null;

    UIScriptBehaviour mRewardPopup = null;
    UISprite mBlack = null;

    /// <summary>
    /// Cross-server flag copied from the last info result and sent as is_cross in every request
    /// built here; it stays 0 until that first result arrives.
    /// </summary>
    int mCross;

    /// <summary>
    /// Last stat from the info result, stamped onto the mining info before the description canvas
    /// receives it.
    /// </summary>
    int mStart;
    protected override void Start()
    {
        mModel = ModelManager.GetModel("DiamondBattleModel") as IDiamondBattleModel;

        // The observers are registered before the first info request is pushed, so the handler is
        // already in place when the response comes back.
        mModel.AddObserver("get_diamondbattleinfo_result", OnGetDiamondBattleInfoResult);
        mModel.AddObserver("open_rank_result", OnOpenRankResult);
        mModel.AddObserver("open_mining_info_result", OnOpenMiningInfoResult);
        mModel.AddObserver("send_diamond_result", OnSendDiamondResult);
        mModel.AddObserver("match_battle_result", OnMatchBattleResult);
        mModel.AddObserver("fight_reslut", OnFightReslut);
        mModel.AddObserver("driver_reward_result", OnDriverRewardResultt);
        mModel.AddObserver("current_reward_result", OnCurrentRewardResult);

        mModel.DoGetDiamondBattleInfoRequest();

        GameObject backCanvas = UnityHelper.GetObject(transform, "Background");
        mStartCanvas = ScriptManager.AddScript(backCanvas, "DiamondBattleStartCanvas");
        mStartCanvas.onTrigger = OnTriggerStart;

        GameObject rankCanvas = UnityHelper.GetObject(transform, "Background/RankCanvas");
        mRankTopCanvas = ScriptManager.AddScript(rankCanvas, "DiamondBattleTopRankCanvas");

        GameObject descCanvas = UnityHelper.GetObject(transform, "Background/DescCanvas");
        mDescCanvas = ScriptManager.AddScript(descCanvas, "DiamondBattleDescCanvas");

        GameObject allrankCanvas = UnityHelper.GetObject(transform, "RankPanle");
        mRankCanvas = ScriptManager.AddScript(allrankCanvas, "DiamondBattleRankCanvas");
        GameObject explainCanvas = UnityHelper.GetObject(transform, "Explain");
        mExplain = ScriptManager.AddScript(explainCanvas, "DiamondBattleExplain");

        GameObject battleCanvas = UnityHelper.GetObject(transform, "BattleCanvas");
        mBattleCanvas = ScriptManager.AddScript(battleCanvas, "DiamondBattleBattleCanvas");
        mBattleCanvas.onTrigger = OnTriggerBattle;

        GameObject getCanvas = UnityHelper.GetObject(transform, "DiamondGetCanvas");
        mGetCanvas = ScriptManager.AddScript(getCanvas, "DiamondBattleGetCanvas");
        mGetCanvas.onTrigger = OnGetCanvas;

        GameObject driveCanvas = UnityHelper.GetObject(transform, "DriveCanvas");
        mDriveCanvas = ScriptManager.AddScript(driveCanvas, "DiamondBattleDriveCanvas");
        mDriveCanvas.onTrigger = OnDriveCanvas;

        GameObject rewardPopup = UnityHelper.GetObject(transform, "RewardPopup");
        mRewardPopup = ScriptManager.AddScript(rewardPopup, "DiamondBattleRewardPopup");
        // The popup is shifted down from its parent's origin by half of Config.RealHeight.
        mRewardPopup.transform.localPosition = new Vector3(0, -Config.RealHeight / 2);
        mRewardPopup.onTrigger = OnRewardPopupTrigger;

        // The black overlay stays active but fully transparent; OnFightReslut flashes it by
        // setting alpha 1 and then tweening it back to 0 over one second.
        mBlack = UnityHelper.GetSprite(transform, "Background/Black/Sprite");
        mBlack.gameObject.SetActive(true);
        mBlack.alpha = 0;

        base.Start();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("get_diamondbattleinfo_result", OnGetDiamondBattleInfoResult);
            mModel.RemoveObserver("open_rank_result", OnOpenRankResult);
            mModel.RemoveObserver("open_mining_info_result", OnOpenMiningInfoResult);
            mModel.RemoveObserver("send_diamond_result", OnSendDiamondResult);
            mModel.RemoveObserver("match_battle_result", OnMatchBattleResult);
            mModel.RemoveObserver("fight_reslut", OnFightReslut);
            mModel.RemoveObserver("driver_reward_result", OnDriverRewardResultt);
            mModel.RemoveObserver("current_reward_result", OnCurrentRewardResult);

            mModel = null;
        }
        base.OnDestroy();
    }

    void OnCurrentRewardResult(object data)
    {
        // Shows the merged reward list built by the model's CurrentRewardCallback; any trigger
        // from the popup hides it again.
        mRewardPopup.Data = data;
        mRewardPopup.gameObject.SetActive(true);
    }

    void OnRewardPopupTrigger(string type, object data)
    {
        mRewardPopup.gameObject.SetActive(false);
    }

    void OnDriveCanvas(string type, object data)
    {
        if (type == "ClickDrive")
        {
            mModel.DoDriverRewardRequest();
        }
    }

    void OnDriverRewardResultt(object data)
    {
        // Reached only after the model has already shown the driver reward popup, so the drive
        // panel closes once the reward is claimed.
        mDriveCanvas.gameObject.SetActive(false);
    }

    void OnFightReslut(object data)
    {
        // The get canvas hears the result first. For win 3 it keeps the rewards to show after its
        // countdown; otherwise it stops its timer and fires GetReward.
        mGetCanvas.Call("OnStopTime", data);
        ASObject dataObj = data as ASObject;
        int win = (int)dataObj["win"];
        // Any win value other than 3 means a battle is starting, so the screen shows an alert,
        // calls OnSetAlpha on the battle canvas and fades the black overlay.
        if (win != 3)
        {
            LabelAlert.Show("遭遇對手", null);
            mBattleCanvas.Call("OnSetAlpha");
            mBlack.alpha = 1;
            TweenAlpha.Begin(mBlack.gameObject, 1, 0);
        }
    }

    void OnMatchBattleResult(object data)
    {

    }

    void OnSendDiamondResult(object data)
    {
        mBattleCanvas.Data = data;
    }

    void OnTriggerBattle(string type, object data)
    {
        if (type == "on_click_battle")
        {
            // The battle canvas passes the mine that was picked. The get canvas uses it to run the
            // mining countdown and, when outLine is 0, to send SendItem after a delay.
            mGetCanvas.Data = data;
            mGetCanvas.gameObject.SetActive(true);
        }
    }

    void OnGetCanvas(string type, object data)
    {
        if (type == "SendItem")
        {
            // SendItem carries the mine value back. Its pos, together with the cross flag and the
            // login server id, forms the match request.
            DiamondBattleMineVal dbvo = (DiamondBattleMineVal)data;
            ASObject m_obj = new ASObject();
            m_obj["is_cross"] = mCross;
            m_obj["server_id"] = ModelManager.GetModel<LoginModel>().Parameter.server_id;
            m_obj["pos"] = dbvo.pos;
            mModel.DoMatchBattleRequest(m_obj);
        }
        if (type == "GetReward")
        {
            // GetReward ends a round. Both battle canvases close, ctime is zeroed so the coming
            // info result does not reopen the battle canvas, and the start canvas is shown again.
            mBattleCanvas.gameObject.SetActive(false);
            mGetCanvas.gameObject.SetActive(false);
            mModel.DoGetDiamondBattleInfoRequest();
            GlobalModel.GetUser().diamond.ctime = 0;
            mStartCanvas.Call("OnSetActive", true);
            mBattleCanvas.Call("OnSetAlpha");
        }
    }

    void OnGetDiamondBattleInfoResult(object data)
    {
        DiamondBattleUserVal userVal = GlobalModel.GetUser().diamond;
        // A positive ctime on the user's diamond data marks a mining round still running, so the
        // battle canvas is reopened with only the mine_id.
        if (userVal.ctime > 0)
        {
            DiamondBattleSendVO sendVO = new DiamondBattleSendVO();
            sendVO.mine_id = userVal.mine_id;
            mBattleCanvas.Data = sendVO;
            mBattleCanvas.gameObject.SetActive(true);
        }
        DiamondBattleInfoValue diamondBattleValue = (DiamondBattleInfoValue)data;
        mCross = diamondBattleValue.is_cross;
        mStart = diamondBattleValue.stat;

        mStartCanvas.Data = data;
        // One object serves both follow-up requests, so the rank and mining-info requests carry
        // the same is_cross and server_id.
        ASObject _obj = new ASObject();
        _obj["is_cross"] = mCross;
        _obj["server_id"] = ModelManager.GetModel<LoginModel>().Parameter.server_id;
        mModel.DoOpenRankRequest(_obj);
        mModel.DoOpenMiningInfoRequest(_obj);

        // The drive panel is hidden first and reopened only when there is at least one driver and
        // the driver flag equals 1.
        mDriveCanvas.gameObject.SetActive(false);
        if (diamondBattleValue.driver_list.Count > 0 && diamondBattleValue.driver == 1)
        {
            mDriveCanvas.Data = diamondBattleValue;
            mDriveCanvas.gameObject.SetActive(true);
        }
    }

    void OnTriggerStart(string type, object data)
    {
        if (type == "ClickStart")
        {
            // ClickStart sends only is_cross, without server_id. It opens the battle canvas before
            // send_diamond_result fills it.
            mStartCanvas.Call("OnSetActive", true);
            mBattleCanvas.gameObject.SetActive(true);
            ASObject m_obj = new ASObject();
            m_obj["is_cross"] = mCross;
            mModel.DoSendDiamondRequest(m_obj);
        }
        if (type == "ClickExplain")
        {
            mExplain.gameObject.SetActive(true);
        }

        if (type == "ClickRank")
        {
            mRankCanvas.gameObject.SetActive(true);
            ASObject m_obj = new ASObject();
            m_obj["is_cross"] = mCross;
            m_obj["server_id"] = ModelManager.GetModel<LoginModel>().Parameter.server_id;
            mModel.DoOpenRankRequest(m_obj);
        }
        if (type == "ClickShop")
        {
            ModuleManager.Show("DiamondBattleStore");
        }
        if (type == "ClickReward")
        {
            mModel.DoCurrentRewardRequest();
        }
        // TimeClean fetches the info again, which runs the whole chain in
        // OnGetDiamondBattleInfoResult once more.
        if (type == "TimeClean")
        {
            mModel.DoGetDiamondBattleInfoRequest();
        }
    }

    void OnOpenRankResult(object data)
    {
        // The same rank data feeds both the top-rank strip and the full rank panel.
        mRankTopCanvas.Data = data;
        mRankCanvas.Data = data;
    }

    void OnOpenMiningInfoResult(object data)
    {
        DiamondBattleMsgVO datas = (DiamondBattleMsgVO)data;
        // stat is overwritten with mStart so the description canvas can show or hide its message
        // list according to the current state.
        datas.stat = mStart;
        mDescCanvas.Data = datas;
    }
}
