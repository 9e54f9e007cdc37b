/*
 * Drives the scrolling list of bulletin titles. Start configures the ScrollView's UIListContent
 * with the title item prefab, an item size of 105 and 10 child renderers. CommitData copies a
 * List<BoardsNewsInfoValue> into a ListCollection and hands it over as the data provider. Row
 * clicks are forwarded through onTrigger under ONCLICKITEM, and OnUpdataItem moves the selection
 * mark.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewBulletinBoardTittle : UIScriptBehaviour
{
    UIListContent mListContent;
    ListCollection mListCollection;

    /// <summary>
    /// Event name that onTrigger sends along with the clicked entry.
    /// </summary>
    public static string ONCLICKITEM = "clickitem";

    protected override void Start()
    {
        mListCollection = new ListCollection();
        UIPanel scrollView = UnityHelper.Get<UIPanel>(this.transform, "ScrollView");
        mListContent = scrollView.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("NewBuletinBoardTittleItemRenderer", "BulletinBoard");
        mListContent.itemSize = 105;
        mListContent.childrenCount = 10;
        mListContent.eventHandler = OnClick;
        base.Start();
    }
    void OnClick(string type, object data)
    {
        onTrigger.Invoke(ONCLICKITEM, data);
    }

    /// <summary>
    /// Matches entries on seri_id. Every entry's select is reset to 0, and entries whose seri_id
    /// matches data get 1. Each entry is then pushed back through UpdateItem so its row redraws.
    /// data must be a BoardsNewsInfoValue, or the cast throws.
    /// </summary>
    public void OnUpdataItem(object data)
    {
        for(int i = 0;i < this.mListCollection.Count;i ++)
        {
            BoardsNewsInfoValue listItem = (BoardsNewsInfoValue)this.mListCollection[i];
            listItem.select = 0;
            BoardsNewsInfoValue item = (BoardsNewsInfoValue)data;
            if(listItem.seri_id == item.seri_id)
            {
                listItem.select = 1;
            }
            this.mListContent.DataProvider.UpdateItem(listItem);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            List<BoardsNewsInfoValue> data = (List<BoardsNewsInfoValue>)mData;
            // Cleared before refilling, so a repeated commit replaces the list instead of
            // appending to it.
            mListCollection.Clear();
            foreach (BoardsNewsInfoValue item in data)
            {
                mListCollection.Add(item);
            }
            mListContent.DataProvider = mListCollection;

        }
    }
}
