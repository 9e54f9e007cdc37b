/*
 * Talks to the server about forging and keeps the resulting state. DoInitialize and DoForgeEquip
 * send messages (3, 33) and (3, 34) with an etid, and the constructor registers matching
 * callbacks. A successful reply is parsed into ForgeEquipBaseValue, stored as Data and sent to
 * observers. IsCanLoop becomes false when a forge reply fails or reports evolve_exp 0.
 * GetEquipsList filters the player's equipment down to items with an evolve_id above zero.
 */
using System;
using System.Collections.Generic;

public class ForgeEquipModel : Model, IModel, IForgeEquipModel
{
    private SocketManager mSocket;
    private GlobalModel mGlobalModel;
    private bool isSelectedEquip;
    private EquipValue selectedEquip;
    private ForgeEquipBaseValue mData;

    /// <summary>
    /// Starts true and is rewritten on every forge reply.
    /// </summary>
    private bool mIsCanLoop = true;

    #region 初始化
    public ForgeEquipModel()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mSocket = SocketManager.GetInstance();
        // Gives SelectedEquip a non-null default before any choice.
        selectedEquip = new EquipValue();

        mSocket.RegisterCallback(3, 33, InitCallback, true);
        mSocket.RegisterCallback(3, 34, ForgeEquipCallback, true);
    }
    #endregion

    #region 私有方法
    /// <summary>
    /// A failed result leaves Data unchanged and notifies nobody.
    /// </summary>
    private void InitCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mData = ObjectHelper.Get<ForgeEquipBaseValue>(response);
            NotifyAnObserver(ForgeEquipEventType.INIT_SUCCEED, mData);
        }
    }

    /// <summary>
    /// mIsCanLoop is updated only after observers have received FORGE_EQUIP_SUCCEED.
    /// </summary>
    private void ForgeEquipCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mData = ObjectHelper.Get<ForgeEquipBaseValue>(response);
            NotifyAnObserver(ForgeEquipEventType.FORGE_EQUIP_SUCCEED, mData);
            // evolve_exp 0 stops further looping; any other value allows it.
            if (mData.item_evolve.evolve_exp == 0)
            {
                mIsCanLoop = false;
            }
            else
            {
                mIsCanLoop = true;
            }
        }
        else
        {
            mIsCanLoop = false;
        }
    }

    /// <summary>
    /// Builds a new collection on each call. It keeps equipment whose XmlItemArm has an evolve_id
    /// above zero and sorts it with EquipComparer.
    /// </summary>
    public ListCollection GetEquipsList()
    {
        List<EquipValue> equips = mGlobalModel.Equips;
        ListCollection collection = new ListCollection();

        for (int i = 0; i < equips.Count; i++)
        {
            XmlItemArm xmlArm = XmlModel.Get<XmlItemArm>(equips[i].item_id);
            if (xmlArm.evolve_id > 0)
            {
                collection.Add(equips[i]);
            }
        }
        collection.Sort(EquipComparer.Instance);

        return collection;
    }
    #endregion

    #region 公有方法
    /// <summary>
    /// Each read rebuilds and re-sorts the list through GetEquipsList.
    /// </summary>
    public ListCollection EquipsListCollection
    {
        get
        {
            return GetEquipsList();
        }
    }

    /// <summary>
    /// Only sends the request; the reply arrives in InitCallback.
    /// </summary>
    public void DoInitialize(Int32 etid)
    {
        ASObject request = new ASObject();
        request["etid"] = etid;
        mSocket.PushMessage(3, 33, request);
    }

    public void DoForgeEquip(Int32 etid)
    {
        ASObject request = new ASObject();
        request["etid"] = etid;
        mSocket.PushMessage(3, 34, request);
    }

    public EquipValue SelectedEquip
    {
        get
        {
            return selectedEquip;
        }
        set
        {
            selectedEquip = value;
        }
    }

    public bool IsSelectedEquip
    {
        get
        {
            return isSelectedEquip;
        }
        set
        {
            isSelectedEquip = value;
        }
    }

    public bool IsCanLoop
    {
        get
        {
            return mIsCanLoop;
        }
        set
        {
            mIsCanLoop = value;
        }
    }

    /// <summary>
    /// Null until the first successful reply.
    /// </summary>
    public ForgeEquipBaseValue Data
    {
        get
        {
            return mData;
        }
    }
    #endregion
}
