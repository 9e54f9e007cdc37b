using UnityEngine;
using System.Collections.Generic;

public class LuxuryMonthCardValue
{
	/// <summary>
	/// 0 means not bought and 1 means bought; the controller treats any value other than 0 as
	/// bought.
	/// </summary>
	public int lux_buy_status;				//0未购买	1已購買
	public int lux_left_day = 0;			//剩余可领的天数
	/// <summary>
	/// 2 means claimed today and 1 means not yet claimed; the controller compares only against 2.
	/// </summary>
	public int lux_is_get = 0;				//本日是否已领取		2已领取	1未领取
	public List<ResourceValue> lux_reward = null;		//领取尊贵月卡奖励
	public int lux_max_day = 0;				//总共天数
	public int lux_have_pay = 0;            //已累计充值的元宝数
	public int lux_need_gold = 0;           //达成条件
}
