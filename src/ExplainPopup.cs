/*
 * Single-instance popup that shows the text passed to Show in one label, with a close button.
 */
using UnityEngine;

public class ExplainPopup : UIScriptBehaviour
{
	private UIButton mBtnClose;

	private UILabel mLblDesc;

	protected override void Start()
	{
		mBtnClose = UnityHelper.Get<UIButton>(base.transform, "BtnClose");
		EventDelegate.Add(mBtnClose.onClick, OnClickClose);
		mLblDesc = UnityHelper.GetLabel(base.transform, "Desc/LabelDesc");
		mLblDesc.text = string.Empty;
		mLblDesc.MakePixelPerfect();
		base.Start();
	}

	private void OnClickClose()
	{
		Close();
	}

	protected override void CommitData()
	{
		if (mData != null)
		{
			// Data is cast to string; a null value keeps the current text, which Start leaves
			// empty.
			string text = (string)mData;
			mLblDesc.text = text;
			mLblDesc.MakePixelPerfect();
		}
	}

	private static ExplainPopup mInstance = null;

	public static ExplainPopup Show(object data)
	{
		if (mInstance == null)
		{
			UnityEngine.Object original = AssetManager.LoadAtControls("ExplainPopup");
			GameObject gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
			mInstance = gameObject.GetComponent<ExplainPopup>();
			// The width adjuster is added only when the popup is created, so it is attached once.
			gameObject.AddComponent<UIFullWidthAdjustor>();
			mInstance.Open();
		}
		mInstance.Data = data;
		return mInstance;
	}

	public void Open()
	{
		PopupManager.AddPopup(base.gameObject, false, false);
	}

	public void Close()
	{
		PopupManager.RemovePopup(base.gameObject);
	}
}
