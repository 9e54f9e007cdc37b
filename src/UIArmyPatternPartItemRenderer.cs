/*
 * Shows one emblem part option. InitView finds the icon, the selection marker and the level-limit
 * label, and InitEvent fetches the shared ArmyGroupModel and makes the whole item clickable.
 * CommitData reads an ArmyPatternPartItemValue, and a click forwards that same data as
 * Select_army_pattern_part_item.
 */
using UnityEngine;

/// <summary>
/// 軍團徽記方案
/// </summary>

public class UIArmyPatternPartItemRenderer : UIItemRenderer
{

	#region 成員變數
	
	//圖標
	private UISprite mIcon;
	//選中效果
	private UISprite mSelected;
	//等級限制
	private UILabel mLevelLimit;
	//軍團Model
	private ArmyGroupModel mModel;
	
	#endregion
	
	#region MonoBehaviour事件函數	
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start ()
	{
		InitView();
		InitEvent();
		base.Start();
	}
	
	#endregion
	
	#region 初始化
	
	/// <summary>
	/// 初始化視圖
	/// </summary>
	void InitView()
	{
		mIcon = UnityHelper.GetSprite(transform, "Icon");
		mSelected = UnityHelper.GetSprite(transform, "Selected");
		mLevelLimit = UnityHelper.GetLabel(transform, "LevelLimit");
	}
	
	/// <summary>
	/// 初始化事件
	/// </summary>
	void InitEvent()
	{
		mModel = ModelManager.GetModel<ArmyGroupModel>() as ArmyGroupModel;
		
		UIEventListener.Get(gameObject).onClick = OnClickItem;
	}
	
	#endregion
	
	#region 更新數據

	/// <summary>
	/// Commits the data.
	/// </summary>
	protected override void CommitData ()
	{
		if(mData != null)
		{
			ArmyPatternPartItemValue vo = mData as ArmyPatternPartItemValue;
			// An mData of any other type is ignored.
			if(vo == null)
				return;

			// Compares the part's required level with the player's family level held in the model.
			// For example, part_lv 5 against level 3 shows 需主殿5級, while part_lv 3 against level 3
			// clears the label.
			if(vo.pattern.part_lv > mModel.MyFamilyData.familyInfo.level)
			{
				mLevelLimit.text = "需主殿" + vo.pattern.part_lv + "級";
			}
			else
			{
				mLevelLimit.text = string.Empty;
			}

			mSelected.gameObject.SetActive(vo.isSelected);
			mIcon.spriteName = vo.pattern.pic;
		}
	}
	
	#endregion
	
	#region 事件處理	

	/// <summary>
	/// Raises the click goods event.
	/// </summary>
	void OnClickItem(GameObject go)
	{
		// Clicks are dropped while no handler is set.
		if (eventHandler != null)
		{
			eventHandler("Select_army_pattern_part_item", mData);
		}
	}
	
	#endregion
}
