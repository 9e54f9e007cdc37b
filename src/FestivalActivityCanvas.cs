/*
 * Festival list canvas over SevenDayCanvas. CommitData turns a FestivalActivityInfoVO into one
 * ASObject row per info entry. It uses the day renderer for type 1 and 2 and the shop renderer for
 * type 3 and up. It also fills a parallel mRewards list whose positions match each row's "index".
 * A click stores the row id and its rewards in mId and mReward before raising onTrigger. When the
 * award result comes back, OnCreateRewardPopup shows mReward and updates the matching row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FestivalActivityCanvas : SevenDayCanvas
{
	protected override void OnClick(string type, object data)
    {
        if (type =="BuyShopGoods")
        {
			ASObject obj = (ASObject)data;
			SundriesShopItemValue value = (SundriesShopItemValue)obj["itemData"];
			mId = value.id;
			// mReward must be captured now, because OnCreateRewardPopup reads it only after the
			// server answers. The index is valid in mRewards because CommitData adds to both lists
			// in the same order.
			mReward= mRewards[(int)obj["index"]];
			onTrigger("BuyShopGoods", mId);
		}
		if (type == "clickReward")
        {
			ASObject obj = (ASObject)data; 
			mId = (int)obj["id"];
			mReward = mRewards[(int)obj["index"]];
			onTrigger(FestivalActivityEventType.ON_CLICK_ITEM, mId);
		}
    }
	
	public override void OnCreateRewardPopup()
	{
		RewardPopup.Show(mReward);
		
		FestivalActivityInfoVO infoVO = (FestivalActivityInfoVO)mData;
		
		// Every row whose id equals mId is updated, not just the first one.
		for (int i = 0; i < mListCollection.Count; i++)
		{
			ASObject obj = (ASObject)mListCollection[i];
			if ((int)obj["id"] == mId)
			{
				if (infoVO.type < 3)
				{
					// Day rows are marked with flag 2. Until this point their flag holds the
					// entry's finish value.
					obj["flag"]=2;
				}
				else
				{
					SundriesShopItemValue value = (SundriesShopItemValue)obj["itemData"];
					// Shop rows instead lose one from hnum, the count that started from the
					// server's num for that entry.
					value.hnum--;
				}
					
				mListContent.DataProvider.UpdateItem(obj);	
			}	
		}
	}
	
	protected override void CommitData()
    {
		if (mData != null)
		{
			// Both lists are rebuilt from scratch, so row index i and mRewards[i] stay aligned.
			mRewards = new List<List<ResourceValue>>();
			mListCollection.Clear();
			FestivalActivityInfoVO infoVO = (FestivalActivityInfoVO)mData;
			if (infoVO.type < 3)
			{
				mListContent.ItemRenderer = AssetManager.LoadAtModule("FestivalActivityItemRenderer", "FestivalActivity");
		        mListContent.itemSize = 200;
			}
			else
			{
				mListContent.ItemRenderer = AssetManager.LoadAtModule("FestivalActivityShopItemRenderer", "FestivalActivity");
                mListContent.itemSize = 150;
			}
			
			if (infoVO.type == 1)
			{
				// Reversal happens in place on the VO's own list, before indices are assigned, so
				// index 0 is the last entry the server sent.
				infoVO.info.Reverse();
			}
        	for (int i = 0; i < infoVO.info.Count; i++)
			{
				if (infoVO.type < 3)
				{
					OnCreateDayContent(i, infoVO);
				}
				else
				{
					// Types above 3 reach here, but OnCreateShopContent adds rows only for type 3,
					// so those types produce an empty list.
					OnCreateShopContent(i, infoVO);
				}
			}
			mListContent.DataProvider = mListCollection;
		}		
	}
	
	/// <summary>
	/// Builds a shop row from the XmlExchange entry. price is "bid,id,gold", where an id of "#"
	/// means the VO's rewardId. Example: "2,#,50" with rewardId 900 gives goldItemBid 2, goldItemId
	/// 900 and gold 50. sell_rewards is a "|"-separated list of "bid,id,num" triples. int.Parse
	/// throws on any non-numeric field.
	/// </summary>
	private void OnCreateShopContent(int i, FestivalActivityInfoVO val)
	{
		ASObject obj = new ASObject();
		if (val.type == 3)
		{
			XmlExchange info = XmlModel.Get<XmlExchange>(val.info[i].id);
			SundriesShopItemValue valu = new SundriesShopItemValue();
			valu.id = val.info[i].id;
			string[] temp = info.price.Split(',');
			valu.goldItemBid = int.Parse(temp[0]);
			valu.goldItemId = temp[1] == "#" ? val.rewardId : int.Parse(temp[1]);
			valu.gold = int.Parse(temp[2]);
			List<ResourceValue> values = new List<ResourceValue>();
			string[] reward = info.sell_rewards.Split('|');
			for (int j = 0; j < reward.Length; j++)
			{
				string[] resource = reward[j].Split(',');
				ResourceValue value = new ResourceValue();
				value.bid = int.Parse(resource[0]);
				value.id = int.Parse(resource[1]);
				value.num = int.Parse(resource[2]);
				values.Add(value);
			}
			valu.list = values;
			// hnum comes from the server count for this entry, pnum from the table's sell_sum.
			valu.hnum = val.info[i].num;
			valu.pnum = info.sell_sum;
			obj["index"] = i;
			obj["id"] = val.info[i].id;
			obj["itemData"] = valu;
			obj["templeId"] = val.templeId;
			mListCollection.Add(obj);
			mRewards.Add(values);
		}
	}
	
	/// <summary>
	/// Builds a day row: a coloured "round" caption plus its rewards. For type 1, a total_recharge
	/// of 0 means a plain login gift paid from up_rewards. Otherwise the caption shows progress
	/// against total_recharge and pays recharge_rewards. A red tag is inserted while progress falls
	/// short. Example: num 300 against 500 shows "(300/500)" in red.
	/// </summary>
	private void OnCreateDayContent(int i, FestivalActivityInfoVO val)
	{
		ASObject obj = new ASObject();
		obj["index"] = i;
		string temp = string.Empty;
		string score = string.Empty;
		string rewards = string.Empty;
		if (val.type == 1)
		{
			XmlLoginGift gift = XmlModel.Get<XmlLoginGift>(val.info[i].id);
			if (gift.total_recharge == 0)
			{
				temp = "[00ff00]今日登入贈送";
				rewards = gift.up_rewards;
			}
			else
			{
				if (val.info[i].num < gift.total_recharge)
				{
					score = "[ff0000]";
				}
				temp = "[FFF600]★★累計儲值" + gift.total_recharge + "NT$" + score + " (" + val.info[i].num + "/" + gift.total_recharge + ")";
				rewards = gift.recharge_rewards;
			}
		}
		if (val.type == 2)
		{
			XmlTarget_a info = XmlModel.Get<XmlTarget_a>(val.info[i].id);
			if (info.reach_true == 0)
			{
				if (val.info[i].num < info.reach_times)
				{
					score = "[ff0000]";
				}
				// desc is split on its comma, and the reach_times value is placed between the two
				// halves.
				string[] reach = info.desc.Split(',');
				temp = "[00ff00]" + reach[0] + info.reach_times + reach[1]+ score + " (" + val.info[i].num + "/" + info.reach_times + ")";
			}
			if (info.reach_true == 1)
			{
				// For reach_true 1, progress is shown as 1/1 or 0/1 depending on finish.
				// reach_times is looked up as an XmlEliteDungeon id, and its name replaces the
				// number when that lookup succeeds.
				int num = 1;
				if (val.info[i].finish == 0)
				{
					score = "[ff0000]";
					num = 0;
				}
				string[] reach = info.desc.Split(',');
				XmlEliteDungeon dungen = XmlModel.Get<XmlEliteDungeon>(info.reach_times);
				if (dungen != null)
				{
					temp = "[00ff00]" + reach[0] + dungen.name + reach[1]+ score + " (" + num + "/1)";
				}
				else
				{
					temp = "[00ff00]" + reach[0] + info.reach_times + reach[1]+ score + " (" + num + "/1)";
				}
			}
			rewards = info.reach_ac_rewards;
		}
		string[] reward = rewards.Split('|');
		ArrayList rewardList = new ArrayList();
		List<ResourceValue> values = new List<ResourceValue>();
		for (int j = 0; j < reward.Length; j++)
		{
			string[] resource = reward[j].Split(',');
			ResourceValue value = new ResourceValue();
			value.bid = int.Parse(resource[0]);
			// "#" in the reward id again means the VO's rewardId.
			value.id = resource[1] == "#" ? val.rewardId : int.Parse(resource[1]);
			value.num = int.Parse(resource[2]);
			// rewardList holds the display values for the renderer. values is kept for the reward
			// popup.
			rewardList.Add(value.ToValueByBID());
			values.Add(value);
		}
		obj["id"] = val.info[i].id;
		obj["round"] = temp;
		obj["rewardList"] = rewardList;
        obj["flag"] = val.info[i].finish;
		obj["templeId"] = val.templeId;
		mListCollection.Add(obj);
		mRewards.Add(values);
	}
}
