/*
 * Client state and network layer for the hell battle mode. The constructor registers handlers for
 * message group 33, subtypes 1 to 9 and 13. Most Do... methods push a request, and the matching
 * handler checks the action result, builds a value object and notifies observers under a string
 * key. mFloor tracks the floor locally: a reset or a new run clears it, a won battle raises it,
 * and every successful status response overwrites it. Reset, purchase and battle handlers end by
 * requesting the status again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HellBattleModel:Model  {

    private SocketManager mSocketManager;
    private BattleModel mBattleModel;
    private int mHellId;
    private int mSilver;
    private int mFloor;

    public HellBattleModel()
    {
        mBattleModel = ModelManager.GetModel<BattleModel>();
        mSocketManager = SocketManager.GetInstance();
        // Subtype 10 is not registered here; AddHellStoreCallback and RemoveHellStoreCallback add
        // and remove it.
        mSocketManager.RegisterCallback(33, 1, OnGetHellBattle, true);
        mSocketManager.RegisterCallback(33, 2, OnGetHellOrder, true);
        mSocketManager.RegisterCallback(33, 3, OnResetHellStatus, true);
        mSocketManager.RegisterCallback(33, 4, OnInitBreakHell, true);
        mSocketManager.RegisterCallback(33, 5, OnChooseYesterdayAtt, true);
        mSocketManager.RegisterCallback(33, 6, OnStartBreakHell, true);
        mSocketManager.RegisterCallback(33, 7, OnAddCurAtt, true);
        mSocketManager.RegisterCallback(33, 8, OnPreBuyHell, true);
        mSocketManager.RegisterCallback(33, 9, OnBuyHellReset, true);
        mSocketManager.RegisterCallback(33, 13, OnPassThree, true);
        mFloor = 0;
    }

    /// <summary>
    /// If any listvo entry has win equal to 0, one alert is shown and the loop stops there;
    /// observers get the full result either way.
    /// </summary>
    private void OnPassThree(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result, false, true))
        {
            HellBattleAutoVO vo = ObjectHelper.Get<HellBattleAutoVO>(response);
            for (int i = 0; i < vo.listvo.Count; i++)
            {
                if (vo.listvo[i].win == 0)
                {
                    LabelAlert.Show("3星挑戰失敗，建議手動選擇難度", null);
                    break;
                }
            }
            NotifyAnObserver("PassThreeResult", vo);
        }
    }

    public void DoGetPassThree()
    {
        mSocketManager.PushMessage(33, 13, null);
    }

    /// <summary>
    /// OnGetHellBattle pushes a subtype 10 request after status responses, and the reply goes to
    /// OnOpenHellStoreCallback while this registration is in place.
    /// </summary>
    public void AddHellStoreCallback()
    {
        mSocketManager.RegisterCallback(33, 10, OnOpenHellStoreCallback, true);
    }

    public void RemoveHellStoreCallback()
    {
        mSocketManager.RemoveCallback(33, 10, OnOpenHellStoreCallback);
    }

    private void OnPreBuyHell(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result, true))
        {
            HellBattleBuyVO vo = ObjectHelper.Get<HellBattleBuyVO>(response);
            NotifyAnObserver("PreBuyHellResult", vo);
        }
    }

    public void DoPreBuyHellResquest()
    {
        mSocketManager.PushMessage(33, 8, null);
    }

    /// <summary>
    /// On success, the status is fetched again instead of being read from this reply, so observers
    /// get the usual GetHellBattleResult.
    /// </summary>
    private void OnBuyHellReset(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(result, true))
        {
            DoGetHellBattleRequest();
        }
    }

    public void DoBuyHellReseResquest()
    {
        mSocketManager.PushMessage(33, 9, null);
    }

    private void OnGetHellBattle(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result, true))
        {            
            HellBattleVO vo = ObjectHelper.Get<HellBattleVO>(response);
            // This check uses mFloor before the response overwrites it. With 30 XmlHellArmy
            // entries and mFloor at 30 (for example, raised by a win in OnStartBreakHell), 31 >
            // 30. If is_break is also nonzero, a reset is requested and the response is not
            // broadcast. The early return also skips the subtype 10 push below.
            if (mFloor + 1 > XmlModel.GetAll<XmlHellArmy>().Count && vo.is_break != 0)
            {
                DoResetHellStatusRequest();
                return;
            }
            mFloor = vo.floor;
            // Slot 15 of the user's ext_icon array is set to 1 while resets remain and to 0
            // otherwise.
            if (vo.reset_num > 0)
            {
                GlobalModel.GetUser().ext_icon[15] = 1;
            }
            else
            {
                GlobalModel.GetUser().ext_icon[15] = 0;
            }
            NotifyAnObserver("GetHellBattleResult", vo);
        }
        // This runs whether or not the result check passed; only the reset branch above skips it.
        mSocketManager.PushMessage(33, 10, null);
    }

    public void DoGetHellBattleRequest()
    {
        mSocketManager.PushMessage(33, 1, null);
    }

    private void OnGetHellOrder(ASObject response, ASObject request)
    {
        NotifyAnObserver("GetHellOrderResult", response);
    }

    public void DoGetHellOrderRequest()
    {
        mSocketManager.PushMessage(33, 2, null);
    }

    /// <summary>
    /// A successful reset clears mFloor and shows the summary popup only when the reward list is
    /// non-empty. It then refreshes the status.
    /// </summary>
    private void OnResetHellStatus(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result, true))
        {
            mFloor = 0;
            List<ResourceValue> vo = ObjectHelper.Get<List<ResourceValue>>(response["reward"]);
            if (vo.Count>0)
            {
                HellBattleRewardPopup.Show(vo, (EventHandler)null, "[ffd800]本次闖關總結", 0, string.Empty);
            }
            DoGetHellBattleRequest();
        }
    }

    public void DoResetHellStatusRequest()
    {
        mSocketManager.PushMessage(33, 3, null);
    }

    /// <summary>
    /// Unlike the other handlers, a failed result is also reported, as InitBreakHellFalseResult
    /// with null data.
    /// </summary>
    private void OnInitBreakHell(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result, false))
        {
            HellBattleVO vo = ObjectHelper.Get<HellBattleVO>(response);
            mFloor = 0;
            NotifyAnObserver("InitBreakHellResult", vo);
        }
        else
        {
            NotifyAnObserver("InitBreakHellFalseResult", null);
        }
    }

    public void DoInitBreakHellRequest()
    {
        mSocketManager.PushMessage(33, 4, null);
    }

    private void OnChooseYesterdayAtt(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result, true))
        {
            HellBattleVO vo = ObjectHelper.Get<HellBattleVO>(response);
            NotifyAnObserver("GoToPlay", vo);
        }
    }

    public void DoChooseYesterdayAttRequest(ASObject obj)
    {
        mSocketManager.PushMessage(33, 5, obj);
    }

    /// <summary>
    /// The payload arrives under "data" already typed as BattleFightValue, and only result 1 is
    /// handled. Silver is cached for HellBattleRewardController, the hell reward goes to observers,
    /// and a win raises mFloor by one. The status refresh that follows then rechecks the floor
    /// limit in OnGetHellBattle.
    /// </summary>
    private void OnStartBreakHell(ASObject response, ASObject request)
    {
        BattleFightValue vo = response["data"] as BattleFightValue;
        if (vo.actionResult.result == 1)
        {
            mSilver = vo.silver;
            NotifyAnObserver("StartBreakHellResult", vo.hellreward);
            
            if (vo.win == 1)
            {
                mFloor++;
            }

            DoGetHellBattleRequest();
        }
    }

    private void OnOpenHellStoreCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            HellStoreValue vo = ObjectHelper.Get<HellStoreValue>(response);
            if (vo.fcount > 0)
            {
                NotifyAnObserver("OPEN_HELL_STORE_SUCCEED", true);
            }
            else
            {
                NotifyAnObserver("OPEN_HELL_STORE_SUCCEED", false);
            }
        }
    }

    /// <summary>
    /// The fight starts through BattleModel rather than a socket push, and obj must hold a boxed
    /// int under "type_level". Both temporary observers are removed by whichever of BattleStart or
    /// BattleError fires, so repeated starts do not stack them.
    /// </summary>
    public void DoStartBreakHellRequest(ASObject obj)
    {
        mBattleModel.AddObserver("BattleStart", OnAttackBoss);
        mBattleModel.AddObserver("BattleError", OnAttackError);
        int type_level = (int)obj["type_level"];
        mBattleModel.StartHellBattle(type_level);
    }

    private void OnAttackBoss(object data)
    {
        mBattleModel.RemoveObserver("BattleStart", OnAttackBoss);
        mBattleModel.RemoveObserver("BattleError", OnAttackError);
    }

    private void OnAttackError(object data)
    {
        mBattleModel.RemoveObserver("BattleStart", OnAttackBoss);
        mBattleModel.RemoveObserver("BattleError", OnAttackError);
    }

    private void OnAddCurAtt(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result, true))
        {
            HellBattleVO vo = ObjectHelper.Get<HellBattleVO>(response);
            NotifyAnObserver("GoToPlay", vo);
        }
    }

    public void DoAddCurAttRequest(ASObject obj)
    {
        mSocketManager.PushMessage(33, 7, obj);
    }

    /// <summary>
    /// This class never writes this value; HellBattleRewardController reads it as the XmlHellArmy
    /// key for the stage reward text.
    /// </summary>
    public int HellId
    {
        get { return mHellId; }
        set { mHellId = value; }
    }

    public int Silver
    {
        get { return mSilver; }
        set { mSilver = value; }
    }
}
