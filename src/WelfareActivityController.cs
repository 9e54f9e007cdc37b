/*
 * Shows the welfare activity chosen in MoreActivityModel. On start, and whenever that model raises
 * "ChangeActivity", it asks WelfareActivityModel to load the selected ID. The INIT_SUCCEED
 * callback fills the title, the description and a remaining-time label, which TimeHandler counts
 * down once a second. OnDestroy removes both observers and the timer.
 */
using UnityEngine;

/**
 * @brief 福利活动Controller脚本 
 * @date 2016.09.19
 */

public class WelfareActivityController : UIScriptBehaviour {

	private UILabel mTime;//活动剩余时间
	private UILabel mTitle;//活动标题
	private UILabel mDescription;//活动描述
	
	private WelfareActivityModel mModel;
	private MoreActivityModel mActivityModel;
 	
	private int mActivityTime;
	
	/**
	 * @brief 初始化
	 */
	protected override void Start () 
	{
		mTime = UnityHelper.GetLabel(this.transform,"Time");
		mTitle = UnityHelper.GetLabel(this.transform,"Center/Title");
		mDescription = UnityHelper.GetLabel(this.transform,"Center/Description");
		if (Config.Aspect > 0.73f) 
		{
			GameObject center = UnityHelper.GetObject(this.transform,"Center");
			center.transform.localScale = new Vector3 (0.95f,0.95f,1);
		}
		
		mModel = ModelManager.GetModel<WelfareActivityModel>();
		mModel.AddObserver(WelfareActivityEventType.INIT_SUCCEED,OnInitSucceed);
		mActivityModel = ModelManager.GetModel<MoreActivityModel>();
		mActivityModel.AddObserver("ChangeActivity",OnChangeActivity);
		
		// The direct call sends the first request for the activity already selected; the observer
		// only covers later changes.
		OnChangeActivity(null);
		
		base.Start();
	}
	
	/**
	 * @brief 释放
	 */
	private void OnDestroy()
	{
		if(mModel != null)
		{
			mModel.RemoveObserver(WelfareActivityEventType.INIT_SUCCEED,OnInitSucceed);
			mModel = null;
		}
		if(mActivityModel != null)
		{
			mActivityModel.RemoveObserver("ChangeActivity",OnChangeActivity);
			mActivityModel = null;
		}
		UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
	}
	
	/**
	 * @brief 改变了活动的回调
	 * @param data 改变活动数据
	 */
	private void OnChangeActivity(object data)
	{
		mModel.DoInitialize(mActivityModel.selectID);
	}
	
	/**
	 * @brief 初始化成功
	 */
	private void OnInitSucceed(object data)
	{
		WelfareActivityValue value = data as WelfareActivityValue;
		if(value != null)
		{
			mActivityTime = value.remainingTime;
			// Removing before adding keeps a single timer when several responses arrive. A
			// remaining time of 0 or less is drawn once and never ticks.
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
			if(mActivityTime > 0)
			{
				UpdateManager.GetInstance().AddTimerHandler(TimeHandler,1,-1);
			}
			mTime.text = "[00ff00]活動剩餘時間：" + RemainTime.SetDayLeftTime(value.remainingTime)+"[-]";
			mTitle.text = value.aname;
			// The literal two-character sequence backslash-n in the description becomes a real
			// line break.
			mDescription.text = value.desc.Replace("\\n","\n");
		}
	}
	
	/**
	 * @brief 倒计时更新时间
	 */
	private void TimeHandler()
	{
		// Decrements before drawing, so after 3 ticks from 3 the label shows 0 and the timer stops.
		mActivityTime--;	
		mTime.text = "[00ff00]活動剩餘時間：" + RemainTime.SetDayLeftTime(mActivityTime)+"[-]";
		if(mActivityTime <= 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler); 
		}
	}
}
