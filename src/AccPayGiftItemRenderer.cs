/*
 * Draws one reward tier row: its progress text, a grid of reward icons, and a claim button whose
 * state follows the row's flag. Icon objects are pooled in mGame, so new data only creates icons
 * still missing and hides any extras. A claim click raises clickReward with the row's ASObject for
 * the list's owner, and clicking an icon opens that item's detail.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AccPayGiftItemRenderer : UIItemRenderer
{
    private UIButton mBtnReward;
    private UILabel mLblBtn;

    private UIGrid mItemGrid;

    private UILabel mLblTittle;

    private UIScrollView mScrollView;
    private UIDragScrollView mDrag;

    private List<GameObject> mGame;

    protected override void Start()
    {
        OnInit(transform);
        base.Start();
    }

    protected void OnInit(Transform go)
    {
        mBtnReward = UnityHelper.Get<UIButton>(go, "BtnReward");
        mLblBtn = mBtnReward.GetComponentInChildren<UILabel>();

        mItemGrid = UnityHelper.Get<UIGrid>(go, "Canvas/RewardList");
        mScrollView = mItemGrid.GetComponent<UIScrollView>();
        mLblTittle = UnityHelper.Get<UILabel>(go, "Label");
        mDrag = go.GetComponent<UIDragScrollView>();

        EventDelegate.Add(mBtnReward.onClick, OnClickReward);

        mGame = new List<GameObject>();
    }

    private void OnClickReward()
    {
        // Passes the whole row ASObject, from which the receiving controller reads val and index.
        eventHandler("clickReward", mData);
        AudioManager.GetInstance().PlaySound("normal_button");
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            mScrollView.ResetPosition();
            mLblTittle.text = (string)(mData as ASObject)["round"];
            mLblTittle.MakePixelPerfect();
            ArrayList datalist = (mData as ASObject)["rewardList"] as ArrayList;

            GameObject prefab = AssetManager.LoadAtControls("GoodsItemRenderer");
            // Only icons beyond those already pooled are created: with 3 pooled and 4 rewards one
            // is added, and with 2 rewards none are.
            for (int j = mGame.Count; j < datalist.Count; j++)
            {
                GameObject go = Instantiate(prefab) as GameObject;
                go.transform.parent = mItemGrid.transform;
                go.transform.localScale = Vector3.one;

                // Each icon sends drags to the outer list's scroll view, taken from this row's
                // UIDragScrollView, so dragging over icons scrolls the list.
                UIDragScrollView scr = go.AddComponent<UIDragScrollView>();
                scr.scrollView = mDrag.scrollView;

                UIGoodsItemRenderer render = go.GetComponent<UIGoodsItemRenderer>();
                go.GetComponent<BoxCollider>().size = new Vector2(110, 110);
                render.Data = datalist[j];
                render.eventHandler = OnClickItem;

                mGame.Add(go);
            }

            // Shows the first datalist.Count icons with fresh data and hides the rest; for
            // example, 3 pooled icons and 2 rewards leave the third one hidden.
            for (int i = 0; i < mGame.Count; i++)
            {
                mGame[i].gameObject.SetActive(i < datalist.Count ? true : false);

                if (i < datalist.Count)
                {
                    mGame[i].GetComponent<UIGoodsItemRenderer>().Data = datalist[i];
                }
            }

            mItemGrid.Reposition();

            // Flag 2 is claimed and disabled, 1 is claimable, enabled and yellow, and 0 is
            // disabled; any other value leaves the button as it was.
            switch ((int)(mData as ASObject)["flag"])
            {
                case 2:
                    mBtnReward.isEnabled = false;
                    mLblBtn.color = Color.white;
                    mLblBtn.text = "已領取";
                    break;
                case 1:
                    mBtnReward.isEnabled = true;
                    mLblBtn.color = Color.yellow;
                    mLblBtn.text = "領取";
                    break;
                case 0:
                    mBtnReward.isEnabled = false;
                    mLblBtn.color = Color.white;
                    mLblBtn.text = "領取";
                    break;
                default:
                    break;
            }
            mLblBtn.MakePixelPerfect();
        }
    }

    private void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
}
