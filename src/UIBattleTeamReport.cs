/*
 * Lists team-battle rounds. The layout renders each entry of the ListCollection data with
 * BattleTeamReportRender. A CheckReport event from a row starts a report battle through the battle
 * model, using the row's battle key. Close destroys the panel.
 */
using UnityEngine;

/// <summary>
/// 対決報告
/// </summary>
public class UIBattleTeamReport : UIScriptBehaviour
{
    private UIListLayout mLayout;

    protected override void Start()
    {
        mLayout = UnityHelper.Get<UIListLayout>(transform, "ScrollView/Layout");

        mLayout.ItemRenderer = AssetManager.LoadAtModule("BattleTeamReportRender", "BattleTeam");
        mLayout.EventHandler = onCheckReport;

        UIButton close = UnityHelper.GetButton(transform, "Close");

        EventDelegate.Add(close.onClick, OnClickClose);

        base.Start();
    }

    protected override void CommitData()
    {
        mLayout.DataProvider = mData as ListCollection;
    }

    void onCheckReport(string type, object args)
    {
        if (type == "CheckReport")
        {
            BattleModel model = ModelManager.GetModel<BattleModel>();
            model.StartReportBattle(args as string);
        }
    }

    private void OnClickClose()
    {
        Destroy(gameObject);
    }
}
