/*
 * Runs the ghost catch screen. It owns the choose, target and exchange sub-controllers, turns
 * their clicks into GhostModel requests, and redraws them when the model notifies by name. Start
 * wires delegates, requests the list and registers observers; OnDestroy removes the same observers
 * and resets the model's effect state. A successful single catch plays a disappear and move
 * animation, shows a reward popup and, after a short delay, either starts the target effect once
 * nowCatchedGhost is 4 or redraws from the model. oneKeyCanGain is computed when a request is sent
 * and shown when the reply or animation finishes.
 */
using UnityEngine;

public class GhostController : Controller
{
	public UITexture background;
	public UISprite shadow;
	public UISprite overlayDesc;
	public UIButton desc;
	public UIButton closeDesc;
	public UIButton confirmRefresh;
	public UIButton cancelRefresh;
	public UIButton refresh;
	public UIButton closeReward;
	public UIButton reward;
	public UIButton getReward;
	public UISprite moveEffect;
	public UIAnimation moveEffectAnimation;
	public GameObject refreshPanel;
	public GameObject desctiptionPanel;
	public GameObject ghostTarget;
	public GameObject ghostChoose;
	public GameObject rewardPanel;
	private GhostModel mGhostModel;
	private GhostChooseController mGhostChoose;
	private GhostTargetController mGhostTarget;
	private GhostExchangeController mGhostExchange;
	/// <summary>
	/// The slot clicked last; its disappear effect runs when the catch succeeds.
	/// </summary>
	private UIGhostChooseItemRenderer mNowSelectedGhost;
	private Vector3 vector;
	private TweenHeight mTweenHeight;
	private UIWidget mWidgetEffect;
	private UILabel mOneKeyCost;
	private UISprite mOverlay;
	/// <summary>
	/// Reward shown in the popup: the remaining count up to 4 plus ghost_gas. E.g. nowCatchedGhost
	/// 1 and ghost_gas 2 give 4 - 1 + 2 = 5.
	/// </summary>
	private int oneKeyCanGain;
	/// <summary>
	/// True when the clicked ghost would bring nowCatchedGhost to 4. BeginMove then shows
	/// oneKeyCanGain instead of 1.
	/// </summary>
	private bool mIsLastGohst;
	/// <summary>
	/// Kept so the confirm dialog callback can send the same pos and targetid as the clicked slot.
	/// </summary>
	private GhostChooseValue mGhostChooseValue;
	UIScriptBehaviour mGhostResetCatchPanel;
	protected override void Start()
	{
		// The reset panel is added as a child and moved down by half the screen height. Its
		// trigger callback sends the reset request.
		GameObject go = this.Load("GhostResetCatchPanel");
		GameObject obj = NGUITools.AddChild(gameObject,go);
		obj.transform.localPosition = new Vector3(0, - Config.RealHeight / 2, 0);
		mGhostResetCatchPanel = ScriptManager.AddScript(obj,"UIGhostResetCatchPanel");
		mGhostResetCatchPanel.onTrigger = OnGhostResetCatchTrigger;
		mGhostChoose = ghostChoose.GetComponent<GhostChooseController>();
		mGhostTarget = ghostTarget.GetComponent<GhostTargetController>();
		mGhostExchange = rewardPanel.GetComponent<GhostExchangeController>();
		mGhostChoose.onClickGhost = OnClickGhost;
		mGhostChoose.onClickOneKey = OnClickOneKey;
		mGhostChoose.onClickResetCatch = OnClickResetCatch;
		mGhostModel = ModelManager.GetModel<GhostModel>();
		// Requests the ghost list; the screen is filled in by OnGetGhostListSucceed.
		mGhostModel.DoGetGhostList();
		Layout ();
		AddEventHandler();
		base.Start();
	}

	void Layout()
	{
		// Full-screen covers take the real screen height, and the panels are moved down by half of
		// it to sit centred.
		shadow.height = (int)Config.RealHeight;
		overlayDesc.height =(int)Config.RealHeight;
		rewardPanel.transform.localPosition = new Vector3(0,-Config.RealHeight/2,0);
		desctiptionPanel.transform.localPosition = new Vector3(0,-Config.RealHeight/2,0);
		refreshPanel.transform.localPosition = new Vector3(0,-Config.RealHeight/2,0);
		
		// Only screens taller than 1100 stretch the background, to height minus 150 (e.g. 1280
		// gives 1130). Shorter screens keep its set height.
		if(Config.RealHeight > 1100)
		{
			background.height = (int)(Config.RealHeight - 150);
		}
		background.transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);
		
		mOverlay = UnityHelper.GetSprite(transform,"BoxColider/Overlay");
		mOverlay.height = (int)Config.RealHeight;
		
		// Aspects above 0.7 scale the target and choose areas to 0.9 and place choose 20 units
		// lower. GetPosition uses the same 0.7 split so the effect starts over the slot.
		if(Config.Aspect > 0.7f)
		{
			ghostTarget.transform.localScale = new Vector3(0.9f,0.9f,1);
			ghostChoose.transform.localScale = new Vector3(0.9f,0.9f,1);
			ghostChoose.transform.localPosition = new Vector3(0,325 - Config.RealHeight,0);
		}else{
			ghostChoose.transform.localPosition = new Vector3(0,345 - Config.RealHeight,0);
		}
		
		SubUserInfoController.Show(gameObject.transform, 12, -68);
	}
	
	void AddEventHandler()
	{
		EventDelegate.Add(desc.onClick, OnClickDesc);
		EventDelegate.Add(closeDesc.onClick, OnClickCloseDesc);
		EventDelegate.Add(refresh.onClick, OnClickRefresh);
		EventDelegate.Add(confirmRefresh.onClick, OnClickConfirmRefresh);
		EventDelegate.Add(cancelRefresh.onClick, OnClickCancelRefresh);
		EventDelegate.Add(reward.onClick, OnClickReward);
		EventDelegate.Add(closeReward.onClick, OnClickCloseReward);
		EventDelegate.Add(getReward.onClick, OnClickGetReward);
		// Every observer added here is removed in OnDestroy with the same handler.
		mGhostModel.AddObserver("get_ghost_list_succeed", OnGetGhostListSucceed);
		mGhostModel.AddObserver("open_exchange_succeed",OnOpenExchangeSucceed);
		mGhostModel.AddObserver("catch_ghost_succeed",OnCatchGhostSucceed);
		mGhostModel.AddObserver("catch_ghost_failed",OnCatchGhostFailed);
		mGhostModel.AddObserver("has_can_exchange",OnHasCanExchange);
		mGhostModel.AddObserver("reset_catch_succeed",OnResetCatchSucceed);
		mGhostTarget.eventHandler = OnFinishGhostTargetEffect;
		mGhostExchange.eventHandler = OnGhostRefreshExchange;
	}
	
	protected override void OnDestroy()
	{
		if(mGhostModel != null)
		{
			mGhostModel.RemoveObserver("get_ghost_list_succeed", OnGetGhostListSucceed);
			mGhostModel.RemoveObserver("open_exchange_succeed",OnOpenExchangeSucceed);
			mGhostModel.RemoveObserver("catch_ghost_succeed",OnCatchGhostSucceed);
			mGhostModel.RemoveObserver("catch_ghost_failed",OnCatchGhostFailed);
			mGhostModel.RemoveObserver("has_can_exchange",OnHasCanExchange);
			mGhostModel.RemoveObserver("reset_catch_succeed",OnResetCatchSucceed);

			//当前页面切换走得时候应未显示抓住鬼的效果，要恢复数据
			mGhostModel.isShowingEffect = false;
			mGhostModel.nowCatchedGhost = 0;
			mGhostModel.isNeedShowEffect =false;	
			mGhostModel.isCheckHasCanExchange = true;
		}
		
		// Cancels an OnFinishedScale still pending from BeginMove.
		UpdateManager.GetInstance().RemoveDelayCall(OnFinishedScale);
	}
	
	/// <summary>
	///更新捉鬼列表
	/// </summary>
	private void OnGetGhostListSucceed(object data)
	{
		mGhostChoose.UpdateGhostChoose(data);
		mGhostTarget.UpdateGhostTarget(data);
		// After a one-key catch, the target effect plays and the popup shows oneKeyCanGain. The
		// flag is then cleared so later list refreshes skip this.
		if(mGhostModel.isAfterOneKeyCatch)
		{
			mGhostTarget.ShowEffect();
			LabelPopup.Show("賞金+"+oneKeyCanGain,ghostChoose.transform);
			mGhostModel.isAfterOneKeyCatch = false;
		}
	}
	
	private void OnCatchGhostSucceed(object data)
	{
		// isShowingEffect blocks ghost clicks until OnFinishedScale clears it. The move sprite
		// starts at the selected slot's position.
		mNowSelectedGhost.ShowDisappearEffect();
		mGhostModel.isShowingEffect = true;
		moveEffect.transform.localPosition = GetPosition(mGhostModel.selectGhostPos);
		moveEffect.gameObject.SetActive(true);
		moveEffectAnimation.ResetToBeginning();
		moveEffectAnimation.Play();
		moveEffectAnimation.onFinished = BeginMove;
    }

    private void OnCatchGhostFailed(object data)
    {
        if (mOverlay != null)
        {
            mOverlay.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 設置獎勵按鈕的紅點
    /// </summary>
    private void OnHasCanExchange(object data)
    {
        mGhostChoose.SetRedDot((bool)data);
    }

    /// <summary>
    /// 刷新捉鬼時間成功
    /// </summary>
    private void OnResetCatchSucceed(object data)
    {
        mGhostResetCatchPanel.Call("Hide");
    }
	
	private void BeginMove()
	{
		if(mIsLastGohst)
		{
			LabelPopup.Show("賞金+"+oneKeyCanGain,ghostChoose.transform);
		}else{
			LabelPopup.Show("賞金+1",ghostChoose.transform);
		}
		// After 0.2 seconds OnFinishedScale ends the effect.
		UpdateManager.GetInstance().DelayCall(OnFinishedScale,0.2f);
	}

	private void OnFinishedMove()
	{
		UIWidget widget = moveEffect.GetComponent<UIWidget>();
		TweenWidth.Begin(widget,0.3f,0);
		mTweenHeight = TweenHeight.Begin(widget,0.2f,0);
		mTweenHeight.AddOnFinished(OnFinishedScale);
		TweenPosition.Begin(moveEffect.gameObject,0.3f,new Vector3(90,-435,0));
	}
	
	private void OnFinishedScale()
	{
		moveEffect.gameObject.SetActive(false);
		mTweenHeight = null;
		mGhostModel.isShowingEffect = false;
		// With four targets counted, the target controller plays its effect. Otherwise both views
		// are redrawn from the model's list and the overlay is hidden.
		if(mGhostModel.nowCatchedGhost == 4)
		{
			mGhostTarget.ShowEffect();
		}else{
			GhostChoostEvent();
			mOverlay.gameObject.SetActive(false);
		}
		
	}
	
	/// <summary>
	/// Slot x starts at -190 and steps 105 per pos; wide screens start at -185 and scale by 0.9.
	/// E.g. pos 3 narrow gives x 20, y 315 - RealHeight; wide gives x 22.5, y 300 - RealHeight.
	/// </summary>
	private Vector3 GetPosition(int pos)
	{
		if(Config.Aspect > 0.7f)
		{
			vector.x = (-185 + (pos - 1) * 105) * 0.9f;
			vector.y = 350 - Config.RealHeight - 50;
		}else{
			vector.x = -190 + (pos - 1) * 105; 
			vector.y = 350 - Config.RealHeight - 35;
		}
		
		return vector;
	}

	private void GhostChoostEvent()
	{
		mGhostChoose.UpdateGhostChoose(mGhostModel.ghostListValue);
		mGhostTarget.UpdateGhostTarget(mGhostModel.ghostListValue);
	}

	private void OnOpenExchangeSucceed(object data)
	{
		mGhostExchange.UpdateGhostExchange(data, mGhostModel.ghostListValue.num, mGhostModel.refreshCost);
	}

	/// <summary>
	/// True if any current choose entry has status 1, which GhostModel sets on slots matching an
	/// uncaught target.
	/// </summary>
	private bool CheckHasTargetGhost()
	{
		for(int i = 0; i < mGhostModel.ghostListValue.choose.Count; i ++)
		{
			if(mGhostModel.ghostListValue.choose[i].status == 1)
			{
				return true;
			}
		}
		return false;
	}
	
	#region Input
	//捉鬼
	private void OnClickGhost(GameObject go)
	{
		if(mGhostModel.isShowingEffect)
		{
			return;
		}
		// mIsLastGohst is true only when nowCatchedGhost is 3.
		if( 4 - mGhostModel.nowCatchedGhost == 1)
		{
			mIsLastGohst = true;
		}else{
			mIsLastGohst = false;
		}
		oneKeyCanGain = 4 - mGhostModel.nowCatchedGhost + mGhostModel.ghostListValue.ghost_gas;
		UIGhostChooseItemRenderer ghost = go.GetComponent<UIGhostChooseItemRenderer>();
		mNowSelectedGhost = ghost;
		mGhostChooseValue = mNowSelectedGhost.Data as GhostChooseValue;
		// Picking a status-0 slot while a status-1 slot is on offer asks for confirmation first.
		// ConfirmCatchGhost sends the request only on button 1.
		if(mGhostChooseValue.status == 0 && CheckHasTargetGhost())
		{
			Alert.Show("列表中有目標小賊，確定不抓它們嗎？","說明",3,null,ConfirmCatchGhost);
		}else{
			
			mGhostModel.DoCatchGhost(mGhostChooseValue.pos,mGhostChooseValue.targetid);
		}
	}
	
	//点击鬼的说明
	private void OnClickDesc()
	{
		AudioManager.PlayButtonSound();
		if(!desctiptionPanel.activeSelf)
		{
			desctiptionPanel.SetActive(true);
		}
	}
	
	//关闭鬼的说明
	private void OnClickCloseDesc()
	{	
		AudioManager.PlayButtonSound();
		if(desctiptionPanel.activeSelf)
		{
			desctiptionPanel.SetActive(false);
		}
	}
	
	//刷新小鬼
	private void OnClickRefresh()
	{
		AudioManager.PlayButtonSound();
		// Refresh is refused once cur equals max.
		if( mGhostModel.ghostListValue.cur == mGhostModel.ghostListValue.max)
		{
			LabelAlert.Show("抓賊次數已用完！",null);
			return;
		}
		if(CheckHasTargetGhost())
		{
			Alert.Show("當前已有目標小賊，確認重新整理","說明",3,null,ConfirmRefreshGhost);
		}else{
			mGhostModel.DoRefreshChoose();
		}
	}
	
	private void ConfirmRefreshGhost(uint detail)
	{
		// Only button 1 proceeds; any other value does nothing.
		if(detail == 1)
		{
			mGhostModel.DoRefreshChoose();
		}
	}
	
	private void ConfirmCatchGhost(uint detail)
	{
		if(detail == 1)
		{
			mGhostModel.DoCatchGhost(mGhostChooseValue.pos,mGhostChooseValue.targetid);
		}else
		{
			// Declining hides the overlay.
			mOverlay.gameObject.SetActive(false);
		}
	}
	private void OnClickConfirmRefresh()
	{
		AudioManager.PlayButtonSound();
		if(refreshPanel.activeSelf)
		{
			refreshPanel.SetActive(false);
		}
		mGhostModel.DoRefreshChoose();
	}
	
	private void OnClickCancelRefresh()
	{
		AudioManager.PlayButtonSound();
		if(refreshPanel.activeSelf)
		{
			refreshPanel.SetActive(false);
		}
	}
	
	//打开奖励列表
	private void OnClickReward()
	{
		AudioManager.PlayButtonSound();
		if(!rewardPanel.activeSelf)
		{
			rewardPanel.SetActive(true);
		}
		// With this flag cleared, the next exchange reply is announced as open_exchange_succeed,
		// so the panel receives its list.
		mGhostModel.isCheckHasCanExchange = false;
		// On the first open, the exchange controller's own Start sends the request and clears
		// isFirstOpen; later opens send it from here.
		if(!mGhostExchange.isFirstOpen)
		{
			mGhostModel.DoOpenExchange();
		}
	}
	
	//关闭奖励列表
	private void OnClickCloseReward()
	{
		AudioManager.PlayButtonSound();
		if(rewardPanel.activeSelf)
		{
			rewardPanel.SetActive(false);
		}
	}
	
	//获取奖励
	private void OnClickGetReward()
	{
		AudioManager.PlayButtonSound();
		bool hasReward  = false;
		// Sends an exchange for the first entry with status 1 and stops. The alert shows only when
		// no entry has status 1.
		for(int i = 0; i < mGhostModel.ghostExchangeDataValue.Count; i ++)
		{
			if(mGhostModel.ghostExchangeDataValue[i].status == 1)
			{
				mGhostModel.DoGhostExchange(mGhostModel.ghostExchangeDataValue[i].exid);
				hasReward = true;
				return ;
			}
		}
		if(!hasReward)
		{
			LabelAlert.Show("沒有可領取的獎勵！",null);
		}
		
	}
	#endregion
	
	
	#region Event
	private void OnFinishGhostTargetEffect(string type, object data)
	{
		// Once the target effect finishes, the caught count restarts at 0, the overlay is hidden
		// and both views redraw.
		mGhostModel.nowCatchedGhost = 0;
		mOverlay.gameObject.SetActive(false);
		GhostChoostEvent();
	}
	
	private void OnGhostRefreshExchange(string type, object data)
	{
		mGhostModel.DoRefreshExchange();
	}
	#endregion
	
	#region trigger
	private void OnGhostResetCatchTrigger(string type,object data)
	{
		if(type == "click_reset_catch_confirm")
        {
            AudioManager.PlayButtonSound();
            mGhostModel.DoResetCatchTime();
        }
    }
    #endregion

    private void OnClickOneKey(GameObject go)
    {
        AudioManager.PlayButtonSound();

        //仍应翻牌的牌个数+赏金
        oneKeyCanGain = 4 - mGhostModel.nowCatchedGhost + mGhostModel.ghostListValue.ghost_gas;
        // The overlay is shown before the request; OnCatchGhostFailed hides it if the reply fails.
        mOverlay.gameObject.SetActive(true);
        mGhostModel.DoOneKeyGetGhost();
    }
    private void OnClickResetCatch(GameObject go)
    {
        AudioManager.PlayButtonSound();
        // Reset is refused while any exchange entry still has status 1.
        if (mGhostModel.CheckHasCanExchange())
        {
            LabelAlert.Show("您還有捉賊獎勵未領取哦~", null);
            return;
        }
        // The panel is shown first and then given the current list value.
        mGhostResetCatchPanel.Call("Show");
        mGhostResetCatchPanel.Data = mGhostModel.ghostListValue;

    }
}
