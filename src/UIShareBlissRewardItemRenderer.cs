/*
 * A share-reward tier tile. Start builds its goods icon by instantiating the GoodsItemRenderer
 * prefab as a child. CommitData looks up the tier's XmlShare row by sid. It shows the required
 * count and the progress, and parses the "bid,id,num" reward into the icon. It then sets the claim
 * button and the status sprite from hget. Claiming raises GET_SHARE_REWARD with the item value,
 * and tapping the reward icon opens its item view.
 */
using System;
using UnityEngine;

public class UIShareBlissRewardItemRenderer : UIItemRenderer
{	
	private UILabel mTitle;
	private UILabel mCondition;
	private UILabel mProgress;
	private UISprite mNoReach;
	private UIButton mGet;
	private UIGoodsItemRenderer itemRenderer;
	
	protected override void Start()
	{
		mTitle = UnityHelper.GetLabel(transform, "Title");
		mCondition = UnityHelper.GetLabel(transform, "Condition");
		mProgress = UnityHelper.GetLabel(transform, "Progress");
		mNoReach = UnityHelper.GetSprite(transform, "NoReach");
		mGet = UnityHelper.GetButton(transform, "Get");
				
		GameObject prefab = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
		GameObject instance = Instantiate(prefab)as GameObject;
		instance.transform.parent = transform;
		instance.transform.localScale = Vector3.one;
		instance.transform.localPosition = new Vector3(-217, -47, 0);
		itemRenderer = instance.GetComponent<UIGoodsItemRenderer>();
		
		EventDelegate.Add(mGet.onClick, OnClickGetReward);
		
		base.Start();
	}
	
	private void Layout()
	{
		mTitle.text = "loading...";
		mCondition.text = "loading...";
		mProgress.text = "loading...";
	}
	
	private void OnClickGetReward()
	{
		AudioManager.PlayButtonSound();
		eventHandler(ShareBlissEventType.GET_SHARE_REWARD, mData);
	}
	
	private void OnClickItem(string type, object data)
	{
		if(type == "clickGoodsItem" && data != null)
		{
			UIGoodsItemRenderer.ShowItem(data);
		}
	}
	
	protected override void CommitData()
	{		
		// The cast comes before the null check, but info is only dereferenced inside the guarded
		// block.
		ShareBlissItemValue info = mData as ShareBlissItemValue;
		if(mData != null)
		{
			XmlShare data = XmlModel.Get<XmlShare>(info.sid);
			mTitle.text = data.reach_desc;
			string[] item_str = data.reach_rewards.Split(',');
			ResourceValue resource_value = new ResourceValue();
			resource_value.bid = int.Parse(item_str[0]);
			resource_value.id = int.Parse(item_str[1]);
			resource_value.num = int.Parse(item_str[2]);
			itemRenderer.Data = resource_value.ToValueByBID();
			itemRenderer.eventHandler = OnClickItem;
			mCondition.text = "[00ff00]" + data.reach_guys + "個[FF9900]即可領取";
			
			// Progress is red below reach_guys. At or above it, the text turns green and the Get
			// button is shown, though the hget checks that follow can still override the button
			// and sprite.
			if(info.cur_num < data.reach_guys)
			{
				mProgress.text = "[FF0000]"+ info.cur_num + "/" + data.reach_guys + "[-]";
			}
			else
			{
				mProgress.text = "[00FF00]"+ info.cur_num + "/" + data.reach_guys + "[-]";
				mGet.gameObject.SetActive(true);
				mNoReach.gameObject.SetActive(false);
			}
			
			// hget is applied last and has the final say. 0 shows the "NotReach" sprite, 1 shows
			// the Get button, and 2 shows the "GetBefore" sprite. Any other value keeps the
			// progress-based state.
			if(info.hget == 0)
			{
				mGet.gameObject.SetActive(false);
				mNoReach.gameObject.SetActive(true);
				mNoReach.spriteName = "NotReach";
			}
			else if(info.hget == 1)
			{
				mGet.gameObject.SetActive(true);
				mNoReach.gameObject.SetActive(false);
			}
			else if(info.hget == 2)
			{
				mGet.gameObject.SetActive(false);
				mNoReach.gameObject.SetActive(true);
				mNoReach.spriteName = "GetBefore";
			}
			// Resizes the status sprite to the size of whichever sprite was just assigned.
			mNoReach.MakePixelPerfect();
		}
	}
}
