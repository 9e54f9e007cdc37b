/*
 * Store model that sends requests over the socket with code 33 and subcodes 10, 11 and 12, and
 * turns the responses into observer notifications. Buy and refresh handlers are registered in the
 * constructor. The open handler is added and removed separately through AddHellStoreCallback and
 * RemoveHellStoreCallback. Both buy and refresh success request the store again, so the view is
 * redrawn from the next open response.
 */
using UnityEngine;
using System.Collections.Generic;

public class HellStoreModel : Model,IModel, IHellStoreModel
{
    SocketManager mSocketManager;
    ListCollection mHellStoreItemCollection;

    private HellStoreValue mHellStoreValue;
    private HellStoreItemValue mSelectedItem = null;

    public HellStoreModel() {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(33, 11, OnBuyHellStoreItemCallback,true);
        mSocketManager.RegisterCallback(33, 12, OnRefreshHellStoreItemCallback, true);
    }

    public void AddHellStoreCallback()
    {
        mSocketManager.RegisterCallback(33, 10, OnOpenHellStoreCallback, true);
    }
    public void RemoveHellStoreCallback()
    {
        mSocketManager.RemoveCallback(33, 10, OnOpenHellStoreCallback);
    }

    private void OnOpenHellStoreCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            // The whole response is mapped onto a HellStoreValue, replacing the previous one.
            mHellStoreValue = ObjectHelper.Get<HellStoreValue>(response);
            NotifyAnObserver(HellStoreEventType.OPEN_HELL_STORE_SUCCEED, null);
        }
    }

    private void OnBuyHellStoreItemCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, ActionResult.Type.LABEL))
        {
            // mSelectedItem comes from UpdateSelected; setting has to 1 disables that item's buy
            // button when it is redrawn.
            if(mSelectedItem != null)
            {
                mSelectedItem.has=1;
                mHellStoreItemCollection.UpdateItem(mSelectedItem);
            }
            DoOpenHellStore();
            LabelAlert.Show("兌換成功");

            NotifyAnObserver(HellStoreEventType.BUY_HELL_STORE_ITEM_SUCCEED, null);
        }
    }

    private void OnRefreshHellStoreItemCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            LabelAlert.Show("重新整理成功");
            DoOpenHellStore();
        }
    }

    /// <summary>
    /// Rebuilds the collection from the current shop list on every call, clearing the old one;
    /// returns null before the first open response.
    /// </summary>
    private ListCollection GetStoreItemListCollection()
    {
        if (mHellStoreValue == null)
        {
            return null;
        }

        if (mHellStoreItemCollection != null)
        {
            mHellStoreItemCollection.Clear();
            mHellStoreItemCollection = null;
        }

        List<HellStoreItemValue> list = mHellStoreValue.shopList;
        mHellStoreItemCollection = new ListCollection();

        for (int i = 0; i < list.Count; i++)
        {
            mHellStoreItemCollection.Add(list[i]);
        }

        return mHellStoreItemCollection;
    }
    
    public void UpdateSelected(HellStoreItemValue value)
    {
        if (mSelectedItem != value)
        {
            mSelectedItem = value;
        }
    }

    public void DoOpenHellStore()
    {
        // Carries no payload; the reply is handled by OnOpenHellStoreCallback only after
        // AddHellStoreCallback has registered it.
        mSocketManager.PushMessage(33, 10, null);
    }

    public void DoBuyHellStoreItem(int sid, int id)
    {
        ASObject o = new ASObject();
        o["sid"] = sid;
        o["id"] = id;
        mSocketManager.PushMessage(33, 11, o);
    }

    public void DoRefreshHellStore(int from = 0)
    {
        ASObject o = new ASObject();
        o["from"] = from;
        mSocketManager.PushMessage(33, 12, o);
    }

    public HellStoreValue HellStoreValue
    {
        get
        {
            return mHellStoreValue;
        }
    }

    public ListCollection HellStoreItemCollection
    {
        get
        {
            // Each read rebuilds the collection, so a reference kept from an earlier read gets
            // cleared.
            return GetStoreItemListCollection();
        }
    }
}
