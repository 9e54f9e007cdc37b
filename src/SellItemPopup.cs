/*
 * Runs a full-screen sell popup that lists heroes, directs or treasures with checkboxes and totals
 * the selected ones. Show creates the single instance on first use, stores the sell handler and
 * passes the provider, renderer prefab and major type through Set to CommitData, which binds them
 * to the list. Checkbox changes and the quality filter both go through the Change methods. These
 * keep mSelectItems free of duplicates and recompute the count and price. Sell hands that list to
 * the handler.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class SellItemPopup : UIAutoCommitBehaviour
{
	private static SellItemPopup mInstance = null;

	UIListContent mListContent;
	UILabel mSelectLabel;
	UILabel mPriceLabel;
	UIButton mBack;
	UIButton mSell;
	UIButton mFilter;
	SellFilterPanel mFilterPanel;

	EventHandler Handler;

	/// <summary>
	/// Chooses the item kind: 7 works with HeroCheckValue, 6 with DirectCheckValue and 3 with
	/// TreasureCheckValue; only 7 shows the filter button.
	/// </summary>
	int mMajorType;
	GameObject mItemRenderer;
	ListCollection mDataProvider;
	/// <summary>
	/// Created in Open and nulled in Close; it holds the underlying hero, direct or treasure
	/// values, not the check wrappers, and is what OnSell passes on.
	/// </summary>
	ArrayList mSelectItems;
	
	protected override void Start()
	{
		InitView();
		InitEvent();
		
		base.Start();
	}

	protected override void CommitData()
	{
		if (mDataProvider != null)
		{
			mFilter.gameObject.SetActive(mMajorType == 7);
			mListContent.ItemRenderer = mItemRenderer;
			mListContent.DataProvider = mDataProvider;
		}
	}

	void InitView()
	{
		UIPanel panel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
		Vector4 area = panel.baseClipRegion;
		// The clip height is RealHeight minus 416, with its centre moved down by half of that, so
		// a RealHeight of 1136 gives height 720 at y -360.
		area.w = Config.RealHeight - 104 * 4;
		area.y = -area.w / 2;
		panel.baseClipRegion = area;

		mListContent = panel.GetComponentInChildren<UIListContent>();
		
		mSelectLabel =  UnityHelper.GetLabel(transform, "Bottom/Select/Label");
		mPriceLabel =  UnityHelper.GetLabel(transform, "Bottom/Price/Label");
		
		mBack =  UnityHelper.GetButton(transform, "Top/Back");
		mSell =  UnityHelper.GetButton(transform, "Bottom/Sell");
		mFilter =  UnityHelper.GetButton(transform, "Top/Filter");
	}

	void InitEvent()
	{
		EventDelegate.Add(mBack.onClick, OnBack);
		EventDelegate.Add(mSell.onClick, OnSell);
		EventDelegate.Add(mFilter.onClick, OnFilter);

		mListContent.eventHandler = OnListTrigger;
	}

	void OnBack()
	{
		AudioManager.PlayButtonSound();
		Close();
	}
	void OnSell()
	{
		AudioManager.PlayButtonSound();
		
		if (Handler != null)
		{
			Handler(mSelectItems);
		}
	}
	void OnFilter()
	{
		AudioManager.PlayButtonSound();

		if (mFilterPanel == null)
		{
			GameObject asset = AssetManager.LoadAtControls("SellFilterPanel");
			GameObject go = Instantiate(asset) as GameObject;
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;
			mFilterPanel = go.GetComponent<SellFilterPanel>();
			mFilterPanel.Handler = OnConfirmFilter;
		}

		mFilterPanel.gameObject.SetActive(true);
	}

	/// <summary>
	/// The data is the list of qualities picked in the panel: each item whose config quality is in
	/// it becomes selected, and every other item is deselected.
	/// </summary>
	void OnConfirmFilter(object data)
	{
		mFilterPanel.gameObject.SetActive(false);
		List<int> qualities = data as List<int>;

		if (mMajorType == 7)
		{
			FilterHero(qualities);
		}
		else if (mMajorType == 3)
		{
			FilterTreasure(qualities);
		}
	}
	
	void OnListTrigger(string type, object data)
	{
		if (type == "Change")
		{
			if (mMajorType == 7)
			{
				ChangeHero(data as HeroCheckValue);
			}
			else if (mMajorType == 6)
			{
				ChangeDirect(data as DirectCheckValue);
			}
			else if (mMajorType == 3)
			{
				ChangeTreasure(data as TreasureCheckValue);
			}
		}
	}

	/// <summary>
	/// The IndexOf checks turn a repeat select or an unselected deselect into a no-op, so an item
	/// is never counted twice.
	/// </summary>
	void ChangeHero(HeroCheckValue value)
	{
		if (value.isSelected)
		{
			if (mSelectItems.IndexOf(value.hero) == -1)
			{
				mSelectItems.Add(value.hero);
				UpdateHeroText();
			}
		}
		else
		{
			if (mSelectItems.IndexOf(value.hero) != -1)
			{
				mSelectItems.Remove(value.hero);
				UpdateHeroText();
			}
		}
	}

	void FilterHero(List<int> value)
	{
		// Only items whose state actually flips are updated in the provider and passed to
		// ChangeHero; heroes with no config entry are treated as not matching.
		for (int i = 0; i < mDataProvider.Count; i++)
		{
			HeroCheckValue check = mDataProvider[i] as HeroCheckValue;
			XmlHero newHero = XmlModel.Get<XmlHero>(check.hero.hero_id);

			if (newHero != null && value.IndexOf(newHero.quality) != -1)
			{
				if (!check.isSelected)
				{
					check.isSelected = true;
					mDataProvider.UpdateItem(check);
					ChangeHero(check);
				}
			}
			else
			{
				if (check.isSelected)
				{
					check.isSelected = false;
					mDataProvider.UpdateItem(check);
					ChangeHero(check);
				}
			}
		}
	}

	void FilterTreasure(List<int> value)
	{
		for (int i = 0; i < mDataProvider.Count; i++)
		{
			TreasureCheckValue check = mDataProvider[i] as TreasureCheckValue;
			XmlItemTreasure newTreasure = XmlModel.Get<XmlItemTreasure>(check.treasure.item_id);

			if (newTreasure != null && value.IndexOf(newTreasure.quality) != -1)
			{
				if (!check.isSelected)
				{
					check.isSelected = true;
					mDataProvider.UpdateItem(check);
					ChangeTreasure(check);
				}
			}
			else
			{
				if (check.isSelected)
				{
					check.isSelected = false;
					mDataProvider.UpdateItem(check);
					ChangeTreasure(check);
				}
			}
		}
	}

	void ChangeDirect(DirectCheckValue value)
	{
		if (value.isSelected)
		{
			if (mSelectItems.IndexOf(value.direct) == -1)
			{
				mSelectItems.Add(value.direct);
				UpdateDirectText();
			}
		}
		else
		{
			if (mSelectItems.IndexOf(value.direct) != -1)
			{
				mSelectItems.Remove(value.direct);
				UpdateDirectText();
			}
		}
	}
	
	void ChangeTreasure(TreasureCheckValue value)
	{
		if (value.isSelected)
		{
			if (mSelectItems.IndexOf(value.treasure) == -1)
			{
				mSelectItems.Add(value.treasure);
				UpdateTreasureText();
			}
		}
		else
		{
			if (mSelectItems.IndexOf(value.treasure) != -1)
			{
				mSelectItems.Remove(value.treasure);
				UpdateTreasureText();
			}
		}
	}
	
	void UpdateHeroText()
	{
		
		// Sums sell_num times num over the selected values of this kind, so sell_num 100 with num
		// 1 plus sell_num 50 with num 3 gives 250; the count label uses the whole list.
		int price = 0;

		for (int i = 0; i < mSelectItems.Count; i++)
		{
			HeroValue hero = mSelectItems[i] as HeroValue;
			if (hero != null)
			{
				XmlHero newHero = XmlModel.Get<XmlHero>(hero.hero_id);
				price += newHero.sell_num * hero.num;
			}
		}

		mSelectLabel.text = mSelectItems.Count.ToString();
		mPriceLabel.text = price.ToString();
	}
	
	void UpdateDirectText()
	{
		int price = 0;

		for (int i = 0; i < mSelectItems.Count; i++)
		{
			DirectValue direct = mSelectItems[i] as DirectValue;
			if (direct != null)
			{
				XmlItemDirect newFortune = XmlModel.Get<XmlItemDirect>(direct.item_id);
				price += newFortune.sell_num * direct.num;
			}
		}
		
		mSelectLabel.text = mSelectItems.Count.ToString();
		mPriceLabel.text = price.ToString();
	}
	void UpdateTreasureText()
	{
		int price = 0;
		
		for (int i = 0; i < mSelectItems.Count; i++)
		{
			TreasureValue treasure = mSelectItems[i] as TreasureValue;
			if (treasure != null)
			{
				XmlItemTreasure newTreasure = XmlModel.Get<XmlItemTreasure>(treasure.item_id);
				price += newTreasure.sell_num * treasure.num;
			}
		}
		
		mSelectLabel.text = mSelectItems.Count.ToString();
		mPriceLabel.text = price.ToString();
	}

	/// <summary>
	/// Only stores the values and requests a commit; the list itself is bound later in CommitData.
	/// </summary>
	void Set(ListCollection dataProvider, GameObject renderer, int majorType)
	{
		mMajorType = majorType;
		mDataProvider = dataProvider;
		mItemRenderer = renderer;
		
		InvalidNow();
	}
	
	void Clear()
	{
		mSelectItems.Clear();
		mSelectLabel.text = "0";
		mPriceLabel.text = "0";
	}
	
	#region public technic
	/// <summary>
	/// Hides the city bottom bar, which Close shows again, and starts an empty selection list.
	/// </summary>
	void Open()
	{
		mSelectItems = new ArrayList();
		ModuleManager.CityBottom.SetActive(false);
		PopupManager.AddPopup(gameObject, true, false, null);
	}

	void Close()
	{
		Handler = null;
		mSelectItems = null;
		mInstance = null;

		ModuleManager.CityBottom.SetActive(true);
		PopupManager.RemovePopup(gameObject, true);
	}
	#endregion
	
	#region public static technic
	/// <summary>
	/// Calling Show while open keeps the current selection, replaces the handler and rebinds the
	/// new provider.
	/// </summary>
	public static void Show(ListCollection dataProvider, GameObject renderer, int majorType, EventHandler handler)
	{
		if (mInstance == null)
		{
			GameObject asset = AssetManager.LoadAtControls("SellItemPopup");
			GameObject go = Instantiate(asset) as GameObject;
			mInstance = go.GetComponent<SellItemPopup>();
			mInstance.Open();
		}
		
		mInstance.Handler = handler;
		mInstance.Set(dataProvider, renderer, majorType);
	}

	/// <summary>
	/// Empties the selection and zeroes both labels without changing any item's isSelected flag.
	/// </summary>
	public static void Reset()
	{
		if (mInstance != null)
		{
			mInstance.Clear();
		}
	}

	public static void Hide()
	{
		if (mInstance != null)
		{
			mInstance.Close();
		}
	}
	#endregion
}
