/*
 * Start finds the sprites and labels by child path and hooks the tap, and CommitData fills them
 * from the XmlItemTreasure row of the bound treasure, whose quality picks both frame sprites and
 * the name colour.
 */
using UnityEngine;

/// <summary>
/// One treasure of the gem screen's treasure list: its icon, name, level and refine level. A tap
/// raises CHOOSE_TREASURE_TO_INSERT with the row's TreasureValue.
/// </summary>
public class TreasureListItemRenderer : UIItemRenderer
{
	private UISprite mColor;
	private UISprite mBorder;
	private UISprite mIcon;
	private UILabel mName;
	private UILabel mLevel;
	private UILabel mRefine;

	protected override void Start()
	{
		mColor = UnityHelper.GetSprite(transform, "Item/Color");
		mBorder = UnityHelper.GetSprite(transform, "Item/Border");
		mIcon = UnityHelper.GetSprite(transform, "Item/Icon");
		mName = UnityHelper.GetLabel(transform, "Name");
		mLevel = UnityHelper.GetLabel(transform, "Level/Label");
		mRefine = UnityHelper.GetLabel(transform, "Refine");
		UIEventListener.Get(gameObject).onClick = OnClickTreasure;
		base.Start();
	}

	private void OnClickTreasure(GameObject go)
	{
		if (eventHandler != null)
		{
			eventHandler("CHOOSE_TREASURE_TO_INSERT", mData);
		}
	}

	protected override void CommitData()
	{
		TreasureValue value = mData as TreasureValue;
		// Data that is not a TreasureValue leaves the row as it was last drawn.
		if (value != null)
		{
			XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(value.item_id);
			mIcon.spriteName = xml.head_icon;
			mColor.spriteName = "frame_color_" + xml.quality;
			mBorder.spriteName = "item_frame_" + xml.quality;
			mName.color = ColorConfig.GetColor(xml.quality);
			mName.text = xml.name;
			mLevel.text = value.level.ToString();
			mRefine.text = "精煉+" + value.refine;
		}
	}
}
