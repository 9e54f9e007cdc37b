/*
 * Renders one row of the family member list from a FamilyMemberInfoValue. Start finds the widgets,
 * takes the shared ArmyGroupModel and adds a FamilyWarLogo beside the name. CommitData fills the
 * name, level, score, online state, role and contribution, and places the logo just after the
 * name. The current user's row gets its own background, shows remaining contribution from the
 * model and has a different button label. Either way, the button sends Click_military_affairs with
 * the whole member value.
 */
using UnityEngine;

/// <summary>
/// 軍團成員子項
/// </summary>

public class UIFamilyMemberItemRenderer : UIItemRenderer 
{

	#region 成員變數
	
	//背景框
	private UISprite mBackground;
	//武將名字
	private UILabel mMemName;
	//級別
	private UILabel mLvLabel;
	//戰鬥力
	private UILabel mCombatNum;
	//線上
	private UILabel mOnlineLabel;
	//武將頭像
	private UIGoodsItemRenderer mHeroIcon;
	//職業
	private UILabel mProfessionLabel;
	//軍團排名
	private UILabel mRankNum;
	//累計貢獻
	private UILabel mToralNum;
	//剩餘貢獻
	private UILabel mLaveLabel;
	//剩餘貢獻數
	private UILabel mLaveNum;
	//按鈕
	private UIButton mBlueButton;
	//按鈕文字
	private UILabel mBlueBtnLabel;
	//武將狀態
	private UILabel mStatusLabel;
	//軍團模型
	private ArmyGroupModel mFamilyModel;
	//軍團戰紅點
	private FamilyWarLogo mFamilyWarLogo;


	#endregion
	
	#region MonoBehaviour事件函數	
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start()
	{
		mFamilyModel = ModelManager.GetModel<ArmyGroupModel>() as ArmyGroupModel;
		mMemName = UnityHelper.Get<UILabel>(transform, "LeftTopCanvas/Name");
		
		mLvLabel = UnityHelper.Get<UILabel>(transform, "LeftTopCanvas/LvLabel");
		mCombatNum = UnityHelper.Get<UILabel>(transform, "CombatNum");
		mOnlineLabel = UnityHelper.Get<UILabel>(transform, "OnlineLabel");
		
		mHeroIcon = UnityHelper.Get<UIGoodsItemRenderer>(transform, "HeroIcon");
		mProfessionLabel = UnityHelper.Get<UILabel>(transform, "ProfessionLabel");
		
		mRankNum = UnityHelper.Get<UILabel>(transform, "AthleticsRankLabel/RankNum");
		mToralNum = UnityHelper.Get<UILabel>(transform, "TotalDedicationLabel/ToralNum");
		
		mLaveLabel = UnityHelper.Get<UILabel>(transform, "LaveDedicationLabel");
		mLaveNum = UnityHelper.Get<UILabel>(transform, "LaveDedicationLabel/LaveNum");
		mBlueButton = UnityHelper.Get<UIButton>(transform, "BlueButton");
		mBlueBtnLabel = UnityHelper.GetLabel(mBlueButton, "Label");
		
		mStatusLabel = UnityHelper.Get<UILabel>(transform, "StatusLabel");
		
		mBackground = UnityHelper.Get<UISprite>(transform, "Background");
		
		EventDelegate.Add(mBlueButton.onClick, OnBlueClick);

		// The war logo is a separate prefab instance parented under the name label's parent, so it
		// is positioned in the same space as the name.
		GameObject go = AssetManager.LoadAtModule( "FamilyWarLogo", "Controls") as GameObject;
		GameObject FamilyWarLogoInstance = Instantiate(go) as GameObject;
		FamilyWarLogoInstance.transform.parent = mMemName.parent.transform;
		FamilyWarLogoInstance.transform.localScale = Vector3.one;
		mFamilyWarLogo = FamilyWarLogoInstance.GetComponent<FamilyWarLogo>();
		base.Start();		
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
			mMemName.text = vo.nickname;
			// The logo takes the name's depth and the member's huid and sits 20 units right of the
			// name's end. For example, a name at x 10 with width 80 puts the logo at x 110.
			mFamilyWarLogo.Depth = mMemName.depth;
			mFamilyWarLogo.Data = vo.huid;
			mFamilyWarLogo.transform.localPosition = new Vector3(mMemName.transform.localPosition.x + mMemName.width + 20, mMemName.transform.localPosition.y, 0f);
			
			mLvLabel.text = "Lv." + vo.level;
			mCombatNum.text = vo.btscore.ToString();
			
			// An onls of 1 shows online, and any other value shows offline.
			if(vo.onls == 1){
				mOnlineLabel.text = "線上";
			} else {
				mOnlineLabel.text = "離線";
			}
			
			ResourceValue ruesourceValue = new ResourceValue();
			ruesourceValue.id = vo.hero_id;
			ruesourceValue.ctype = "hero";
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
			
			mRankNum.text = vo.order_num.ToString();
			mToralNum.text = vo.contribute.ToString();
			// The row is matched to the logged-in user by user_id. Remaining contribution comes
			// from the model's own family data rather than from vo, and only this row shows it.
			if(vo.user_id == GlobalModel.GetUser().id){
				mBackground.spriteName = "rankings_selfcellbg";
				mLaveLabel.gameObject.SetActive(true);
				mLaveNum.text = mFamilyModel.MyFamilyData.pcon.ToString();
				mBlueBtnLabel.text = "幫務";
			} else {
				mBackground.spriteName = "rankings_cellbg";
				mBlueBtnLabel.text = "找他";
				mLaveLabel.gameObject.SetActive(false);
			}
			mStatusLabel.text = vo.build_str;			
		}
	}

	/// <summary>
	/// 點擊幫務
	/// </summary>
	public void OnBlueClick()
	{
		AudioManager.PlayButtonSound();
		// The same event is raised whatever the button label reads, and it carries the whole
		// member value.
		eventHandler.Invoke("Click_military_affairs", mData);			
	}
	
	#endregion
}
