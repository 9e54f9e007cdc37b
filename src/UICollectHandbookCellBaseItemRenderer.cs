/*
 * Shows one item of a handbook cell: a goods icon built as a child at 0.9 scale, a level label and
 * a lock. When level has reached openLevel, the label shows the current level in green at
 * bottom-right. Otherwise it shows the required level in red, centred, with the lock on.
 */
using UnityEngine;

public class UICollectHandbookCellBaseItemRenderer :UIItemRenderer
{
    private UIGoodsItemRenderer mGoodsItem;
    private UILabel mLevel;
    private UISprite mLock;

    protected override void Start()
    {
        GameObject itemPrefabs = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject newGoodsItemRenderer = Instantiate(itemPrefabs) as GameObject;
        newGoodsItemRenderer.transform.parent = transform;
        newGoodsItemRenderer.transform.localScale = new Vector3(0.9f, 0.9f, 1);
        newGoodsItemRenderer.transform.localPosition = Vector3.zero;

        mGoodsItem = newGoodsItemRenderer.GetComponent<UIGoodsItemRenderer>();
        mGoodsItem.eventHandler = OnClickItem;

        mLevel = UnityHelper.GetLabel(transform, "Level");
        mLock = UnityHelper.GetSprite(transform, "Lock");
        base.Start();
    }

    protected override void CommitData()
    {
        HandbookCellListItemValue value = mData as HandbookCellListItemValue;
        if (value != null)
        {
            mGoodsItem.Data = value.itemData;
            if (value.level >= value.openLevel)
            {
                mLevel.pivot = UIWidget.Pivot.BottomRight;
                mLevel.text = ColorConfig.GreenString + "收藏+" + value.level;
            }
            else
            {
                mLevel.pivot = UIWidget.Pivot.Bottom;
                mLevel.text = ColorConfig.RedString + "收藏+" + value.openLevel;
            }
            mLock.gameObject.SetActive(value.level < value.openLevel);
        }

    }

    private void OnClickItem(string type, object data)
    {
        // Any click on the icon is passed up as ON_CLICK_ACTIVATE with no data, and the parent
        // cell decides what it means.
        if (eventHandler != null)
        {
            eventHandler(CollectActivityEventType.ON_CLICK_ACTIVATE, null);
        }
    }
}
