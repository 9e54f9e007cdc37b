/*
 * Client-side model for treasure evolution and its store. The constructor registers four socket
 * callbacks on the TREASURE_LUCKY service; the Do methods push requests, and the callbacks turn
 * responses into observer notifications or store state. The list properties build a new
 * ListCollection on each read, from the global model's treasures or from XmlTreasureEvolved config
 * strings. mStoreValue is filled only by a store-open response, and mSelectedItem only by
 * UpdateSelected.
 */
using System;
using System.Collections.Generic;

public class TreasureEvoluationModel : Model, IModel, ITreasureEvoluationModel
{
    private SocketManager mSocket;
    private GlobalModel mGlobalModel;

    private ListCollection mStoreItemCollection;

    private ListCollection mSoreItemCollection;

    private TreasureEvoluationStoreValue mStoreValue;

    private TreasureEvoluationStoreItemValue mSelectedItem;

    /// <summary>
    /// Starts as an empty TreasureValue rather than null and is exposed through SelectedTreasure.
    /// </summary>
    public TreasureValue selectedTreasure;
    
    public TreasureEvoluationModel()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mSocket = SocketManager.GetInstance();

        selectedTreasure = new TreasureValue();

        mSocket.RegisterCallback((int)ServiceType.TREASURE_LUCKY, (int)Operation.TREASURE_EOVLUTION_OFFER, TreasureEvoluationCallback, true);
        mSocket.RegisterCallback((int)ServiceType.TREASURE_LUCKY, (int)Operation.TREASURE_EOVLUTION_STORE,  OnOpenStoreCallback, true);
        mSocket.RegisterCallback((int)ServiceType.TREASURE_LUCKY, (int)Operation.TREASURE_EOVLUTION_STORE_BUY, OnBuyStoreItemCallback, true);
        mSocket.RegisterCallback((int)ServiceType.TREASURE_LUCKY, (int)Operation.TREASURE_EOVLUTION_STORE_REFRESH, OnRefreshStoreItemCallback, true);
    }

    /// <summary>
    /// A passing action result gives "TreasureEvoluationSuccees" when suc is 1 and
    /// "TREASURE_EVOLUATION_FAILED" otherwise, both with the reward list. A failing check gives
    /// "TREASURE_EVOLUATION_TRUE_FAILED" with null, which the controller uses only to lift its
    /// overlay.
    /// </summary>
    private void TreasureEvoluationCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            var list = ObjectHelper.Get<List<ResourceValue>>(response["listvo"]);
            if ((int)response["suc"] == 1)
            {
                NotifyAnObserver("TreasureEvoluationSuccees", list);
                
            }
            else
            {   
                NotifyAnObserver("TREASURE_EVOLUATION_FAILED", list);
            }
            
        }
        else
        {
            NotifyAnObserver("TREASURE_EVOLUATION_TRUE_FAILED", null);
        }
    }

    /// <summary>
    /// 打開商店
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void OnOpenStoreCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            // The whole response is converted into the store value, which StoreValue and
            // StoreItemCollection then read.
            mStoreValue = ObjectHelper.Get<TreasureEvoluationStoreValue>(response);

            NotifyAnObserver("OPEN_STORE_SUCCEED", null);
        }
    }

    private void OnBuyStoreItemCallback(ASObject response, ASObject request)
    {
        // Marks the item passed earlier to UpdateSelected with has = 1 in the current collection,
        // then asks for the store again.
        if (ActionResult.Check(response, ActionResult.Type.LABEL))
        {
            if (mSelectedItem != null)
            {
                mSelectedItem.has = 1;
                mStoreItemCollection.UpdateItem(mSelectedItem);
            }

            DoOpenStore();

            LabelAlert.Show("兌換成功");

            NotifyAnObserver("BUY_STORE_ITEM_SUCCEED", null);
        }
    }

    private void OnRefreshStoreItemCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            LabelAlert.Show("重新整理成功");

            DoOpenStore();
        }
    }

    /// <summary>
    /// 商店
    /// </summary>
    private ListCollection GetStoreItemListCollection()
    {
        // Returns null until a store response has arrived; otherwise the previous collection is
        // cleared and a new one is built from shopList on every call.
        if (mStoreValue == null)
        {
            return null;
        }
        if (mStoreItemCollection != null)
        {
            mStoreItemCollection.Clear();
            mStoreItemCollection = null;
        }
        var list = mStoreValue.shopList;
        mStoreItemCollection = new ListCollection();

        for (int i = 0; i < list.Count; i++)
        {
            mStoreItemCollection.Add(list[i]);
        }
        return mStoreItemCollection;
    }

    /// <summary>
    /// Records which store item a following buy refers to, so OnBuyStoreItemCallback can mark it.
    /// </summary>
    public void UpdateSelected(TreasureEvoluationStoreItemValue value)
    {
        if (mSelectedItem != value)
        {
            mSelectedItem = value;
        }
        
    }


    /// <summary>
    /// Keeps only treasures whose config quality is 4 and minor_type is 5 or 6, and whose refine
    /// and level are both 0, then sorts them with TreasureComparer.
    /// </summary>
    public ListCollection GetTreasuresList()
    {
        var list = mGlobalModel.Treasures;
        var collection = new ListCollection();
        for (int i = 0; i < list.Count; i++)
        {
            var value = XmlModel.Get<XmlItemTreasure>(list[i].item_id);
            if (value.quality == 4 && list[i].refine == 0 && list[i].level == 0)
            {
                if (value.minor_type == 5 || value.minor_type == 6)
                {
                    collection.Add(list[i]);
                } 
            }
        }
        collection.Sort(TreasureComparer.Instance);
        return collection;
    }


    public ListCollection GetFailList(int EvoluationType)
    {
        var collection = new ListCollection();
        var xml = XmlModel.Get<XmlTreasureEvolved>(EvoluationType);
        // fail_gain is a '|' list of "bid,id,num" entries; for example "3,100,5" becomes bid 3, id
        // 100, num 5, converted with ToValueByBID. A malformed entry throws.
        var split = xml.fail_gain.Split(new char[] { '|' });
        for (int i = 0; i < split.Length; i++)
        {
            var item = split[i];
            var cell = item.Split(new char[] { ',' });
            var value = new ResourceValue();
            value.bid = int.Parse(cell[0]);
            value.id = int.Parse(cell[1]);
            value.num = int.Parse(cell[2]);
            collection.Add(value.ToValueByBID());
        }
        return collection;
    }

    /// <summary>
    /// Always reads the random field of config 1, whatever mode is active. Each entry must convert
    /// to a TreasureValue, or the cast throws. Every item starts unselected.
    /// </summary>
    public ListCollection EvoluationTargetList()
    {
        var collection = new ListCollection();
        var xml = XmlModel.Get<XmlTreasureEvolved>(1);
        var split = xml.random.Split(new char[] { '|' });
        for (int i = 0; i < split.Length; i++)
        {
            var item = split[i];
            var cell = item.Split(new char[] { ',' });
            var value = new ResourceValue();
            value.bid = int.Parse(cell[0]);
            value.id = int.Parse(cell[1]);
            value.num = int.Parse(cell[2]);
            var result = new TreasureEvoluationSelectItemValue();
            result.treasureValue = (TreasureValue)value.ToValueByBID();
            result.isSelected = false;
            collection.Add(result);
        }
        return collection;
    }

    #region ITreasureEvoluationModel member

    /// <summary>
    /// 一組可進化的寶物列表
    /// </summary>
    public ListCollection EvoluationTargetListCollection
    {
        get
        {
            return EvoluationTargetList();
        }
    }

    /// <summary>
    /// 失敗獲得掉落物列表
    /// </summary>
    public ListCollection EvoluationFailedList(int EvoluationType)
    {
        return GetFailList(EvoluationType);
    }

    /// <summary>
    /// Treasure寶物列表dataProvider
    /// </summary>
    public ListCollection TreasureEvoluationListCollection
    {
        get
        {
            return  GetTreasuresList();
        }
        
    }

    /// <summary>
    /// SelectedTreasure屬性
    /// </summary>
    public TreasureValue SelectedTreasure
    {
        get
        {
            return selectedTreasure;
        }
        set
        {
            selectedTreasure = value;
        }
    }



    /// <summary>
    /// 商店值
    /// </summary>
    public TreasureEvoluationStoreValue StoreValue
    {
        get
        {
            return mStoreValue;
        }
    }

    /// <summary>
    /// 商店item列表
    /// </summary>
    public ListCollection StoreItemCollection
    {
        get
        {
            return GetStoreItemListCollection();
        }
    }
    #endregion

    /// <summary>
    /// Sends the caller's ASObject unchanged; the controller fills etid, id and itemid.
    /// </summary>
    public void DoTreasureEvoluation(ASObject data)
    {
        mSocket.PushMessage((int)ServiceType.TREASURE_LUCKY, (int)Operation.TREASURE_EOVLUTION_OFFER, data);
    }

    /// <summary>
    /// 打開商店
    /// </summary>
    public void DoOpenStore()
    {
        mSocket.PushMessage((int)ServiceType.TREASURE_LUCKY, (int)Operation.TREASURE_EOVLUTION_STORE, null);
    }

    /// <summary>
    /// 兌換商店道具
    /// </summary>
    public void DoBuyStoreItem(int sid, int id)
    {
        var data = new ASObject();
        data["sid"] = sid;
        data["id"] = id;
        mSocket.PushMessage((int)ServiceType.TREASURE_LUCKY, (int)Operation.TREASURE_EOVLUTION_STORE_BUY, data);
    }

    /// <summary>
    /// Sends an empty object to the store-refresh operation; the response is handled by
    /// OnRefreshStoreItemCallback.
    /// </summary>
    public void DoRefreshStore(int from = 0)
    {
        var data = new ASObject();

        mSocket.PushMessage((int)ServiceType.TREASURE_LUCKY, (int)Operation.TREASURE_EOVLUTION_STORE_REFRESH, data);
    }

    /// <summary>
    /// Unlike DoRefreshStore, this goes to the SHOP service's SHOP_FRESH operation and sends the
    /// from argument.
    /// </summary>
    public void DoRefreshlStore(int from = 0)
    {
        var data = new ASObject();
        data["from"] = from;

        mSocket.PushMessage((int)ServiceType.SHOP, (int)Operation.SHOP_FRESH, data);
    }
}
