/*宝石商店*/

using UnityEngine;

/// <summary>
/// Gem store panel opened from the gem wheel: the exchange list of XmlGemExchange entries paid in
/// refining points. Its events go to the owner through onTrigger.
/// </summary>
public class TreasureStoneStore : UIScriptBehaviour
{
    /// <summary>
    /// Looked up once in InitEvent, and its StoreStones back the exchange list.
    /// </summary>
    ITreasureStoneModel mModel = null;

    GameObject mTop;
    GameObject mCenter;
    UIButton mBack;
    UIButton mInsert;
    UILabel mResourceValue;
    UIListContent mListContent;

    protected override void Start()
    {
        InitView();
        InitEvent();
        base.Start();
    }

    void InitView()
    {
        mTop = UnityHelper.GetObject(this.transform, "Top");
        mCenter = UnityHelper.GetObject(this.transform, "Center");
        mBack = UnityHelper.GetButton(mTop, "Back");
        mInsert = UnityHelper.GetButton(mTop, "Insert");
        mResourceValue = UnityHelper.GetLabel(mTop, "Resource/Value");

        mListContent = UnityHelper.Get<UIListContent>(mCenter, "ScrollView/ListContent");
        // List rows are built from this prefab, and their events return through OnTypeEvent.
        mListContent.ItemRenderer = AssetManager.LoadAtModule("TreasureStoneStoreItemRenderer", "TreasureStone");
        mListContent.eventHandler = OnTypeEvent;
    }

    void InitEvent()
    {
        mModel = ModelManager.GetModel("TreasureStoneModel") as ITreasureStoneModel;
        // The data provider is bound only once, at Start.
        mListContent.DataProvider = new ListCollection(mModel.StoreStones);

        EventDelegate.Add(mBack.onClick, OnClickBack);
        EventDelegate.Add(mInsert.onClick, OnClickInsert);
    }

    protected override void CommitData()
    {
        // mData holds the refining points shown after the label. A null value leaves the label as
        // it is.
        if (mData != null)
        {
            mResourceValue.text = "淬鍊值：" + mData.ToString();
        }
    }

    void OnTypeEvent(string type, object data)
    {
        if (onTrigger != null)
        {
            // Every row event is forwarded as CLICK_EXCHAGE with the row's data, whatever type the
            // row raised.
            onTrigger("CLICK_EXCHAGE", data);
        }
    }

    void OnClickBack()
    {
        if (onTrigger != null)
        {
            // Back and Insert send no data, so the owner acts on the event name alone.
            onTrigger("CLOSE_SHOP", null);
        }
    }

    void OnClickInsert()
    {
        if (onTrigger != null)
        {
            onTrigger("CLICK_INSERT", null);
        }
    }

    /// <summary>
    /// Writes the label directly and leaves mData unchanged.
    /// </summary>
    public void UpdateCuilian(int value)
    {
        mResourceValue.text = "淬鍊值：" + value.ToString();
    }
}
