using UnityEngine;

/// <summary>
/// 軍團戰珍珠子項
/// </summary>

public class UIPearlNumItemRenderer : UIItemRenderer
{

	#region 成員變數
	
	//珍珠圖標
	private UISprite mPearl;
	//珍珠製作人
	private UILabel mName;
	//珍珠數
	private UILabel mNum;
	
	#endregion
	
	#region MonoBehaviour事件函數	
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start ()
	{
		mPearl = UnityHelper.GetSprite(transform, "Icon");
		mName = UnityHelper.GetLabel(transform, "Name");
		mNum = UnityHelper.GetLabel(transform, "Num");
		base.Start();
	}
	
	#endregion
	
	#region 其它事件及函數

	/// <summary>
	/// Commits the data.
	/// </summary>
	protected override void CommitData ()
	{
		if(mData != null)
		{
			ResourceValue vo = mData as ResourceValue;	
			// The sprite name comes from the id, and the name comes from the resource table entry
			// for that id.
			XmlResourceBaseCell value = XmlModel.Get<XmlResourceBaseCell>(vo.id);
			//珍珠圖標
			mPearl.spriteName = "daoju_" + vo.id;
			//珍珠製作人
			mName.text = value.name;
			//珍珠數 
			mNum.text = "X" + vo.num;
		}
	}
	
	#endregion
}
