/*
 * Help panel: Start fills the description label with fixed rule text and binds the close button,
 * which plays the button sound and deactivates the panel's GameObject.
 */
using UnityEngine;

public class CopperExplainController : UIScriptBehaviour
{
    private UIButton mBtnClose;
    private UILabel mLblDesc;
    protected override void Start()
    {
        mBtnClose = UnityHelper.Get<UIButton>(transform, "BtnClose");
        EventDelegate.Add(mBtnClose.onClick, this.OnClickClose);

        mLblDesc = UnityHelper.GetLabel(transform, "Desc/LabelDesc");
        mLblDesc.text = "1.成功擊敗藥田的佔領者可搶佔該藥田。\n\n2.佔領藥田後可根據佔領時間獲得大量銀幣獎勵，越高階的藥田收益會越高。\n\n3.每位玩家可同時佔領2塊藥田，分別為普通區域和高階區域中的任意1塊藥田和金判區域中的1塊藥田。\n\n4.佔領普通區域和高階區域中的藥田時，需消耗5點體力。佔領金判區域中的藥田時，需消耗50金判。";
        mLblDesc.MakePixelPerfect();


        base.Start();
    }

    private void OnClickClose()
    {
        AudioManager.PlayButtonSound();
        gameObject.SetActive(false);
    }
}
