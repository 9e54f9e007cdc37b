/*
 * List item that shows one daily-win reward row from XmlFightDayAward. CommitData writes the row's
 * info text, then parses the award string into two "bid,id,num" parts with GetResourceValue. Only
 * parts whose bid is 9 get an icon from the DirectIcon atlas and a count label; any other bid
 * leaves that slot unchanged.
 */
using System;
using UnityEngine;

public class FightingBoxItemRenderer : UIItemRenderer
{
	//UI
	private UILabel winLabel;
	private UISprite reward1;
	private UILabel reward1Label;
	private UISprite reward2;
	private UILabel reward2Label;
	
	//数据
	private XmlFightDayAward voData;
	private GameObject atlas;
	
	protected override void Start()
	{
		winLabel = UnityHelper.GetLabel(transform, "WinLabel");
		reward1 = UnityHelper.GetSprite(transform, "WinLabel/Reward1");
		reward1Label = UnityHelper.GetLabel(transform, "WinLabel/Reward1/Label");
		reward2 = UnityHelper.GetSprite(transform, "WinLabel/Reward2");
		reward2Label = UnityHelper.GetLabel(transform, "WinLabel/Reward2/Label");
		
		base.Start();
	}
	
	//业务逻辑处理
	protected override void CommitData()
	{
		// mData must be an XmlFightDayAward; the cast throws otherwise.
		voData = (XmlFightDayAward)mData;

		winLabel.text = "[00ff18]" + voData.info + "：";
		
		// The award string needs at least two '|'-separated parts, or rewardStr[1] throws. For
		// example, "9,5,100|9,6,20" gives a first reward with id 5 and label "x100".
		string[] rewardStr = voData.award.Split('|');
		ResourceValue reward1VO = GetResourceValue(rewardStr[0]);
		ResourceValue reward2VO = GetResourceValue(rewardStr[1]);
		
		XmlResourceBaseCell _xmlReward;
		//第一个奖励
		//domain = 9
		if(reward1VO.bid == 9)
		{
			// The id keys XmlResourceBaseCell, whose head_icon names the sprite.
			_xmlReward = XmlModel.Get<XmlResourceBaseCell>(reward1VO.id);
			
			atlas = AssetManager.LoadAtCommon("DirectIcon");
			reward1.atlas = (atlas.GetComponent<UIAtlas>());
			reward1.spriteName = _xmlReward.head_icon;
			reward1Label.text = "[f0ff00]x" + reward1VO.num;
		}
		
		//domain = 9
		if(reward2VO.bid == 9)
		{
			_xmlReward = XmlModel.Get<XmlResourceBaseCell>(reward2VO.id);
			
			atlas = AssetManager.LoadAtCommon("DirectIcon");
			reward2.atlas = (atlas.GetComponent<UIAtlas>());
			reward2.spriteName = _xmlReward.head_icon;
			reward2Label.text = "[f0ff00]x" + reward2VO.num;
		}
	}
	
	//获取使用的道具信息
	public ResourceValue GetResourceValue(string resourceStr)
	{
		ResourceValue itemValue = new ResourceValue();
		
		// Expects "bid,id,num" as integers; "9,5,100" gives bid 9, id 5, num 100. Fewer than three
		// parts or non-numeric text throws.
		string[] rs = resourceStr.Split(',');
		itemValue.bid = int.Parse(rs[0]);
		itemValue.id = int.Parse(rs[1]);
		itemValue.num = int.Parse(rs[2]);
		
		return itemValue;
	}
}
