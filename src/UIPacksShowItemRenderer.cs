/*
 * A row in a pack's contents list, built from a "type,id,count" string. CommitData maps the
 * numeric type to a ResourceValue ctype and hands that to the embedded goods renderer. It also
 * shows the count and, for types 1 to 7, the item's description from the matching XmlModel table.
 */
using System;
using UnityEngine;

public class UIPacksShowItemRenderer : UIItemRenderer
{
	private UIGoodsItemRenderer mGoods;
	private UILabel mGoodsInfoLabel;
	private UILabel mNumLabel;
	
	protected override void Start()
	{
		mGoods = UnityHelper.Get<UIGoodsItemRenderer>(transform, "GoodsItemRenderer");
		mGoodsInfoLabel = UnityHelper.GetLabel(transform, "GoodsInfoLabel");
		mNumLabel = UnityHelper.GetLabel(transform,"NumLabel");
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		if(mData != null)
		{
			string dataStr = mData as string;
			// For example, "1,2001,5" yields ctype "item", id 2001, and the count label "數量:5".
			// The count goes through int.Parse before display, so "05" also shows as 5.
			string[] strArr = dataStr.Split(',');
			ResourceValue data = new ResourceValue();
			data.id = int.Parse(strArr[1]);
			mNumLabel.text = "數量:"+int.Parse(strArr[2]);

			switch(int.Parse(strArr[0]))
			{
			case 1:
				data.ctype = "item";
				mGoodsInfoLabel.text = "[883600]"+XmlModel.Get<XmlItemArm>(data.id).info+"[-]";
				break;
			case 2:
				data.ctype = "item_freagment";
				mGoodsInfoLabel.text = "[883600]"+XmlModel.Get<XmlItemFragment>(data.id).info+"[-]";
				break;
			case 3:
				data.ctype = "treasure";
				mGoodsInfoLabel.text = "[883600]"+XmlModel.Get<XmlItemTreasure>(data.id).info+"[-]";
				break;
			case 4:
				data.ctype = "treasure_freagment";
				mGoodsInfoLabel.text = "[883600]"+XmlModel.Get<XmlItemTreasureFragment>(data.id).info+"[-]";
				break;
			case 5:
				data.ctype = "dress";
				mGoodsInfoLabel.text = "[883600]"+XmlModel.Get<XmlDress>(data.id).info+"[-]";
				break;
			case 6:
				data.ctype = "item_consume";
				mGoodsInfoLabel.text = "[883600]"+XmlModel.Get<XmlItemDirect>(data.id).info+"[-]";
				break;
			case 7:
				data.ctype = "hero";
				mGoodsInfoLabel.text = "[883600]"+XmlModel.Get<XmlHero>(data.id).info+"[-]";
				break;
			// Types 8 and 9 only set ctype and leave the description label unchanged. A code
			// outside 1 to 9 leaves ctype unset.
			case 8:
				data.ctype = "hero_fragment";
				break;
			case 9:
				data.ctype = "resource";
				break;
			}
			mGoods.Data = data.ToValue();
		}
	}
}
