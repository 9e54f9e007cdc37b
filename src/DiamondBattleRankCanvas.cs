/*
 * The full ranking panel, built on HellBattleRankController. Start sets the inherited controls
 * itself and loads the diamond battle item renderer, then sets mIsStart, disables the behaviour
 * and calls Validate. CommitData refills the list from rankList and writes the player's own rank
 * into the name label.
 */
using UnityEngine;

public class DiamondBattleRankCanvas : HellBattleRankController
{
    protected override void Start()
    {
        UISprite back = UnityHelper.GetSprite(transform, "Background");
        // The background is stretched to the real screen height.
        back.height = (int)Config.RealHeight;
        mBtnClose = UnityHelper.Get<UIButton>(transform, "Popup/BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);
        mPnlReward = UnityHelper.Get<UIPanel>(transform, "Popup/ScrollView");
        mLblDesc = UnityHelper.GetLabel(transform, "Popup/LabelDesc");
        mLblDesc.text = "[00ff9e]昨日進入排行榜前20的玩家將會獲得額外獎勵，\n但當日將不會獲得初始屬性加成獎勵";
        mLblDesc.MakePixelPerfect();
        mLblName = UnityHelper.GetLabel(transform, "Popup/LabelName");
        mLblName.text = string.Empty;
        mListCollection = new ListCollection();
        mListContent = mPnlReward.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("DiamondBattleRankItemRenderer", "DiamondBattle");
        // Rows are 140 units tall, and the list content is given six children.
        mListContent.itemSize = 140;
        mListContent.childrenCount = 6;
        mIsStart = true;
        enabled = false;
        Validate();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            DiamondBattleRankInfoValue tmpVal = (DiamondBattleRankInfoValue)mData;
            // The collection is cleared and refilled in list order, so rows follow the rank
            // numbers the model assigned.
            mListCollection.Clear();
            for (int i = 0; i < tmpVal.rankList.Count; i++)
            {
                mListCollection.Add(tmpVal.rankList[i]);
            }
            mListContent.DataProvider = mListCollection;
            // An order_num of 0 or below shows the not-ranked text; a positive value is shown as
            // the player's rank.
            if (tmpVal.order_num > 0)
            {
                mLblName.text = "您的排名：" + tmpVal.order_num;
            }
            else {
                mLblName.text = "您的排名：未上榜";
            }
            mLblName.MakePixelPerfect();
        }
    }
}
