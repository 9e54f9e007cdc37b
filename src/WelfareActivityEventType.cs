/** 
 * @brief 福利活动事件类型脚本
 * @date 2016.09.22
 */

public class WelfareActivityEventType {
	
	/// <summary>
	/// Carries the loaded WelfareActivityValue as its event data.
	/// </summary>
	public const string INIT_SUCCEED = "InitSucceed";	//获取数据成功
	
}
