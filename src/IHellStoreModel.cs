/// <summary>
/// An IModel contract exposing the store value and its item ListCollection, a selection update, a
/// callback setup and three store calls; the refresh call's from argument defaults to 0.
/// </summary>
public interface IHellStoreModel : IModel
{
    HellStoreValue HellStoreValue { get; }
    ListCollection HellStoreItemCollection { get; }
    void AddHellStoreCallback();
    void UpdateSelected(HellStoreItemValue value);
    void DoOpenHellStore();
    void DoBuyHellStoreItem(int sid, int id);
    void DoRefreshHellStore(int from = 0);
}
