/*
 * Shows one dress item's details in a panel: Start finds child widgets by path and wires Close,
 * CommitData fills them when mData is an XmlDress, and closing only deactivates the object.
 */
using UnityEngine;

public class DressOutput : UIScriptBehaviour
{
	private UISprite mBorder;
	private UISprite mColor;
	private UISprite mIcon;
	private UILabel mName;
	private UILabel mDescription;

	protected override void Start()
	{
		mBorder = UnityHelper.GetSprite(transform, "Dress/Border");
		mColor = UnityHelper.GetSprite(transform, "Dress/Color");
		mIcon = UnityHelper.GetSprite(transform, "Dress/Icon");
		mName = UnityHelper.GetLabel(transform, "Dress/Name");
		mDescription = UnityHelper.GetLabel(transform, "Description/Label");

		UIButton clsoe = UnityHelper.GetButton(transform, "Close");
		EventDelegate.Add(clsoe.onClick, OnClickClose);

		base.Start();
	}

	protected override void CommitData()
	{
		XmlDress dress = mData as XmlDress;
		// Any other data type leaves the widgets showing their previous values.
		if (dress != null)
		{
			// Quality picks the sprite name, so quality 3 gives "item_frame_3".
			mBorder.spriteName = "item_frame_" + dress.quality;
			mColor.spriteName = "frame_color_" + dress.quality;
			mIcon.spriteName = dress.head_icon; 
			mName.text = dress.name;
			mName.color = ColorConfig.GetColor(dress.quality);
			mDescription.text = dress.gain;
		}
	}

	private void OnClickClose()
	{
		gameObject.SetActive(false);
	}
}
