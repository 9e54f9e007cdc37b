/*
 * Draws one bonus item in the buff list. It shows an attribute name read from XmlNumericBaseCell
 * and a percentage. When its button is clicked, it passes its HellBattleProperty to the owner's
 * eventHandler, tagged ClickBuff.
 */
using UnityEngine;
using System.Xml.Serialization;

public class HellBattleBuffItemRenderer : UIItemRenderer
{
    public static string ClickBuff = "onClickBuff";
    private UILabel mLbl;
    private UIButton mBtn;
    protected override void Start()
    {
        mLbl = UnityHelper.GetLabel(transform, "Label");
        mLbl.text = string.Empty;
        mBtn = UnityHelper.GetButton(transform, "Btn");
        EventDelegate.Add(mBtn.onClick, OnClickBtn);
        base.Start();
    }
    private void OnClickBtn()
    {
        // With no handler set, the click is ignored.
        if (eventHandler != null)
        {
            eventHandler(ClickBuff, mData);
        }
    }
    protected override void CommitData()
    {
        HellBattleProperty property = (HellBattleProperty)mData;
        int num = 0;
        // Types 0, 1, 2 and 3 map to cell ids 11, 12, 16 and 17. Any other type leaves num at 0,
        // and id 0 is still looked up.
        if (property.type == 0)
        { num = 11; }
        if (property.type == 1)
        { num = 12; }
        if (property.type == 2)
        { num = 16; }
        if (property.type == 3)
        { num = 17; }
        XmlNumericBaseCell nubmer = XmlModel.Get<XmlNumericBaseCell>(num);
        mLbl.text = "[f8e406]"+nubmer.display_st + "\n[01fd30]+" + property.value + "%";
        mLbl.MakePixelPerfect();
    }
}
