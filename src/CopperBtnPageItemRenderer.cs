/*
 * Page-number button for a paged copper view: clicks raise ITEM_CLICK with the item's data, and
 * CommitData disables the button for the page that is currently on.
 */
using UnityEngine;

public class CopperBtnPageItemRenderer : UIItemRenderer
{
	private UIButton mItem;
	private UILabel mLbl;

	public static string ITEM_CLICK = "ClickCopperPageItem";
	protected override void Start ()
	{
		mItem = gameObject.GetComponent<UIButton> ();
		mLbl = UnityHelper.GetLabel (mItem, "Label");
		mLbl.text = string.Empty;
		mLbl.MakePixelPerfect ();
		base.Start ();
	}

	private void OnClick()
	{
		AudioManager.PlayButtonSound ();
		if (eventHandler != null) {
			eventHandler (ITEM_CLICK, mData);
		}
	}

	protected override void CommitData ()
	{
		ASObject obj = (ASObject)mData;
		int num = (int)obj ["page"];
		int isOn = (int)obj ["is_on"];

		mLbl.text = num.ToString ();
		mLbl.MakePixelPerfect ();

		// Example: page 3 with is_on 3 disables the button, which marks the current page; any
		// other is_on leaves it clickable.
		if (isOn == num) {
			mItem.isEnabled = false;
		} else {
			mItem.isEnabled = true;
		}
	}
}
