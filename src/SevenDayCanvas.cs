/*
 * Lists seven-day targets as reward rows. CommitData turns a SevenDayInfoVO into one row per
 * entry, taking label text from the login gift or target table and parsing that entry's reward
 * string. A row click stores the row's id and reward list and raises onTrigger.
 * OnCreateRewardPopup then shows the stored list and sets the matching row to flag 2, so it
 * depends on an earlier click.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SevenDayCanvas : UIScriptBehaviour
{
	protected UIPanel mPnl;
	protected UIListContent mListContent;
	protected ListCollection mListCollection;

	protected int mId;
	protected List<List<ResourceValue>> mRewards;
	protected List<ResourceValue> mReward;

	protected override void Start()
	{
		mPnl = UnityHelper.Get<UIPanel>(transform, "ScrollView");
		Vector4 vector4 = mPnl.baseClipRegion;
		// The clip height is the screen height minus 545: with RealHeight 1280, w is 735 and y is
		// -367.5, which keeps the top edge at the origin.
		vector4.w = Config.RealHeight - 120 - 50 - 375;
		vector4.y = -vector4.w / 2;
		mPnl.baseClipRegion = vector4;

		mListContent = mPnl.GetComponentInChildren<UIListContent>();
		mListContent.ItemRenderer = AssetManager.LoadAtModule("AccPayGiftItemRenderer", "AccPay");
		mListContent.itemSize = 200;
		mListContent.childrenCount = 6;
		mListContent.eventHandler = OnClick;
		
		mListCollection = new ListCollection();
		base.Start();
	}

	protected virtual void OnClick(string type, object data)
	{
		if (type == "clickReward")
		{
			// Without an onTrigger listener the click is ignored, and mId and mReward keep their
			// earlier values.
			if (onTrigger != null)
			{
				ASObject aso = (ASObject)data;
				mId = (int)aso["id"];
				// index is the row's position, which matches mRewards because both are filled in
				// the same loop.
				mReward = mRewards[(int)aso["index"]];
				onTrigger("ClickReward", mId);
			}

		}
	}

	public virtual void OnCreateRewardPopup()
	{
		RewardPopup.Show(mReward);
		for (int i = 0; i < mListCollection.Count; i++)
		{
			ASObject aso = mListCollection[i] as ASObject;
			if ((int)aso["id"] == mId)
			{
				aso["flag"] = 2;
				mListContent.DataProvider.UpdateItem(aso);
			}
		}
	}

	protected override void CommitData()
	{
		if (mData != null)
		{
			mRewards = new List<List<ResourceValue>>();
			mListCollection.Clear();
			SevenDayInfoVO mSevenDayInfo = (SevenDayInfoVO)mData;
			if (mSevenDayInfo.type == (int)SevenTargetType.LOGIN)
			{
				// Reverse works in place on the VO's list, so committing the same LOGIN object
				// twice restores its first order.
				mSevenDayInfo.info.Reverse();
			}
			for (int i = 0; i < mSevenDayInfo.info.Count; i++)
			{
				ASObject aso = new ASObject();
				aso["index"] = i;
				string visual = string.Empty;
				string rewards = string.Empty;
				string ColorBase = "";
				if (mSevenDayInfo.type == (int)SevenTargetType.LOGIN)
				{
					XmlLoginGift login = XmlModel.Get<XmlLoginGift>(mSevenDayInfo.info[i].id);
					// A login gift with no recharge goal shows a plain login line with up_rewards;
					// otherwise it shows num/goal progress, red while short (150 of 300 shows
					// "(150/300)" in red) and uses recharge_rewards.
					if (login.total_recharge == 0)
					{
						visual = "[00ff00]" + "今日登入贈送";

						rewards = login.up_rewards;
					}
					else
					{
						if (mSevenDayInfo.info[i].num < login.total_recharge)
						{
							ColorBase = "[ff0000]";
						}
						visual = "[FFF600]" + "★★" + "累計儲值" + login.total_recharge + "NT$" + ColorBase + " (" + mSevenDayInfo.info[i].num + "/" + login.total_recharge + ")";
						
						rewards = login.recharge_rewards;
					}
				}
				if (mSevenDayInfo.type == (int)SevenTargetType.HISTORY)
				{
					XmlTarget target = XmlModel.Get<XmlTarget>(mSevenDayInfo.info[i].id);

					if (target.reach_true == 0)
					{
						if (mSevenDayInfo.info[i].num < target.reach_times)
						{
							ColorBase = "[ff0000]";
						}

						string[] mDesc = target.desc.Split(',');
						// reach_times is inserted between the first two comma parts of desc: "A,B"
						// with 5 gives A5B and progress num/5.
						visual = "[00ff00]" + mDesc[0] + target.reach_times + mDesc[1] + ColorBase + " (" + mSevenDayInfo.info[i].num + "/" + target.reach_times + ")";
					}
					if (target.reach_true == 1)
					{
						// Single-goal targets show 0/1 or 1/1 from finish; reach_times is looked
						// up as an XmlEliteDungeon id, whose name replaces the number when found.
						int nowNum = 1;
						if(mSevenDayInfo.info[i].finish == 0)
						{
							ColorBase = "[ff0000]";
							nowNum = 0;
						}
						

						string[] mDesc = target.desc.Split(',');

						XmlEliteDungeon mXml = XmlModel.Get<XmlEliteDungeon>(target.reach_times);
						if (mXml != null)
						{
							visual = "[00ff00]" + mDesc[0] +mXml.name+ mDesc[1] + ColorBase +" ("+nowNum+"/1"+")";
						}
						else
						{
							visual = "[00ff00]" + mDesc[0] + target.reach_times + mDesc[1] + ColorBase + " (" + nowNum + "/1" + ")";
						}
						
					}

					rewards = target.reach_ac_rewards;
				}
			
				string[] eventType = (rewards).Split('|');
				ArrayList mList = new ArrayList();
				List<ResourceValue> mReward = new List<ResourceValue>();
				for (int j = 0; j < eventType.Length; j++)
				{
					// Each reward uses the same "bid,id,num" order as the award popup.
					string[] mString = eventType[j].Split(',');
					ResourceValue resource = new ResourceValue();
					resource.bid = int.Parse(mString[0]);
					resource.id = int.Parse(mString[1]);
					resource.num = int.Parse(mString[2]);
					mList.Add(resource.ToValueByBID());
					mReward.Add(resource);
				}
				aso["id"] = mSevenDayInfo.info[i].id;
				aso["round"] = visual;
				aso["rewardList"] = mList;
				// finish is copied as the row flag; OnCreateRewardPopup later sets 2 on the
				// claimed row.
				aso["flag"] = mSevenDayInfo.info[i].finish;
				mListCollection.Add(aso);
				mRewards.Add(mReward);
			}
			mListContent.DataProvider = mListCollection;
		}
	}
}
