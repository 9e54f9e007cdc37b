

/// <summary>
/// 回放model
/// </summary>
public class ReportModel : Model
{
    /// <summary>
    /// 回放
    /// </summary>
    /// <param name="key"></param>
    public void DoReport(string key)
    {
        // Only hands the key to the battle model, which does the replay itself.
        BattleModel battle = ModelManager.GetModel<BattleModel>();
        battle.StartReportBattle(key);
    }
}
