using UnityEngine;

/// <summary>
/// Renders one pending request to join the family. Start finds the name, level, score and rank
/// labels, the hero icon renderer and the agree and refuse buttons. CommitData fills them from a
/// FamilyAuditValue. Each button sends an ASObject with the applicant's user_id as apply_id and
/// is_batch set to 0, either as Agreed_to_join_family or as Refused_to_join_family.
/// </summary>
public class UIFamilyAuditItemRenderer : UIItemRenderer 
{
	#region 成員變數
	
	//武將名字
	private UILabel mName;
	//級別
	private UILabel mLvLabel;
	//戰鬥力
	private UILabel mCombatNum;
	//軍團排名
	private UILabel mRankNum;
	//武將圖標
	private UIGoodsItemRenderer mHeroIcon;
	//同意按鈕
	private UIButton mAgreeButton;
	//拒絕按鈕
	private UIButton mRefusalButton;
	
	#endregion
	
	#region MonoBehaviour事件函數	
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start()
	{
		mName = UnityHelper.Get<UILabel>(transform, "LeftTopCanvas/Name");
		
		mLvLabel = UnityHelper.Get<UILabel>(transform, "LeftTopCanvas/LvLabel");
		mCombatNum = UnityHelper.Get<UILabel>(transform, "CombatLabel/CombatNum");
		
		mRankNum = UnityHelper.Get<UILabel>(transform, "AthleticsRankLabel/RankNum");
		mHeroIcon = UnityHelper.Get<UIGoodsItemRenderer>(transform, "HeroIcon");
		
		mAgreeButton = UnityHelper.Get<UIButton>(transform, "AgreeButton");
		mRefusalButton = UnityHelper.Get<UIButton>(transform, "RefusalButton");		
		
		base.Start();		
		
		// The button listeners are added after base.Start has run.
		EventDelegate.Add(mAgreeButton.onClick, OnAgreeClick);
		EventDelegate.Add(mRefusalButton.onClick, OnRefusalClick);
	}
	
	#endregion
	
	#region 事件處理

	/// <summary>
	/// Commits the data.
	/// </summary>
	protected override void CommitData ()
	{
		if(mData != null)
		{
			FamilyAuditValue vo = mData as FamilyAuditValue;		
			mName.text = vo.nickname;		
			mLvLabel.text = "Lv." + vo.level;
			mCombatNum.text = vo.btscore.ToString();		
			mRankNum.text = vo.order_num.ToString();
			// The hero icon is fed a ResourceValue of ctype hero, built from hero_id and converted
			// with ToValue.
			ResourceValue value = new ResourceValue();
			value.id = vo.hero_id;
			value.ctype = "hero";
			mHeroIcon.Data = value.ToValue();
		}
	}
	
	/// <summary>
	/// Raises the agree to join the family event.
	/// </summary>
	void OnAgreeClick()
	{
		AudioManager.PlayButtonSound();
		FamilyAuditValue vo = mData as FamilyAuditValue;	
		ASObject data = new ASObject();
		// The agree and refuse handlers build the same two keys and differ only in the event name.
		data["apply_id"] = vo.user_id;
		data["is_batch"] = 0;
		eventHandler.Invoke("Agreed_to_join_family", data);
	}
	
	/// <summary>
	/// Raises the refusal to join the family event.
	/// </summary>
	void OnRefusalClick()
	{
		AudioManager.PlayButtonSound();
		FamilyAuditValue vo = mData as FamilyAuditValue;
		ASObject data = new ASObject();
		data["apply_id"] = vo.user_id;
		data["is_batch"] = 0;
		eventHandler.Invoke("Refused_to_join_family", data);
	}
	
	#endregion
}
