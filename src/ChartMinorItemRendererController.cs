/// <summary>
/// A sub-category button. Its sprite is race_ plus the minor number when majorType is 7, and minor_
/// plus the number otherwise. It is disabled when is_on equals its own minor, which marks the
/// current selection, and a click sends clickMinor with its data.
/// </summary>
public class ChartMinorItemRendererController : UIItemRenderer
{
	private UIButton mBtn;

	protected override void Start ()
	{
		mBtn = UnityHelper.GetButton(transform , "Button" );
		EventDelegate.Add(mBtn.onClick,OnClickBtn);
		base.Start ();
	}

	private void OnClickBtn()
	{
		AudioManager.GetInstance().PlaySound("icon_button");
		eventHandler("clickMinor",mData);
	}

	protected override void CommitData ()
	{
		base.CommitData ();
		if( mData != null)
		{
			ASObject as_data = (ASObject)mData;
			int majorType = (int)as_data["majorType"];
			int minor = (int)as_data["minor"];
			int is_on = (int)as_data["is_on"];
			if(majorType == 7)
			{
				mBtn.normalSprite = "race_" + minor;
			}
			else
			{
				mBtn.normalSprite = "minor_" + minor;
			}

			if( is_on == minor)
			{
				mBtn.isEnabled = false ;
			}
			else
			{
				mBtn.isEnabled = true ;
			}
		}
	}
}
