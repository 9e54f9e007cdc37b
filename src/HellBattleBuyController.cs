/*
 * Popup shown when the day's challenge attempts are used up, offering to buy one more for gold.
 * CommitData writes the gold price from a HellBattleBuyVO. Yes sends the purchase request through
 * HellBattleModel and hides the panel, while No and Close only hide it.
 */
using UnityEngine;

public class HellBattleBuyController : UIScriptBehaviour
{
    private UILabel mLblDesc;
    private UILabel mLblPriceDesc;
    private UILabel mLblPrice;
    private UIButton mBtnYes;
    private UIButton mBtnNo;
    private UIButton mBtnClose;
    protected override void Start()
    {
        mLblDesc = UnityHelper.GetLabel(transform, "Canvas/LabelDesc");
        mLblPriceDesc = UnityHelper.GetLabel(transform, "Canvas/Label");
        mLblPrice = UnityHelper.GetLabel(transform, "Canvas/Label/Sprite/Label");
        mBtnYes = UnityHelper.GetButton(transform, "Canvas/BtnYes");
        EventDelegate.Add(mBtnYes.onClick, OnClickYes);
        mBtnNo = UnityHelper.GetButton(transform, "Canvas/BtnNo");
        EventDelegate.Add(mBtnNo.onClick, OnClickNo);
        mBtnClose = UnityHelper.GetButton(transform, "Canvas/BtnClose");
        // Close uses OnClickNo, so both ways of dismissing the popup behave the same.
        EventDelegate.Add(mBtnClose.onClick, OnClickNo);
        base.Start();
    }
    private void OnClickYes()
    {
        HellBattleModel model = ModelManager.GetModel<HellBattleModel>();
        model.DoBuyHellReseResquest();
        // The panel hides as soon as the request is sent; it does not wait for the server's reply.
        this.gameObject.SetActive(false);
    }
    private void OnClickNo()
    {
        this.gameObject.SetActive(false);
    }
    protected override void CommitData()
    {
        base.CommitData();
        // With null data the labels keep whatever text they already had.
        if (mData != null)
        {
            HellBattleBuyVO vo = (HellBattleBuyVO)mData;
            mLblDesc.text = "[02fbf2]今天的勇闖大牢挑戰次數已經用完，";
            mLblDesc.MakePixelPerfect();
            mLblPriceDesc.text = "[02fbf2]是否花費";
            mLblPriceDesc.MakePixelPerfect();
            // The gold amount from the HellBattleBuyVO is placed between the color-tagged parts of
            // the question.
            mLblPrice.text = "[ffff00]" + vo.gold + "[02fbf2]購買一次挑戰次數?";
            mLblPrice.MakePixelPerfect();
        }
    }
}
