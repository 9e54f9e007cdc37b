/*
 * Labels the four tabs of the seven-day screen. The award and half-price tabs get fixed text. The
 * two day tabs take the first two comma-separated names from the XmlSeven record whose id is the
 * selected day. Each normal label's text is copied into its selected-state label.
 */
using System;
using UnityEngine;

public class SevenDayTabCanvas : UIScriptBehaviour
{
    protected UILabel mLblTabAward;
    protected UILabel mLblTabAwardSelect;
    protected UILabel mLblTabDay1;
    protected UILabel mLblTabDay1Select;
    protected UILabel mLblTabDay2;
    protected UILabel mLblTabDay2Select;
    protected UILabel mLblTabHalf;
    protected UILabel mLblTabHalfSelect;

    protected override void Start()
    {
        mLblTabAward = UnityHelper.GetLabel(transform, "TabAward/LabelNormal");
        mLblTabAwardSelect = UnityHelper.GetLabel(transform, "TabAward/LabelSelect");
        mLblTabDay1 = UnityHelper.GetLabel(transform, "TabDay1/LabelNormal");
        mLblTabDay1Select = UnityHelper.GetLabel(transform, "TabDay1/LabelSelect");
        mLblTabDay2 = UnityHelper.GetLabel(transform, "TabDay2/LabelNormal");
        mLblTabDay2Select = UnityHelper.GetLabel(transform, "TabDay2/LabelSelect");
        mLblTabHalf = UnityHelper.GetLabel(transform, "TabHalf/LabelNormal");
        mLblTabHalfSelect = UnityHelper.GetLabel(transform, "TabHalf/LabelSelect");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // Data is the day number the controller sets after each info reply.
            int id = (int)mData;
            XmlSeven xml = XmlModel.Get<XmlSeven>(id);

            // misstion_name must have at least two comma-separated parts; with fewer, reading
            // day[1] throws.
            string[] day = xml.misstion_name.Split(',');

            mLblTabAward.text = "每日福利";
            mLblTabAward.MakePixelPerfect();
            mLblTabAwardSelect.text = mLblTabAward.text;
            mLblTabAwardSelect.MakePixelPerfect();

            mLblTabHalf.text = "半價搶購";
            mLblTabHalf.MakePixelPerfect();
            mLblTabHalfSelect.text = mLblTabHalf.text;
            mLblTabHalfSelect.MakePixelPerfect();

            mLblTabDay1.text = day[0];
            mLblTabDay1.MakePixelPerfect();
            mLblTabDay1Select.text = mLblTabDay1.text;
            mLblTabDay1Select.MakePixelPerfect();

            mLblTabDay2.text = day[1];
            mLblTabDay2.MakePixelPerfect();
            mLblTabDay2Select.text = mLblTabDay2.text;
            mLblTabDay2Select.MakePixelPerfect();
        }
    }
}
