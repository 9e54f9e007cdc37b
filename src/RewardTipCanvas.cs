/*
 * Fills a list of family temple rewards with one row per XmlBpTemple entry. Each row is an
 * ASObject holding the temple level under "lv" and its converted rewards under "rewardList". The
 * list is built once in Start and closing only deactivates the object, so reopening shows the same
 * rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RewardTipCanvas : MonoBehaviour {
	public UIButton closeBtn;
	public UIPanel panel;

	bool mInvalidData=false;
	protected UIListContent mListContent;

	void Awake()
	{
		// Start depends on this lookup of the first UIListContent among the children.
		mListContent = gameObject.GetComponentInChildren<UIListContent>();
	}

	void Start()
	{
		mListContent.ItemRenderer = AssetManager.LoadAtModule ("FamilyRewardTipsItemRenderer", "ArmyGroup");
		ListCollection dp = new ListCollection();
		List<XmlBpTemple> temples = XmlModel.GetAll<XmlBpTemple>();
		for (int i = 0; i < temples.Count; i++) {
			ASObject rewardObj = new ASObject();
			rewardObj["lv"] = temples[i].temple_lv;
			System.Collections.ArrayList rewardList = new System.Collections.ArrayList();
			// Rewards are "bid,id,num" triples split by '|'. For example "1,1001,5|9,2,100" yields
			// an item with count 5 and a resource with count 100. Each part must parse as an
			// integer.
			string[] rewardStrArr = temples[i].temple_reward.Split( new char[] { '|' } );
			for (int j = 0; j < rewardStrArr.Length; j++) {
				string[] itemStrArr = rewardStrArr[j].Split(new char[] { ',' });
				ResourceValue resData = new ResourceValue();
				resData.bid = int.Parse(itemStrArr[0]);
				resData.id = int.Parse(itemStrArr[1]);
				resData.num = int.Parse(itemStrArr[2]);
				// The bid picks the ctype passed to ToValue; bids outside 1 to 12 leave ctype
				// unset.
				switch (resData.bid) {
				case 1:
					resData.ctype = "item";
					break;
				case 2:
					resData.ctype = "item_freagment";
					break;
				case 3:
					resData.ctype = "treasure";
					break;
				case 4:
					resData.ctype = "treasure_freagment";
					break;
				case 5:
					resData.ctype = "dress";
					break;
				case 6:
					resData.ctype = "item_consume";
					break;
				case 7:
					resData.ctype = "hero";
					break;
				case 8:
					resData.ctype = "hero_fragment";
					break;
				case 9:
					resData.ctype = "resource";
					break;
				case 10:
					resData.ctype = "star_gift";
					break;
				case 11:
					resData.ctype = "box";
					break;
				case 12:
					resData.ctype = "genuine_energy";
					break;
				}
				rewardList.Add(resData.ToValue());
			}
			rewardObj["rewardList"] = rewardList;
			dp.Add(rewardObj);
		}
		mListContent.DataProvider = dp;
		EventDelegate.Add(closeBtn.onClick, OnClose);
	}

	void Update()
	{
		if(mInvalidData)
		{
			mInvalidData = false;
			CommitData();
		}
	}

	void CommitData()
	{
	}

	void OnClose()
	{
        AudioManager.PlayButtonSound();
        gameObject.SetActive(false);
	}
}
