/// <summary>
/// An IModel contract of five void methods; three take an ASObject and two take no arguments.
/// </summary>
public interface INewDragonBossBattleModel : IModel
{
    void DoGetDragonDataRequest();
    void DoGetFamilyBossInfoRequest(ASObject obj);
    void DoBeginFamilyDragonFightRequest(ASObject obj);
    void DoGetDragonTopTenRequest(ASObject obj);
    void DoBuyDragonProcRequest();
}
