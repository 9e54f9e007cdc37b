/*
 * Wires CloseBtn so a click raises "ClickClose" through onTrigger, which the owner must set before
 * any click; the controller matches that string.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class NewBulletinBoardCloseCanvas:UIScriptBehaviour{
	
	private UIButton mBtnClose;
	
	protected override void Start()
	{
		mBtnClose = UnityHelper.GetButton(this.transform, "CloseBtn");
		
		EventDelegate.Add(mBtnClose.onClick, OnClickClose);
		
		base.Start();
	}
	
	private void OnClickClose()
	{
		onTrigger("ClickClose", null);
	}
	
}
