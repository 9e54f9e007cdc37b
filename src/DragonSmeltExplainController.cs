/*
 * Rules popup for smelting. Start writes fixed rule text into the description label, and the close
 * button deactivates the popup's own GameObject, which OnClickExplain in DragonSmeltController
 * reactivates.
 */
using UnityEngine;

/// <summary>
/// 神龍熔鍊規則
/// date:2016/8/8
/// name:DragonSmeltExplainController
/// </summary>
public class DragonSmeltExplainController : Controller
{
    private UIButton mBtnClose;
    private UILabel mLblDesc;
    protected override void Start()
    {
        base.Start();
        mBtnClose = UnityHelper.Get<UIButton>(transform, "BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        mLblDesc = UnityHelper.GetLabel(transform, "Desc/LabelDesc");
        mLblDesc.text = "1.點選“+”進入選擇夥伴與裝備介面，只可同時分解最多5個夥伴、裝備、寶物。" + "\n"
            + "2.只可分解藍色以上的未進階的夥伴，分解後返還所有升級花費並獲得勾玉。" + "\n" +
            "3.只分解煉藍色品質、紫色品質和橙色品質裝備，分解後返還所有升級花費並獲得洗練石。" + "\n" +
            "4.只可分解橙色品質的未精煉寶物，分解後可獲得寶物精華及返還所有強化經驗。" + "\n" +
            "5.物品分解後，該物品將消失。";
        mLblDesc.MakePixelPerfect();        
    }
    /// <summary>
    /// 關閉該介面
    /// </summary>
    private void OnClickClose()
    {
        AudioManager.PlayButtonSound();
        // Hides rather than destroys, so the same instance is shown again next time.
        this.gameObject.SetActive(false);
    }
}
