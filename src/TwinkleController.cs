/*
 * Runs a small panel with three buttons. Start looks them up by path and wires their clicks: the
 * service-gift button is shown only when the user's service_gift flag is 1 and opens ServiceGift,
 * the first-charge button opens MoreActivity, and the close button hides this panel.
 */
using UnityEngine;

/**
 * @brief 星耀XXX故事模块的Controller脚本
 * @date 2016.09.08
 */
public class TwinkleController : Controller
{
	/**
	 * @brief 初始化需要所需要的数据
	 */
	protected override void Start ()
	{	
		
		UIButton serviceGift = UnityHelper.GetButton (gameObject.transform, "Center/ServiceGift");
		UIButton firstCharge = UnityHelper.GetButton (gameObject.transform, "Center/FirstCharge");
		UIButton closeBtn = UnityHelper.GetButton (gameObject.transform, "Center/Close");
		
		serviceGift.gameObject.SetActive( GlobalModel.GetUser().service_gift == 1 );
        
        EventDelegate.Add(serviceGift.onClick, OnClickServiceGift);
        EventDelegate.Add(firstCharge.onClick, OnClickFirstCharge);
        EventDelegate.Add(closeBtn.onClick, OnClickClose);
	}
    
	/**
	 * @brief 显示服务器有礼
	 */
    private void OnClickServiceGift()
    {
        ModuleManager.Show("ServiceGift");
    }
    
	/**
	 * @brief 显示新服限购
	 */
    private void OnClickFirstCharge()
    {
        MoreActivityModel moreActivityModel = ModelManager.GetModel<MoreActivityModel>();
        // UIButton.current is the button being clicked, so the stored value is that button's
        // object name ("FirstCharge" under the path used in Start); it is written before
        // MoreActivity is shown.
        moreActivityModel.defaultModule = UIButton.current.name;
        ModuleManager.Show("MoreActivity");
    }
    
	/**
	 * @brief 关闭该模块
	 */
    private void OnClickClose()
    {
        ModuleManager.Hide(this.gameObject, true);
    }
}
