/*
 * Shows the family event log as a scrolling list. Data is expected to be a ListCollection and is
 * applied on the next Update. At start, the scroll panel's clip height is fitted to the screen's
 * aspect ratio in a 640-wide design space.
 */
using UnityEngine;

public class ArmyDynamicWin : MonoBehaviour {

    private UIPanel mPanel;

    private UIListContent mListContent;
    private bool mInvalidData = false;
    private System.Object mData;

    private EventHandler mCloseHandler;

    void Start()
    {
        mPanel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        mListContent = UnityHelper.Get<UIListContent>(mPanel,"ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("FamilyDynamicItemRenderer","ArmyGroup");

        // This uses the same 640-wide integer scaling as the dungeon window. For example, 640×1136
        // gives 1136.
        float mMaxHeight = 640 * Screen.height / Screen.width;

        Vector4 v = mPanel.baseClipRegion;
        v.w = mMaxHeight - 265;
        // This keeps the clip region's top edge at y = 0, with a height of 1136 - 265 = 871 in
        // that example.
        v.y = -v.w / 2;
        mPanel.baseClipRegion = v;
        mPanel.transform.localPosition = new Vector3(0,-130);

    }

    void Update()
    {
        if (mInvalidData)
        {
            mInvalidData = false;
            CommitData();
        }
    }

    public object Data
    {
        set
        {
            mData = value;
            mInvalidData = true;
        }
    }

    void CommitData()
    {
        if (mData != null)
        {
            // Data that is not a ListCollection becomes a null provider here.
            mListContent.DataProvider = mData as ListCollection;
        }
    }

    void OnClose()
    {
        AudioManager.PlayButtonSound();
        if (mCloseHandler != null)
        {
            mCloseHandler.Invoke(mData);
        }
        gameObject.SetActive(false);
    }

    public EventHandler CloseHandler
    {
        set
        {
            mCloseHandler = value;
        }
    }
}
