/*
 * Single-instance popup that shows two strings and offers a confirm action. Show loads and opens
 * the prefab on first use, then overwrites the strings and the handler on every call; CommitData
 * copies the strings into the labels. Confirm calls the handler and closes, while the close button
 * only closes. Close clears the static instance so that the next Show builds a fresh popup.
 */
using System;
using UnityEngine;

public class MonthCardRechargePopup : UIAutoCommitBehaviour 
{
	#region variable
	/// <summary>
	/// Holds the open popup; null when none is shown, which both Show and Hide test.
	/// </summary>
	private static MonthCardRechargePopup mInstance = null;
	
	// close for this window
	private UIButton mClose;
    // confirm for this window
    private UIButton mConfirm;

	//提示的死字（以下的文字会跟着修改）
	private UILabel mHavePayLabel;
    private UILabel mNeedGoldLabel;

	// call back 
	public EventHandler handler;

	//已充值元宝数 = currentgold 
	public string havePayStr;

	//充值的档位数 = number = rechargenumber
	public string needGoldStr;

	#endregion

	protected override void Start ()
	{
        mClose = UnityHelper.GetButton(transform, "Popup/Background/Close");
        mConfirm = UnityHelper.GetButton(transform, "Popup/Confirm");
        mHavePayLabel = UnityHelper.GetLabel(transform, "Popup/NeedGoldLabel/HavePayLabel");
        mNeedGoldLabel = UnityHelper.GetLabel(transform, "Popup/NeedGoldLabel/NeedGoldLabel");

		EventDelegate.Add(mClose.onClick, OnClose);
        EventDelegate.Add(mConfirm.onClick, OnConfirm);

		base.Start ();
	}

	protected override void CommitData()
	{
		//赋值 havePayTxt needGoldList
		if (havePayStr != string.Empty)
		{
			mHavePayLabel.text = havePayStr;
		}
		if (needGoldStr != string.Empty)
		{
			mNeedGoldLabel.text = needGoldStr;
		}
	}

    /// <summary>
    /// 确定充值
    /// </summary>
    private void OnConfirm()
    {
        AudioManager.PlayButtonSound();
        if (handler != null)
        {
            // The handler is called with null before closing, and Close then drops it.
            handler(null);
        }
        Close();
    }
	
	private void OnClose ()
	{
		AudioManager.PlayButtonSound();
		Close();
	}
	
	public void Open ()
	{
		PopupManager.AddPopup(gameObject, true);
	}
	
	public void Close ()
	{
		// Clearing the static instance lets a later Show create a new popup instead of reusing
		// this one.
		mInstance = null;
		handler = null;

		PopupManager.RemovePopup(gameObject, true);
	}
	
	/// <summary>
	/// 显示面板
	/// </summary>
	/// <param name="havepay">Have pay string.</param>
	/// <param name="needgold">Need gold string.</param>
    /// <param name="handler">Handler</param>
	public static void Show (string havepay = "", string needgold = "", EventHandler handler = null)
	{
		if (mInstance == null)
		{
			GameObject go = AssetManager.LoadAtModule("MonthCardRechargePopup", "MonthCard");
			GameObject uiPanelObj = GameObject.Instantiate (go) as GameObject;           
			mInstance = uiPanelObj.GetComponent<MonthCardRechargePopup> ();              
			mInstance.Open();
		}

		//赋值已充值元宝数 = currentgold
		mInstance.havePayStr = havepay;

		//赋值充值的档位数 = number = rechargenumber
		mInstance.needGoldStr = needgold;

		mInstance.handler = handler;
		// Called on both new and reused instances, so a repeated Show while the popup is open
		// updates that same popup.
		mInstance.InvalidNow();
	}
	
	public static void Hide ()
	{
		if (mInstance != null)
		{
			mInstance.Close();
		}
	}
}
