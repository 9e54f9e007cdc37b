/*
 * Shows the rewards each family member gets for killing one boss. CommitData sets a title from the
 * boss's dragon hero and rebuilds a scrollable grid of goods items from the boss's
 * kill_reward_each string. Items from one call are kept in mGame and destroyed at the start of the
 * next call, so old entries do not pile up. A null mData leaves the current view unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class DragonBossBattleMaxCanvas : UIScriptBehaviour
{
	private UIGrid mGrid;
	private List<GameObject> mGame;
	private UILabel mLblTittle;
	private UIDragScrollView mDrag;

	protected override void Start()
	{
		mLblTittle = UnityHelper.GetLabel(transform, "Label");
		mLblTittle.text = string.Empty;
		mLblTittle.MakePixelPerfect();

		mGrid = UnityHelper.Get<UIGrid>(transform, "ScrollView/Grid");
		mGame = new List<GameObject>();
		mDrag = gameObject.GetComponent<UIDragScrollView>();
		base.Start();
	}

	protected override void CommitData()
	{
		if (mData != null)
		{
			XmlBoss boss = (XmlBoss)mData;
			string strColor = ColorConfig.GetColorStr(XmlModel.Get<XmlHero>(boss.dragon_id).quality);
			mLblTittle.text = "[ffff00]擊殺" + strColor + XmlModel.Get<XmlHero>(boss.dragon_id).name+"[ffff00]每位幫員可獲得：";
			mLblTittle.MakePixelPerfect();

			for(int i = 0; i < mGame.Count; i ++)
			{
				Destroy(mGame[i].gameObject);
			}

			mGame.Clear();

			GameObject go = AssetManager.LoadAtControls("GoodsItemRenderer");

			// Entries are separated by '|' and each one is "bid,id,num", so "1,200,5|2,300,1"
			// yields two items.
			string[] str = boss.kill_reward_each.Split('|');
			for(int i = 0; i < str.Length; i ++)
			{
				string[] strings = str[i].Split(',');
				ResourceValue vo = new ResourceValue();
				vo.bid = int.Parse(strings[0]);
				vo.id = int.Parse(strings[1]);
				vo.num = int.Parse(strings[2]);

				GameObject item = Instantiate(go) as GameObject;
				item.transform.parent = mGrid.transform;
				item.transform.localScale = Vector3.one;
				// Each item passes drags on to the canvas's scroll view, so dragging over an item
				// still scrolls the list.
				UIDragScrollView drag = item.AddComponent<UIDragScrollView>();
				drag.scrollView = mDrag.scrollView;

				UIGoodsItemRenderer _item = item.GetComponent<UIGoodsItemRenderer>();
				item.GetComponent<BoxCollider>().size = new Vector2(95,95);

				UnityHelper.GetLabel(item, "Name").gameObject.SetActive(false);
				_item.Data = vo.ToValueByBID();
				_item.eventHandler = OnClickItem;
				mGame.Add(item);

			}

			// Asks the grid to lay out the new children on its next update.
			mGrid.repositionNow = true;
		}
	}

	private void OnClickItem(string type,object data)
	{
		if(type == UIGoodsItemRenderer.ITEM_CLICK && data != null)
		{
			UIGoodsItemRenderer.ShowItem(data);
		}
	}
}
