/*
 * Shows one resource requirement as a quality frame, an icon and an owned/required count, colored
 * green when enough is owned and red otherwise. The resource's bid chooses where the template and
 * the owned count come from, and clicking opens the matching detail popup.
 */
using System;
using UnityEngine;

public class UILinkageMaterialRender : UIItemRenderer
{
	private UISprite mBorder = null;
	private UISprite mColor = null;
	private UISprite mIcon = null;
	private UILabel mNumber = null;

	protected override void Start()
	{
		mBorder		= UnityHelper.GetSprite(transform, "Border");
		mColor		= UnityHelper.GetSprite(transform, "Color");
		mIcon		= UnityHelper.GetSprite(transform, "Icon");
		mNumber		= UnityHelper.GetLabel(transform, "Number");
		base.Start();
	}

	protected override void CommitData()
	{
		ResourceValue resource = mData as ResourceValue;
		if (resource != null)
		{
			// bid 9 reads its template from XmlResourceBaseCell and its owned amount from the
			// user's seyen field; bids other than 9, 6 and 7 leave the widgets as they were.
			if (resource.bid == 9)
			{
				XmlResourceBaseCell data = XmlModel.Get<XmlResourceBaseCell>(resource.id);
				mBorder.spriteName		= "item_frame_" + data.quality;
				mColor.spriteName		= "frame_color_" + data.quality;
				UIAtlas atlas = AssetManager.LoadAtCommon("DirectIcon", typeof(UIAtlas)) as UIAtlas;
				mIcon.atlas				= atlas;
				mIcon.spriteName		= data.head_icon;
				UserValue user			= GlobalModel.GetUser();
				// For example, owning 3 of a required 5 shows "3/5" in red.
				mNumber.text			= user.seyen + "/" + resource.num;
				mNumber.color			= (user.seyen >= resource.num) ? Color.green : Color.red;
			}
			else if (resource.bid == 6)
			{
				XmlItemDirect data		= XmlModel.Get<XmlItemDirect>(resource.id);
				mBorder.spriteName		= "item_frame_" + data.quality;
				mColor.spriteName		= "frame_color_" + data.quality;
				UIAtlas atlas			= AssetManager.LoadAtCommon("DirectIcon",typeof(UIAtlas)) as UIAtlas;
				mIcon.atlas				= atlas;
				mIcon.spriteName    	= data.head_icon;
				GlobalModel model       = ModelManager.GetModel<GlobalModel>();
				DirectValue item       = model.GetDirectByID(resource.id);
				// An item not held at all counts as 0.
				int count = item == null ? 0 : item.num;
				mNumber.text			= count + "/" + resource.num;
				mNumber.color			= count >= resource.num ? Color.green : Color.red;
			}
			else if (resource.bid == 7)
			{
				XmlHero data			= XmlModel.Get<XmlHero>(resource.id);
				mBorder.spriteName		= "item_frame_" + data.quality;
				mColor.spriteName		= "frame_color_" + data.quality;
				UIAtlas atlas			= AssetManager.LoadAtCommon("HeadIcon",typeof(UIAtlas)) as UIAtlas; 
				mIcon.atlas				= atlas;
				mIcon.spriteName     	= data.head_icon;
				GlobalModel model       = ModelManager.GetModel<GlobalModel>();
				// The owned count is the number of heroes matching this id.
				int count				= model.GetHeroesCountByID(resource.id, 0);
				mNumber.text			= count + "/" + resource.num;
				mNumber.color			= count >= resource.num ? Color.green : Color.red;
			}
		}
	}

	/// <summary>
	/// No listener is registered in Start, so this runs through NGUI's OnClick message to the
	/// object.
	/// </summary>
	private void OnClick()
	{
		ResourceValue item = mData as ResourceValue;
		if (item != null)
		{
			if (item.bid == 6)
			{
				object value = item.ToValueByBID();
				DirectPopup.Show(value);
			}
			else if (item.bid == 7)
			{
				HeroValue value = item.ToValueByBID() as HeroValue;
				HeroPopup.Show(value,"Back",null,HeroPopup.Type.Owner,null,null);
			}
			else if (item.bid == 9)
			{
				// bid 9 passes the ResourceValue itself rather than a value converted by
				// ToValueByBID.
				DirectPopup.Show(mData);
			}
		}
	}
}
