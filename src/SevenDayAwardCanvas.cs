/*
 * Shows a popup whose grid holds the reward items parsed from an XmlSeven record's id6 field, each
 * a goods item that opens item details when clicked. Both buttons only deactivate the popup, so a
 * reused popup gets new data through CommitData, which destroys the earlier items first.
 */
using System.Collections.Generic;
using UnityEngine;

public class SevenDayAwardCanvas : UIScriptBehaviour
{
	private UIButton mBtnClose;
    private UIButton mBtnOK;
	private UILabel mLblDesc;
	private UIGrid mGrid;

	private List<GameObject> mGame;

	protected override void Start()
	{
		mBtnClose = UnityHelper.GetButton(transform, "Popup/BtnClose");
		EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        mBtnOK = UnityHelper.GetButton(transform, "Popup/BtnOK");
        EventDelegate.Add(mBtnOK.onClick, OnClickClose);

		mLblDesc = UnityHelper.GetLabel(transform, "Popup/Canvas/Label");
		mLblDesc.text = "第7天可從以下獎勵中選一件領取";
		mLblDesc.MakePixelPerfect();
		mGrid = UnityHelper.Get<UIGrid>(transform, "Popup/Canvas/Grid");
		mGame = new List<GameObject>();
		base.Start();
	}

	private void OnClickItem(string type, object data)
	{
		if (type == UIGoodsItemRenderer.ITEM_CLICK && data != null)
		{
			UIGoodsItemRenderer.ShowItem(data);
		}
	}

	private void OnClickClose()
	{
		gameObject.SetActive(false);
	}

	protected override void CommitData()
	{
		if (mData != null)
		{	
			for (int j = 0; j < mGame.Count; j++)
			{
				Destroy(mGame[j].gameObject);
			}
			mGame.Clear();
			XmlSeven mSeven = (XmlSeven)mData;
			// Entries are separated by '|' and each holds "bid,id,num": "1,200,5" gives bid 1, id
			// 200 and num 5. A malformed number makes int.Parse throw.
			string[] eventType = (mSeven.id6).Split('|');
			for (int i = 0; i < eventType.Length; i++)
			{
				GameObject prefab = AssetManager.LoadAtControls("GoodsItemRenderer");
				GameObject res = Instantiate(prefab) as GameObject;
				res.transform.parent = mGrid.transform;
				res.transform.localPosition = Vector3.zero;
				res.transform.localScale = Vector3.one;
				UIGoodsItemRenderer mUII = res.GetComponent<UIGoodsItemRenderer>();

				ResourceValue mresource = new ResourceValue();
				mresource.id = int.Parse(eventType[i].Split(',')[1]);
				mresource.bid = int.Parse(eventType[i].Split(',')[0]);
				mresource.num = int.Parse(eventType[i].Split(',')[2]);

				mUII.Data = mresource.ToValueByBID();
				mUII.eventHandler = OnClickItem;

				mGame.Add(res);
			}
			// The grid lays out the new children on its next update rather than at once.
			mGrid.repositionNow = true;
		}
	}
}
