/*
 * List row for an awakening item in the bag. CommitData shows its icon, quality frame, name, count
 * and bonus attributes from the item's XmlHeroAwakenDirect entry, and clicks are reported to the
 * owner through eventHandler.
 */
using UnityEngine;

public class AwakeDirectRenderer : UIItemRenderer
{
    private UISprite mColor;
    private UISprite mBorder;
    private UISprite mIcon;  
    private GameObject mNew;  
    private UILabel mName;
    private UILabel mNumber;
    private UILabel mDescription;
    private UIButton mButtonUse;

    protected override void Start()
    {
        mColor = UnityHelper.GetSprite(transform, "Item/Color");
        mBorder = UnityHelper.GetSprite(transform, "Item/Border");
        mIcon = UnityHelper.GetSprite(transform, "Item/Icon");
        mNew = UnityHelper.GetObject(transform, "Item/New");
        mName = UnityHelper.GetLabel(transform, "Name");
        mNumber = UnityHelper.GetLabel(transform, "Number/Label");
        mDescription = UnityHelper.GetLabel(transform, "Description/Label");
        mButtonUse = UnityHelper.GetButton(transform, "ButtonUse");

        // The use button's caption is set in code. Pressing it raises ON_CLICK_AWAKE_EQUIP_SELL
        // with this row's data, which the controller turns into the sell flow.
        UILabel ubtn = UnityHelper.GetLabel(mButtonUse, "Label");
        ubtn.text = "熔鍊";
        ubtn.MakePixelPerfect();
        EventDelegate.Add(mButtonUse.onClick, OnUseItem);

        UIEventListener.Get(mIcon.gameObject).onClick = OnClickItem;
        base.Start();
        base.Start();
    }

    void OnUseItem()
    {
        if (eventHandler != null)
        {
            eventHandler(AwakeEventType.ON_CLICK_AWAKE_EQUIP_SELL, mData);
        }
    }

    void OnClickItem(GameObject go)
    {
        if (eventHandler != null)
        {
            AwakeBagValue value = (AwakeBagValue)mData;
            // isShow = 1 puts AwakeEquipPopup into view-only mode, where count, equip and buy are
            // hidden. No callback is passed.
            value.isShow = 1;
            AwakeEquipPopup.Show(value);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            AwakeBagValue value = (AwakeBagValue)mData;
            XmlHeroAwakenDirect xml = XmlModel.Get<XmlHeroAwakenDirect>(value.item_id);
            mIcon.spriteName = xml.icon;
            mNew.SetActive(false);
            mColor.spriteName = "frame_color_" + xml.quality;
            mBorder.spriteName = "item_frame_" + xml.quality;
            mName.color = ColorConfig.GetColor(xml.quality);
            mName.text = xml.name;
            mNumber.text = "數量: " + value.num;
            // add_attribute holds "id,value" pairs joined by '|'. Each id selects an
            // XmlNumericBaseCell; num_type 1 shows the plain value, and any other type adds "%".
            string[] addAttrs = xml.add_attribute.Split('|');
            string descAttrs = string.Empty;
            for (int i = 0; i < addAttrs.Length; i++)
            {
                string[] attrs = addAttrs[i].Split(',');
                XmlNumericBaseCell num = XmlModel.Get<XmlNumericBaseCell>(int.Parse(attrs[0]));
                float value1 = float.Parse(attrs[1]);
                string numStr = num.num_type == 1 ? value1.ToString() : value1 + "%";
                // Even indexes end with three spaces and odd ones with a newline, so bonuses print
                // two per line. For example, three pairs give "A +1   B +2\nC +3   ".
                if (System.Convert.ToBoolean(i & 1))
                {
                    //双数
                    descAttrs += num.display + " +" + numStr + "\n";
                }
                else
                {
                    descAttrs += num.display + " +" + numStr + "   ";
                }

            }
            mDescription.text = descAttrs;
            mDescription.MakePixelPerfect();

        
        }
    }
}
