using UnityEngine;
using System.Collections;

/// <summary>
/// Shows one reward tier. The title comes from the lv key of the ASObject in mData. Each entry of
/// its rewardList becomes a newly instantiated goods item in itemGrid, and a click on any of them
/// opens that item's details.
/// </summary>
public class UIFamilyRewardTipsItemRenderer : UIItemRenderer 
{
	public UILabel titleLabel;
	public UIGrid itemGrid;
	
	/// <summary>
	/// Commits the data.
	/// </summary>
	protected override void CommitData ()
	{
		if(mData != null)
		{
			// An lv of 0 is titled as the initial reward; any other level, for example 5, reads
			// 5級獎勵.
			if((int)(mData as ASObject)["lv"] == 0)
			{
				titleLabel.text = ("初始獎勵");
			}
			else
			{
				titleLabel.text = ((mData as ASObject)["lv"] + "級獎勵");
			}
			ArrayList array = (mData as ASObject)["rewardList"] as ArrayList;
			GameObject go = AssetManager.LoadAtControls("GoodsItemRenderer");
			// Earlier children are cleared before new ones are added, so refilling a reused tip
			// does not stack items.
			ChearGrid();
			for(int i = 0 ; i < array.Count ; i++)
			{
				GameObject itemInstance = Instantiate(go) as GameObject;
				itemInstance.transform.parent = itemGrid.transform;
				itemInstance.transform.localScale = Vector3.one;
				UIGoodsItemRenderer item = itemInstance.GetComponent<UIGoodsItemRenderer>();
				// Each goods item's clicks go to OnShowItem, which opens details only for
				// clickGoodsItem events with data.
				item.eventHandler = OnShowItem;
				item.Data = array[i];
			}
			// Asks the grid to lay out the newly added children.
			itemGrid.repositionNow = true;
		}
	}
	
	/// <summary>
	/// Chears the grid.
	/// </summary>
	void ChearGrid()
	{
		if(itemGrid.GetChildList().Count > 0)
		{
			for(int i = 0 ; i < itemGrid.GetChildList().Count ; i++)
			{
				Transform child = itemGrid.GetChild(i);
				itemGrid.RemoveChild(child);
				Destroy(child.gameObject);
			}							
		}
	}
	
	/// <summary>
	/// Raises the show item event.
	/// </summary>
	void OnShowItem(string type, object data)
	{
		if(type == "clickGoodsItem" && data != null)
		{
			UIGoodsItemRenderer.ShowItem(data);
		}
	}
}
