/*
 * Shows one pearl icon, dimmed to half alpha unless selected is 1; clicking it raises
 * "Change_grab_gradon_info" with the pearl id.
 */
using UnityEngine;


public class UIPearlItemRenderer : UIItemRenderer
{
	private UISprite mPearlIcon;




	protected override void Start()
	{
		mPearlIcon = UnityHelper.GetSprite(transform, "Icon");
		base.Start();
		UIEventListener.Get(mPearlIcon.gameObject).onClick = OnClickIcon;
	}
	
	
	protected override void CommitData()
	{
		if (mData != null)
		{
			PearlToggleValue val = mData as PearlToggleValue;
			mPearlIcon.spriteName = "daoju_" + val.id;
			if (val.selected == 1)
			{
				mPearlIcon.alpha = 1f;
			}
			else
			{
				mPearlIcon.alpha = 0.5f;
			}

		}
	}

	private void OnClickIcon(GameObject go)
	{
		PearlToggleValue val = mData as PearlToggleValue;
		eventHandler("Change_grab_gradon_info", val.id);
	}
}
