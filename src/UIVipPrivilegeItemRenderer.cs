/*
 * A VIP privilege row. It draws the VIP level as an icon plus one or two digit sprites centred in
 * the Vip widget, then sets the privilege text. It resizes the background and then the row itself
 * before handing off to the adaptive base CommitData, so the row's height follows the text.
 */
using UnityEngine;

public class UIVipPrivilegeItemRenderer : UIAdaptiveItemRenderer 
{
	private UISprite mVipIcon;
	private UIWidget mVip;
	private UISprite mVipNum1;
	private UISprite mVipNum2;
	private UILabel mInfoLabel;
	
	private UISprite mBackground;
	
	protected override void Start()
	{
		mInfoLabel = UnityHelper.GetLabel(transform,"From/InfoLabel");
		mVip = UnityHelper.Get<UIWidget>(transform, "From/Vip");
		mVipIcon = UnityHelper.GetSprite(transform, "From/Vip/VipIcon");
		mVipNum1 = UnityHelper.GetSprite(transform, "From/Vip/VipNum1");
		mVipNum2 = UnityHelper.GetSprite(transform, "From/Vip/VipNum2");
		mBackground = UnityHelper.GetSprite(transform, "Background");
		base.Start();
	}
	
	protected override void CommitData()
	{
		if(mData != null)
		{
			VipPrivilegeValue data = mData as VipPrivilegeValue;
			
			// Levels below 10 use one digit sprite and clear the second. Higher levels split into
			// tens and units, e.g. 12 gives "b_vip_1" and "b_vip_2".
			if(data.vip_level < 10){
				mVipNum1.spriteName="b_vip_" + data.vip_level;
				mVipNum2.spriteName = string.Empty;
				// The widths are ints, so the halving is integer division. For example, Vip width
				// 100 with icon 40 and digit 25 gives (100-65)/2 = 17 as the left offset of the
				// icon.
				float pos = (mVip.width - (mVipIcon.width + mVipNum1.width)) /2;
				
				
				mVipIcon.transform.localPosition = new Vector3(pos,0,0);
				mVipNum1.transform.localPosition = new Vector3(pos +mVipIcon.width, 0,0);
				
				
			}else{
				mVipNum1.spriteName="b_vip_" + data.vip_level/10;
				mVipNum2.spriteName = "b_vip_" + data.vip_level%10;
				float pos = (mVip.width - (mVipIcon.width + mVipNum1.width+mVipNum2.width)) /2;
				
				
				mVipIcon.transform.localPosition = new Vector3(pos,0,0);
				mVipNum1.transform.localPosition = new Vector3(pos +mVipIcon.width, 0,0);
				mVipNum2.transform.localPosition = new Vector3(pos +mVipIcon.width+mVipNum1.width, 0,0);
			}
			
			
			mInfoLabel.text = data.vip_info;
			
			
			
			// The background is resized before the row, so the row's size can take in the
			// background's new size.
			mBackground.GetComponent<UIAutoSize>().Resize();
			gameObject.GetComponent<UIAutoSize>().Resize();
			base.CommitData();
		}
	}
}
