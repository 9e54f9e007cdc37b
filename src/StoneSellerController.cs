/*
 * Runs the stone selling screen: a scrolling list of StoneCheckValue rows, a running count and
 * total price for the checked rows, and a Sell button that sends them to StoneModel. Row toggles
 * arrive in OnTrigger, which keeps mSelectItems free of duplicates and recomputes the totals. A
 * SellSucceed notification from the model clears the selection, and OnEnable refills the list from
 * the model whenever the screen is enabled after Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoneSellerController : UIScriptBehaviour
{
	private UIListLayout mLayout;
	private UILabel mSelectNumber;
	private UILabel mSellPrice;

	private StoneModel mModel;

	private List<StoneCheckValue> mSelectItems;

	protected override void Start()
	{
		var panel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
		var region = panel.baseClipRegion;

		// The clip height is the screen height minus a fixed margin, centred below the top; e.g.
		// RealHeight 1136 gives w 850 and y -425.
		region.w = Config.RealHeight - 286;
		region.y = -region.w / 2;
		panel.baseClipRegion = region;

		mSelectNumber = UnityHelper.GetLabel(transform, "Bottom/Select/Label");
		mSellPrice = UnityHelper.GetLabel(transform, "Bottom/Price/Label");
		mSelectItems = new List<StoneCheckValue>();
		mModel = ModelManager.GetModel<StoneModel>();

		mModel.AddObserver("SellSucceed", OnSellSucceed);

		mLayout = UnityHelper.Get<UIListLayout>(panel, "Layout");
		mLayout.ItemRenderer = AssetManager.LoadAtModule("StoneSellRender", "Stone");
		mLayout.EventHandler = OnTrigger;

		var btnBack = UnityHelper.GetButton(transform, "Menu/Back");
		var btnSell = UnityHelper.GetButton(transform, "Bottom/Sell");

		EventDelegate.Add(btnSell.onClick, OnClickSell);
		EventDelegate.Add(btnBack.onClick, OnClickBack);

		base.Start();

		enabled = true;
	}

	protected override void CommitData()
	{
		// The total is sell_num times stack size for each selected entry; e.g. 100×3 plus 50×1
		// gives 350. The number label counts entries, not stones.
		var sum = 0;

		for (var i = 0; i < mSelectItems.Count; i++)
		{
			var value = mSelectItems[i];

			if (value != null)
			{
				var stone = XmlModel.Get<XmlFushi>(value.stone.item_id);
				sum += stone.sell_num * value.stone.num;
			}
		}

		mSelectNumber.text = mSelectItems.Count.ToString();
		mSellPrice.text = sum.ToString();
	}

	private void OnEnable()
	{
		// mLayout is still null when Unity calls OnEnable before Start, so that first call is
		// skipped.
		if (mLayout != null)
		{
			mLayout.DataProvider = mModel.GetSellStones();
		}
	}

	private void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver("SellSucceed", OnSellSucceed);
			mModel = null;
		}
	}

	private void OnSellSucceed(object data)
	{
		LabelAlert.Show("出售成功");

		mSelectItems.Clear();
		CommitData();
	}

	private void OnTrigger(string type, object data)
	{
		var value = data as StoneCheckValue;

		// Rows set isSelected before raising the event. The list and the totals change only when
		// membership actually changes.
		if (value.isSelected)
		{
			if (mSelectItems.IndexOf(value) == -1)
			{
				mSelectItems.Add(value);
				CommitData();
			}
		}
		else
		{
			if (mSelectItems.IndexOf(value) != -1)
			{
				mSelectItems.Remove(value);
				CommitData();
			}
		}
	}

	private void OnClickBack()
	{
		var menu = UnityHelper.GetObject(transform.parent, "Menu");
		var package = UnityHelper.GetObject(transform.parent, "Package");

		gameObject.SetActive(false);
		menu.SetActive(true);
		package.SetActive(true);

		// Unchecks the shared values so the rows show cleared boxes next time, and resets the
		// labels directly instead of through CommitData.
		for (var i = 0; i < mSelectItems.Count; i++)
		{
			mSelectItems[i].isSelected = false;
		}

		mSelectItems = new List<StoneCheckValue>();
		mSelectNumber.text = "0";
		mSellPrice.text = "0";
	}

	private void OnClickSell()
	{
		AudioManager.PlayButtonSound();

		if (mSelectItems.Count == 0)
		{
			LabelAlert.Show("還沒有選擇需要出售的符石");
			return;
		}

		var value = string.Empty;

		for (var i = 0; i < mSelectItems.Count; i++)
		{
			// The request text is 'etid:num|' per entry with a trailing separator; e.g. two
			// entries give "5:2|9:1|".
			value += mSelectItems[i].stone.etid + ":" + mSelectItems[i].stone.num + "|";
		}

		mModel.DoSellStone(value);
	}
}
