/*
 * Renders one row of a damage-to-reward list. CommitData reads a damage threshold and a reward
 * triple from an ASObject, writes the threshold as text and passes the reward to an embedded goods
 * item that Start creates.
 */
using System;
using UnityEngine;

/// <summary>
/// 龍珠傷害轉換列表的標籤渲染
/// </summary>
public class DragonBossBattleLabelItemRenderer : UIItemRenderer
{
	private UILabel mLblDesc;
	private UIGoodsItemRenderer mItem;

	protected override void Start()
	{
		GameObject go = AssetManager.LoadAtControls("GoodsItemRenderer");
		GameObject item = Instantiate(go) as GameObject;
		item.transform.parent = gameObject.transform;

		item.transform.localPosition = new Vector3(200, 0);
		// Reparenting keeps world scale, so the local scale is reset to one.
		item.transform.localScale = Vector3.one;

		mItem = item.GetComponent<UIGoodsItemRenderer>();
		UnityHelper.GetLabel(mItem, "Name").gameObject.SetActive(false);
		mItem.eventHandler = OnClickItem;

		mLblDesc = UnityHelper.GetLabel(transform, "Label");

		base.Start();
	}


	private void OnClickItem(string type, object data)
	{
		if (data != null)
		{
			UIGoodsItemRenderer.ShowItem(data);
		}
	}

	protected override void CommitData()
	{
		base.CommitData();

		ASObject obj = (ASObject)mData;

		int index = (int)obj["need"];

		decimal mun = new decimal(0);
		string strName = string.Empty;
		if (index >= 10000)
		{
			// Values of 10000 or more are shown in ten-thousands, using decimal's default banker's
			// rounding: 123456 gives 12, 25000 gives 2 and 35000 gives 4.
			mun = Math.Round((decimal)index/10000,0);
			strName = "萬";
		}
		else
		{
			mun = (decimal)index;
		}

		mLblDesc.text = "[BCA672]每造成[-]"+mun+strName+"[BCA672]點傷害可以轉換為：";
		mLblDesc.MakePixelPerfect();

		string str = (string)obj["damger"];
		// Expects "bid,id,num". Fewer than three parts, or a part that is not an integer, throws.
		string[] strs = str.Split(',');
		ResourceValue vo = new ResourceValue();
		vo.id = int.Parse(strs[1]);
		vo.num = int.Parse(strs[2]);
		vo.bid = int.Parse(strs[0]);

		mItem.Data = vo.ToValueByBID();
	}
}
