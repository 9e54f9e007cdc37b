/*
 * Item renderer that builds its content from a separately loaded AccPayGiftItemRenderer prefab. It
 * passes that child's clicks upward and reskins the child's background and reward button according
 * to the row's templeId. CommitData writes to mBg, mBtn and mItemRender, which are assigned in
 * Start.
 */
using UnityEngine;

public class FestivalAcitvityItemRenderer : UIItemRenderer
{
	private AccPayGiftItemRenderer mItemRender;
	private UISprite mBg;
	private UIButton mBtn;
	
	protected override void Start()
	{
		GameObject resource = AssetManager.LoadAtModule("AccPayGiftItemRenderer", "AccPay");
		GameObject go = Instantiate(resource) as GameObject;
		// Parented under this renderer at zero offset and unit scale, so the child sits exactly on
		// the item slot.
		go.transform.parent = this.gameObject.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale =Vector3.one;
		mItemRender = go.GetComponent<AccPayGiftItemRenderer>();
		mItemRender.eventHandler = OnClickItem;
		mBg = UnityHelper.GetSprite(go, "Background");
		mBtn = UnityHelper.GetButton(go, "BtnReward");
		base.Start();
	}
	
	private void OnClickItem(string type, object data)
	{
		if(eventHandler != null) 
		{
			// The child's own event type is dropped: every child click reaches the list owner as
			// "clickReward", carrying the child's payload.
			eventHandler("clickReward", data);
		}
	}
	
	protected override void CommitData()
	{
		if(mData != null)
		{
			ASObject obj = (ASObject)mData;
			string templeId = (string)obj["templeId"];
			// Suffix appended to every sprite name below. An unmatched templeId leaves it empty,
			// which looks the same as XY_SEVEN_A1. Example: XY_SEVEN_A2 gives "canvas_ny" and
			// "btn_select_ny".
			string temp = string.Empty;
			if (templeId == FestivalActivityEventType.XY_SEVEN_A1)
			{
				temp = string.Empty;
			}
			if (templeId == FestivalActivityEventType.XY_SEVEN_A2)
			{
				temp = "_ny";
			}
			if (templeId == FestivalActivityEventType.XY_SEVEN_A3)
			{
				temp = "_mc";
			}
			GameObject resource = AssetManager.LoadAtModule("SevenDay", "FestivalActivity");
			UIAtlas sprite = resource.GetComponent<UIAtlas>();
			mBg.atlas = sprite;
			mBg.spriteName = "canvas" + temp;
			mBtn.GetComponent<UISprite>().atlas = sprite;
			mBtn.normalSprite = "btn_normal" + temp;
			// Hover reuses the normal sprite, so hovering shows no change.
			mBtn.hoverSprite = "btn_normal" + temp;
			mBtn.pressedSprite = "btn_select" + temp;
			mBtn.disabledSprite = "btn_disable" + temp;
			
			mItemRender.Data = mData;
		}
	}
	
}
