/// <summary>
/// An IModel contract of seven void methods; the first three take no arguments, and the other four
/// take an ASObject.
/// </summary>
public interface IDiamondBattleModel : IModel
{
    void DoGetDiamondBattleInfoRequest();
    void DoDriverRewardRequest();
    void DoCurrentRewardRequest();
    void DoMatchBattleRequest(ASObject obj);
    void DoOpenRankRequest(ASObject obj);
    void DoOpenMiningInfoRequest(ASObject obj);
    void DoSendDiamondRequest(ASObject obj);
}
