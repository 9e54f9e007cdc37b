/*
 * Help overlay for recasting. It fills its label with the numbered recast rules: one hero,
 * equipment or treasure per recast, purple and orange quality only, what each kind refunds, and
 * the currency cost. It hides itself when its close button is clicked.
 */
using UnityEngine;

public class DragonRecastExplainController : Controller
{

    private UIButton mBtnClose;
    private UILabel mLblDesc;
    protected override void Start()
    {
        base.Start();
        mBtnClose = UnityHelper.Get<UIButton>(transform, "BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);
        mLblDesc = UnityHelper.GetLabel(transform, "Desc/LabelDesc");
        mLblDesc.text = "1.點選“+”進入重鑄物選擇介面，每次只可選擇1個夥伴、裝備或寶物進行重鑄。"
            +"\n2.只可重鑄紫色品質和橙色品質的夥伴，夥伴強化等級必須達到2級以上，重鑄後返還強化消耗的銀幣與經驗、進階的消耗物品（不返還進階消耗的銀幣），夥伴恢復為1級，進階等級為0階。"
            + "\n3.只可重鑄紫色品質和橙色品質的裝備，裝備強化等級必須達到2級以上，重鑄後返還所有強化消耗（不返還洗練消耗的銀幣），裝備恢復為1級及無洗練附加屬性。"
            + "\n4.只可重鑄紫色品質和橙色品質的寶物，重鑄後返還所有強化消耗，包括寶物強化經驗和精煉寶物消耗的寶物及銀幣，寶物恢復恢復為0級及還原精煉屬性。"
            + "\n5.每次重鑄需要消耗一定量的金判。"
            + "\n6.分解鑄造過的5星裝備，將返還此裝備的鑄造材料、消耗銀幣以及功勳。";
        mLblDesc.MakePixelPerfect();
    }

    private void OnClickClose()
    {
        AudioManager.PlayButtonSound();
        // Closing only deactivates the overlay, so DragonRecastController can show it again by
        // reactivating it.
        this.gameObject.SetActive(false);
    }
}
