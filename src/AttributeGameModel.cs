/*
 * Sends the attribute game's requests over the shared socket and turns each reply into an observer
 * notification or a direct UI action. Each Do...Request pushes one opcode on the ATTRIBUTEGAME
 * server type. Its callback, registered in the constructor, checks the ActionResult and then
 * notifies, shows a reward popup or calls DoOpenAttributeViewRequest so the controller gets fresh
 * view state. Battles go through BattleModel, whose observers are attached just before the action
 * request and detached by the start, error and finish handlers.
 */
using System.Collections.Generic;

public class AttributeGameModel : Model, IModel, IAttributeGameModel {
    private SocketManager mSocket;
    private BattleModel mBattleModel;
    /// <summary>
    /// Reply of the last battle action, kept so OnAttackFinish can show its rewards after the
    /// replay.
    /// </summary>
    private AttributeGameBattleVO mRewardList;

    public AttributeGameModel() {
        mSocket = SocketManager.GetInstance();
        // Each of the eight opcodes registered here has one Do...Request sender and one callback
        // in this class.
        mSocket.RegisterCallback((int)CrossSrvType.ATTRIBUTEGAME, (int)AttributeGameOpCode.OPEN_ATTRIBUTE_VIEW, OpenAttributeViewCallback, true);
        mSocket.RegisterCallback((int)CrossSrvType.ATTRIBUTEGAME, (int)AttributeGameOpCode.OPEN_BATTLE_VIEW, OpenBattleViewCallback, true);
        mSocket.RegisterCallback((int)CrossSrvType.ATTRIBUTEGAME, (int)AttributeGameOpCode.BATTLE_ACTION, BattleActionCallback, true);
        mSocket.RegisterCallback((int)CrossSrvType.ATTRIBUTEGAME, (int)AttributeGameOpCode.GET_TREASURE_AWARD, GetTreasureAwardCallback, true);
        mSocket.RegisterCallback((int)CrossSrvType.ATTRIBUTEGAME, (int)AttributeGameOpCode.OPEN_ATTRIBUTE_NATURE, OpenAttributeNatureCallback, true);
        mSocket.RegisterCallback((int)CrossSrvType.ATTRIBUTEGAME, (int)AttributeGameOpCode.ADD_ATTRIBUTE, AddAttributeCallback, true);
        mSocket.RegisterCallback((int)CrossSrvType.ATTRIBUTEGAME, (int)AttributeGameOpCode.GET_SCORE_AWARD, GetScoreAwardCallback, true);
        mSocket.RegisterCallback((int)CrossSrvType.ATTRIBUTEGAME, (int)AttributeGameOpCode.RESET_ATTRIBUTE, ResetAttributeCallback, true);
        mBattleModel = ModelManager.GetModel<BattleModel>() as BattleModel;
    }

    private void OpenAttributeViewCallback(ASObject response, ASObject request) {
        ActionResult mResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        // This check passes (true), unlike the other callbacks which pass (false, true); the whole
        // response is then mapped into AttributeGameViewVO.
        if (ActionResult.Check(mResult, true)) {
            AttributeGameViewVO mVo = ObjectHelper.Get<AttributeGameViewVO>(response);
            NotifyAnObserver(AttributeGameEventType.OPEN_ATTRIBUTE_VIEW_RESULE,mVo);
        }
    }

    public void DoOpenAttributeViewRequest() {
        mSocket.PushMessage((int)CrossSrvType.ATTRIBUTEGAME, (int)AttributeGameOpCode.OPEN_ATTRIBUTE_VIEW, null);
    }

    private void OpenBattleViewCallback(ASObject response, ASObject request) {
        ActionResult mResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(mResult, false, true)) {
            AttributeGameBattleViewVO mVo = ObjectHelper.Get<AttributeGameBattleViewVO>(response);
            NotifyAnObserver(AttributeGameEventType.OPEN_BATTLE_VIEW_RESULT, mVo);
        }
    }

    public void DoOpenBattleViewRequest(ASObject obj) {
        mSocket.PushMessage((int)CrossSrvType.ATTRIBUTEGAME, (int)AttributeGameOpCode.OPEN_BATTLE_VIEW, obj);
    }

    /// <summary>
    /// On success it starts the replay from battle_key, stores the reply for OnAttackFinish and
    /// refreshes the view on a win. A failed check calls OnAttackError so the three observers added
    /// by DoBattleActionRequest are removed.
    /// </summary>
    private void BattleActionCallback(ASObject response, ASObject request) {
        ActionResult mResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(mResult, false, true)) {
            AttributeGameBattleVO mVo = ObjectHelper.Get<AttributeGameBattleVO>(response["info"]);
            mBattleModel.StartReportBattle(mVo.battle_key);
            mRewardList = mVo;
            if(mVo.win_flag == 1){
               DoOpenAttributeViewRequest();
            }
        } else {
            OnAttackError(null);
        }
    }

    /// <summary>
    /// Observers are attached before the message is sent, so BattleModel events from this action
    /// reach the handlers below.
    /// </summary>
    public void DoBattleActionRequest(ASObject obj) {
        mBattleModel.AddObserver("BattleStart", OnAttackBoss);
        mBattleModel.AddObserver("BattleError", OnAttackError);
        mBattleModel.AddObserver("BattleFinish", OnAttackFinish);
        mSocket.PushMessage((int)CrossSrvType.ATTRIBUTEGAME, (int)AttributeGameOpCode.BATTLE_ACTION, obj);
    }

    /// <summary>
    /// Detaches only itself, as OnAttackBoss already removed start and error, and shows the stored
    /// rewards only when win_flag is 1.
    /// </summary>
    private void OnAttackFinish(object data) {
        mBattleModel.RemoveObserver("BattleFinish", OnAttackFinish);
        if (mRewardList.win_flag == 1) {
            RewardPopup.Show(mRewardList.reward_info, null, string.Empty, 0, string.Empty);
        }
    }

    private void OnAttackBoss(object data) {
        mBattleModel.RemoveObserver("BattleStart", OnAttackBoss);
        mBattleModel.RemoveObserver("BattleError", OnAttackError);
    }

    /// <summary>
    /// Removes all three battle observers; used both for a BattleError event and for a rejected
    /// action reply.
    /// </summary>
    private void OnAttackError(object data) {
        mBattleModel.RemoveObserver("BattleStart", OnAttackBoss);
        mBattleModel.RemoveObserver("BattleError", OnAttackError);
        mBattleModel.RemoveObserver("BattleFinish", OnAttackFinish);
    }

    private void GetTreasureAwardCallback(ASObject response, ASObject request) {
        ActionResult mResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(mResult, false, true)) {
            // Treasure and score claims each return one ResourceValue in "info", wrapped in a
            // one-item list for RewardPopup before the view refresh.
            ResourceValue mValue = ObjectHelper.Get<ResourceValue>(response["info"]);
            List<ResourceValue> mList = new List<ResourceValue>();
            mList.Add(mValue);
            RewardPopup.Show(mList);
            DoOpenAttributeViewRequest();
        }
    }

    public void DoGetTreasureAwardRequest(ASObject obj) {
        mSocket.PushMessage((int)CrossSrvType.ATTRIBUTEGAME, (int)AttributeGameOpCode.GET_TREASURE_AWARD, obj);
    }

    private void OpenAttributeNatureCallback(ASObject response, ASObject request) {
        ActionResult mResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(mResult, false, true)) {
            AttributeListVO mVo = ObjectHelper.Get<AttributeListVO>(response);
            NotifyAnObserver(AttributeGameEventType.OPEN_ATTRIBUTE_NATURE_RESULT, mVo);
        }
    }

    public void DoOpenAttributeNatureRequest(ASObject obj) {
        mSocket.PushMessage((int)CrossSrvType.ATTRIBUTEGAME, (int)AttributeGameOpCode.OPEN_ATTRIBUTE_NATURE, obj);
    }

    private void AddAttributeCallback(ASObject response, ASObject request) {
        // Add-attribute and reset replies read the ActionResult from the whole response rather
        // than its "actionResult" field.
        ActionResult mResult = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(mResult, false, true)) {
            // The notification makes the controller re-fetch the nature list, while the refresh
            // that follows updates the route map.
            NotifyAnObserver(AttributeGameEventType.ADD_ATTRIBUTE_RESULT, null);
            DoOpenAttributeViewRequest();
        }
    }

    public void DoAddAttributeRequest(ASObject obj) {
        mSocket.PushMessage((int)CrossSrvType.ATTRIBUTEGAME, (int)AttributeGameOpCode.ADD_ATTRIBUTE, obj);
    }

    private void GetScoreAwardCallback(ASObject response, ASObject request) {
        ActionResult mResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(mResult, false, true)) {
            ResourceValue mValue = ObjectHelper.Get<ResourceValue>(response["info"]);
            List<ResourceValue> mList = new List<ResourceValue>();
            mList.Add(mValue);
            RewardPopup.Show(mList);
            DoOpenAttributeViewRequest();
        }
    }

    public void DoGetScoreAwardRequest(ASObject obj) {
        mSocket.PushMessage((int)CrossSrvType.ATTRIBUTEGAME, (int)AttributeGameOpCode.GET_SCORE_AWARD, obj);
    }

    private void ResetAttributeCallback(ASObject response, ASObject request) {
        ActionResult mResult = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(mResult, false, true)) {
            DoOpenAttributeViewRequest();
        }
    }

    public void DoResetAttributeRequest() {
        mSocket.PushMessage((int)CrossSrvType.ATTRIBUTEGAME, (int)AttributeGameOpCode.RESET_ATTRIBUTE, null);
    }
}
