/*
 * Shows one action button for a copper info entry. Start hides all three prefab buttons and routes
 * their clicks to one handler, and CommitData shows the button whose name matches the data's type
 * string. Every click re-raises ITEM_CLICK with the whole data object, so the listener reads type
 * and num back out of it.
 */
using UnityEngine;

public class CopperBtnItemRenderer : UIItemRenderer
{
	private UIButton mBtnNormal;
	private UIButton mBtnSpecial;
	private UIButton mBtnCancel;
	private UILabel mLblNum;

	public static string ITEM_CLICK = "ClickCopperBtn";

	protected override void Start ()
	{
		mBtnNormal = UnityHelper.GetButton (transform, "BtnNormal");
		mBtnNormal.gameObject.SetActive (false);
		mBtnSpecial = UnityHelper.GetButton (transform, "BtnSpecial");
		mBtnSpecial.gameObject.SetActive (false);
		mBtnCancel = UnityHelper.GetButton (transform, "BtnCancel");
		mBtnCancel.gameObject.SetActive (false);

		// The number label sits under the special button, so num is visible only while that button
		// is shown.
		mLblNum = UnityHelper.GetLabel (mBtnSpecial, "Gold/Label");
		mLblNum.text = string.Empty;
		mLblNum.MakePixelPerfect ();

		EventDelegate.Add (mBtnNormal.onClick, OnClickBtn);
		EventDelegate.Add (mBtnSpecial.onClick, OnClickBtn);
		EventDelegate.Add (mBtnCancel.onClick, OnClickBtn);
		base.Start ();
	}

	private void OnClickBtn()
	{
		AudioManager.PlayButtonSound ();
		if (eventHandler != null) {
			eventHandler (ITEM_CLICK, mData);
		}
	}

	protected override void CommitData ()
	{
		ASObject obj = (ASObject)mData;
		string type = (string)obj ["type"];
		int num = (int)obj ["num"];

		if (type == "normal") {
			mBtnNormal.gameObject.SetActive (true);
		}

		if (type == "special") {
			mBtnSpecial.gameObject.SetActive (true);
		}

		if (type == "cancel") {
			mBtnCancel.gameObject.SetActive (true);
		}

		mLblNum.text = num.ToString ();
		mLblNum.MakePixelPerfect ();
	}

}
