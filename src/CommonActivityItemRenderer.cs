/*
 * Draws one reward tier of an activity: a progress title built from a config template, a grid of
 * reward icons and a reward button. Icons are pooled in mGame, which only grows. Extra entries are
 * hidden, and every visible entry gets fresh data on each commit.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommonActivityItemRenderer 
	:UIItemRenderer 
{
	private UISprite mBtnReward;
	private UIGrid mItemGrid;
	private UILabel mLblTittle;
	private UIScrollView mScrollView;
	private UIDragScrollView mDrag;

	private List<GameObject> mGame;

	protected override void Start()
	{
		mBtnReward = UnityHelper.Get<UISprite>(transform, "BtnReward");
		mItemGrid = UnityHelper.Get<UIGrid>(transform, "Canvas/RewardList");
		mScrollView = mItemGrid.GetComponent<UIScrollView>();
		mLblTittle = UnityHelper.Get<UILabel>(transform, "Label");
		mDrag = transform.GetComponent<UIDragScrollView>();
		mGame = new List<GameObject>();
		base.Start();
	}
	
	protected override void CommitData()
	{

		if(mData != null)
		{
			CommonActivityValue tempData = (CommonActivityValue)mData;

			// The renderer is reused for different tiers, so the inner reward list scrolls back to
			// its start.
			mScrollView.ResetPosition();

			XmlFuliNew xml = XmlModel.Get<XmlFuliNew>(tempData.chtype);
			// The template needs at least one comma. With target "Get ,kills", neednum 5 and cpro
			// 3, the title is [00ff00]Get 5kills[ff0000](3/5); once cpro reaches neednum the count
			// stays green.
			string[] str = xml.mission_target.Split(new char[]{','});
			string str2 = string.Empty;
			if(tempData.cpro < tempData.neednum)
			{
				str2 = "[ff0000]";
			}
			mLblTittle.text = "[00ff00]" + str[0]+ tempData.neednum +str[1]+str2
				+"("+tempData.cpro+"/"+tempData.neednum + ")";
			mLblTittle.MakePixelPerfect ();

			GameObject itemPrefabs = AssetManager.LoadAtControls("GoodsItemRenderer");
			for (int i = mGame.Count; i < tempData.list.Count; i++)
			{
				GameObject goodsItem = Instantiate(itemPrefabs) as GameObject;
				goodsItem.transform.parent = mItemGrid.transform;
				goodsItem.transform.localScale = Vector3.one;
				// Forwards drags on the icon to the row's own scroll view, so the outer list still
				// scrolls when a touch starts on an icon.
				UIDragScrollView dragScrollView = goodsItem.AddComponent<UIDragScrollView>();
				dragScrollView.scrollView = mDrag.scrollView;
				
				UIGoodsItemRenderer goodsRenderer = goodsItem.GetComponent<UIGoodsItemRenderer>();
				goodsItem.GetComponent<BoxCollider>().size = new Vector2(110,110);
				goodsRenderer.Data = tempData.list[i].ToValueByBID();
				goodsRenderer.eventHandler = OnClickItem;
                mGame.Add(goodsItem);
			}

            for (int i = 0; i < mGame.Count; i++)
            {
                mGame[i].gameObject.SetActive(i < tempData.list.Count);
                if (i < tempData.list.Count)
                {
                    mGame[i].GetComponent<UIGoodsItemRenderer>().Data = tempData.list[i].ToValueByBID();
                }
            }
            mItemGrid.Reposition();
			// rget 1 or 2 shows the reward button and 0 hides it; any other value leaves the
			// button as it was.
			switch(tempData.rget)
			{
			case 2:
				mBtnReward.gameObject.SetActive(true);
				break;
			case 1:
				mBtnReward.gameObject.SetActive(true);
				break;
			case 0:
				mBtnReward.gameObject.SetActive(false);
				break;
			}
			
		}
	}
	private void OnClickItem(string type, object data)
	{
		if(type == "clickGoodsItem")
		{
			if(data != null)
			{
				UIGoodsItemRenderer.ShowItem(data);
			}
		}
	}
}
