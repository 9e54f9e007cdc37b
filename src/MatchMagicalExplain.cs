/*
 * Fills five title and description label pairs with fixed rules text for the tournament, and hides
 * itself when closed.
 */
using UnityEngine;

/// <summary>
/// 钻石竞技(比武大会)说明
/// </summary>
public class MatchMagicalExplain : UIAutoCommitBehaviour
{
    /// <summary>
    /// Not looked up in code, so it must already be set when Start runs.
    /// </summary>
    public UIButton btnClose;

    #region 文本字段
    private UILabel mLblTittle1;
    private UILabel mLblDesc1;
    private UILabel mLblTittle2;
    private UILabel mLblDesc2;
    private UILabel mLblTittle3;
    private UILabel mLblDesc3;
    private UILabel mLblTittle4;
    private UILabel mLblDesc4;
    private UILabel mLblTittle5;
    private UILabel mLblDesc5;
    #endregion

    protected override void Start()
    {
        EventDelegate.Add(btnClose.onClick, OnClickClose);
        //stage information1->
        mLblTittle1 = this.transform.GetLabel("Desc/LabelDescTittle1");
        mLblTittle1.text = "1. 比賽時間";
        mLblTittle1.MakePixelPerfect();
        mLblDesc1 = mLblTittle1.transform.GetLabel("LabelDesc");
        // The text uses NGUI colour and bold tags plus \n breaks, and MakePixelPerfect afterwards
        // resizes the label to the new text.
        mLblDesc1.text = "[000000]*[ff0000][b]比武競技大會從開服第二週開始，[/b][-]每週舉行1屆，正式比賽日為周6全天（單輪淘汰)\n     * 01:00 預選賽\n     * 10:00 16進8\n     * 12:00 8進4\n     * 14:00 半決賽\n     * 20:00 決賽";
        mLblDesc1.MakePixelPerfect();
        //stage information2->
        mLblTittle2 = this.transform.GetLabel("Desc/LabelDescTittle2");
        mLblTittle2.text = "2.報名規則";
        mLblTittle2.MakePixelPerfect();
        mLblDesc2 = mLblTittle2.transform.GetLabel("LabelDesc");
        mLblDesc2.text = "*免費報名。\n*報名時間：每週日的00:00-次週五的24:00";
        mLblDesc2.MakePixelPerfect();
        //stage information3->
        mLblTittle3 = this.transform.GetLabel("Desc/LabelDescTittle3");
        mLblTittle3.text = "3.比武規則";
        mLblTittle3.MakePixelPerfect();
        mLblDesc3 = mLblTittle3.transform.GetLabel("LabelDesc");
        mLblDesc3.text = "*比賽過程中會即時選取玩家當前的陣容屬性。\n*報名玩家被分為16組進行預選賽，選出16名選手進入決賽，再經過4輪淘汰賽，最終決出總冠軍。\n*16強以後的比賽可以用銀幣進行助威，助威成功後，可獲得金判獎金分紅。\n*開服的第一週不舉行比武大會。";
        mLblDesc3.MakePixelPerfect();
        //stage information4->
        mLblTittle4 = this.transform.GetLabel("Desc/LabelDescTittle4");
        mLblTittle4.text = "4.助威規則";
        mLblTittle4.MakePixelPerfect();
        mLblDesc4 = mLblTittle4.transform.GetLabel("LabelDesc");
        mLblDesc4.text = "*助威場次從16強比賽開始，共能助威4次，十六強助威1次，八強助威1次，半決賽助威1次，決賽助威1次。\n*助威獲得的獎金分紅可在主介面的領獎中心領取。";
        mLblDesc4.MakePixelPerfect();
        //stage information5->
        mLblTittle5 = this.transform.GetLabel("Desc/LabelDescTittle5");
        mLblTittle5.text = "5.膜拜冠軍";
        mLblTittle5.MakePixelPerfect();
        mLblDesc5 = mLblTittle5.transform.GetLabel("LabelDesc");
        mLblDesc5.text = "*每天可以膜拜一次上屆冠軍玩家，每次膜拜都可以獲得體力值獎勵。被膜拜的玩家可獲得銀幣和金判獎勵。";
        mLblDesc5.MakePixelPerfect();
    }

    private void OnClickClose()
    {
        AudioManager.PlayButtonSound();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Left empty because all content is fixed text set in Start, so assigned data has no effect.
    /// </summary>
    protected override void CommitData()
    {

    }
}
