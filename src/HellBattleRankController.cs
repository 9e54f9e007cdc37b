/*
 * Daily ranking popup for the hell battle. Start stretches the background to the screen height,
 * sets up a list of HellBattleRankItemRenderer rows and fills in fixed notice text. CommitData
 * takes an ASObject holding hell_list and self_order, builds the top-20 rows and shows the
 * player's own rank.
 */
using System.Collections.Generic;
using UnityEngine;

public class HellBattleRankController : UIScriptBehaviour
{
    protected UIButton mBtnClose;
    protected UIPanel mPnlReward;
    protected UIListContent mListContent;
    protected ListCollection mListCollection;
    protected UILabel mLblDesc;
    protected UILabel mLblName;

    protected override void Start()
    {
        UISprite spt = UnityHelper.GetSprite(transform, "Background");
        spt.height = (int)Config.RealHeight;
        mBtnClose = UnityHelper.Get<UIButton>(transform, "Popup/BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);
        mPnlReward = UnityHelper.Get<UIPanel>(transform, "Popup/ScrollView");
        mListContent = mPnlReward.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("HellBattleRankItemRenderer", "HellBattle");
        mListContent.itemSize = 140;
        mListContent.childrenCount = 6;
        mLblDesc = UnityHelper.GetLabel(transform, "Popup/LabelDesc");
        mLblDesc.text = "[00ff9e]昨日進入排行榜前20的玩家將會獲得額外獎勵，\n但當日將不會獲得初始屬性加成獎勵";
        mLblDesc.MakePixelPerfect();
        mLblName = UnityHelper.GetLabel(transform, "Popup/LabelName");
        mLblName.text = string.Empty;

        mListCollection = new ListCollection();

        base.Start();
    }

    protected void OnClickClose()
    {
        gameObject.SetActive(false);
    }

    protected override void CommitData()
    {
        ASObject vo = (ASObject)mData;
        List<HellBattleRankVO> list = ObjectHelper.Get<List<HellBattleRankVO>>(vo["hell_list"]);
        mListCollection.Clear();
        // Exactly 20 slots numbered 1 to 20 are always built, so ranks without a player still
        // appear. Each server entry is copied into the slot with the matching order_num, and
        // entries outside 1 to 20 find no slot and are dropped.
        for (int i = 0;i < 20; i++)
        {
            HellBattleRankVO vo2 = new HellBattleRankVO();
            vo2.order_num = i + 1;
            mListCollection.Add(vo2);
        }

        for (int i = 0; i < list.Count; i++)
        {
            for (int j = 0; j < mListCollection.Count; j++)
            {
                HellBattleRankVO slot = (HellBattleRankVO)mListCollection[j];
                if (list[i].order_num == slot.order_num)
                {
                    slot.nickname = list[i].nickname;
                    slot.level = list[i].level;
                    slot.hero_id = list[i].hero_id;
                    slot.fname = list[i].fname;
                    slot.floor = list[i].floor;
                    slot.total_day = list[i].total_day;
                    slot.user_id = list[i].user_id;
                    // Unmatched slots keep a freshly created HellBattleRankVO, and the row
                    // renderer shows player details only when user_id is not 0.
                    mListCollection.UpdateItem(slot);
                }
            }
        }
        mListContent.DataProvider = mListCollection;
        // self_order must be a boxed int; a value of 0 or below is shown as unranked, while 7
        // shows rank 7.
        int self_order = (int)vo["self_order"];
        if (self_order > 0)
        {
            mLblName.text = "您的排名：" + self_order;
        }
        else
        {
            mLblName.text = "您的排名：未上榜";            
        }
        mLblName.MakePixelPerfect();
    }
}
