/*
 * Renders one mail row from a CopperMailVO and fills its three labels with the text, title and
 * time string. The moreType value decides whether the Mail block or the MoreType block is visible.
 * The look button shows only when battle_key is set. Pressing it plays a sound and passes the
 * whole mail object to eventHandler as "ClickBattleKey". Start must run before CommitData, because
 * it finds the widgets and hides both blocks and the button.
 */
using UnityEngine;

public class CopperMailItemRenderer : UIItemRenderer
{
	private UILabel mLblDesc;
	private UILabel mLblTittle;
	private UILabel mLblTime;
	private UIButton mBtn;
	private Transform mMoreType;
	private Transform mMail;
	
	public CopperMailItemRenderer ()
	{
	}
	
	protected override void Start ()
	{
		mLblDesc = UnityHelper.GetLabel (transform, "Mail/InfoLabel");
		mLblDesc.text = string.Empty;
		mLblDesc.MakePixelPerfect ();
		
		mLblTittle = UnityHelper.GetLabel (transform, "Mail/DesLabel");
		mLblTittle.text = string.Empty;
		mLblTittle.MakePixelPerfect ();
		
		mLblTime = UnityHelper.GetLabel (transform, "Mail/DayLabel");
		mLblTime.text = string.Empty;
		mLblTime.MakePixelPerfect ();
		
		mBtn = UnityHelper.GetButton (transform, "Mail/LookBtn");
		// The listener is added once here, and CommitData only toggles visibility, so a reused row
		// keeps one listener.
		EventDelegate.Add (mBtn.onClick, OnClickBtn);
		mBtn.gameObject.SetActive(false);
		mMail = UnityHelper.Get<Transform>(transform,"Mail");
		mMail.gameObject.SetActive(false);
		mMoreType = UnityHelper.Get<Transform>(transform,"MoreType");
		mMoreType.gameObject.SetActive(false);
		base.Start ();
	}
	
	private void OnClick ()
	{
		AudioManager.PlayButtonSound ();
		if (eventHandler != null) {
			// The mail object is passed as is; reading its battle key is left to the listener.
			eventHandler ("ClickBattleKey", mData);
		}
	}
	
	private void OnClickBtn ()
	{
		OnClick ();
	}
	
	protected override void  CommitData ()
	{
		base.CommitData ();
		CopperMailVO o = (CopperMailVO)mData;
		// A moreType of 0 shows the mail block, and any other value shows MoreType; the mail
		// labels are filled in either case.
		if(o.moreType==0)
		{
			mMoreType.gameObject.SetActive(false);
			mMail.gameObject.SetActive(true);
		}
		else
		{
			mMoreType.gameObject.SetActive(true);
			mMail.gameObject.SetActive(false);
		}
		mLblDesc.text = o.text;
		mLblDesc.MakePixelPerfect ();
		mLblTittle.text = o.mtitle;
		mLblTittle.MakePixelPerfect ();
		mLblTime.text = o.time_str;
		mLblTime.MakePixelPerfect ();
		
		// Only an empty string hides the button; any other value, null included, shows it.
		if (o.battle_key == string.Empty) {
		
			mBtn.gameObject.SetActive (false);
		} else {
			
			mBtn.gameObject.SetActive (true);
		}
	}
}
