/*
 * Renders one row of a legion list from a FamilyListValue in mData. Start finds the labels, wires
 * only the more button and adds a scaled emblem renderer. CommitData fills the name, level, chief,
 * member count, declaration, rank and emblem. A family_id of 999999 turns the row into the more
 * entry, hiding the title, background and emblem. Clicking more sends Get_more_family through
 * eventHandler with null data.
 */
using UnityEngine;

/// <summary>
///軍團列表子項
/// </summary>
public class UIArmyGroupListItemRenderer : UIItemRenderer
{
	#region 成員變數
	//軍團等級
	private UILabel mArmyGroupLv;
	//軍團名稱
	private UILabel mArmyGroupName;
	//軍團長名稱
	private UILabel mArmyChiefName;
	//軍團長等級
	private UILabel mArmyChiefLv;
	//軍團人數
	private UILabel mMemberNum;
	//軍團宣言
	private UILabel mDeclarationInfoLabel;
	//軍團排名
	private UILabel mRankNum;
	//更多按鈕
	private UIButton mMoreBtn;
	//標題VBox
	private Transform mTittle;
	//黑色背景框
	private Transform mBg;
	//軍團圖標
	private UIPatternItemRenderer mPatternItemRenderer;
	#endregion

	#region MonoBehaviour事件函數	
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start ()
	{
		mArmyGroupName = UnityHelper.GetLabel(transform, "Title/NameLabel");
		mArmyGroupLv = UnityHelper.GetLabel(transform, "Title/LvNum");
		mRankNum = UnityHelper.GetLabel(transform, "Title/RankBg/Label");
		mArmyChiefName = UnityHelper.GetLabel(transform, "ArmyChiefName");
		mArmyChiefLv = UnityHelper.GetLabel(transform, "ArmyChiefLv");
		mMemberNum = UnityHelper.GetLabel(transform, "MemberNum");
		mDeclarationInfoLabel = UnityHelper.GetLabel(transform, "DeclarationInfoLabel");	
		mMoreBtn = UnityHelper.GetButton(transform, "MoreBackground");
		EventDelegate.Add(mMoreBtn.onClick, OnMore);
		mTittle = UnityHelper.Get<Transform>(transform, "Title");
		mBg = UnityHelper.Get<Transform>(transform, "Blackground");
		// The emblem prefab is instantiated per row, parented under this item, scaled to 0.6 at a
		// fixed offset and drawn at depth 16.
		GameObject go = AssetManager.LoadAtModule( "PatternItemRenderer", "Controls") as GameObject;
		GameObject patternItemRendererInstance = Instantiate(go) as GameObject;
		patternItemRendererInstance.transform.parent = transform;
		patternItemRendererInstance.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		patternItemRendererInstance.transform.localPosition = new Vector3(-236, -105, 0);
		mPatternItemRenderer = patternItemRendererInstance.GetComponent<UIPatternItemRenderer>();
		mPatternItemRenderer.Depth = 16;
		base.Start();
	}
	
	#endregion
	
	#region 其它事件及函數

	/// <summary>
	/// Commits the data.
	/// </summary>
	protected override void CommitData ()
	{
		// Nothing is updated while mData is null.
		if(mData != null)
		{
			FamilyListValue vo = mData as FamilyListValue;

			// The id 999999 shows only the more button. Every other id turns the title, background
			// and emblem back on, so a reused row is reset in both cases.
			if(vo.family_id == 999999){
				mMoreBtn.gameObject.SetActive(true);
				mBg.gameObject.SetActive(false);
				mTittle.gameObject.SetActive(false);
				mPatternItemRenderer.gameObject.SetActive(false);
			} else {
				mMoreBtn.gameObject.SetActive(false);
				mBg.gameObject.SetActive(true);
				mTittle.gameObject.SetActive(true);
				mPatternItemRenderer.gameObject.SetActive(true);
			}

			//軍團名稱
			mArmyGroupName.text = vo.family_name;
			//軍團等級
			mArmyGroupLv.text = vo.level.ToString();
			//軍團長名稱
			mArmyChiefName.text = vo.owner_name;
			//軍團長等級
			mArmyChiefLv.text = "Lv." + vo.own_lv;
			//軍團人數
			mMemberNum.text = vo.cur_player + "/" + vo.max_player;
			//軍團宣言
			mDeclarationInfoLabel.text = vo.outside_desc;
			//軍團排名
			mRankNum.text = vo.index.ToString();
			//軍團圖標
			mPatternItemRenderer.Data = vo.pattern;
		}
	}
	
	/// <summary>
	/// 申請軍團.
	/// </summary>
	void OnApply()
	{
		FamilyListValue vo = mData as FamilyListValue;
		if(vo.have_apply == 1){
			eventHandler.Invoke("Cance_apply_family",vo.family_id);
		} else {
			eventHandler.Invoke("Apply_family",vo.family_id);
		}
	}

	/// <summary>
	/// 點擊軍團列表更多.
	/// </summary>
	void OnMore()
	{
		// The button sound plays before the event is raised.
		AudioManager.PlayButtonSound();
		eventHandler.Invoke("Get_more_family", null);
	}
	
	#endregion
}
