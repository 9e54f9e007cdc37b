/*
 * Renders one entry of the family activity log from a FamilyHistoryInfoValue: the actor's hero
 * icon, level, a timestamp and the description text.
 */
using UnityEngine;

/// <summary>
/// 軍團動態子項
/// </summary>

public class UIFamilyDynamicItemRenderer : UIItemRenderer 
{
	#region 成員變數
	
	//武將頭像
	private UIGoodsItemRenderer mHeroIcon;
	//級別
	private UILabel mLvLabel;
	//時間
	private UILabel mTimeLabel;
	//動態訊息
	private UILabel mDescLabel;	

	#endregion
	
	#region MonoBehaviour事件函數	
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start()
	{
		mHeroIcon = UnityHelper.Get<UIGoodsItemRenderer>(transform, "HeroIcon");
		mLvLabel = UnityHelper.Get<UILabel>(transform, "LvCanvas/Label");		
		mTimeLabel = UnityHelper.Get<UILabel>(transform, "TimeLabel");		
		mDescLabel = UnityHelper.Get<UILabel>(transform, "DescLabel");		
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
			FamilyHistoryInfoValue vo = mData as FamilyHistoryInfoValue;
			// The hero icon is fed a ResourceValue of ctype hero, built from the entry's hero_id.
			ResourceValue ruesourceValue = new ResourceValue();
			ruesourceValue.id = vo.hero_id;
			ruesourceValue.ctype = "hero";
			mHeroIcon.Data = ruesourceValue.ToValue();
			// mtime is read as Unix seconds, added to the 1970 UTC epoch and then converted to
			// local time. For example, 86400 is 1970-01-02 00:00:00 UTC before conversion, and the
			// result is shown as yyyy-MM-dd HH:mm:ss.
			System.DateTime dt = new System.DateTime(1970,1,1,0,0,0,0).AddSeconds(vo.mtime).ToLocalTime();
			mLvLabel.text = vo.level.ToString();
			mTimeLabel.text = dt.ToString("yyyy-MM-dd HH:mm:ss");
			mDescLabel.text = vo.desc;				
		}
	}
	
	#endregion
}
