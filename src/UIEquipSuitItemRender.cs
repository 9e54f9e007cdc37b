/*
 * Shows one piece of an equipment suit with its icon, quality frames and coloured name, and can
 * grey the piece out through HighLight.
 */
using UnityEngine;

public class UIEquipSuitItemRender : UIItemRenderer
{
	private UISprite mFrameColor;
	private UISprite mFrameBorder;
	private UISprite mIcon;
	private UILabel mName;
	private GameObject mEffect;
	
	protected override void Start()
	{
		// A null icon marks the view as not yet looked up; HighLight can run InitView first, so
		// Start does it only when needed.
		if (mIcon == null)
		{
			InitView();
		}
		base.Start();
	}

	private void InitView()
	{
		mFrameColor = UnityHelper.GetSprite(transform, "Color");
		mFrameBorder = UnityHelper.GetSprite(transform, "Border");
		mIcon = UnityHelper.GetSprite(transform, "Icon");
		mName = UnityHelper.GetLabel(transform, "Name");
		mEffect = UnityHelper.GetObject(transform, "Effect");
	}

	protected override void CommitData()
	{
		if (mData != null)
		{
			// mData must be an EquipValue; a missing config entry leaves the view unchanged.
			EquipValue equip = mData as EquipValue;
			XmlItemArm arm = XmlModel.Get<XmlItemArm>(equip.item_id);
			if (arm == null)
			{
				return;
			}
			GameObject atlasObject = AssetManager.LoadAtCommon("EquipIcon");
			UIAtlas atlas = atlasObject.GetComponent<UIAtlas>();
			mIcon.atlas = atlas;
			mIcon.spriteName = arm.head_icon;
			mFrameColor.spriteName = "frame_color_" + arm.quality;
			mFrameBorder.spriteName = "item_frame_" + arm.quality;
			mName.text = arm.name;
			mName.color = ColorConfig.GetColor(arm.quality);
		}
	}

	//Properties

	public bool HighLight
	{
		set
		{
			if (mIcon == null)
			{
				InitView();
			}
			// Highlighted pieces render at full colour and others are tinted grey; the effect
			// object is hidden in both cases.
			if (value)
			{
				mIcon.color = Color.white;
				mFrameBorder.color = Color.white;
				mFrameColor.color = Color.white;
				mEffect.SetActive(false);
			}
			else
			{
				mIcon.color = Color.gray;
				mFrameBorder.color = Color.gray;
				mFrameColor.color = Color.gray;
				mEffect.SetActive(false);
			}
		}
	}
}
