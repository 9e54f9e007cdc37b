/*
 * Shows one attribute bonus as a colored "name:value%" line, with the name read from the
 * XmlNumericBaseCell entry for the property's type; for example, value 5 ends in ":5%".
 */
using UnityEngine;

public class HellBattleLabel : UIItemRenderer
{
    private UILabel mLbl;

    protected override void Start()
    {
        mLbl = UnityHelper.GetLabel(transform, "Label");
        mLbl.text = string.Empty;
        base.Start();
    }

    protected override void CommitData()
    {
        HellBattleProperty value = (HellBattleProperty)mData;
        XmlNumericBaseCell vo = XmlModel.Get<XmlNumericBaseCell>(value.type);
        mLbl.text = "[01fd30]" + vo.display_st + ":" + value.value + "%";
        mLbl.MakePixelPerfect();
    }
}
