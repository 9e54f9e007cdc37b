/*
 * Client-side state for stones: filter settings, cached stone lists, and the request and reply
 * handling for inserting, identifying, smelting and selling. The Do* methods push socket messages.
 * Their replies arrive in callbacks that the constructor registers on the same message pairs. Each
 * callback checks the result, merges changed stones into GlobalModel and the cached lists, and
 * notifies observers. The list getters build filtered, sorted views from GlobalModel.Stones.
 * mSelectStones and mSellStones are cached, so callbacks update them in place or set them to null
 * to force a rebuild.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoneModel : Model
{
    /// <summary>
    /// Cached sell list of StoneCheckValue wrappers. It is null until GetSellStones builds it, and
    /// it is set to null again after inserts and smelts.
    /// </summary>
    private ListCollection mSellStones;

    /// <summary>
    /// Filtered list from the latest GetStoneByFilter call. Callbacks keep it current, so the UI
    /// that holds it sees changes.
    /// </summary>
    private ListCollection mSelectStones;

    /// <summary>
    /// Filter values: 0 for quality or type means any. For the attribute filter, -1 means any and
    /// other values are matched against wash_add.Length.
    /// </summary>
    private int mSelectQuality;

    private int mSelectType;

    private int mSelectAttribute;

    private StoneValue mSelectStone;

    private GlobalModel mGlobalModel;
    private SocketManager mSocketManager;

    /// <summary>
    /// 列表是否失效
    /// </summary>
    private bool mIsInvalid = true;

    private int mIdentifyQuality1 = 1;

    private int mIdentifyQuality2 = 1;

    /// <summary>
    /// Indexed by suit/10-1, e.g. suit 41 gives index 3, which needs level 50.
    /// </summary>
    public static int[] OPEN_LV = { 0, 0, 0, 50, 55 };

    /// <summary>
    /// Sorts in descending order of wash_add length, so a stone with 3 entries comes before one
    /// with 1.
    /// </summary>
    public static int Compare(object objA, object objB)
    {
        var stoneA = objA as StoneValue;
        var stoneB = objB as StoneValue;

        return stoneB.wash_add.Length.CompareTo(stoneA.wash_add.Length);
    }

    public StoneModel()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();

        mSocketManager = SocketManager.GetInstance();
        // Each reply handler is bound to the same message pair that its Do* request pushes.
        mSocketManager.RegisterCallback(31, 7, InsertStoneCallback, true);
        mSocketManager.RegisterCallback(31, 8, IdentifyStoneCallback, true);
        mSocketManager.RegisterCallback(31, 9, SmeltStoneCallback, true);
        mSocketManager.RegisterCallback(3, 5, SellStoneCallback, true);

        mSelectQuality = 0;
        mSelectType = 0;
        mSelectAttribute = - 1;
    }

    private void InsertStoneCallback(ASObject response, ASObject request)
    {
        if(ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            List<StoneValue> list = new List<StoneValue>();
            ObjectHelper.SetValue(list, response["stoneList"]);

            StoneValue value = null;
            // Each returned stone is merged into GlobalModel first, and the merged value updates
            // the filtered list. Observers receive the last stone, or null when the list is empty.
            for(var i=0; i<list.Count; i++)
            { 
                value = mGlobalModel.UpdateStone(list[i]);
                UpdateStone(value);
            }
            // The sell list is dropped because inserted stones (suit not 0) are left out when
            // GetSellStones rebuilds it.
            mSellStones = null;
            NotifyAnObserver("InsertSucceed", value);
        }
    }

    private void IdentifyStoneCallback(ASObject response, ASObject request)
    {
        if(ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            List<StoneValue> list = new List<StoneValue>();
            ObjectHelper.SetValue(list, response["stoneList"]);

            StoneValue value = null;
            for(var i=0; i<list.Count; i++)
            { 
                value = mGlobalModel.UpdateStone(list[i]);                
                UpdateStone(value);
            }
            
            NotifyAnObserver("IdentifySucceed", value);
        }
    }

    private void SmeltStoneCallback(ASObject response, ASObject request)
    {
        if(ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            List<StoneValue> list = new List<StoneValue>();
            ObjectHelper.SetValue(list, response["stoneList"]);

            // Smelted stones are wrapped in an ArrayList for observers. The caches are cleared
            // after the notification, and mIsInvalid makes the package page rebuild its list on
            // the next CheckDefault.
            ArrayList rewards = new ArrayList(list);      
            
            NotifyAnObserver("SmeltSucceed", rewards);  

            mIsInvalid = true; 
            mSelectStones = null;
            mSellStones = null; 
        }        
    }

    private void SellStoneCallback(ASObject response, ASObject request)
    {
        // The (3,5) reply is shared, so only requests whose bid is 14 (the value DoSellStone
        // sends) are handled here.
        int type = (int)request["bid"];

        if(type != 14)
            return;

        if(ActionResult.Check(response, ActionResult.Type.LABEL))
        {   
            string istr = (string)request["istr"];
            string[] items = istr.Split('|');
            // The last '|' segment is skipped. For "101:2|102:1|" the items are
            // ["101:2","102:1",""], so tids 101 and 102 are processed. The number before ':' is
            // the tid.
            for(var i=0; i<items.Length-1; i++)
            {
                var strs = items[i].Split(':');
                var tid = int.Parse(strs[0]);

                // These calls only remove entries whose num is already 0 or less. This method does
                // not change num itself.
                UpdateStone(tid);  
                UpdateSellStone(tid);            
            }
            NotifyAnObserver("SellSucceed", null);
        }
    }

    /// <summary>
    /// Linear search by etid. Callers check that mSelectStones is not null first.
    /// </summary>
    private StoneValue GetStoneByTID(int tid)
    {
        for(var i=0; i<mSelectStones.Count; i++)
        {
            var value = mSelectStones[i] as StoneValue;
            if(value.etid == tid)
            {
                return value;
            }
        }
        return null;
    }

    private StoneCheckValue GetSellStoneByTID(int tid)
    {
        for(var i=0; i<mSellStones.Count; i++)
        {
            var value = mSellStones[i] as StoneCheckValue;
            if(value.stone.etid == tid)
            {
                return value;
            }
        }
        return null;
    }

    /// <summary>
    /// A stone not yet in the list is added only if it passes the stored filters, using the same
    /// rules as GetStoneByFilter. It is appended without sorting again. A stone already listed is
    /// removed when num drops to 0 or below, and refreshed otherwise.
    /// </summary>
    private void UpdateStone(StoneValue value)
    {
        if(mSelectStones == null)
            return;

        var icon = XmlModel.Get<XmlFushi>(value.item_id);
        if(icon == null)
            return;        

        var oldValue = GetStoneByTID(value.etid);
        if(oldValue == null)
        {
            if(mSelectQuality == 0 || mSelectQuality == icon.quality)
            {
                if(mSelectType == 0 || mSelectType == icon.minor_type)
                {
                    if(mSelectAttribute == -1 || mSelectAttribute == value.wash_add.Length)
                    {
                        mSelectStones.Add(value);
                    }
                }
            }
        }
        else 
        {
            if(value.num <= 0)
                mSelectStones.Remove(oldValue);
            else
                mSelectStones.UpdateItem(oldValue);
        }         
    }

    private void UpdateStone(int tid)
    {
        if(mSelectStones == null)
            return;

        var value = GetStoneByTID(tid);
        if(value != null)
        {
            if(value.num <= 0)
                mSelectStones.Remove(value);
        }
    }

    private void UpdateSellStone(int tid)
    {
        if(mSellStones == null)
            return;

        var value = GetSellStoneByTID(tid);
        if(value != null)
        {
            if(value.stone.num <= 0)
                mSellStones.Remove(value);
        }
    }

    /// <summary>
    /// 请求鑲嵌符石
    /// </summary>
    /// <param name="suit">花色</param>
    /// <param name="tid">石头ID</param>
    public void DoInsertStone(int suit, int tid)
    {
        var request = new ASObject();
        request["suit"] = suit;
        request["etid"] = tid;

        mSocketManager.PushMessage(31, 7, request);
    }

    /// <summary>
    /// 请求鉴定符石
    /// </summary>
    /// <param name="tid">符石ID</param>
    /// <param name="perfect">完美鑒定</param>
    public void DoIdentifyStone(int tid, int perfect)
    {
        var request = new ASObject();
        request["etid"] = tid;
        request["perfect"] = perfect;

        mSocketManager.PushMessage(31, 8, request);
    }

    /// <summary>
    /// 请求熔炼符石
    /// </summary>
    public void DoSmeltStone(int tid1, int tid2, int tid3)
    {
        var request = new ASObject();
        request["etid1"] = tid1;
        request["etid2"] = tid2;
        request["etid3"] = tid3;

        mSocketManager.PushMessage(31, 9, request);
    }

    /// <summary>
    /// 请求出售符石
    /// </summary>
    public void DoSellStone(string istr)
    {
        var request = new ASObject();        
        request["bid"] = 14;
        request["istr"] = istr;
        
        mSocketManager.PushMessage(3, 5, request);
    }

    /// <summary>
    /// 根据刷选条件获取符石列表
    /// </summary>
    public ListCollection GetStoneByFilter(int quality, int type, int attribute)
    {
        // Builds and caches a new filtered list, which replaces the list that later callbacks
        // update.
        var stones = mGlobalModel.Stones;

        mSelectStones = new ListCollection();

        for(var i=0; i<stones.Count; i++)
        {            
            var icon = XmlModel.Get<XmlFushi>(stones[i].item_id);
            if(icon == null)
                continue;            
            
            if(quality == 0 || icon.quality == quality)
            {
                if(type == 0 || icon.minor_type == type)
                {
                    if(attribute == -1 || stones[i].wash_add.Length == attribute)
                    {  
                        mSelectStones.Add(stones[i]);
                    }
                }
            }
        }

        ((ArrayList)mSelectStones).Sort(StoneComparer.Instance as System.Collections.IComparer);
        return mSelectStones;
    }

    /// <summary>
    /// 根绝类型和花色方案获取符石列表
    /// </summary>
    /// <param name="type">符石类型</param>
    /// <param name="suit">花色方案</param>
    public ListCollection GetStoneByTypeSuit(int type, int suit)
    {
        // Both type and suit must match exactly. A new, uncached list is returned on each call.
        var stones = mGlobalModel.Stones;

        var result = new List<StoneValue>();

        for(var i=0; i<stones.Count; i++)
        {
            var icon = XmlModel.Get<XmlFushi>(stones[i].item_id);
            if(icon == null)
                continue;
            
            if(icon.minor_type == type && icon.suit == suit)
            {
                result.Add(stones[i]);     
            }
        }
        
        result.Sort(StoneValueComparer.Instance as IComparer<StoneValue>);
        return new ListCollection(result);    
    }

    /// <summary>
    /// 获取可出售的的符石
    /// </summary>
    public ListCollection GetSellStones()
    {
        if(mSellStones == null)
        {
            var stones = mGlobalModel.Stones;

            // Sorts the stones list with StoneValueComparer, then walks it backwards, so the sell
            // list comes out in reverse comparer order. Stones in a suit or without sell_able 1
            // are left out.
            stones.Sort(StoneValueComparer.Instance as IComparer<StoneValue>);

            mSellStones = new ListCollection();

            for(var i=stones.Count-1; i>=0; i--)
            {
                var icon = XmlModel.Get<XmlFushi>(stones[i].item_id);
                if(icon == null || stones[i].suit != 0 || icon.sell_able != 1)
                    continue;

                var value = new StoneCheckValue();
                value.stone = stones[i];
                value.isSelected = false;

                mSellStones.Add(value);
            }
        }        

        return mSellStones;
    }

    public ListCollection GetIdentifyStones(int quality, int excludeTID, int sort = 1)
    {
        var stones = mGlobalModel.Stones;

        var result = new ListCollection();

        for(var i=0; i<stones.Count; i++)
        {
            var icon = XmlModel.Get<XmlFushi>(stones[i].item_id);
            // Only stones with is_can not 0 and exactly the given quality are kept, leaving out
            // the one whose etid is excludeTID.
            if(stones[i].is_can == 0 || icon == null)
                continue;
            
            if(icon.quality == quality && stones[i].etid != excludeTID)
            {
                result.Add(stones[i]);     
            }
        }

        result.Sort(Compare);
        return result;             
    }

    public ListCollection GetSmeltStones(List<int> usedTids, int quality, int sort = 1)
    {
        var stones = mGlobalModel.Stones;

        var result = new ListCollection();

        for(var i=0; i<stones.Count; i++)
        {
            // 已经是满属性了的不能放入
            if(stones[i].wash_add.Length == 0 || stones[i].suit != 0)
                continue;
            
            var icon = XmlModel.Get<XmlFushi>(stones[i].item_id);
            // Stones whose etid is already in usedTids are skipped, so the same stone cannot be
            // picked twice across smelt slots.
            if(icon == null || usedTids.IndexOf(stones[i].etid) != -1 )
                continue;
            
            if(icon.quality == quality)
            {
                result.Add(stones[i]);     
            }
        }

        result.Sort(Compare);
        return result;          

    }


    #region 属性

    public int SelectQuality
    {
        get { return mSelectQuality; }
        set { mSelectQuality = value; }
    }

    public int SelectType
    {
        get { return mSelectType; }
        set { mSelectType = value; }
    }

    public int SelectAttribute
    {
        get { return mSelectAttribute; }
        set { mSelectAttribute = value; }
    }

    /// <summary>
    /// 上一次鉴定符石
    /// </summary>
    /// <value>The select stone.</value>
    public StoneValue SelectStone
    {
        get { return mSelectStone; }
        set { mSelectStone = value; }
    }

    /// <summary>
    /// 刷选条件是否改变
    /// </summary>
    /// <value><c>true</c> if is invalid; otherwise, <c>false</c>.</value>
    public bool IsInvalid
    {
        get { return mIsInvalid; }
        set { mIsInvalid = value; }
    }

    public int IdentifyQuality1
    {
        get { return mIdentifyQuality1; }
        set { mIdentifyQuality1 = value; }
    }

    public int IdentifyQuality2
    {
        get { return mIdentifyQuality2; }
        set { mIdentifyQuality2 = value; }
    }
    
    #endregion

    /// <summary>
    /// Resets the filters to "any", drops all cached lists and the selected stone, and marks the
    /// list invalid. IdentifyQuality1 and IdentifyQuality2 keep their values.
    /// </summary>
    public void Clear()
    {
        mIsInvalid = true;
        mSelectQuality = 0;
        mSelectType = 0;
        mSelectAttribute = -1;
        mSelectStones = null;
        mSellStones = null;
        mSelectStone = null;
    }
}
