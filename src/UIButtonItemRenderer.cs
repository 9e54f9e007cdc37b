using UnityEngine;

/// <summary>
///管理按鈕子項
/// </summary>
public class UIButtonItemRenderer : UIItemRenderer
{
	public UIButton button;
	public UILabel buttonName;

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start ()
	{
		base.Start();
		
		EventDelegate.Add(button.onClick, OnButton);
	}
	
	/// <summary>
	/// Commits the data.
	/// </summary>
	protected override void CommitData ()
	{
		if(mData != null)
		{
			ManageButtonValue vo = mData as ManageButtonValue;
			
			buttonName.text=vo.name;
		}
	}
	
	/// <summary>
	/// Raises the button event.
	/// </summary>
	void OnButton()
	{
		AudioManager.PlayButtonSound();
		ManageButtonValue vo = mData as ManageButtonValue;
		// Only the button's ctype goes to the owner, which decides the action.
		eventHandler.Invoke("Click_manage_button", vo.ctype);
	}
}
