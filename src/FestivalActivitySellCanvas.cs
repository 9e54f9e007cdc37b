/*
 * Sell canvas that sets its background sprite by templeId before base CommitData runs.
 */
using UnityEngine;

public class FestivalActivitySellCanvas : SevenDaySellCanvas
{
	UISprite mBg;
	
	protected override void Start()
    {
		mBg = UnityHelper.GetSprite(transform, "Sprite");

        base.Start();
    }
	
	protected override void CommitData()
	{
		if (mData != null)
        {
			FestivalActivityInfoVO infoVO = (FestivalActivityInfoVO)mData;
			string temp = string.Empty;
			if (infoVO.templeId == FestivalActivityEventType.XY_SEVEN_A1)
			{
				temp = "desk";
			}
			if (infoVO.templeId == FestivalActivityEventType.XY_SEVEN_A2)
			{
				temp = "BgSale_ny";
			}
			if (infoVO.templeId == FestivalActivityEventType.XY_SEVEN_A3)
			{
				temp = "BgSale_mc";
			}
			// An unmatched templeId leaves the sprite name empty.
			mBg.spriteName = temp;
			mBg.MakePixelPerfect();
		}
		base.CommitData();
	}
	
}
