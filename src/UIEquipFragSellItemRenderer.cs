/*
 * Shows one equipment fragment in a sell list with a check toggle. CommitData fills the icon,
 * frames, name, text, count and sell price from the fragment's XML entry, and the type icon from
 * the equipment it composes into. Changing the toggle stores the choice on the data item and sends
 * a SellItemValue through the item event handler as "Click_check".
 */
using System;
using UnityEngine;

public class UIEquipFragSellItemRenderer : UIItemRenderer
{
	private UISprite mColor;
	private UISprite mBorder;
	private UISprite mIcon;
	private UILabel mName;
	private UILabel mAttribute;

	protected UIToggle mCheckToggle;
	protected UILabel mCheckLabel;

	private UILabel mNumber;

	private UISprite mType;

	protected override void Start()
	{
		Initialize();

		EventDelegate.Add(mCheckToggle.onChange , OnCheckChange);

		base.Start();
	}

	/// <summary>
	/// Protected and virtual, so a subclass can change how parts are found. Start calls it before
	/// wiring the toggle.
	/// </summary>
	protected virtual void Initialize()
	{
		mColor = UnityHelper.GetSprite(transform, "Item/Color");
		mBorder = UnityHelper.GetSprite(transform, "Item/Border");
		mIcon = UnityHelper.GetSprite(transform, "Item/Icon");
		mName = UnityHelper.Get<UILabel>(transform, "Name");
		mAttribute = UnityHelper.Get<UILabel>(transform, "Attribute/Label");
		mCheckToggle = UnityHelper.Get<UIToggle>(transform,"CheckToggle");
		mNumber = UnityHelper.GetLabel(transform, "Number/Label");
		mType = UnityHelper.GetSprite(transform, "Type/Icon");
		mCheckLabel = mCheckToggle.GetComponentInChildren<UILabel>();
	}

	protected override void CommitData()
	{
		if (mData != null)
		{
			EquipItemValue val = mData as CopyEquipFragmentValue;
			// Restores the check state kept on the data item, so the row shows the choice made
			// earlier.
			mCheckToggle.value = val.priceValue;
			XmlItemFragment xml = XmlModel.Get<XmlItemFragment>(val.item_id);
			// 可合成的装备id
			XmlItemArm equip = XmlModel.Get<XmlItemArm>(xml.compose);
			// 装备类型
			mType.spriteName = "equiptype_"+equip.minor_type;
			mIcon.spriteName = xml.head_icon;
			mColor.spriteName = "frame_color_" + xml.quality;
			mBorder.spriteName = "item_frame_" + xml.quality;
			mName.color = ColorConfig.GetColor(xml.quality);
			mName.text = xml.name;
			mAttribute.text = xml.info;
			mNumber.text = "數量:"+val.num;
			// The toggle label shows the fragment's sell_num as its price.
			mCheckLabel.text = xml.sell_num.ToString();
		}
	}
	#region set100事件
	private void OnCheckChange()
	{
		CopyEquipFragmentValue val = mData as CopyEquipFragmentValue;
		SellItemValue ret = new SellItemValue();
		// Writes the choice back to the data item. The event carries the check state, id, count,
		// per-item price and major type.
		val.priceValue = mCheckToggle.value;
		ret.value = mCheckToggle.value;
		ret.itid = val.etid;
		ret.num = val.num;
		ret.sellPrice = XmlModel.Get<XmlItemFragment>(val.item_id).sell_num;
		ret.sellType =XmlModel.Get<XmlItemFragment>(val.item_id).major_type;

		eventHandler.Invoke("Click_check",ret);
	}
	#endregion
}
