/*
 * Shows one equipment fragment in the fragment list. CommitData fills the icon, frames, name,
 * text, count and equipment type, then shows either the compose button or the drop-source button,
 * depending on whether enough pieces are held. Compose and item-view clicks go out through the
 * item event handler as "Frag_composite" and "Show_fragment_item". The drop-source button opens
 * ChartDropSearchController for the equipment the fragment composes into.
 */
using System;
using UnityEngine;

public class UIEquipFragmentItemRenderer : UIItemRenderer
{
	private UISprite mColor;
	private UISprite mBorder;
	private UISprite mIcon;
	private UILabel mName;
	private UILabel mAttribute;
	protected UISprite mNotCollect;
	protected UIButton mCompositeBtn;
	private UIButton mButtonItem;
	private UILabel mNumber;

	private UISprite mType;

	private GameObject mCheckDropOut;

	protected override void Start()
	{
		Initialize();

		EventDelegate.Add(mCompositeBtn.onClick , OnComposite);
		EventDelegate.Add(mButtonItem.onClick , OnShowItem);

		base.Start();
	}

	protected virtual void Initialize()
	{
		mColor = UnityHelper.GetSprite(transform, "Item/Color");
		mBorder = UnityHelper.GetSprite(transform, "Item/Border");
		mIcon = UnityHelper.GetSprite(transform, "Item/Icon");
		mName = UnityHelper.Get<UILabel>(transform, "Name");
		mAttribute = UnityHelper.Get<UILabel>(transform, "Attribute/Label");
		mNotCollect = UnityHelper.Get<UISprite>(transform, "NotCollect");
		mCompositeBtn = UnityHelper.Get<UIButton>(transform,"CompositeBtn");
		mButtonItem = UnityHelper.Get<UIButton>(transform,"Item");
		mNumber = UnityHelper.GetLabel(transform, "Number/Label");
		mType = UnityHelper.GetSprite(transform, "Type/Icon");
		mCheckDropOut = UnityHelper.GetObject(transform, "CheckDropOut");
		UIButton but = mCheckDropOut.GetComponent<UIButton>();
		// The drop-source button is wired here, alongside the part lookup, rather than in Start.
		EventDelegate.Add(but.onClick, OnClickCheckDropOut);
		base.Start();
	}

	protected override void CommitData()
	{
		if (mData != null)
		{
			CopyEquipFragmentValue val = mData as CopyEquipFragmentValue;
			XmlModel model = ModelManager.GetModel<XmlModel>();
			XmlItemFragment xml = model.GetXmlItem<XmlItemFragment>(val.item_id);
			mIcon.spriteName = xml.head_icon;
			mColor.spriteName = "frame_color_" + xml.quality;
			mBorder.spriteName = "item_frame_" + xml.quality;
			mName.color = ColorConfig.GetColor(xml.quality);
			mName.text = xml.name;
			mAttribute.text = xml.info;
			mNumber.text = "數量:"+val.num;
			XmlItemArm equip = XmlModel.Get<XmlItemArm>(xml.compose);
			mType.spriteName = "equiptype_"+equip.minor_type;
			// Enough pieces means num is at least need_part. With need_part 30, holding 30 shows
			// the compose button, while 29 shows the not-collected mark and the drop-source button
			// instead.
			if (val.num >= xml.need_part)
			{
				mCompositeBtn.gameObject.SetActive(true);
				mCheckDropOut.SetActive(false);
				mNotCollect.gameObject.SetActive(false);
			}
			else
			{
				mCompositeBtn.gameObject.SetActive(false);
				mCheckDropOut.SetActive(true);
				mNotCollect.gameObject.SetActive(true);
			}
		}
	}
	//打开装备掉落之处的界面
	void OnClickCheckDropOut()
	{
		CopyEquipFragmentValue m_Val =  mData as CopyEquipFragmentValue;
		XmlModel model = ModelManager.GetModel<XmlModel>();
		XmlItemFragment xml = model.GetXmlItem<XmlItemFragment>(m_Val.item_id);
		// Searches by xml.compose, the equipment id, not the fragment id.
		ChartDropSearchController.Show(xml.compose);
	}
	private void OnComposite()
	{
		AudioManager.PlayButtonSound();
		// Sends the whole fragment data to the listener.
		eventHandler.Invoke("Frag_composite", mData);
	}
	//查看装备属性界面
	private void OnShowItem()
	{
		AudioManager.PlayButtonSound();
		CopyEquipFragmentValue val = mData as CopyEquipFragmentValue;
		XmlItemFragment fragmentXml = XmlModel.Get<XmlItemFragment>(val.item_id);
        XmlItemArm xmlX = XmlModel.Get<XmlItemArm>(fragmentXml.compose);
		// Builds a new CopyEquipValue for the composed equipment, with empty attribute objects, so
		// a viewer reading property_add or wash_data finds objects rather than null.
		CopyEquipValue valX=new CopyEquipValue();
		valX.item_id = xmlX.id;
		valX.property_add=new AttributeAddValue();
		valX.wash_data=new AttributeAddValue();
		eventHandler.Invoke("Show_fragment_item",valX);
	}
}
