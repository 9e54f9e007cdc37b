/*
 * Drives the main tournament screen. Start lays out the sign-up, worship and reward controls,
 * builds the last champion's card and a pattern badge, and wires the click handlers. CommitData
 * turns the MatchMagicalVO set through Data into the champion name, the button states and a
 * countdown label. A per-tick timer handler counts lefttime down, and OnDestroy unregisters it.
 * Worship and sign-up clicks open a popup or an alert, or call MatchMagicalModel requests.
 */
using UnityEngine;
using System;

public class MatchMagicalPanel : UIAutoCommitBehaviour
{
	public Transform border;
	public Transform bottom;
	public Transform explain;
	public UIButton btnExplain;
	UIButton mBtnSign;
	UILabel mLblSign;
	
	UIButton mBtnWorship;
	UILabel mLblWorship;
	
	UIButton mBtnReward;
	MatchMagicalWorshipPopup mMatchMagicalWorshipPopup;
	MatchMagicReward mMatchMagicReward;
	
	MatchMagicalHalfBodyRenderController mCard;
	UISprite mWin;
	UILabel mLblName;
	
	MatchMagicalModel mMatchMagicalModel;
	MatchMagicalVO mData;
	
	UILabel mLblLeftTime;

    UIPatternItemRenderer mPatternItemRenderer;
    #region Callback Func
    protected override void Start()
	{
		mMatchMagicalModel = ModelManager.GetModel<MatchMagicalModel>();
		
		border.localPosition = new Vector3(0f, -130f, 0f);
		bottom.localPosition = new Vector3(0f, -Config.RealHeight + 195);
		explain.localPosition = new Vector3(0f, -Config.RealHeight / 2, 0f);
		
		mBtnSign = UnityHelper.Get<UIButton>(bottom, "BtnSign");
		mLblSign = mBtnSign.GetComponentInChildren<UILabel>();
		
		mBtnWorship = UnityHelper.Get<UIButton>(bottom, "BtnWorship");
		mLblWorship = UnityHelper.Get<UILabel>(bottom, "LabelWorship");
		
		
		mMatchMagicalWorshipPopup = UnityHelper.Get<MatchMagicalWorshipPopup>(transform, "WorshipPopup");
		mMatchMagicalWorshipPopup.transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);
		mMatchMagicalWorshipPopup.gameObject.SetActive(false);
		
		mMatchMagicReward = UnityHelper.Get<MatchMagicReward>(transform, "RewardTipCanvas");
		mMatchMagicReward.transform.localPosition = Vector3.zero;
		mMatchMagicReward.gameObject.SetActive(false);
		
		Transform mCardRoot = UnityHelper.Get<Transform>(transform, "Card");
		mCardRoot.localPosition = new Vector3(0, -Config.RealHeight / 2 - 90f, 0);
		 
		var prefab = AssetManager.LoadAtModule("MatchMagicalHalfBodyRender", "MatchMagical");
		// The half-body card is built from a module prefab under the Card root and scaled by 1.5
		// so it fills that area.
		var instance = UnityEngine.Object.Instantiate(prefab) as GameObject;
		instance.transform.parent      = mCardRoot.transform;
		instance.transform.localScale  = Vector3.one;
		instance.transform.localPosition = new Vector3(0, -30);
		mCard = instance.GetComponent<MatchMagicalHalfBodyRenderController>();
		mCard.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		
		mWin = UnityHelper.GetSprite(mCard, "Win");
		mLblName = UnityHelper.GetLabel(mCardRoot, "NameTab/Label");

        Transform rewardRoot = UnityHelper.Get<Transform>(border, "Button");
		mBtnReward = UnityHelper.Get<UIButton>(rewardRoot, "BtnAward");
		
		EventDelegate.Add(btnExplain.onClick, OnClickExplain);
		EventDelegate.Add(mBtnWorship.onClick, OnClickWorship);
		EventDelegate.Add(mBtnReward.onClick, OnClickReward);
		EventDelegate.Add(mBtnSign.onClick, OnClickSign);
		
		mLblLeftTime = UnityHelper.GetLabel(mCardRoot, "Label");
		mLblLeftTime.text = string.Empty;

        // The pattern badge is parented beside the name label, at 0.4 scale and -182 on x, so it
        // sits to the name's left.
        var itemPrefab = AssetManager.LoadAtModule("PatternItemRenderer", "Controls");
        var itemInstance = UnityEngine.Object.Instantiate(itemPrefab) as GameObject;
        itemInstance.transform.parent = mLblName.parent.transform;
        itemInstance.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        itemInstance.transform.localPosition = new Vector3(-182f, 5f, 0f);

        mPatternItemRenderer = itemInstance.GetComponent<UIPatternItemRenderer>();
        mPatternItemRenderer.Depth = 25;

		base.Start();
	}
	
	void OnDestroy()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
	}

    void OnClickSign()
    {
        AudioManager.PlayButtonSound();
        // Status 1 sends the sign-up request at once. Status 2 asks for confirmation first,
        // because re-signing replaces the line-up recorded at the last sign-up. Status 0 does
        // nothing here; CommitData disables the button in that case.
        if (mData.sign_status == 1)
        {
            mMatchMagicalModel.DoMagicSginUpRequest();

        }
        if (mData.sign_status == 2)
        {
            Alert.Show("重新整理陣容後，將替換掉上一次報名時記入的陣容資料，是否繼續？", "提示", 3, null, OnClickReplac);
        }

    }

    void OnClickReplac(uint detail)
    {
        // Only an alert result of 1 sends the replace request; any other answer leaves the
        // recorded line-up as it is.
        if (detail == 1)
        {
            mMatchMagicalModel.DoReplaceMagicHeroRequest();
        }
    }
	
	void OnClickExplain()
	{
		AudioManager.GetInstance().PlaySound("icon_button");
		explain.gameObject.SetActive(true);

	}
	
	void OnClickWorship()
	{
		AudioManager.PlayButtonSound();
		// worship holds the used count at index 0 and the daily limit at index 1; with a limit of
		// 3 and 1 used, 2 remain and the popup opens.
		int amount = mData.worship[1] - mData.worship[0];
		if (amount > 0)
		{
			mMatchMagicalWorshipPopup.gameObject.SetActive(true);
			mMatchMagicalWorshipPopup.Data = mData;
		}
		else
		{
			Alert.Show("本日膜拜次數已用完",string.Empty , 1 );
		}
	}
	
	void OnClickReward()
	{
		AudioManager.GetInstance().PlaySound("icon_button");
		mMatchMagicReward.gameObject.SetActive(true);
	}
	
	public object Data
	{
		set
		{
			mData = value as MatchMagicalVO;
		}
	}
	
	protected override void CommitData()
	{		
		if (mData != null)
		{
			// A hero_id of 0 means no champion yet, so the placeholder text is shown; the card
			// below is still fed that id.
			if (mData.last_champ.hero_id != 0)
			{
				if (mData.last_champ.family_name != string.Empty)
				{
                    mLblName.text = ColorConfig.FormatText(mData.last_champ.nickname, "[00ff9e]") + " " + ColorConfig.FormatText("[" + mData.last_champ.family_name + "]", "[ff990e]");
                    mPatternItemRenderer.Data = mData.last_champ.pattern;
                    // The badge gets its pattern and depth 30 only when the champion has a family
                    // name; otherwise it keeps its earlier data and the depth of 25 set in Start.
                    mPatternItemRenderer.Depth = 30;
				}
				else
				{
					mLblName.text = ColorConfig.FormatText(mData.last_champ.nickname, "[00ff9e]");
				}
			}
			else
			{
				mLblName.text = "未產生冠軍";
			}
            mLblName.MakePixelPerfect();
			ASObject data = new ASObject();
			data["id"] = mData.last_champ.hero_id;
			data["name"] = string.Empty;
			data["win"] = true;
			// The card reports this userid back through OnClickHero, which opens the formation
			// view only for a non-zero id.
			data["userid"] = mData.last_champ.cuid;
			data["by"] = string.Empty;
			
			mCard.Data = data;
			mCard.eventHandler = OnClickHero;
			mWin.gameObject.SetActive(false);
			
			// The sign button's label and enabled state are reset here before the status checks,
			// so a commit does not keep the state of an earlier one.
			mBtnSign.isEnabled = true;
			mLblSign.text = "報名";
			mLblSign.MakePixelPerfect();
			
			mBtnWorship.gameObject.SetActive(false);
			mLblWorship.gameObject.SetActive(false);
			
			mBtnSign.isEnabled = true;
			if (mData.sign_status == 0)
			{
				mBtnSign.isEnabled = false;
			}
			else if (mData.sign_status == 2)
			{
				mLblSign.text = "已報名";
				mLblSign.MakePixelPerfect();
				mBtnSign.isEnabled = true;
			}
			
			// A daily limit of 0 hides the worship controls and centres the sign button; otherwise
			// the sign button moves to x = -150 to make room for them.
			if (mData.worship[1] == 0)
			{
				mBtnSign.transform.localPosition = new Vector3(0, 0, 0);
			}
			else
			{
				mBtnWorship.gameObject.SetActive(true);
				mLblWorship.gameObject.SetActive(true);
				mBtnSign.transform.localPosition = new Vector3(- 150, 0, 0);
				int amount = mData.worship[1] - mData.worship[0];
				mLblWorship.text = "今日剩餘膜拜次數：" + amount;
				mLblWorship.MakePixelPerfect();
			}
			
			// The countdown appears only when the model's LeftTiem is not above zero. The old
			// handler is removed before it may be re-added, so a second commit does not leave an
			// earlier registration running beside a new one.
			if (mMatchMagicalModel.LeftTiem > 0)
			{
				mLblLeftTime.gameObject.SetActive(false);
			}
			else
			{
				mLblLeftTime.gameObject.SetActive(true);
				mLblLeftTime.text = "[ff990e]距離下一次比武大會還有: [00ff00]" + SetLeftTime(mData.lefttime);
				mLblLeftTime.MakePixelPerfect();
				UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
				if (mData.lefttime > 0)
				{
					UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1f, -1);
				}
			}
		}
	}
	
	void TimeHandler()
	{
		// Each call takes one from lefttime and redraws the label; the handler removes itself once
		// the count reaches zero.
		mData.lefttime --;
		mLblLeftTime.text = "[ff990e]距離下一次比武大會還有: [00ff00]" + SetLeftTime(mData.lefttime);
		mLblLeftTime.MakePixelPerfect();
		if (mData.lefttime <= 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
		}
	}
	
	void OnClickHero (string type, object data)
	{
		// Only the "checkHero" event type is handled; other event types from the card are ignored.
		if (type == "checkHero")
		{
			ASObject param = (ASObject)data;
			int userId = (int)param["userid"];
			if (userId != 0)
			{
                CheckFormationPopup.Show(userId);
			}
		}
	}
	
	private string SetLeftTime(int time)
	{
		// Splits a count of seconds into days, hours, minutes and seconds, padding all but the
		// days to two digits; 90061 gives "1天01時01分01秒".
		int day = time / (24 * 3600);
		int second = time % (24 * 3600);
		int hour = second / 3600;
		second %= 3600;
		int minute = second / 60;
		second = second % 60;
		
        string str = string.Empty;
		
		str += day + "天";
		if (hour < 10)
		{
			str +="0";
		}
		str += hour + "時";
		
		if (minute < 10)
		{
			str +="0";
		}
		
		str += minute + "分";
		
		if (second < 10)
		{
			str +="0";
		}
		str += second + "秒";
		
		return str;
		
	}
	
	#endregion 
}
