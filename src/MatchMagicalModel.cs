/*
 * Wraps socket commands 1–8 of group 21 for the tournament. Each Do...Request method pushes its
 * command, and the callback registered for that command checks the action result before acting. On
 * success, most callbacks notify observers. Sign-up and hero replacement instead show an alert and
 * re-request the info, so observers receive a fresh "getMatchMagicalResult". Creation opens the
 * "MatchMagical" module. The latest situation list and left time are kept for readers.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 钻石竞技(比武大会)数据仓库
/// </summary>
public class MatchMagicalModel : Model
{


    private List<MagicBattleReviseVO> mMagicBattleReviseVO;
    /// <summary>
    /// Only set through Gcum and only read in the worship success message.
    /// </summary>
    private int mGcum;
    private SocketManager mSocketManager;
    public string Name;//英雄名字
    public int Sliver;//银币
    public int MoneyBack;//金判分红
    /// <summary>
    /// Written by each situation reply and also exposed through LeftTiem.
    /// </summary>
    public int mLeftTime;

    public MatchMagicalModel()
    {
        mSocketManager = SocketManager.GetInstance();
        // Each command number pairs with one Do...Request method below.
        mSocketManager.RegisterCallback(21, 1, OnGetMatchMagical, true);
        mSocketManager.RegisterCallback(21, 2, OnMagicSginUp, true);
        mSocketManager.RegisterCallback(21, 3, OnReplaceMagicHero, true);
        mSocketManager.RegisterCallback(21, 4, OnMagicBattleRevise, true);
        mSocketManager.RegisterCallback(21, 5, OnCheerBattle, true);
        mSocketManager.RegisterCallback(21, 6, OnMatchMyGame, true);
        mSocketManager.RegisterCallback(21, 7, OnWorshipChamp, true);
        mSocketManager.RegisterCallback(21, 8, OnCreatMatchMagical, true);
        mMagicBattleReviseVO = new List<MagicBattleReviseVO>();
    }

    #region 创建钻石竞技(比武大会)
    private void OnCreatMatchMagical(ASObject response, ASObject request)
    {
        if(ActionResult.Check(response)){
            ModuleManager.Show("MatchMagical");
        }
    }
    public void DoCreatMatchMagicalRequest()
    {
        mSocketManager.PushMessage(21, 8);
    }
    #endregion

    #region 获取钻石竞技(比武大会)信息
    private void OnGetMatchMagical(ASObject response, ASObject request)
    {
        // Reads the sign status, champion lists, worship list, last champion and left time into
        // one VO for the observer.
        if (ActionResult.Check(response["actionResult"]))
        {
            var vo = new MatchMagicalVO();
            vo.sign_status = (int) response["sign_status"];
            vo.wchamp = response["wchamp"].Get<List<MatchMagicalWchamp>>();
            vo.worship = response["worship"].Get<List<int>>();
            vo.last_champ = response["last_champ"].Get<MatchMagicalLastChamp>();
            vo.lefttime = (int)response["lefttime"];
            NotifyAnObserver("getMatchMagicalResult", vo);
        }
    }

    public void DoGetMatchMagicalRequest()
    {
        mSocketManager.PushMessage(21, 1);
    }
    #endregion

    #region 报名钻石竞技(比武大会)
    private void OnMagicSginUp(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            LabelAlert.Show("報名成功");
            DoGetMatchMagicalRequest();
        }
    }

    public void DoMagicSginUpRequest()
    {
        mSocketManager.PushMessage(21, 2);
    }
    #endregion

    #region 替换钻石竞技(比武大会)武将
    private void OnReplaceMagicHero(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            LabelAlert.Show("更換成功");
            DoGetMatchMagicalRequest();
        }
    }

    public void DoReplaceMagicHeroRequest()
    {
        mSocketManager.PushMessage(21, 3);
    }
    #endregion

    #region 钻石竞技战况
    private void OnMagicBattleRevise(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            // The old list is emptied before the field is replaced, so any earlier reference to it
            // reads as empty.
            mMagicBattleReviseVO.Clear();
            mMagicBattleReviseVO = response["listvo"].Get<List<MagicBattleReviseVO>>();
            int lefttime = (int)response["lefttime"];
            mLeftTime = lefttime;
            // Observers receive only the left time and read the list through MagicBattleReviseVO.
            NotifyAnObserver("getMagicBattleReviseResult", lefttime);
        }
    }

    public void DoMagicBattleReviseRequest()
    {
        mSocketManager.PushMessage(21, 4);
    }

    public List<MagicBattleReviseVO> MagicBattleReviseVO
    {
        get { return mMagicBattleReviseVO; }
    }


    #endregion

    #region 钻石竞技助威
    private void OnCheerBattle(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            NotifyAnObserver("cheerBattleResult", null);
        }
    }

    public void DoCheerBattleRequest(ASObject obj)
    {
        mSocketManager.PushMessage(21, 5, obj);
    }
    #endregion
    #region 我的比赛
    private void OnMatchMyGame(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            var list = response["listvo"].Get<List<MatchMagicalMyGameVO>>();
            NotifyAnObserver("matchMyGameResult", list);
        }
    }

    public void DoMatchMyGameRequest()
    {
        mSocketManager.PushMessage(21, 6);
    }
    #endregion
    #region 钻石竞技(比武大会)膜拜
    private void OnWorshipChamp(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, false))
        {
            // Gcum must be set before the request for the message to show the right amount.
            LabelAlert.Show("膜拜成功，恭喜獲得" + mGcum + "體力值");
            NotifyAnObserver("worshipChampResult", null);
        }
        else
        {
            // On failure, the server's message is shown only when the status is 0.
            var result = response.Get<ActionResult>();
            if(result.status == 0){
                LabelAlert.Show(result.msg);
            }
        }
    }
    public void DoWorshipChampRequest(ASObject obj)
    {
        mSocketManager.PushMessage(21, 7, obj);
    }
    #endregion

    public int Gcum
    {
        get { return mGcum; }
        set { mGcum = value; }
    }

    /// <summary>
    /// Returns the same value as the public mLeftTime field.
    /// </summary>
    public int LeftTiem
    {
        get { return mLeftTime; }
    }
}
