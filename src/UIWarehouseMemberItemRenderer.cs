/*
 * Renders one member in the warehouse allocation list from a FamilyMemberInfoValue, showing name,
 * level, score, contribution, hero icon and role. The allocate button checks the logged-in user
 * rather than the member on the row. Only a user whose family_place is 1 gets the
 * OPEN_WAREHOUSE_ALLOCATION event sent with the member's user_id; anyone else sees an alert and
 * nothing is sent.
 */
using UnityEngine;

/// <summary>
/// 倉庫分配子項
/// </summary>

public class UIWarehouseMemberItemRenderer : UIItemRenderer 
{

	#region 成員變數

	//武將名字
	private UILabel mName;
	//級別
	private UILabel mLvLabel;
	//戰鬥力
	private UILabel mCombatNum;
	//累計貢獻
	private UILabel mToralNum;
	//武將圖標
	private UIGoodsItemRenderer mHeroIcon;
	//分配按鈕
	private UIButton mAllocationButton;
	//職業
	private UILabel mProfessionLabel;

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
		
		mHeroIcon = UnityHelper.Get<UIGoodsItemRenderer>(transform, "HeroIcon");
		mAllocationButton = UnityHelper.Get<UIButton>(transform, "AllocationBtn");
		mToralNum = UnityHelper.Get<UILabel>(transform, "TotalDedicationLabel/ToralNum");
		
		mProfessionLabel = UnityHelper.Get<UILabel>(transform, "ProfessionLabel");
		base.Start();
		// The allocate listener is added after base.Start has run.
		EventDelegate.Add(mAllocationButton.onClick, OnAllocationClick);			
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
			FamilyMemberInfoValue vo = mData as FamilyMemberInfoValue;
			mName.text = vo.nickname;		
			mLvLabel.text = "Lv." + vo.level;
			mCombatNum.text = vo.btscore.ToString();	
			mToralNum.text = vo.contribute.ToString();		
			ResourceValue ruesourceValue = new ResourceValue();
			ruesourceValue.id = vo.hero_id;
			ruesourceValue.ctype = "hero";
			// The hero icon is fed a ResourceValue of ctype hero, built from the member's hero_id.
			mHeroIcon.Data = ruesourceValue.ToValue();
			
			// Roles 1, 2 and 3 map to leader, deputy and member. Any other value leaves the
			// label's previous text in place.
			switch (vo.family_place) {
				case 1:
					mProfessionLabel.text = "族長";
					break;
				case 2:
					mProfessionLabel.text = "副族長";
					break;
				case 3:
					mProfessionLabel.text = "成員";
					break;
				default:
					break;
			}
		}
	}

	
	/// <summary>
	/// 分配許可權按鈕
	/// </summary>
	void OnAllocationClick()
	{
		AudioManager.PlayButtonSound();
		// The permission check reads the viewer's own family_place from GlobalModel, so every row
		// gives the same answer for the same viewer.
		if(GlobalModel.GetUser().family_place != 1){ 
			LabelAlert.Show("只有族長有分配許可權！", null);
			return;
		}
		// The event carries only the row member's user_id, not the whole member value.
		eventHandler(ArmyGroupEventType.OPEN_WAREHOUSE_ALLOCATION, (mData as FamilyMemberInfoValue).user_id);
	}
	
	#endregion
	
}
