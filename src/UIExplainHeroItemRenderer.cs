/*
 * Shows one hero in a legion-war explanation list. Start finds the frame, icon and label widgets
 * and makes the item clickable. CommitData looks up the hero's XmlHero entry by hero_id and sets
 * the head icon, the quality frames, the name colour and the troop count. A click sends the item's
 * data under the ITEM_CLICK event name.
 */
using UnityEngine;

/// <summary>
/// 軍團戰武將說明子項
/// </summary>

public class UIExplainHeroItemRenderer : UIItemRenderer
{
	
	#region 成員變數
	
	//背景框
	private UISprite mFrameColor;
	//邊框
	private UISprite mFrameBorder;
	//圖標
	private UISprite mIcon;
	//傷兵數
	private UILabel mNumber;
	//武將名字
	private UILabel mName;	
	
	#endregion
	
	#region MonoBehaviour事件函數	
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start ()
	{
		mFrameColor = UnityHelper.GetSprite(transform, "Color");
		mFrameBorder = UnityHelper.GetSprite(transform, "Border");
		mIcon = UnityHelper.GetSprite(transform, "Icon");
		mNumber = UnityHelper.GetLabel(transform, "Number");
		mName = UnityHelper.GetLabel(transform, "Name");
		UIEventListener.Get (gameObject).onClick = OnClickItem;
		base.Start();
	}
	
	#endregion
	
	#region 事件處理

	/// <summary>
	/// This is the same event name that the goods-click handlers in this document test for.
	/// </summary>
	public static string ITEM_CLICK = "clickGoodsItem";

	/// <summary>
	/// Raises the click goods event.
	/// </summary>
	void OnClickItem(GameObject go)
	{
		if (eventHandler != null)
		{
			eventHandler.Invoke(ITEM_CLICK, mData);
		}
	}
	
	#endregion

	#region 更新數據

	/// <summary>
	/// Commits the data.
	/// </summary>
	protected override void CommitData ()
	{
		if(mData != null)
		{
			ExplainHeroValue vo = mData as ExplainHeroValue;
			
			XmlHero xh = XmlModel.Get<XmlHero>(vo.hero_id);
			// If no hero entry exists for the id, the item keeps whatever it showed before.
			if (xh == null){
				return;
			}
			// Head icons come from the common HeadIcon atlas, so the atlas is assigned before the
			// sprite name is set.
			GameObject iconAtlas = AssetManager.LoadAtCommon("HeadIcon");
			UIAtlas IconUiAtlas = iconAtlas.GetComponent<UIAtlas>();
			mIcon.atlas = IconUiAtlas;
			mIcon.spriteName = xh.head_icon;
			
			// Both frame sprites and the name colour are keyed by quality; for example, quality 3
			// gives frame_color_3 and item_frame_3.
			mFrameColor.spriteName = "frame_color_" + xh.quality;
			mFrameBorder.spriteName = "item_frame_" + xh.quality;
			mNumber.text = "部隊" + vo.troops_num;
			mName.text = xh.name;
			mName.color = ColorConfig.GetColor(xh.quality);
		}
	}
	
	#endregion
}
