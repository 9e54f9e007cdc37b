/*
 * Row renderer that shows a RechargeRelaxAccListValue's day number, with the number in green NGUI
 * colour markup. It reports box clicks to the list owner as a Preview_box event carrying the row
 * data.
 */
using UnityEngine;

public class UIRewardPreviewItemRenderer : UIItemRenderer
{   
    private UILabel mDay;
    private UIButton mBox;

    protected override void Start()
    {
        mDay = UnityHelper.GetLabel(transform, "Day");
        mBox = UnityHelper.GetButton(transform,"Box");
        base.Start();
        EventDelegate.Add(mBox.onClick, OnBox);
    }


    protected override void CommitData()
    {
        if (mData != null)
        {
            RechargeRelaxAccListValue record = mData as RechargeRelaxAccListValue;
            mDay.text = "第[00ff00]"+record.day + "[-]天" ;
        }
    }

    private void OnBox()
    {
        eventHandler("Preview_box",mData);
    }
    
}
