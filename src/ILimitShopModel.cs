/// <summary>
/// LimitShopModel implements this contract; both calls take the offer's source type.
/// </summary>
public interface ILimitShopModel : IModel
{
    LimitShopValue Data { get; }
    void DoGetLimitShop(int type);
    void DoBuyShopGoods(int type);
}
