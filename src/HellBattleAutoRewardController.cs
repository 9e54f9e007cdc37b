/*
 * Fills the reward part of the auto-battle summary: a description, the section star count and a
 * row of goods icons. Each commit destroys the icons from the previous commit, then builds one for
 * the silver total followed by one for every item in every reward entry, and asks the grid to lay
 * them out. Clicking an icon opens its item details.
 */
using UnityEngine;
using System.Collections.Generic;

public class HellBattleAutoRewardController : UIScriptBehaviour
{
    private UILabel mLblDesc;
    private UILabel mLblStar;
    private UIPanel mPnlReward;
    private UIGrid mListContent;
    private List<GameObject> mListCollection;

    protected override void Start()
    {
        mLblDesc = UnityHelper.GetLabel(transform, "LabelDesc");
        mLblDesc.text = string.Empty;
        mLblStar = UnityHelper.GetLabel(mLblDesc, "Star/Label");
        mPnlReward = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        mListContent = mPnlReward.GetComponentInChildren<UIGrid>();
        mListContent.cellWidth = 100.0f;
        mListCollection = new List<GameObject>();
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            HellBattleAutoVO mHellBattleAutoVO = (HellBattleAutoVO)mData;
            // Every result with a non-empty reward_info overwrites the description, so the last
            // such result's text is shown; if none has one, the previous text stays.
            for (int i = 0; i < mHellBattleAutoVO.listvo.Count; i++)
            {
                XmlHellArmy mXmlHellArmy = XmlModel.Get<XmlHellArmy>(mHellBattleAutoVO.listvo[i].hell_id);
                string str = mXmlHellArmy.reward_info;

                if (!string.IsNullOrEmpty(str))
                {
                    mLblDesc.text = str;
                }
                
            }
            mLblDesc.MakePixelPerfect();
            mLblStar.text = "[ffff00]" + mHellBattleAutoVO.hellreward.section_star.ToString();
            mLblStar.MakePixelPerfect();

            // Icons are owned through mListCollection; destroying and clearing them here stops
            // repeated commits from stacking duplicates in the grid.
            for (int i = 0; i < mListCollection.Count; i++)
            {
                Destroy(mListCollection[i].gameObject);
            }
            mListCollection.Clear();
            GameObject goGoodsItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");

            GameObject mGoodsItemRenderer = Instantiate(goGoodsItemRenderer) as GameObject;
            mGoodsItemRenderer.transform.parent = mListContent.transform;
            mGoodsItemRenderer.transform.localScale = Vector3.one;
            mGoodsItemRenderer.transform.localPosition = Vector3.zero;
            // The silver total is wrapped as a resource value so it renders through the same goods
            // item renderer as the rewards, always first in the row.
            ResourceValue mSilver = new ResourceValue();
            mSilver.bid = 9;
            mSilver.id = 99901;
            mSilver.num = mHellBattleAutoVO.silver;
            mSilver.ctype = "resource";
            UIGoodsItemRenderer mResource = mGoodsItemRenderer.GetComponent<UIGoodsItemRenderer>();
            // Each icon's click area is 90 by 90 inside a 100-wide grid cell.
            mGoodsItemRenderer.GetComponent<BoxCollider>().size = new Vector2(90.0f, 90.0f);
            mResource.Data = mSilver.ToValue();
            mResource.eventHandler = OnClickItem;
            mListCollection.Add(mGoodsItemRenderer);

            // Rewards are nested: each reward entry holds its own array, and every item of every
            // entry becomes one icon after the silver.
            for (int i = 0; i < mHellBattleAutoVO.hellreward.reward.Length; i++)
            {
                HellBattleAutoRewardValue mHellBattleAutoRewardValue = mHellBattleAutoVO.hellreward.reward[i];
                for (int j = 0; j < mHellBattleAutoRewardValue.reward.Length; j++)
                {
                    GameObject go = Instantiate(goGoodsItemRenderer) as GameObject;
                    go.transform.parent = mListContent.transform;
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = Vector3.zero;
                    UIGoodsItemRenderer mReward = go.GetComponent<UIGoodsItemRenderer>();
                    go.GetComponent<BoxCollider>().size = new Vector2(90.0f, 90.0f);
                    mReward.Data = mHellBattleAutoRewardValue.reward[j].ToValue();
                    mReward.eventHandler = OnClickItem;
                    mListCollection.Add(go);
                }
            }
            // The grid is repositioned once after all icons are added, not per icon.
            mListContent.repositionNow = true;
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
