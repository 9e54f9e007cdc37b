/*
 * One row of the ranking list. Start locates the labels and panels and creates two
 * GoodsItemRenderer copies: one inside the Rank panel for the player's hero and one on the row
 * root for a reward icon. CommitData picks rank-specific art, fills player details only for
 * occupied slots, and rebuilds this rank's reward icons from XmlHellReward. The reward and return
 * buttons swap the Rank and Reward panels, but CommitData leaves both buttons and the Reward panel
 * hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HellBattleRankItemRenderer : UIItemRenderer
{
    protected UIGoodsItemRenderer mItem;
    protected UILabel mLblRank;
    protected UILabel mLblName;
    protected UILabel mLblLevel;
    protected UILabel mLblNowNum;
    protected UILabel mLblSum;
    protected UIGrid mGrid;
    protected List<GameObject> mGameObj;
    protected UIDragScrollView mDrag;
    protected UIButton mBtnReward;
    protected UIButton mBtnReturn;
    protected Transform mRank;
    protected Transform mReward;
    protected UISprite mBackground;
    protected UIScrollView mScrollView;
    protected UIGoodsItemRenderer mRewardItem;
    
    protected override void Start()
    {
        mLblRank = UnityHelper.GetLabel(transform, "LabelRank");
        mLblRank.MakePixelPerfect();
        mRank = UnityHelper.Get<Transform>(transform, "Rank");
        mRank.gameObject.SetActive(true);
        mLblName = UnityHelper.GetLabel(mRank, "LabelName");
        mLblName.text = string.Empty;
        mLblLevel = UnityHelper.GetLabel(mRank, "LabelLevel");
        mLblLevel.text = string.Empty;
        mLblNowNum = UnityHelper.GetLabel(mRank, "LabelNowNum");
        mLblNowNum.text = string.Empty;
        mLblSum = UnityHelper.GetLabel(mRank, "LabelSum");
        mLblSum.text = string.Empty;
        // The same prefab is instantiated twice; local positions (-35,-56) and (223,-56) place the
        // hero icon and the reward icon in the row.
        GameObject obj = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject copy = Instantiate(obj) as GameObject;
        copy.transform.parent = mRank.gameObject.transform;
        copy.transform.localPosition = new Vector3(-35, -56);
        copy.transform.localScale = Vector3.one;
        mItem = copy.GetComponent<UIGoodsItemRenderer>();
        UILabel name = UnityHelper.GetLabel(mItem, "Name");
        name.gameObject.SetActive(false);
        mItem.eventHandler = OnClickHero;

        GameObject copy1 = Instantiate(obj) as GameObject;
        copy1.transform.parent = gameObject.transform;
        copy1.transform.localPosition = new Vector3(223, -56);
        copy1.transform.localScale = Vector3.one;
        mRewardItem = copy1.GetComponent<UIGoodsItemRenderer>();
        mRewardItem.eventHandler = OnClickRewardItem;

        mReward = UnityHelper.Get<Transform>(transform, "Reward");
        mReward.gameObject.SetActive(false);
        mGrid = UnityHelper.Get<UIGrid>(mReward, "ScrollView/Grid");
        mBtnReward = UnityHelper.GetButton(transform, "BtnReward");
        mBtnReward.gameObject.SetActive(false);
        EventDelegate.Add(mBtnReward.onClick, OnClickReward);
        mBtnReturn = UnityHelper.GetButton(transform, "BtnReturn");
        mBtnReturn.gameObject.SetActive(false);
        EventDelegate.Add(mBtnReturn.onClick, OnClickReturn);
        mGameObj = new List<GameObject>();
        // The row's own UIDragScrollView provides the outer list's scroll view to the reward icons
        // built in CommitData.
        mDrag = transform.GetComponent<UIDragScrollView>();
        mScrollView = UnityHelper.Get<UIScrollView>(mReward, "ScrollView");
        mBackground = UnityHelper.GetSprite(transform, "Background");
        base.Start();
    }

    private void OnClickRewardItem(string type, object data)
    {
        if (type == UIGoodsItemRenderer.ITEM_CLICK && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }


    /// <summary>
    /// Opens the formation popup for the ranked player and does nothing for empty slots, whose
    /// user_id is 0.
    /// </summary>
    protected virtual void OnClickHero(string type, object data)
    {
        if (type == UIGoodsItemRenderer.ITEM_CLICK)
        {
            HellBattleRankVO vo = (HellBattleRankVO)mData;
            if (vo.user_id != 0)
            {
                CheckFormationPopup.Show(vo.user_id);
            }
        }
    }

    private void OnClickReturn()
    {
        mBtnReturn.gameObject.SetActive(false);
        mBtnReward.gameObject.SetActive(true);
        mRank.gameObject.SetActive(true);
        mReward.gameObject.SetActive(false);
    }

    private void OnClickReward()
    {
        mBtnReturn.gameObject.SetActive(true);
        mBtnReward.gameObject.SetActive(false);
        mRank.gameObject.SetActive(false);
        mReward.gameObject.SetActive(true);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // The inner reward scroll view is reset so that newly assigned data starts at its
            // initial position.
            mScrollView.ResetPosition();
            HellBattleRankVO vo = (HellBattleRankVO)mData;
            // Ranks 1 to 3 get numbered art; for example, rank 2 uses "rank_item_bg2",
            // "BtnReturn2" and "BtnReward2". All other ranks share "rank_item_bg" and the "4"
            // button sprites, and the size is then forced to 560 by 135 either way.
            if (vo.order_num <=3)
            {
                mBackground.spriteName = "rank_item_bg" + vo.order_num;
                mBtnReturn.normalSprite = "BtnReturn" + vo.order_num;
                mBtnReward.normalSprite = "BtnReward" + vo.order_num;
            }
            else
            {
                mBackground.spriteName = "rank_item_bg";
                mBtnReturn.normalSprite = "BtnReturn4";
                mBtnReward.normalSprite = "BtnReward4";   
            }
            mBackground.width = 560;
            mBackground.height = 135;
            mLblRank.text = vo.order_num.ToString();
            mLblRank.MakePixelPerfect();
            mLblRank.width = 100;
            // The Rank panel is hidden first and shown again only for an occupied slot. Empty
            // slots from HellBattleRankController show just the rank number and reward.
            mRank.gameObject.SetActive(false);
            if (vo.user_id != 0)
            {
                mRank.gameObject.SetActive(true);
                ResourceValue value = new ResourceValue();
                value.id = vo.hero_id;
                value.num = 1;
                value.ctype = "hero";
                mItem.Data = value.ToValue();
                mLblLevel.text = "Lv." + vo.level;
                mLblLevel.MakePixelPerfect();
                // An empty fname shows only the nickname; otherwise fname follows on a second,
                // colored line in brackets.
                mLblName.text = vo.fname == string.Empty ? vo.nickname : vo.nickname + "\n[ff990e][" + vo.fname + "]";
                mLblName.MakePixelPerfect();
                mLblNowNum.text = "總得星數：" + vo.floor;
                mLblNowNum.MakePixelPerfect();
                mLblSum.text = "總共\n進榜" + vo.total_day + "天";
                mLblSum.MakePixelPerfect();
	        }
            // The reward string is a '|'-separated list of "bid,id,num" triples; for example,
            // "1,2,3|4,5,6" yields two icons with bid 1 and 4. Every part must parse as an int,
            // and an XmlHellReward entry must exist for this order_num.
            string goods = XmlModel.Get<XmlHellReward>(vo.order_num).reward;
            string[] goodsArr = goods.Split('|');
            // Icons from earlier data are destroyed first, so reassigning data never piles up
            // icons.
            for (int i = 0; i < mGameObj.Count;i++)
            {
                Destroy(mGameObj[i].gameObject);
            }
            mGameObj.Clear();
            for (int i = 0; i < goodsArr.Length; i++)
            {
                string[] arr = goodsArr[i].Split(',');
                ResourceValue value = new ResourceValue();
                value.bid = int.Parse(arr[0]);
                value.id = int.Parse(arr[1]);
                value.num = int.Parse(arr[2]);
                GameObject gameObj = AssetManager.LoadAtControls("GoodsItemRenderer");
                GameObject copy2 = Instantiate(gameObj) as GameObject;
                copy2.transform.parent = mGrid.transform;
                copy2.transform.localScale = Vector3.one;
                copy2.transform.localPosition = Vector3.zero;
                // Each icon forwards drags to the outer list's scroll view, so dragging over an
                // icon still scrolls the list.
                UIDragScrollView drag = copy2.AddComponent<UIDragScrollView>();
                drag.scrollView = mDrag.scrollView;
                UIGoodsItemRenderer item = copy2.GetComponent<UIGoodsItemRenderer>();
                item.Data = value.ToValueByBID();
                mGameObj.Add(copy2);
                // This is assigned on every pass, so mRewardItem ends up showing the last triple
                // in the string.
                mRewardItem.Data = value.ToValueByBID();
            }
            mGrid.repositionNow = true;
            mBtnReturn.gameObject.SetActive(false);
            mBtnReward.gameObject.SetActive(false);
            mReward.gameObject.SetActive(false);
        }
    }
}
