/// <summary>
/// Spirit draws on socket module 6 (1 list, 2 draw, 3 summon, 4 summon item purchase, 5 exchange
/// list, 7 exchange, 8 strengthen); module 6 command 6 is the bag list that GlobalModel reads.
/// </summary>
public class GenuineModel : Model, IModel
{
    private SocketManager mSocketManager;
    private GenuineVO mGenuineVO;
    private bool mInvalidate;
    private int mOpenType;

    public GenuineModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(6, 1, GetGenuineListCallback, true);
        mSocketManager.RegisterCallback(6, 2, StartGenuineCallback, true);
        mSocketManager.RegisterCallback(6, 3, CallGenuineCallback, true);
        mSocketManager.RegisterCallback(6, 4, QuickEnergyCallback, true);
        mSocketManager.RegisterCallback(6, 5, OpenChangeEnergyCallback, true);
        mSocketManager.RegisterCallback(6, 7, ChangeEnergyCallback, true);
        mSocketManager.RegisterCallback(6, 8, StrengthenGenuineCallback, true);
    }

    /// <summary>
    /// The draw state from the last list reply: cur_star, gold, status and the drawn items.
    /// </summary>
    public GenuineVO GenuineVO
    {
        get
        {
            return mGenuineVO;
        }
    }

    /// <summary>
    /// True after a list reply, false after a draw or summon: the draw tab reloads from GenuineVO
    /// only while no result has been appended on screen since.
    /// </summary>
    public bool Invalidate
    {
        get
        {
            return mInvalidate;
        }
    }

    /// <summary>
    /// Tab the screen opens on: 0 draw, 1 shop, 2 bag.
    /// </summary>
    public int OpenType
    {
        get
        {
            return mOpenType;
        }
        set
        {
            mOpenType = value;
        }
    }

    private void GetGenuineListCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mGenuineVO = ObjectHelper.Get<GenuineVO>(response);
            mInvalidate = true;
            NotifyAnObserver(GenuineEventType.GET_GENUINE_LIST_RESULT, mGenuineVO);
        }
    }

    public void DoGetGenuineListRequest()
    {
        mSocketManager.PushMessage(6, 1, null);
    }

    private void StartGenuineCallback(ASObject response, ASObject request)
    {
        GenuineVO vo = GetDrawResult(response);
        if (vo != null)
        {
            NotifyAnObserver(GenuineEventType.START_GENUINE_RESULT, vo);
        }
        else
        {
            NotifyAnObserver(GenuineEventType.BTN_RESULT, null);
        }
    }

    /// <summary>
    /// args: num, the count of draws (1 or 10).
    /// </summary>
    public void DoStartGenuineRequest(ASObject args)
    {
        mSocketManager.PushMessage(6, 2, args);
    }

    private void CallGenuineCallback(ASObject response, ASObject request)
    {
        GenuineVO vo = GetDrawResult(response);
        if (vo != null)
        {
            NotifyAnObserver(GenuineEventType.CALL_GENUINE_RESULT, vo);
        }
        else
        {
            NotifyAnObserver(GenuineEventType.BTN_RESULT, null);
        }
    }

    public void DoCallGenuineRequest()
    {
        mSocketManager.PushMessage(6, 3, null);
    }

    /// <summary>
    /// A draw or summon reply holds the new items in listvo and the star reached in cur_star;
    /// the star is kept so a later reload shows the same ball. Null on failure.
    /// </summary>
    private GenuineVO GetDrawResult(ASObject response)
    {
        if (!ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            return null;
        }
        GenuineVO vo = ObjectHelper.Get<GenuineVO>(response);
        if (mGenuineVO != null)
        {
            mGenuineVO.cur_star = vo.cur_star;
        }
        mInvalidate = false;
        return vo;
    }

    private void QuickEnergyCallback(ASObject response, ASObject request)
    {
        ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL);
        NotifyAnObserver(GenuineEventType.BTN_RESULT, null);
    }

    public void DoQuickEnergyRequest()
    {
        mSocketManager.PushMessage(6, 4, null);
    }

    private void OpenChangeEnergyCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            GenuineVO vo = ObjectHelper.Get<GenuineVO>(response);
            NotifyAnObserver(GenuineEventType.OPEN_CHANGE_ENERGY_RESULT, vo);
        }
    }

    public void DoOpenChangeEnergyRequest()
    {
        mSocketManager.PushMessage(6, 5, null);
    }

    /// <summary>
    /// The item gained arrives through GlobalModel's spirit push; only a failure is shown here.
    /// </summary>
    private void ChangeEnergyCallback(ASObject response, ASObject request)
    {
        ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL);
    }

    /// <summary>
    /// args: item_id of the shop entry to exchange.
    /// </summary>
    public void DoChangeEnergyRequest(ASObject args)
    {
        mSocketManager.PushMessage(6, 7, args);
    }

    /// <summary>
    /// The upgraded item and the fed ones arrive through GlobalModel's spirit push
    /// ("UpdateGenuine"), which the strengthen popup observes; only a failure is shown here.
    /// </summary>
    private void StrengthenGenuineCallback(ASObject response, ASObject request)
    {
        ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL);
    }

    /// <summary>
    /// args: etid of the item to upgrade, ids the etids of the items fed to it, joined by ','.
    /// </summary>
    public void DoStrengthenGenuineRequest(ASObject args)
    {
        mSocketManager.PushMessage(6, 8, args);
    }
}
