/// <summary>
/// An IModel contract exposing the shop data, its goods ListCollection, and two calls that each
/// take an ASObject.
/// </summary>
public interface ISundriesShopModel : IModel
{
    SundriesShopValue Data { get; }
    ListCollection SundriessShopGoodsListCollection { get; }
    void DoInitialize(ASObject obj);
    void DoBuyShopGoods(ASObject obj);
}
