/*
 * Wraps a goods item view. InitView instantiates the GoodsItemRenderer prefab as a child before
 * base.Start. Each commit copies the ItemValue's type, count and id into one reused ResourceValue,
 * converts it with ToValueByBID and hands the result to that child, whose clicks open
 * UIGoodsItemRenderer.ShowItem.
 */
using UnityEngine;

public class UIItemDetailRenderer : UIItemRenderer 
{
	private ItemValue voData;
	private object dataObject;
	private ResourceValue val;
	private UIGoodsItemRenderer itemRenderer;

	protected override void Start ()
	{
		InitView();
		base.Start();
	}

	private void InitView ()
	{
		GameObject go = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
		GameObject goInsert = Object.Instantiate(go) as GameObject;
		goInsert.transform.parent = gameObject.transform;
		goInsert.transform.localScale = Vector3.one;
		goInsert.transform.localPosition = new Vector3(0f, -45f, 0f);
		itemRenderer = goInsert.GetComponent<UIGoodsItemRenderer>();
		val = new ResourceValue();
	}

	private void OnClickItem (string type, object data)
	{
		if(type == "clickGoodsItem" && data != null)
		{
			UIGoodsItemRenderer.ShowItem(data);
		}
	}

	protected override void CommitData ()
	{
		voData = (ItemValue)mData;
		if(val != null && voData != null)
		{
			val.bid = voData.type;
			val.num = voData.count;
			val.id = voData.id;
			if(itemRenderer != null)
			{
				itemRenderer.gameObject.SetActive(true);
				itemRenderer.Data = val.ToValueByBID();
				itemRenderer.eventHandler = OnClickItem;
			}
		}
		else
		{
			// Null data, such as the padding slots of a partly filled row, hides the child view.
			itemRenderer.gameObject.SetActive(false);
		}
	}
}
