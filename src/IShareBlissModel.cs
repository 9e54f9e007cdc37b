/// <summary>
/// An IModel contract exposing an item ListCollection, an initializer and a reward call by sid.
/// </summary>
public interface IShareBlissModel : IModel
{
    ListCollection ShareBlissItemListCollection { get; }
    void DoInitialize();
    void DoGetReward(int sid);
}
