/*
 * Caches the equipped dress and the sorted spare-dress list for the dress screens, and sends
 * set-up, set-down and strengthen requests over the socket. Each Do method pushes a request
 * carrying the dress etid, and the reply arrives at the callback registered for the same pair of
 * numbers in the constructor. A successful reply writes the returned dresses into GlobalModel and
 * notifies observers. Set-up and set-down also drop the caches so the next Get call rebuilds them.
 */
using System;
using System.Collections.Generic;

public class DressModel : Model
{
    private EquipDressValue mSetupDress;

    private ListCollection mBackupDresses;

    private GlobalModel mGlobalModel;

    private SocketManager mSocketManager;

    public DressModel() 
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(3, 10, SetupDressCallback, true);
        mSocketManager.RegisterCallback(3, 11, SetdownDressCallback, true);
        mSocketManager.RegisterCallback(3, 22, StrengthenDressCallback, true);
    }
    
    private void SetupDressCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            
            // The returned list is passed unchanged as the notification data, which
            // DressHouseController reads to update its rows.
            List<EquipDressValue> dresses = ObjectHelper.Get<List<EquipDressValue>>(response["dressList"]); 
            for (int i = 0; i < dresses.Count; i ++)
            {
                mGlobalModel.UpdateEquipDress(dresses[i]);
            }
            Clear();
            NotifyAnObserver(DressEventType.SETUP_SUCCEED, dresses);
            
        }
    }
    
    private void SetdownDressCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            List<EquipDressValue> dresses = ObjectHelper.Get<List<EquipDressValue>>(response["dressList"]);
            for (int i = 0; i < dresses.Count; i++)
            {
                mGlobalModel.UpdateEquipDress(dresses[i]);
            }
            Clear();
            NotifyAnObserver(DressEventType.SETDOWN_SUCCEED, dresses);
        }
    }

    private void StrengthenDressCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            List<EquipDressValue> dresses = ObjectHelper.Get<List<EquipDressValue>>(response["dressList"]);
            EquipDressValue value = null;
            for (int i = 0; i < dresses.Count; i ++)
            {
                // value ends up as the result of the last UpdateEquipDress call, so with several
                // returned dresses only the last is patched into the cached list and sent. An
                // empty list gives null.
                value = mGlobalModel.UpdateEquipDress(dresses[i]);
            }
            if (mBackupDresses != null)
            {
                // Strengthen updates the cached list in place instead of clearing it, so an open
                // list panel keeps its collection.
                mBackupDresses.UpdateItem(value);
            }
            NotifyAnObserver(DressEventType.STRENGTHEN_SUCCEED, value);
        }
    }

    public void DoSetup(int tid)
    {
        ASObject request = new ASObject(); 
        request["etid"] = tid;
        mSocketManager.PushMessage(3, 10, request);
    }

    public void DoSetdown(int tid)
    {
        ASObject request = new ASObject();
        request["etid"] = tid;
        mSocketManager.PushMessage(3, 11, request);
    }

    public void DoStrengthen(int tid)
    {
        ASObject request = new ASObject();
        request["etid"] = tid;
        mSocketManager.PushMessage(3, 22, request);
    }

    public void Clear()
    {
        mSetupDress = null;
        mBackupDresses = null;
    }

    public EquipDressValue GetSetupDress()
    {
        // A null from GlobalModel is not cached, so the next call asks again.
        if (mSetupDress == null)
        {
            mSetupDress = mGlobalModel.GetSetupDress();
        }
        return mSetupDress;
    }

    // the backup dresses used in DressListController (window that appears when you click main dress slot)
    public ListCollection GetBackupDresses()
    {
        if (mBackupDresses == null)
        {
            List<EquipDressValue> list = mGlobalModel.GetBackupDresses();
            // The list is sorted with EquipDressValueComparer before it is wrapped, and it stays
            // cached until Clear.
            list.Sort(EquipDressValueComparer.Instance);
            mBackupDresses = new ListCollection(list);
        }
        return mBackupDresses;
    }
}
