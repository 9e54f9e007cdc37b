/// <summary>
/// Limited offer after a tower or dungeon run, on socket module 25 (19 offer, 20 buy). type is the
/// source: 1 tower, 2 dungeon.
/// </summary>
public class LimitShopModel : Model, IModel, ILimitShopModel
{
    /// <summary>
    /// The shared socket manager; both commands of module 25 are sent and answered through it.
    /// </summary>
    private SocketManager mSocket;
    /// <summary>
    /// This is null until the first successful offer reply, and each later successful reply
    /// replaces it.
    /// </summary>
    private LimitShopValue mData;

    /// <summary>
    /// Both reply handlers are registered here, so replies to DoGetLimitShop and DoBuyShopGoods
    /// reach this model.
    /// </summary>
    public LimitShopModel()
    {
        mSocket = SocketManager.GetInstance();
        mSocket.RegisterCallback(25, 19, GetLimitShopCallback, true);
        mSocket.RegisterCallback(25, 20, BuyShopGoodsCallback, true);
    }

    public LimitShopValue Data
    {
        get
        {
            return mData;
        }
    }

    private void GetLimitShopCallback(ASObject response, ASObject request)
    {
        // A reply that fails this check leaves mData unchanged and notifies no observer.
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mData = ObjectHelper.Get<LimitShopValue>(response);
            NotifyAnObserver(LimitShopEventType.GET_LIMIT_SHOP_SUCCEED, mData);
        }
    }

    public void DoGetLimitShop(int type)
    {
        ASObject args = new ASObject();
        args["type"] = type;
        mSocket.PushMessage(25, 19, args);
    }

    private void BuyShopGoodsCallback(ASObject response, ASObject request)
    {
        // A successful purchase does not touch mData, so Data keeps showing the offer that was
        // read before buying.
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            NotifyAnObserver(LimitShopEventType.BUY_SHOP_GOODS_SUCCEED, null);
        }
    }

    public void DoBuyShopGoods(int type)
    {
        ASObject args = new ASObject();
        args["type"] = type;
        mSocket.PushMessage(25, 20, args);
    }
}
