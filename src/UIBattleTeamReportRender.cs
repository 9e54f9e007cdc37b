/*
 * Shows one round of a team battle: a win or lose marker from winSide, plus the first two users as
 * attacker and defender heads when the round has at least two. Check sends the round's battle key
 * to the list's handler as CheckReport, which UIBattleTeamReport turns into a report battle.
 */
using UnityEngine;

/// <summary>
/// 対決報告
/// </summary>
public class UIBattleTeamReportRender : UIItemRenderer
{
    private UISprite mResult;
    private UIBattleTeamHeadRender mAttacker;
    private UIBattleTeamHeadRender mDefender;

    protected override void Start()
    {
        mResult = UnityHelper.GetSprite(transform, "Result");
        mAttacker = UnityHelper.Get<UIBattleTeamHeadRender>(transform, "Attacker");
        mDefender = UnityHelper.Get<UIBattleTeamHeadRender>(transform, "Defender");

        UIButton check = UnityHelper.GetButton(transform, "Check");
        EventDelegate.Add(check.onClick, OnClickCheck);
        base.Start();
    }

    protected override void CommitData()
    {
        BattleTeamRoundValue val = mData as BattleTeamRoundValue;

        if (val != null)
        {
            // Any winSide other than 1 shows lose.
            mResult.spriteName = val.winSide == 1? "win" : "lose";

            if (val.userinfo.Length > 1)
            {
                mAttacker.Data = val.userinfo[0];
                mDefender.Data = val.userinfo[1];
            }
        }
    }

    private void OnClickCheck()
    {
        BattleTeamRoundValue val = mData as BattleTeamRoundValue;

        if (val != null)
        {
            if (eventHandler != null)
            {
                eventHandler("CheckReport", val.battleKey);
            }
        }
    }
}
