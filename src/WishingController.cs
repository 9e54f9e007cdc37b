/*
 * Runs the wishing machine screen. Start lays out the widgets, asks WishingModel for the activity
 * selected in MoreActivityModel, and builds five digit columns from the model's per-column values.
 * The data callback fills the labels, starts the countdown, queues notices into the broadcast list
 * and shows the previous gold. A click sends the award request; its success writes the new gold,
 * rolls the columns from right to left, then shows a reward popup and effect. Closing the popup
 * refreshes the labels and re-enables the button unless all chances are used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * @brief 许愿主界面Controller脚本
 * @date 2016-09-13
 */
public class WishingController : Controller {

	private GameObject mActivityDesc;		//活动描述
	private GameObject mMachine;			//竞猜机
	private GameObject mBroadcast;			//广播面板
	
	private UIButton mButtonWish;			//许愿按钮
	private UILabel mActivityTime;			//活动时间描述
	private UILabel mActivityLeave;			//活动剩余时间描述
	private UILabel mAwardDesc;				//获取金判描述
	private UILabel mLabelCost;				//花费描述
	private UILabel mLabelDesc;				//活动描述
	private UIListContent mListContent;		//内容列表
	
	private UITexture mShancai;				//财神
	
	private UISprite mEffect;				//财宝特效
	private UIAnimation mEffectAnimation;	//动画
	
	private UITextList mTextList;			//广播面板
	
	private WishingModel mWishingModel;						//许愿逻辑模块
	private List<UIWishingGoldCellItemRenderer> mCells;		//九宫格列表投币卷
	
	private int mWishingTime;								//活动剩余时间
	
	private UIAtlas atlas;
	
	private int mTextIndex;
	private int activity_id;
	/**
	 * @brief 初始化所需的数据
	 */
	protected override void Start()
	{	
		InitView();
		InitEvent();
		// CreateGoldCell reads wishingItemRendererValue[0] to [4] from the model, so those five
		// entries must exist when Start runs.
		CreateGoldCell();
    }
	
	/**
	 * @brief 更新
	 */
	void Update()
	{
	}
	
	/**
	 * @brief 模块销毁
	 */
	protected override void OnDestroy()
	{
		if(mWishingModel != null)
		{
			mWishingModel.RemoveObserver("get_wishing_data_success",OnGetWishingDataSuccess);
			mWishingModel.RemoveObserver("get_wishing_award_success",OnGetWishingAwardSuccess);
			mWishingModel.RemoveObserver("get_wishing_award_failure",OnGetWishingAwardFailure);
			
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateWishingTime);
			
			mWishingModel = null;
			mTextIndex = 0;
			mCells = null;
		}
		
		base.OnDestroy();
	}
	
	/**
	 * @brief 初始化View界面
	 */
	private void InitView()
	{
		mActivityDesc = UnityHelper.GetObject(this.transform,"ActivityDesc");
		mMachine = UnityHelper.GetObject(this.transform,"Machine");
		mBroadcast = UnityHelper.GetObject(this.transform,"Broadcast");

		mButtonWish = UnityHelper.GetButton(mActivityDesc,"ButtonWish");
		
		mActivityTime = UnityHelper.GetLabel(this.transform,"ActivityTime/ActivityTime");
		mActivityLeave = UnityHelper.GetLabel(this.transform,"ActivityTime/ActivityLeave");
		mAwardDesc = UnityHelper.GetLabel(this.transform,"Machine/AwardDesc");
		mLabelCost = UnityHelper.GetLabel(this.transform,"ActivityDesc/LabelCost");
		mLabelDesc = UnityHelper.GetLabel(this.transform,"ActivityDesc/LabelDesc");
		
		mShancai = UnityHelper.Get<UITexture>(this.transform,"Shancai");
		mShancai.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath("body_caishenye"));
		mShancai.MakePixelPerfect();
		
		mEffect = UnityHelper.GetSprite(this.transform,"EffectPanel/Effect");
		mEffectAnimation = UnityHelper.Get<UIAnimation>(this.transform,"EffectPanel/Effect");
		
		mTextList = UnityHelper.Get<UITextList>(this.transform,"Broadcast");
		
		layout();
	}
	
	/**
	 * @brief 初始化事件
	 */
	private void InitEvent()
	{
		MoreActivityModel model = ModelManager.GetModel<MoreActivityModel>();
		ASObject parm = new ASObject();
		activity_id = model.selectID;		
		parm.Add("activity_id",activity_id);
		
		mWishingModel = ModelManager.GetModel<WishingModel>();
		mCells = new List<UIWishingGoldCellItemRenderer>();
		
		mWishingModel.DoGetWishingData(parm);
		mWishingModel.AddObserver("get_wishing_data_success",OnGetWishingDataSuccess);
		mWishingModel.AddObserver("get_wishing_award_success",OnGetWishingAwardSuccess);
		mWishingModel.AddObserver("get_wishing_award_failure",OnGetWishingAwardFailure);		
		
		EventDelegate.Add(mButtonWish.onClick,OnClickWish);
	}
	
	/**
	 * @brief 布局
	 */
	private void layout()
	{
		// Layout scales with the extra height over 852. With RealHeight 1136, space is 284: the
		// time label sits at y -18.4, the broadcast at y -942.1, the machine at y -446.2, and the
		// description 216 below it at y -662.2.
		float space = Config.RealHeight - 852f;

		mActivityTime.transform.localPosition = new Vector3(-285,10-space/10,0);
		mBroadcast.transform.localPosition = new Vector3(0,-Config.RealHeight+175+space/15,0);
		mMachine.transform.localPosition = new Vector3(64,- Config.RealHeight/2+65+space/5,0);
		mActivityDesc.transform.localPosition = new Vector3(70,mMachine.transform.localPosition.y-145-space/4   ,0);
		
		if (Config.Aspect > 0.7f) 
		{
			mActivityDesc.transform.localScale = Vector3.one * 0.9f;
			mActivityTime.fontSize = 20;
			mActivityLeave.fontSize = 20;
		}
		
		mShancai.transform.localPosition = new Vector3 (-240,mBroadcast.transform.localPosition.y+160,0);
		
		string atlasPath = AssetURI.GetUIEffectsPath ("TreasureCompose");
        atlas = AssetManager.Load<UIAtlas> (atlasPath);
		mEffect.atlas = atlas;
		mEffect.spriteName = "effect_2_0000000";
		// The effect's y is 30 at a height of 1136 and rises by half of every unit the height
		// falls below 1136.
		mEffect.transform.localPosition = new Vector3 (20,(1136-Config.RealHeight)/2+30,0);
		mEffect.gameObject.SetActive (false);
		
		mLabelDesc.text = "天靈靈地靈靈，招財貓貓來顯靈！在招財貓貓顯靈期間，只要你供奉指定數額的金判，貓貓每次都會返還你更多的金判，穩賺不賠！";
	}
	
	/**
	 * @brief 获取许愿数据回调
	 * @param data 数据
	 */
	private void OnGetWishingDataSuccess(object data)
	{
		UpdateData();
		// Notices are added starting from the last one; mTextIndex counts how many are still to
		// add, one every 1.5 seconds.
		mTextIndex = mWishingModel.wishingValue.notice.Length;
		if(mTextIndex > 0)
		{
			UIDelayCall.Begin(gameObject,1.5f,DelayCallAddText);
		}
		
		// When curNum equals maxNum every chance is used, so the button is disabled and the gold
		// is shown as it is. Otherwise a gold of 0 shows "---00": the three leftmost written
		// columns get "-" and the two rightmost get "0".
		if (mWishingModel.wishingValue.curNum == mWishingModel.wishingValue.maxNum) 
		{
			SetMachineOldGold(mWishingModel.wishingValue.actionResult.gold.ToString());
			mButtonWish.isEnabled = false;
		} 
		else
		{
			if(mWishingModel.wishingValue.actionResult.gold == 0)
			{
				SetMachineOldGold("---00");
			}
			else
			{
				SetMachineOldGold(mWishingModel.wishingValue.actionResult.gold.ToString());
			}
			mButtonWish.isEnabled = true;			
		}
	}
	
	/**
	 * @brief 延迟添加滚动条数据
	 */
	private void DelayCallAddText()
	{
		// With three notices the calls add notice[2], then notice[1], then notice[0], and stop
		// once mTextIndex reaches 0.
		mTextList.Add(mWishingModel.wishingValue.notice[mTextIndex-1]);
		mTextIndex--;
		if(mTextIndex > 0)
		{
			UIDelayCall.Begin(gameObject,1.5f,DelayCallAddText);
		}
	}
	
	
	/**
	 * @brief 获取许愿奖励成功回调
	 * @param data 数据
	 */
	private void OnGetWishingAwardSuccess(object data)
	{
		if (mWishingModel.wishingValue.curNum == mWishingModel.wishingValue.maxNum)
		{
			SetMachineNewGold(mWishingModel.wishingValue.actionResult.gold.ToString());
			mButtonWish.isEnabled = false;
		}  
		else
		{
			if (mWishingModel.wishingValue.actionResult.gold == 0)
			{
				SetMachineNewGold("---00");
			}
			else
			{
				SetMachineNewGold(mWishingModel.wishingValue.actionResult.gold.ToString());
			}
			mButtonWish.isEnabled = true;
		}
		BeginGoldRolling();
	}
	
	/**
	 * @brief 获取许愿奖励失败回调
	 * @param data 数据
	 */
	private void OnGetWishingAwardFailure(object data)
	{
		// The button component switched off by OnClickWish is switched back on here after a failed
		// request.
		mButtonWish.enabled = true;
	}
	
	/**
	 * @brief 刷新界面数据
	 */
	private void UpdateData()
	{
		mWishingTime = mWishingModel.wishingValue.remainingTime;
		mActivityTime.text = "[00FF00]活動時間："+ mWishingModel.wishingValue.time_str +"[-]";
		mAwardDesc.text = "本輪最高可獲得" + mWishingModel.wishingValue.goldRestore + "金判";
		
		if(mWishingModel.wishingValue.curNum == mWishingModel.wishingValue.maxNum)
		{
			mLabelCost.text = "您本次活動機會已全部用完";
		}
		else
		{
			mLabelCost.text = "消耗金判：" + mWishingModel.wishingValue.goldConsume;
		}
		
		mActivityTime.MakePixelPerfect();
		mActivityLeave.MakePixelPerfect();
		
		UpdateWishingTime();
	}
	
	/**
	 * @brief 更新活动剩余时间
	 */
	public void UpdateWishingTime()
	{
		// Each tick draws the current value before decrementing. Starting from 2, it shows 2, 1
		// and 0; on the tick that reaches -1 the timer is removed and the label is replaced by the
		// ended text.
		mActivityLeave.text = "[00FF00]活動剩餘時間：\n"+ TimeHelper.GetStringToChinese(mWishingTime) +"[-]";
		mWishingTime--;
		if(mWishingTime < 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateWishingTime);
			mActivityLeave.text = "[00FF00]活動已結束![-]";
		}
		else
		{
			// Removing before adding leaves a single registration, since both UpdateData and the
			// timer call this method.
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateWishingTime);
			UpdateManager.GetInstance().AddTimerHandler(UpdateWishingTime,1,-1);
		}
	}
	
	/// <summary>
	/// 设置老的金额
	/// </summary>
	private void SetMachineOldGold(string value)
	{
		// Digits fill columns from the right: "1234" puts 4 in column 4, 3 in column 3, 2 in
		// column 2 and 1 in column 1, leaving column 0 unchanged. value must have no more
		// characters than there are columns.
		for (int i = 0; i < value.Length; i++) 
		{	
			WishingItemRendererValue itemRendererValue = mCells[(mCells.Count - i - 1)].Data as WishingItemRendererValue;
			itemRendererValue.gold = value[value.Length - i - 1].ToString();
			// isOld true makes the column's last sprite show the digit as well; SetMachineNewGold
			// leaves it at "-" instead.
			itemRendererValue.isOld = true;
			mCells[(mCells.Count-i-1)].Data = itemRendererValue;
		}
	}
	
	/// <summary>
	/// 设置新的金额
	/// </summary>
	/// <param name="value">Value.</param>
	private void SetMachineNewGold(string value)
	{
		for (int i = 0; i < value.Length; i++) 
		{	
			WishingItemRendererValue itemRendererValue = mCells[(mCells.Count - i - 1)].Data as WishingItemRendererValue;
			itemRendererValue.gold = value[value.Length - i - 1].ToString();
			itemRendererValue.isOld = false;
			mCells[(mCells.Count-i-1)].Data = itemRendererValue;
		}
	}
		
	/// <summary>
	/// 5个单元格
	/// </summary>
	private void CreateGoldCell()
	{
		GameObject cellPrefab = AssetManager.LoadAtModule("WishingGoldCellItemRenderer","Wishing");
		for(int i = 0;i < 5;i++)
		{
			GameObject cell = Instantiate(cellPrefab) as GameObject;
			cell.transform.parent = mMachine.transform;
			cell.transform.localScale = Vector3.one;
			// Columns are 69 units apart starting at x -138, so column 2 sits at x 0 and column 4
			// at x 138.
			cell.transform.localPosition = new Vector3(-138+69*i,-5,0);
			cell.name = "Cell"+i;
			
			UIWishingGoldCellItemRenderer cellItem = cell.GetComponent<UIWishingGoldCellItemRenderer>();
			WishingItemRendererValue itemValue = mWishingModel.wishingItemRendererValue[i] as WishingItemRendererValue;
			cellItem.eventHandler = OnFinishRollingEffect;
			// index doubles as the column's position in mCells, which OnFinishRollingEffect uses
			// to pick the next column.
			cellItem.index = i;
			cellItem.Data = itemValue;
			
			mCells.Add(cellItem);
		}
	}
	
	/// <summary>
	/// 完成一个滚动回调
	/// </summary>
	private void OnFinishRollingEffect(string type,object data)
	{
		// The report carries the finished column's index: 4 starts column 3, and so on down to 0,
		// after which the popup follows 0.5 seconds later.
		int roundNum = (int)data;
		if(roundNum != 0)
		{
			mCells[roundNum-1].BeginTweenPosition();
		}
		else
		{
			UpdateManager.GetInstance().DelayCall(ShowAwardPopup,0.5f);
		}
	}
	
	/// <summary>
	/// 开始滚动
	/// </summary>
	private void BeginGoldRolling()
	{
		// Rolling always begins at the rightmost column, index 4.
		mCells[4].BeginTweenPosition();
	}
	
	/// <summary>
	/// 显示奖励
	/// </summary>
	private void ShowAwardPopup()
	{
		List<ResourceValue> list = new List<ResourceValue>();
		ResourceValue template = new ResourceValue();
		template.ctype = "resource";
		template.id = 99902;
		// The popup lists a single resource entry whose amount is the gold from the last award
		// result.
		template.num = mWishingModel.wishingValue.actionResult.gold;
		list.Add(template);
		
		mEffect.gameObject.SetActive(true);
		mEffectAnimation.isPlay =true;
		mEffectAnimation.onFinished = OnFinishComposeEffect;		
		RewardPopup.Show(list,OnCloseRewardPopup,string.Empty);
		mTextList.Add(mWishingModel.wishingValue.actionResult.msg);
	}
	
	private void OnFinishComposeEffect()
	{
		mEffect.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// 奖励回调
	/// </summary>
	/// <param name="obj">Object.</param>
	private void OnCloseRewardPopup(object obj)
	{
		// The button is switched back on, then disabled again if curNum has reached maxNum.
		// UpdateData then refreshes the cost text and the countdown.
		mButtonWish.enabled = true;
		if(mWishingModel.wishingValue.curNum == mWishingModel.wishingValue.maxNum)
		{
			mButtonWish.isEnabled = false;
		}
		UpdateData();		
	}
	
	/// <summary>
	/// 点击事件
	/// </summary>
	private void OnClickWish()
	{
        AudioManager.PlayButtonSound();
		// The button component stays off until the award request fails or the reward popup closes.
		mButtonWish.enabled = false;
		ASObject param = new ASObject();		
		param.Add("activity_id",activity_id);
		mWishingModel.DoGetWishingAward(param);
	}	
}
