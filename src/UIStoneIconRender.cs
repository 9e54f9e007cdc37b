/*
 * Draws a stone's colour frame, icon and border from its config by quality, and its coloured name
 * when the prefab has a Name child. OnClick reports the data as a Click event.
 */
using UnityEngine;

public class UIStoneIconRender : UIItemRenderer
{
	private UISprite mColor;
	private UISprite mIcon;
	private UISprite mBorder;
	private UILabel mName;
	
	protected override void Start()
	{
		mColor = UnityHelper.GetSprite(transform, "Color");
		mIcon = UnityHelper.GetSprite(transform, "Icon");
		mBorder = UnityHelper.GetSprite(transform, "Border");

		// The name label is optional; CommitData stops before the name when it is absent.
		if (transform.Find("Name") != null)
		{
			mName = UnityHelper.GetLabel(transform, "Name");
		}

		base.Start();
	}

	protected override void CommitData()
	{
		var value = mData as StoneValue;

		if (value != null)
		{
			var stone = XmlModel.Get<XmlFushi>(value.item_id);

			if (stone == null)
			{
				return;
			}

			// Sprite names use quality plus one; e.g. quality 2 gives "frame_color_3" and
			// "item_frame_3".
			mColor.spriteName   = "frame_color_" + (stone.quality + 1);
			mIcon.spriteName    = stone.head_icon;
			mBorder.spriteName  = "item_frame_" + (stone.quality + 1);

			if (mName == null)
			{
				return;
			}

			mName.text = stone.name;
			mName.color = ColorConfig.GetColor(stone.quality + 1);
		}
	}

	/// <summary>
	/// NGUI calls this by name when the object's collider is clicked.
	/// </summary>
	private void OnClick()
	{
		if (eventHandler != null)
		{
			eventHandler("Click", mData);
		}
	}
}
