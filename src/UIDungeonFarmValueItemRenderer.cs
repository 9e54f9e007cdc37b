/*
 * Shows one row of an activity coin table. mData is cast to XmlActivityCoins, and its damage_rate
 * and rewards_coins strings fill two labels found by child name in Start.
 */
using UnityEngine;

public class UIDungeonFarmValueItemRenderer : UIItemRenderer 
{
	private UILabel hurtValue;
	private UILabel rewardValue;

	protected override void Start ()
	{
		hurtValue = UnityHelper.GetLabel(transform, "HurtLabel");
		rewardValue = UnityHelper.GetLabel(transform, "RewardLabel");
		base.Start();
	}

	protected override void CommitData ()
	{
		if(mData != null)
		{
			XmlActivityCoins vo = (XmlActivityCoins)mData;
			hurtValue.text = vo.damage_rate;
			rewardValue.text = vo.rewards_coins;
		}
	}
}
