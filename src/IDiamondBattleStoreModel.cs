/// <summary>
/// An IModel contract of three void methods; the refresh call's from argument defaults to 0.
/// </summary>
public interface IDiamondBattleStoreModel : IModel
{
    void DoOpenDiamondShopRequest();
    void DoFlashDiamondStoreRequest(int from = 0);
    void DoBuyDiamondStoreRequest(int sid, int id);
}
