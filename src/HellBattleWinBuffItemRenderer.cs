/*
 * Row for one temporary buff: CommitData shows the buff's name from the numeric table along with
 * its percentage and star cost. The button passes the row's data to the owner's handler under
 * ClickBuff.
 */
using UnityEngine;

public class HellBattleWinBuffItemRenderer : UIItemRenderer {

    private UILabel mLbl;
    private UIButton mBtn;
    private UILabel mStar;

    protected override void Start()
    {
        mLbl = UnityHelper.GetLabel(transform, "Label");
        mLbl.text = string.Empty;

        mBtn = UnityHelper.GetButton(transform, "Btn");
        EventDelegate.Add(mBtn.onClick, OnClickBtn);

        mStar = UnityHelper.GetLabel(transform, "LabelStar/Sprite/Label");
        mStar.text = string.Empty;

        base.Start();
    }

    public static string ClickBuff = "onClickBuff";

    private void OnClickBtn()
    {
        // If no handler has been assigned, a click does nothing.
        if (eventHandler != null)
        {
            eventHandler.Invoke(ClickBuff, mData);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            HellBattleWinBuffVO vo = mData as HellBattleWinBuffVO;
            XmlNumericBaseCell data = XmlModel.Get<XmlNumericBaseCell>(vo.type);
            mLbl.text = "[f8e406]" + data.display_st + "\n[01fd30]+" + vo.value + "%";
            mLbl.MakePixelPerfect();
            mStar.text = vo.star.ToString();
            mStar.MakePixelPerfect();
            // The button is enabled only when cc is non-zero, so a row with cc 0 cannot be
            // clicked.
            if (vo.cc == 0)
            {
                mBtn.isEnabled = false;
            } else {
                mBtn.isEnabled = true;
            }
        }
    }
}
