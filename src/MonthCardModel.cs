/*
 * Sends the month-card requests over the socket and turns the replies into observer notifications.
 * The constructor registers one callback per message pair; each Do method pushes a request with
 * that pair, and its callback parses the ActionResult. Loaded card data is passed on as
 * "Open_month_pay", a successful claim raises "Get_month_pay_reward_succ", and every buy reply
 * requests the card data again.
 */
using UnityEngine;

public class MonthCardModel : Model
{
	SocketManager mSocketManager;

	public MonthCardModel()
	{
		mSocketManager = SocketManager.GetInstance ();
		mSocketManager.RegisterCallback(25, 12, OpenMonthPayCallback, true);
		mSocketManager.RegisterCallback(25, 13, GetMonthPayRewardCallback, true);
		mSocketManager.RegisterCallback(25, 14, BuyMonthPayCallback, true);
	}

	
	
	#region 开通月卡功能
	/// <summary>
	/// 回调显示界面
	/// </summary>
	/// <param name="response"></param>
	private void OpenMonthPayCallback (ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		// On success the whole response is also read as a MonthCardValue; on failure a message is
		// shown only when the status is 0.
		if (ActionResult.Check(result, false, true))
		{
			MonthCardValue value = ObjectHelper.Get<MonthCardValue>(response);

			NotifyAnObserver("Open_month_pay", value);
		}
		else if (result.status == 0)
		{
			LabelAlert.Show(result.msg, null);
		}
	}
	
	/// <summary>
	/// 请求显示月卡剩余天数
	/// </summary>
	public void DoOpenMonthPay()
	{
		ASObject request = new ASObject();
		mSocketManager.PushMessage(25, 12, request);
	}
	
	#endregion
	
	
	
	#region 领取月卡奖励
	private void GetMonthPayRewardCallback (ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(result, false, true))
		{
			NotifyAnObserver("Get_month_pay_reward_succ", null);
		}
		else if (result.status == 0)
		{
			LabelAlert.Show(result.msg, null);
		}
	}
	
	/// <summary>
	/// 领取月卡功能
	/// </summary>
	public void DoGetMonthPayReward(int type)
	{
		ASObject request = new ASObject();
		// type selects the card as the controller sends it: 0 common, 1 luxury.
		request["type"] = type;
		mSocketManager.PushMessage(25, 13, request);
	}
	
	#endregion

	#region 购买月卡
	private void BuyMonthPayCallback (ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(result, false))
		{
			LabelAlert.Show("購買成功", null);
			DoOpenMonthPay();
		}
		else
		{
			// Card data is reloaded on failure too, and any failure status other than 99902 raises
			// "To_recharge" for the controller's recharge prompt.
			DoOpenMonthPay();
			if (result.status != 99902)//若元宝足金判不足
			{
				NotifyAnObserver("To_recharge", null);
			}
		}
	}
	/// <summary>
	/// 购买月卡
	/// </summary>
	public void DoBuyMonthPay(int type)
	{
		ASObject request = new ASObject();
		request["type"] = type;
		mSocketManager.PushMessage(25, 14, request);
	}
	#endregion
}
