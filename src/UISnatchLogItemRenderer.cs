/*
 * Shows one dragon-ball raid log line: a time stamp, a coloured message that depends on who
 * attacked and who won, and the ball icon with its count.
 */
using UnityEngine;

public class UISnatchLogItemRenderer : UIItemRenderer
{
    private UILabel mTimeLabel;
	private UILabel mInfoLabel;
	private UISprite mIcon;
	private UILabel mNumLabel;


	
	protected override void Start()
	{
		mTimeLabel = UnityHelper.GetLabel(transform,"TimeLabel");
		mInfoLabel = UnityHelper.GetLabel(transform, "InfoLabel");
		mIcon = UnityHelper.GetSprite(transform, "Icon");
		mNumLabel = UnityHelper.GetLabel(mIcon.transform, "Label");


        
		base.Start();


	}
	
	
	protected override void CommitData()
	{
		if (mData != null)
		{
			GrabLogValue va = mData as GrabLogValue;
            System.DateTime time = TimeHelper.GetTime(va.time);
            // Numbers are not zero-padded, so 9:05:03 shows as 9:5:3.
            mTimeLabel.text = time.Month + "月" + time.Day + "日" + time.Hour + ":" + time.Minute + ":" + time.Second;
			XmlResourceBaseCell xmlRes = XmlModel.Get<XmlResourceBaseCell>(va.dragon_type);

			mIcon.gameObject.SetActive(true);
			// "ak" marks a raid made by our member; any other side is a raid on us, split by
			// win_flag.
			if (va.fight_side == "ak")
			{
				mInfoLabel.text = "[42FF00]本家族成員[FFAE00]" + va.nickname + "[-]向[FFAE00]" + va.enemy_family_name + "[-]家族發起了進攻，成功奪得了[FF00C6]" + xmlRes.name + "[-][-]";
			}
			else
			{
				if (va.win_flag == 1)
				{
					mInfoLabel.text = "[FF0000][FFAE00]" + va.enemy_family_name + "[-]家族的成員[FFAE00]" + va.nickname + "[-]向我們發起了進攻，奪走了[FF00C6]" + xmlRes.name + "[-][-]";
				}
				else
				{
					// A raid on us with a win_flag other than 1 was repelled, so no ball icon is
					// shown.
					mIcon.gameObject.SetActive(false);
					mInfoLabel.text = "[00A2FF][FFAE00]" + va.enemy_family_name + "[-]家族的成員[FFAE00]" + va.nickname + "[-]向我們發起了進攻，企圖奪走龍珠，但被我們成功擊退了！[-]";
				}
			}

			// Icon sprite and count are set in every case, even when the icon is hidden.
			mIcon.spriteName = "daoju_" + va.dragon_type;
			mNumLabel.text = "X" + va.dragon_num;



		}
	}
	

	

}
