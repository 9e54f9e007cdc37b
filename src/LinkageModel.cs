/*
 * Client-side store of the player's combo skills, kept in sync with the server over SocketManager.
 * Message group 37 pairs the requests with their callbacks: sub-id 1 for DoInitialize, 2 for
 * DoSetup and 3 for DoStrengthen. Each callback updates mLinkages and then notifies observers by
 * event name. The getters turn that list into views for the screen: slot cells, a picker list and
 * a strengthen list.
 */
using System.Collections.Generic;

public class LinkageModel : Model, ILinkageModel
{
    /// <summary>
    /// Null until the first initialization reply arrives. Updates change the entries in place, so
    /// cells and list items that hold these objects see the new lv, pos and st values.
    /// </summary>
    private List<LinkageValue> mLinkages;

    private SocketManager mSocket;

    public LinkageModel()
    {
        mSocket = SocketManager.GetInstance();
        mSocket.RegisterCallback(37, 1, InitializeCallback, true);
        mSocket.RegisterCallback(37, 2, SetupCallback, true);
        mSocket.RegisterCallback(37, 3, StrengthenCallback, true);
    }

    /// <summary>
    /// Player level needed for each slot, indexed by pos - 1. GetLinkageCell throws for a pos
    /// outside 1 to 3.
    /// </summary>
    private static int[] OpenLV = { 0, 30, 40 };

    /// <summary>
    /// Sorts by pos in descending order, then by id in ascending order. For example, entries with
    /// (pos, id) of (0, 5), (2, 9) and (0, 3) end up ordered as (2, 9), (0, 3), (0, 5).
    /// </summary>
    private static int Comparer(object objA, object objB)
    {
        LinkageValue itemA = objA as LinkageValue;
        LinkageValue itemB = objB as LinkageValue;
        int res = itemB.pos.CompareTo(itemA.pos);
        if (res == 0)
        {
            res = itemA.id.CompareTo(itemB.id);
        }
        return res;
    }

    private void InitializeCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mLinkages = ObjectHelper.Get<List<LinkageValue>>(response["list"]);
            mLinkages.Sort(Comparer);
            // The event name "InitSucced" must match the name the controller subscribes with.
            NotifyAnObserver("InitSucced", null);
        }
    }

    private void SetupCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        // The server message is shown whatever the result. The list is only applied and observers
        // only notified when result is 1.
        LabelAlert.Show(result.msg, null);
        if (result.result == 1)
        {
            List<LinkageValue> list = ObjectHelper.Get<List<LinkageValue>>(response["list"]);
            for (int i = 0; i < list.Count; i++)
            {
                UpdateLinkage(list[i]);
            }
            NotifyAnObserver("SetupSucceed", list);
        }
    }

    private void StrengthenCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            List<LinkageValue> list = ObjectHelper.Get<List<LinkageValue>>(response["list"]);
            for (int i = 0; i < list.Count; i++)
            {
                UpdateLinkage(list[i]);
            }
            NotifyAnObserver("StrengthenSucceed", list);
        }
    }

    /// <summary>
    /// Copies lv, pos and st onto every cached entry with the same id. Ids absent from the cache
    /// are ignored.
    /// </summary>
    private void UpdateLinkage(LinkageValue data)
    {
        for (int i = 0; i < mLinkages.Count; i++)
        {
            if (mLinkages[i].id == data.id)
            {
                mLinkages[i].lv = data.lv;
                mLinkages[i].pos = data.pos;
                mLinkages[i].st = data.st;
            }
        }
    }

    public void DoInitialize()
    {
        mSocket.PushMessage(37, 1, null);
    }

    public void DoSetup(int id, int pos)
    {
        ASObject obj = new ASObject();
        obj["id"] = id;
        obj["pos"] = pos;
        mSocket.PushMessage(37, 2, obj);
    }

    public void DoStrengthen(int id)
    {
        ASObject obj = new ASObject();
        obj["id"] = id;
        mSocket.PushMessage(37, 3, obj);
    }

    public List<LinkageValue> GetLinkages()
    {
        return mLinkages;
    }

    public ListCollection GetBackupLinkages()
    {
        ListCollection list = new ListCollection();
        if (mLinkages != null)
        {
            for (int i = 0; i < mLinkages.Count; i++)
            {
                if (mLinkages[i].st > 0)
                {
                    list.Add(mLinkages[i]);
                }
            }
        }
        list.Sort(Comparer);
        return list;
    }

    /// <summary>
    /// Every skill gets a list item that carries its own st as its status. The first time a skill's
    /// open_limit target exists with st 0 or below, that target is added right after it with status
    /// -1 and the parent's id. After that, no further targets are inserted.
    /// </summary>
    public ListCollection GetStrengthenLinkages()
    {
        ListCollection list = new ListCollection();
        if (mLinkages != null)
        {
            bool add = false;
            for (int i = 0; i < mLinkages.Count; i++)
            {
                LinkageStrengthenValue item;
                item = new LinkageStrengthenValue();
                item.item = mLinkages[i];
                item.status = mLinkages[i].st;
                list.Add(item);

                if (add)
                {
                    continue;
                }

                XmlLinkage xml = XmlModel.Get<XmlLinkage>(mLinkages[i].id);
                LinkageValue temp = GetLinkageByID(xml.open_limit);
                if (temp == null || temp.st > 0)
                {
                    continue;
                }
                item = new LinkageStrengthenValue();
                item.item = temp;
                item.status = -1;
                item.parent = mLinkages[i].id;
                list.Add(item);
                i++;
                add = true;
            }
        }
        return list;
    }

    public LinkageValue GetLinkageByPos(int pos)
    {
        if (mLinkages == null)
        {
            return null;
        }
        for (int i = 0; i < mLinkages.Count; i++)
        {
            if (mLinkages[i].pos == pos)
            {
                return mLinkages[i];
            }
        }
        return null;
    }

    public LinkageValue GetLinkageByID(int id)
    {
        if (mLinkages == null)
        {
            return null;
        }
        for (int i = 0; i < mLinkages.Count; i++)
        {
            if (mLinkages[i].id == id)
            {
                return mLinkages[i];
            }
        }
        return null;
    }

    public LinkageCellValue GetLinkageCell(int pos)
    {
        UserValue user = GlobalModel.GetUser();
        LinkageCellValue cell = new LinkageCellValue();
        cell.pos      = pos;
        // For example, a level-35 player gets slot 2 unlocked (needs 30) and slot 3 locked (needs
        // 40). The slot's current skill is looked up by pos.
        cell.openLV   = OpenLV[pos - 1];
        cell.isLock   = user.level < OpenLV[pos - 1];
        cell.item = GetLinkageByPos(pos);
        return cell;
    }
}
