/*
 * Holds the VIP welfare state and talks to the server through SocketManager: message 25/15 fetches
 * the data and 25/16 claims the reward. The data response stores the claim status, rebuilds the
 * reward list from the VIP table for the player's level and notifies observers. The claim response
 * sets the status to 2, notifies observers and shows the rewards in a popup, or shows the server
 * message when the check fails.
 */
using System;
using System.Collections;

/**
 * @brief VIP福利逻辑model脚本
 * @date 2016.09.18
 */

public class VipWelfareModel:Model {
	
	private SocketManager mSocketManager;					// 数据连接
	
	public ListCollection vipWelfareRewardCollection = null;//VIP福利物品列表
	public int rewardStatue;								//领取福利状态
	
	public class EventType
	{       
		public const string GET_VIP_WELFARE_DATA_SUCCESS = "get_vip_welfare_data_success";		//获取数据成功
        public const string GET_VIP_WELFARE_REWARD_SUCCESS = "get_vip_welfare_reward_success";  //领取福利成功
		
    }
	
	/**
	 * @brief 构造函数
	 */
	public VipWelfareModel()
	{
		mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterCallback(25,15,GetVipWelfareDataCallback,true);
		mSocketManager.RegisterCallback(25,16,GetVipWelfareRewardCallback,true);
	}
	
	/**
	 * @brief 获取Vip福利回调
	 * @param response 返回数据
	 * @param reques 请求数据
	 */
	private void GetVipWelfareDataCallback(ASObject response,ASObject reques)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if(ActionResult.Check(response,true))
		{
			// rewardStatue is taken from the response's cold_time field; the controller treats 2
			// as already claimed.
			rewardStatue = result.cold_time;
			VipWelfareReward();
		    NotifyAnObserver(EventType.GET_VIP_WELFARE_DATA_SUCCESS);


		}
	}
	
	/**
	 * @brief 领取Vip福利回调
	 * @param response 返回数据
	 * @param reques 请求数据
	 */
	private void GetVipWelfareRewardCallback(ASObject response,ASObject reques)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if(ActionResult.Check(response,false))
		{	
			rewardStatue = 2;
			NotifyAnObserver(EventType.GET_VIP_WELFARE_REWARD_SUCCESS);
			ShowRewardGet();
		}
		else
		{
			LabelAlert.Show(result.msg);
		}
	}
	
	/**
	 * @brief Vip福利的每日奖励物品
	 */
	public void VipWelfareReward()
	{
		if(vipWelfareRewardCollection != null)
		{
			vipWelfareRewardCollection.Clear();
			vipWelfareRewardCollection = null;
		}
		
		vipWelfareRewardCollection = new ListCollection();
		
		string[] items = null;
		UserValue user = GlobalModel.GetUser() as UserValue;
		XmlVip vip = null;
		// Levels of 0 or below read the level-1 entry, so non-VIP players see the level-1 gifts.
		if (user.vip_lv <= 0)
		{
			vip = XmlModel.Get<XmlVip>(1);
		}
		else
		{
			vip = XmlModel.Get<XmlVip>(user.vip_lv);
		}
		
		if(vip != null)
		{
			items = vip.VIP_gift.Split('|');
		}
		
		if(items != null && items.Length > 0)
		{
			for(int i = 0;i < items.Length;i++)
			{
				// VIP_gift holds entries split by '|', each made of three comma-separated
				// integers: bid, id and num. For example, "1,100,5|2,200,10" gives two values. An
				// entry with fewer than three numbers, or with text that is not a number, makes
				// this loop throw.
				string[] item = items[i].Split(',');
				ResourceValue value = new ResourceValue();
				value.bid = int.Parse(item[0]);
				value.id = int.Parse(item[1]);
				value.num = int.Parse(item[2]);
				
				vipWelfareRewardCollection.Add(value);
			}
		}
	}
	
	/**
	 * @brief 展示领取的福利
	 */
	
	private void ShowRewardGet()
	{
		ArrayList list = new ArrayList();
		// Lists the entries built by the last data response, so the claim popup depends on
		// VipWelfareReward having run first.
		foreach(ResourceValue template in vipWelfareRewardCollection)
		{
			list.Add(template.ToValueByBID());
		}
		RewardPopup.Show(list,null,string.Empty);//VIP福利
	}
	
	/**
	 * @brief 获取Vip福利数据
	 */
	public void DoGetVipWelfareData()
	{
		mSocketManager.PushMessage(25,15,null);
	}

	/**
	 * @brief 领取Vip福利
	 */
	public void DoGetVipWelfareReward()
	{
		mSocketManager.PushMessage(25,16,null);
	}	
	
	
}
