/*
 * Popup that lists every floor's special rewards through a UIListContent that uses
 * SpecialRewardItemRenderer rows. Setting Data pushes the collection straight into the list. The
 * close button calls eventHandler, which must be assigned, or OnClose throws.
 */
using UnityEngine;

public class TowerAllSpecialReward : MonoBehaviour
{
    public UIButton close;
    public UIPanel scrollView;
    public VoidEventHandler eventHandler;
    public UIListContent listContent;
    private ListCollection mData;

    void Awake()
    {
    }

    void Start()
    {
        listContent.ItemRenderer = AssetManager.LoadAtModule("SpecialRewardItemRenderer", "LockDemonTower");
        listContent.eventHandler = OnTriggerEvent;
        EventDelegate.Add(close.onClick, OnClose);
    }

    /// <summary>
    /// If Data is set before Start runs, DataProvider is assigned before the item renderer and
    /// event handler are set.
    /// </summary>
    public void CommitData()
    {
        if (mData != null)
        {
            listContent.DataProvider = mData;
        }
    }

    private void OnClose()
    {
        eventHandler();
    }

    private void OnTriggerEvent(string type, object data)
    {
    }

    public ListCollection Data
    {
        get { return mData; }
        set
        {
            mData = value;
            CommitData();
        }
    }
}
