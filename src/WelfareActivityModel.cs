using System;
using System.Collections.Generic;

/**
 * @brief 福利活动Model脚本
 * @date 2016.09.22
 */

public class WelfareActivityModel : Model {
	
	private Dictionary<int,WelfareActivityValue> mMap;//唯一对象映射
	private SocketManager mSocketManager;//链接对象
	
	// 构造函数中需要初始化一般模块的消息回调
	public WelfareActivityModel()
	{
		mMap = new Dictionary<int, WelfareActivityValue>();
		mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterCallback(24,17,InitCallback,true);
	}
	
	/**
	 * @brief 初始化回调
	 * @param response 返回值
	 * @param request 请求值
	 */
	private void InitCallback(ASObject response,ASObject request)
	{
		// The result check reads the nested actionResult field, unlike the other models, which
		// pass the whole response.
		if(ActionResult.Check(response["actionResult"],ActionResult.Type.LABEL))
		{
			// The activity ID comes from the request that was sent, not from the reply.
			int key = (int)request["active_id"];
			WelfareActivityValue value = ObjectHelper.Get<WelfareActivityValue>(response);
			// Existing keys are overwritten and new keys are added, so
			// GetActivityData returns the loaded data for this activity.
			if(mMap.ContainsKey(key))
			{
				mMap[key] = value;
			}
			else
			{
				mMap.Add(key,value);
			}
            // Observers are notified with the value stored in the map.
            NotifyAnObserver(WelfareActivityEventType.INIT_SUCCEED,value);
		}
	}
	
	/**
	 * @brief 获取活动数据
	 * @param id 活动ID
	 * @return WelfareActivityValue 返回福利活动数据
	 */
	public WelfareActivityValue GetActivityData(int id)
	{
		if(mMap.ContainsKey(id))
		{
			return mMap[id];
		}
		return null;
	}	
	
	/**
	 * @brief 初始化
	 * @param id 活动ID
	 */
	public void DoInitialize(int id)
	{
		ASObject request = new ASObject();
		request["active_id"] = id;
		mSocketManager.PushMessage(24,17,request);
	}
}
