/*
 * Holds the client state for treasure gem inlay and gambling and exchanges messages with the
 * server through SocketManager. Each Do method pushes a message with module 3 and a command from
 * 42 to 45. The callback registered for the same pair in the constructor parses the reply, updates
 * GlobalModel or BagModel, and notifies observers by name. The selected treasure's slot list and
 * the refining value CuilianZhi live here, and the two stone-list builders reuse one
 * ListCollection instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreasureStoneModel : Model,IModel, ITreasureStoneModel
{
    GlobalModel mGlobalModel = null;
    SocketManager mSocket = null;
    BagModel mBagModel = null;
    TreasureValue mSelectedTreasure = null;
    List<TreasureStoneInsertValue> mListTreasureStoneInsertValue = null;
    /// <summary>
    /// Shared by GetTreasureStoneList and GetGambleStoneList: each call clears and refills it, so a
    /// collection returned earlier changes whenever either one is called again.
    /// </summary>
    ListCollection mTtreasureStonesList = null;
    List<XmlGemExchange> mStoreStones = null;

    bool mIsSelectedTreasure = false;
    int mCuilianZhi = 0;
    bool mIsGambling = false;

    public TreasureStoneModel ()
	{
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mBagModel = ModelManager.GetModel<BagModel>();
        mSocket = SocketManager.GetInstance();

        // Each Do method below sends on the module/command pair registered here for its reply.
        mSocket.RegisterCallback(3, 42, TreasureInsertCallback, true);
        mSocket.RegisterCallback(3, 43, GetGambleInitCallback, true);
        mSocket.RegisterCallback(3, 44, GambleStoneCallback, true);
        mSocket.RegisterCallback(3, 45, StoneExchangeCallback, true);
        mListTreasureStoneInsertValue = new List<TreasureStoneInsertValue>();
        mTtreasureStonesList = new ListCollection();
        mStoreStones = XmlModel.GetAll<XmlGemExchange>();
	}

    void TreasureInsertCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
            LabelAlert.Show(result.msg);

            // The reply carries the treasure's stones; only the one at the requested slot is
            // passed on, and the controller writes it into its remembered slot.
            List<TreasureStoneValue> ret = ObjectHelper.Get<List<TreasureStoneValue>>(response["listvo"]);
            mGlobalModel.UpdateTreasureStone(ret);
            int pos = (int)request["pos"];
            foreach (TreasureStoneValue value in ret)
            {
                if (value.position == pos)
                {
                    NotifyAnObserver("DO_INSERT_STONE_SUCCEEED", value);
                }
            }
        }
    }

    void GetGambleInitCallback(ASObject response, ASObject request)
    {
        // Here the whole response is read as the ActionResult, and its exp becomes the refining
        // value.
        if (ActionResult.Check(response, ActionResult.Type.LABEL))
        {
            ActionResult result = ObjectHelper.Get<ActionResult>(response);
            mCuilianZhi = result.exp;
        }
    }

    void GambleStoneCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            TreasureGambleValue value = ObjectHelper.Get<TreasureGambleValue>(response);
            // culianzhi is the change in refining value: 100 before and 130 after gives 30. The
            // stored value is then replaced.
            value.culianzhi = value.actionResult.exp - mCuilianZhi;
            mCuilianZhi = value.actionResult.exp;
            NotifyAnObserver("GAMBLE_STONE_SUCCEED", value);
        }
        else
        {
            // A rejected draw clears the busy flag here, because no spin will run to clear it.
            mIsGambling = false;
        }
    }

    void StoneExchangeCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
            mCuilianZhi = result.exp;
            List<ResourceValue> list = ObjectHelper.Get<List<ResourceValue>>(response["listvo"]);
            // Each returned resource is used at once through the bag model, by the etid of the
            // matching global item.
            for (int i = 0; i < list.Count; i++ )
            {
                DirectValue directValue = mGlobalModel.GetDirectByID(list[i].id);
                mBagModel.DoUseDirect(directValue.etid, list[i].num);
            }

            NotifyAnObserver("STONE_EXCHANGE_SUCCEED", mCuilianZhi);
        }
    }

    /// <summary>
    /// Builds a new collection on each call from the global treasures with quality 4 or more and
    /// minor_type 5 or 6, sorted by TreasureComparer.
    /// </summary>
    public ListCollection GetTreasuresList()
    {
        List<TreasureValue> ret = mGlobalModel.Treasures;
        ListCollection treasures = new ListCollection();
        for (int i = 0; i < ret.Count; i++)
        {
            XmlItemTreasure itemTreasure = XmlModel.Get<XmlItemTreasure>(ret[i].item_id);
            if (itemTreasure.quality >= 4)
            {
                if(itemTreasure.minor_type == 5 || itemTreasure.minor_type == 6)
                treasures.Add(ret[i]);
            }
        }
        treasures.Sort(TreasureComparer.Instance);
        return treasures;
    }

    public TreasureValue SelectedTreasure
    {
        get { return mSelectedTreasure; }
        set { mSelectedTreasure = value; }
    }

    public bool IsSelectedTreasure
    {
        get { return mIsSelectedTreasure; }
        set { mIsSelectedTreasure = value; }
    }

    public ListCollection TreasureListCollection
    {
        get { return GetTreasuresList(); }
    }

    public int CuilianZhi
    {
        get { return mCuilianZhi; }
        set { mCuilianZhi = value; }
    }

    public ListCollection TreasureStoneListCollection(int id = 0)
    {
        return GetTreasureStoneList(id);
    }

    public ListCollection GambleStoneList
    {
        get { return GetGambleStoneList(); }
    }

    public List<XmlGemExchange> StoreStones
    {
        get { return mStoreStones; }
    }

    /// <summary>
    /// With id 0, returns stones at position 0, sorted. With an id, the stone with that etid goes
    /// first, ahead of the sorted position-0 stones; if none matches, an empty TreasureStoneValue
    /// takes first place.
    /// </summary>
    ListCollection GetTreasureStoneList(int id = 0)
    {
        mTtreasureStonesList.Clear();
        List<TreasureStoneValue> ret = mGlobalModel.TreasureStones;
        TreasureStoneValue currentValue = new TreasureStoneValue();
        for (int i = 0; i < ret.Count; i++)
        {
            if (id > 0)
            {
                if (ret[i].etid == id)
                {
                    currentValue = ret[i];
                }
                else if (ret[i].position == 0)
                {
                    mTtreasureStonesList.Add(ret[i]);
                }
            }
            else if (ret[i].position == 0)
            {
                mTtreasureStonesList.Add(ret[i]);
            }
        }

        mTtreasureStonesList.Sort(TreasureStoneComparer.Instance);
        
        if (id > 0)
        {
            mTtreasureStonesList.Insert(0, currentValue);
        }
        return mTtreasureStonesList;
    }

    ListCollection GetGambleStoneList()
    {
        mTtreasureStonesList.Clear();
        List<TreasureStoneValue> ret = mGlobalModel.TreasureStones;
        for (int i = 0; i < ret.Count; i++)
        {
            XmlItemTreasureGem gem = XmlModel.Get<XmlItemTreasureGem>(ret[i].item_id);
            // Only gems at position 0 with quality below 5 can be gambled.
            if (ret[i].position == 0 && gem.quality < 5)
            {
                mTtreasureStonesList.Add(ret[i]);
            }
        }
        mTtreasureStonesList.Sort(TreasureStoneComparer.Instance);
        return mTtreasureStonesList;
    }

    /// <summary>
    /// add_position lists one opening refine level per slot; levels 0,3,6 with refine 4 unlock
    /// slots 1 and 2 and lock slot 3. The slot list is reused: missing entries are added, existing
    /// ones are updated and emptied, and entries beyond the new count are kept.
    /// </summary>
    public void UpdateSelectedTreasure(TreasureValue data)
    {
        mSelectedTreasure = data;
        XmlItemTreasure xmlTreasure = XmlModel.Get<XmlItemTreasure>(mSelectedTreasure.item_id);
        string[] openPosition = xmlTreasure.add_position.Split(',');
        for (int i = 0; i < openPosition.Length; i++)
        {
            if (mListTreasureStoneInsertValue.Count < i + 1)
            {
                TreasureStoneInsertValue stoneValue = new TreasureStoneInsertValue();
                stoneValue.isShow = true;
                stoneValue.pos = i + 1;
                if (mSelectedTreasure.refine >= int.Parse(openPosition[i]))
                {
                    stoneValue.isLock = false;
                }
                else
                {
                    stoneValue.isLock = true;
                }

                stoneValue.openLevel = int.Parse(openPosition[i]);
                stoneValue.treasureStone = null;
                mListTreasureStoneInsertValue.Add(stoneValue);
            }
            else
            {
                if (mSelectedTreasure.refine >= int.Parse(openPosition[i]))
                {
                    mListTreasureStoneInsertValue[i].isLock = false;
                }
                else
                {
                    mListTreasureStoneInsertValue[i].isLock = true;
                }
                mListTreasureStoneInsertValue[i].openLevel = int.Parse(openPosition[i]);
                mListTreasureStoneInsertValue[i].treasureStone = null;
            }
        }

        // Stones whose hpos equals the treasure's etid are placed at their 1-based position.
        List<TreasureStoneValue> tempTreasureStone = mGlobalModel.TreasureStones;
        foreach (TreasureStoneValue stoneValue in tempTreasureStone)
        {
            if (stoneValue.hpos == mSelectedTreasure.etid)
            {
                mListTreasureStoneInsertValue[stoneValue.position - 1].treasureStone = stoneValue;
            }
        }
        // Observers receive the shared slot list itself, not a copy.
        NotifyAnObserver("UPDATE_SELECTED_TREASURE", mListTreasureStoneInsertValue);
    }

    public bool IsGambling
    {
        get { return mIsGambling; }
        set { mIsGambling = value; }
    }

    public void DoTreasureInsert(ASObject args)
    {
        mSocket.PushMessage(3, 42, args);
    }

    public void DoGambleInit()
    {
        mSocket.PushMessage(3, 43, null);
    }

    public void DoGambleStone(ASObject args)
    {
        mSocket.PushMessage(3, 44, args);
    }

    public void DoStoneExchange(ASObject args)
    {
        mSocket.PushMessage(3, 45, args);
    }
}
