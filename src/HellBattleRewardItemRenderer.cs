/*
 * One reward tier row: CommitData rebuilds a grid of goods icons from a BattleHellRewardInfoValue
 * and shows the tier's star count, and clicking an icon shows its details.
 */
using System.Collections.Generic;
using UnityEngine;

public class HellBattleRewardItemRenderer : UIItemRenderer
{
    private UILabel mLblStar;
    private UIGrid mItemGrid;
    private UIScrollView mScrollView;
    private UIDragScrollView mDrag;
    private List<GameObject> mGame;

    protected override void Start()
    {
        mLblStar = UnityHelper.GetLabel(transform, "Star/Label");
        mLblStar.text = string.Empty;
        mItemGrid = UnityHelper.Get<UIGrid>(transform, "RewardList/Grid");
        mScrollView = UnityHelper.Get<UIScrollView>(transform, "RewardList");
        mDrag = transform.GetComponent<UIDragScrollView>();
        mGame = new List<GameObject>();
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // The scroll position is reset before rebuilding, so newly assigned data starts at the
            // strip's initial position.
            mScrollView.ResetPosition();
            BattleHellRewardInfoValue vo = (BattleHellRewardInfoValue)mData;
            GameObject gameObj = AssetManager.LoadAtControls("GoodsItemRenderer");
            // Icons from earlier data are destroyed first, so only the current tier's items
            // remain.
            for (int i = 0; i < mGame.Count; i++)
            {
                Destroy(mGame[i].gameObject);
            }
            mGame.Clear();
            for (int i = 0; i < vo.reward.Length; i++)
            {
                GameObject item = Instantiate(gameObj) as GameObject;
                item.transform.parent = mItemGrid.transform;
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                // Each icon passes drags to the scroll view of the row's own UIDragScrollView, so
                // dragging an icon scrolls the outer list.
                UIDragScrollView drag = item.AddComponent<UIDragScrollView>();
                drag.scrollView = mDrag.scrollView;
                UIGoodsItemRenderer goods = item.GetComponent<UIGoodsItemRenderer>();
                item.GetComponent<BoxCollider>().size = new Vector2(110, 110);
                // Each reward entry goes to the icon as it is, without the ToValue conversion that
                // HellBattleRewardController applies.
                goods.Data = vo.reward[i];
                goods.eventHandler = OnClickItem;
                mGame.Add(item);
            }
            mItemGrid.repositionNow = true;
            mLblStar.text = vo.star.ToString();
            mLblStar.MakePixelPerfect();
        }
    }

    private void OnClickItem(string type, object data)
    {
        if (type == UIGoodsItemRenderer.ITEM_CLICK && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
}
