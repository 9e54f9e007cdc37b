/*
 * Region selector button whose sprites come from the region number and which is disabled for the
 * region that is currently on; clicks raise BTN_CLICK with the item's data.
 */
using UnityEngine;

public class CopperBtnRegionItemRenderer : UIItemRenderer
{
	private UIButton mBtn;

	public static string BTN_CLICK = "clickBtn";

	protected override void Start ()
	{
		mBtn = UnityHelper.GetButton (transform, "BtnRegion");
		EventDelegate.Add (mBtn.onClick, OnClickBtn);
		base.Start ();
	}

	private void OnClickBtn()
	{
		AudioManager.PlayButtonSound ();
		if (eventHandler != null) {
			eventHandler (BTN_CLICK, mData);
		}
	}

	protected override void CommitData ()
	{
		base.CommitData ();
		ASObject obj = (ASObject)mData;
		int region = (int)obj ["region"];
		int isOn = (int)obj ["is_on"];

		// For region 2, normal and hover use btnRegionUp_2 and pressed and disabled use
		// btnRegionDown_2, so the active, disabled region shows its down image.
		mBtn.normalSprite = "btnRegionUp_" + region;
		mBtn.hoverSprite = mBtn.normalSprite;
		mBtn.pressedSprite = "btnRegionDown_" + region;
		mBtn.disabledSprite = mBtn.pressedSprite;

		if (isOn == region) {
			mBtn.isEnabled = false;
		} else {
			mBtn.isEnabled = true;
		}
	}
}
