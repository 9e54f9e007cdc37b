/*
 * Screen for the daily VIP welfare. Start finds and lays out its widgets, subscribes to
 * VipWelfareModel and asks it for data. The data callback fills the reward list and the title, and
 * the claim button sends the reward request for VIP players. Both model callbacks enable the claim
 * button unless the model's rewardStatue is 2. OnDestroy drops the two observers.
 */
using UnityEngine;

/**
 * @brief VIP福利Controller脚本
 * @date 2016.09.18
 */

public class VipWelfareController : UIScriptBehaviour {

	private GameObject mVipWelfare;					//vip福利
	private GameObject mVipWelfareDesc; 			//vip福利描述
	
	private UIButton mGetWelfare;					//领取按钮
	private UIButton mVipPrerogative;				//Vip特权按钮
	private UIPanel mListPanel;						//物品列表面板
	private UILabel mVipWelfareLevelTitle; 			//每日福利名
	private UITexture mGirl;						//福利美女
	private UIListContent mListContent; 			//物品列表
	
	private VipWelfareModel mVipWelfareModel;		//模块数据
	
	/**
	 * @brief 初始化
	 */
	protected override void Start()
	{
		InitView();
		InitEvent();
	}
	
	/**
	 * @brief 刷新
	 */
	private void Update()
	{
		
	}
	
	/**
	 * @brief 释放
	 */
	private void OnDestroy()
	{
		if(mVipWelfareModel != null)
		{
			mVipWelfareModel.RemoveObserver(VipWelfareModel.EventType.GET_VIP_WELFARE_DATA_SUCCESS,OnGetVipWelfareDataSuccess);
			mVipWelfareModel.RemoveObserver(VipWelfareModel.EventType.GET_VIP_WELFARE_REWARD_SUCCESS,OnGetVipWelfareSuccess);			
		}
	}
	
	/**
	 * @brief 初始化界面
	 */
	private void InitView()
	{
		mVipWelfare = UnityHelper.GetObject(this.transform,"VipWelfare");					
		mVipWelfareDesc = UnityHelper.GetObject(this.transform,"Description");
		
		mGetWelfare = UnityHelper.GetButton(this.transform,"VipWelfare/GetWelfare");										
		mVipPrerogative = UnityHelper.GetButton(this.transform,"Description/VipPrerogative");
		mListPanel = UnityHelper.Get<UIPanel>(this.transform,"VipWelfare/ScrollPanel");				
		mVipWelfareLevelTitle = UnityHelper.GetLabel(this.transform,"VipWelfare/Title/Label");
		mGirl = UnityHelper.Get<UITexture>(this.transform,"Girl");						
		
		mListContent = mListPanel.GetComponentInChildren<UIListContent>();
		// List rows are built from this prefab; each row later receives one ResourceValue from
		// vipWelfareRewardCollection.
		mListContent.ItemRenderer = AssetManager.LoadAtModule("VipWelfareItemRenderer","VipWelfare");
		
		layout();
	}
	
	/**
	 * @brief 初始化事件
	 */
	private void InitEvent()
	{
		mVipWelfareModel = ModelManager.GetModel<VipWelfareModel>();
		mVipWelfareModel.AddObserver(VipWelfareModel.EventType.GET_VIP_WELFARE_DATA_SUCCESS,OnGetVipWelfareDataSuccess);
		mVipWelfareModel.AddObserver(VipWelfareModel.EventType.GET_VIP_WELFARE_REWARD_SUCCESS,OnGetVipWelfareSuccess);
		
		EventDelegate.Add(mGetWelfare.onClick, OnClickGetWelfareReward);
        EventDelegate.Add(mVipPrerogative.onClick, OnClickVipPrerogative);
		
		// The request goes out after both observers are registered, so its response reaches
		// OnGetVipWelfareDataSuccess.
		mVipWelfareModel.DoGetVipWelfareData();
	}
	
	/**
	 * @brief 获取Vip福利成功回调
	 */
	private void OnGetVipWelfareDataSuccess(object data)
	{
		// The model sets rewardStatue to 2 after a successful claim, so the button stays disabled
		// until a later data response carries another value.
		mGetWelfare.isEnabled = mVipWelfareModel.rewardStatue == 2 ? false : true;
		mListContent.DataProvider = mVipWelfareModel.vipWelfareRewardCollection;
		UserValue user = GlobalModel.GetUser() as UserValue;
		// A VIP level of 0 or below is titled VIP1, matching the model, which reads the level-1
		// gift list in that case.
		if (user.vip_lv <= 0)
		{
			mVipWelfareLevelTitle.text = "VIP1 每日福利";
		}
		else
		{
			mVipWelfareLevelTitle.text = "VIP" + user.vip_lv + "每日福利";
		}
	}
	
	/**
	 * @brief 领取Vip福利成功回调
	 */
	private void OnGetVipWelfareSuccess(object data)
	{
		mGetWelfare.isEnabled = mVipWelfareModel.rewardStatue == 2 ? false : true;
	}
	
	/**
	 * @brief 领取Vip福利
	 */
	private void OnClickGetWelfareReward()
	{
		UserValue user = GlobalModel.GetUser() as UserValue;
		// Players at VIP level 0 or below only get a prompt, and no request is sent.
		if(user.vip_lv <= 0)
		{
			LabelAlert.Show("成為VIP玩家可每日領取福利哦！");
		}
		else
		{
			mVipWelfareModel.DoGetVipWelfareReward();
		}
	}
	
	/**
	 * @brief 显示VIP特权界面
	 */
	private void OnClickVipPrerogative()
	{
		RechargePopup.Show(2);
	}
	
	/**
	 * @brief 布局
	 */
	private void layout()
	{
		// Positions follow the screen height. With RealHeight 1136 the panel sits at y -855, the
		// girl at y -468 and the description at y -388. When Aspect is over 0.7, the description
		// moves to y -418 at scale 0.8.
		mVipWelfare.transform.localPosition = new Vector3(0,-Config.RealHeight+281,0);
		mGirl.transform.localPosition = new Vector3(160,-Config.RealHeight/2+100,0);
		mVipWelfareDesc.transform.localPosition = new Vector3(-205,- Config.RealHeight/2+180,0);		
		if (Config.Aspect > 0.7f) 
		{
			mVipWelfareDesc.transform.localScale = new Vector3(0.8f,0.8f,1);
			mVipWelfareDesc.transform.localPosition = new Vector3(-205,- Config.RealHeight/2+150,0);	
		}
	}
	
}
