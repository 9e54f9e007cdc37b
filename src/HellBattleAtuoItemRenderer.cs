/*
 * Renders one auto-battle result row: the stage label, and a win or loss line with its point gain,
 * both tinted by outcome.
 */
using UnityEngine;

public class HellBattleAtuoItemRenderer : UIItemListItemRenderers {

    private UILabel mLblName;
    private UILabel mLblBattle;
    private UILabel mLblNum;

    protected override void Start()
    {
        mLblName = UnityHelper.GetLabel(gameObject.transform, "LabelName");
        // Labels start blank until CommitData fills them.
        mLblName.text = string.Empty;
        mLblName.MakePixelPerfect();

        mLblBattle = UnityHelper.GetLabel(gameObject.transform, "LabelBattel");
        mLblBattle.text = string.Empty;
        mLblBattle.MakePixelPerfect();

        mLblNum = UnityHelper.GetLabel(gameObject.transform, "Label/Sprite/Label");
        mLblNum.text = string.Empty;
        mLblNum.MakePixelPerfect();
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            HellBattleAutoValue hellBattleAutoValue = (HellBattleAutoValue)mData;
            // The number shown is hell_id less 252500, so hell_id 252503 reads as 3.
            mLblName.text = "[ffff00]第" + (hellBattleAutoValue.hell_id - 252500).ToString() + "關";
            mLblName.MakePixelPerfect();
            // Only win == 1 counts as a win, coloured green with +3; any other value is a red loss
            // with +0.
            if (hellBattleAutoValue.win == 1)
            {
                mLblBattle.text = "[00ff00]戰鬥勝利！"; 
                mLblNum.text = "[00ff00]+3";
            }
            else
            {
                mLblBattle.text = "[ff0000]戰鬥失敗！";
                mLblNum.text = "[ff0000]+0";
            }
            mLblBattle.MakePixelPerfect();
            mLblNum.MakePixelPerfect();
        }
    }

}
