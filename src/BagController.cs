/*
 * Drives the bag screen: two list tabs for direct items and treasures, a treasure-collect tab,
 * sell and expand buttons, and a capacity label. Start first finds the widgets. It then subscribes
 * to BagModel and GlobalModel events and to the button and tab callbacks, and only after that
 * checks the tab flags, because those checks read mGlobalModel. User actions go out as BagModel
 * requests, and BagModel's success events and GlobalModel's item updates come back to refresh the
 * list and the capacity text. Throughout, 6 is passed as the bag id for the direct tab and 3 for
 * the treasure tab. OnDestroy undoes the subscriptions, clears the model caches and resets
 * BagModel.DefaultOpen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class BagController : MonoBehaviour
{
	private static Dictionary<string, int> sItemIds;


	private UIToggle mTabDirect;
	private UIToggle mTabTreasure;

	private UILabel mLabelCapacity;
	
	private UIButton mButtonExpand;
	private UIButton mButtonSell;
	
	private UIPanel mListPanel;
	private UIListContent mListContent;
	
	private BagUseWindowController mUseController;
	private BagSelectRewardWindowController mSelectController;
	
	private BagModel mBagModel;
	private GlobalModel mGlobalModel;
	
	private GameObject mBottom;
	#region New
	private UIToggle mTabTreasureCollect;
	private TreasureBuffController mTreasureBuff;
	private GameObject mTreasureFlag;
	private GameObject mCollectFlag;
	/// <summary>
	/// Last list tab shown, 6 for direct and 3 for treasure as set by the tab handlers. It is used
	/// to switch back when the collect tab is refused, and stays 0 until either list tab has been
	/// selected.
	/// </summary>
	private int mBagFlag;
	#endregion

	protected void Start()
	{
		InitializeView();
		InitializeEvent();
		// Flags are only checked when navigation marks the bag. Both checks read mGlobalModel, so
		// they must run after InitializeEvent.
		if (NavigationHelper.HasFlag("Bag")) {
			CheckTreasureFlag();
			CheckCollectFlag();
		}
	}

	protected void OnDestroy()
	{
		// A null model means InitializeEvent never ran, so there is nothing to unregister.
		if (mBagModel != null) 
		{
			if (NavigationHelper.HasFlag("Bag"))
			{
				NavigationHelper.RemoveFlag("Bag");
			}
			if (NavigationHelper.HasNewFlag("Bag"))
			{
				NavigationHelper.RemoveNew("Bag");
			}
			NavigationHelper.RemoveDirectNew();
			NavigationHelper.RemoveTreasureNew();

			// Dropping the cached collections makes the next bag screen rebuild them from
			// GlobalModel. The observer removals mirror InitializeEvent so the models stop calling
			// handlers on this destroyed view.
			mBagModel.Clear();
			mBagModel.RemoveObserver("StrengthenSucceed", OnStrengthenSucceed);
			mBagModel.RemoveObserver("RefineSucceed", OnRefineSucceed);
			mBagModel.RemoveObserver("SellSucceed", OnSellSucceed);
			mBagModel.RemoveObserver("ExpandSucceed", OnExpandSucceed);
			mBagModel = null;
		}
		
		if (mGlobalModel != null)
		{
			mGlobalModel.RemoveObserver("UpdateDirect", OnUpdateDirect);
			mGlobalModel.RemoveObserver("UpdateTreasure", OnUpdateTreasure);
			mGlobalModel = null;
		}

		// Resetting to 0 makes the next opening start on the direct tab, as InitializeView reads
		// it.
		BagModel.DefaultOpen = 0;
	}
	
	private void InitializeView()
	{
		Transform menu = transform.Find("Menu");
		mTabDirect = UnityHelper.Get<UIToggle>(menu, "TabDirect");
		mTabTreasure = UnityHelper.Get<UIToggle>(menu, "TabTreasure");
		mButtonExpand = UnityHelper.Get<UIButton>(menu, "ButtonExpand");
		mButtonSell = UnityHelper.Get<UIButton>(menu, "ButtonSell");

		mLabelCapacity = UnityHelper.Get<UILabel>(transform, "Bottom/LabelCapacity");

		mListPanel = UnityHelper.Get<UIPanel>(transform, "ListPanel");
		mListContent = mListPanel.GetComponentInChildren<UIListContent>();
		mListContent.eventHandler = OnTriggerEvent;
	
		// Sizes the list clip to the screen height less 416 and centres it half that height below
		// the panel origin, so its top edge stays at the origin; for example a RealHeight of 1136
		// gives w = 720 and y = -360.
		Vector4 region = mListPanel.baseClipRegion;
		region.w = Config.RealHeight - 416;
		region.y = -region.w/2;
		mListPanel.baseClipRegion = region;
		
		// Any nonzero DefaultOpen selects the treasure tab instead of the direct tab.
		mTabDirect.value = (BagModel.DefaultOpen == 0);
		mTabTreasure.value = (BagModel.DefaultOpen != 0);
		
		mBottom = UnityHelper.GetObject(transform, "Bottom");

		#region New
		mTabTreasureCollect = UnityHelper.Get<UIToggle>(menu, "TabTreasureCollect");
		mTreasureBuff = UnityHelper.Get<TreasureBuffController>(transform, "TreasureCollectfPanel");
		mTreasureFlag = UnityHelper.GetObject(menu, "TabTreasure/Flag");
		mCollectFlag = UnityHelper.GetObject(menu, "TabTreasureCollect/Flag");
		mTabTreasureCollect.gameObject.SetActive(false);
		#endregion
	}
	
	private void InitializeEvent()
	{
		mBagModel = ModelManager.GetModel<BagModel>();
		mBagModel.AddObserver("StrengthenSucceed", OnStrengthenSucceed);
		mBagModel.AddObserver("RefineSucceed", OnRefineSucceed);
		mBagModel.AddObserver("SellSucceed", OnSellSucceed);
		mBagModel.AddObserver("ExpandSucceed", OnExpandSucceed);

		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mGlobalModel.AddObserver("UpdateDirect", OnUpdateDirect);
		mGlobalModel.AddObserver("UpdateTreasure", OnUpdateTreasure);
		
		EventDelegate.Add(mButtonSell.onClick, OnClickSell);
		EventDelegate.Add(mButtonExpand.onClick, OnClickExpand);
		EventDelegate.Add(mTabDirect.onChange, OnChangeDirect);
		EventDelegate.Add(mTabTreasure.onChange, OnChangeTreasure);

		#region New
		EventDelegate.Add(mTabTreasureCollect.onChange, OnChangeTreasureCollect);
		#endregion
	}

	#region List flag
	/// <summary>
	/// Lights the treasure tab flag when any treasure is new, or when a spare stone exists and some
	/// treasure holds fewer stones than TreasureStoneHelper.openCount allows. With an empty
	/// treasure list the flag is left unchanged. This method only turns the flag on;
	/// OnChangeTreasure turns it off.
	/// </summary>
	private void CheckTreasureFlag() {
		List<TreasureValue> treasures = mGlobalModel.Treasures;
		bool hasStone = false;
		bool canPickStone = mGlobalModel.isHasLeisureTreasureStone();
		for (int i = 0;i < treasures.Count;i++) {
			if (canPickStone && treasures[i].listStone.Count < TreasureStoneHelper.openCount(treasures[i])) {
				hasStone = true;
				break;
			}
		}
		for (int i = 0;i < treasures.Count;i++) {
			if (treasures[i].isNew || hasStone) {
				mTreasureFlag.SetActive(true);
				break;
			}
		}
	}

	/// <summary>
	/// Lights the collect tab flag only when the user holds direct item 12093 with a count of at
	/// least 580, the TreasureCollect open condition exists, the user level has reached its
	/// open_point, and some collect entry is activated or has its red dot set.
	/// </summary>
	private void CheckCollectFlag() {
		DirectValue dv = mGlobalModel.GetDirectByID(12093);
		if (dv == null || dv.num < 580) {
			return;
		}
		XmlOpenConditions xmlOpenC = XmlModel.Get<XmlOpenConditions>("TreasureCollect");
		if (xmlOpenC != null) {
			if (mGlobalModel.User.level >= xmlOpenC.open_point) {
				List<CollectInfoVO> collects = mGlobalModel.TreasuresCollect;
				for (int i = 0;i < collects.Count;i++) {
					if (collects[i].activate == 1 || collects[i].redDot == 1) {
						mCollectFlag.SetActive(true);
						break;
					}
				}
			}
		}
	}
	#endregion
	
	/// <summary>
	/// The popup reset with the new treasure runs after the effect finishes, while the list is
	/// reassigned to the treasure collection right away so renderers show the changed values.
	/// </summary>
	private void OnStrengthenSucceed(object data)
	{
		TreasureStrengthenPopup.ShowEffect(()=>{
			TreasureStrengthenPopup.Reset(data as TreasureValue);
		});
		mListContent.DataProvider = mBagModel.GetAllTreasures();
		UpdateCapactiy();
	}
	
	/// <summary>
	/// Unlike strengthening, the list and capacity refresh before the effect; the success popup and
	/// the refine popup reset run only when the effect completes.
	/// </summary>
	private void OnRefineSucceed(object data)
	{
		TreasureValue value = data as TreasureValue;
		mListContent.DataProvider = mBagModel.GetAllTreasures();
		UpdateCapactiy();
		TreasureRefineSuccPopup.ShowEffect(()=>{
			TreasureRefineSuccPopup.Show(value);
			TreasureRefinePopup.Reset(value);
		});
	}
	
	/// <summary>
	/// The list is not reassigned here; its entries change through OnUpdateDirect and
	/// OnUpdateTreasure, so this only resets the sell popup and recounts capacity.
	/// </summary>
	private void OnSellSucceed(object data)
	{
		SellItemPopup.Reset();
		UpdateCapactiy();
	}
	
	private void OnExpandSucceed(object data)
	{
		// BagModel's expand callback raises the maximum by 5 before raising this event, so the
		// capacity label shows the new value.
		LabelAlert.Show("擴儲成功");
		UpdateCapactiy();
	}
	
	/// <summary>
	/// Each item change is applied to both the display collection and the sell collection so the
	/// two stay in step. Either call does nothing if its collection has not been built yet.
	/// </summary>
	private void OnUpdateDirect(object data)
	{
		DirectValue direct = data as DirectValue;
		mBagModel.UpdateDirect(direct);
		mBagModel.UpdateDirectForSell(direct);
	}
	
	private void OnUpdateTreasure(object data)
	{
		TreasureValue treasure = data as TreasureValue;
		mBagModel.UpdateTreasure(treasure);
		mBagModel.UpdateTreasureForSell(treasure);
	}

	/// <summary>
	/// Expansion applies to whichever list tab is on; with the collect tab on, neither branch runs.
	/// </summary>
	private void OnClickExpand()
	{
		UserValue user = GlobalModel.GetUser();
		if (mTabDirect.value)
		{
			if (user.max_direct >= user.max_direct_expand)
			{
				LabelAlert.Show("攜帶數量已達上限，無法繼續購買");
				return;
			}

			// The price rises by 5 for each step of 5 above a base of 50: max_direct 60 gives
			// count 2 and cost 25 + 10 = 35. Integer division truncates, and Max keeps the price
			// at 0 for any max_direct of 25 or less.
			int count = (user.max_direct - 50) / 5;
			int cost = Mathf.Max(0, 25 + count * 5);
			Alert.Show("購買5個道具背包攜帶數量\n需要花費" + cost + "金判", string.Empty, 3u, null, (uint detail)=>{
				// Only result 1 sends the request; any other button leaves the bag unchanged.
				if (detail == 1u)
				{
					mBagModel.DoExpandBag(6);
				}
			});
		}
		else if (mTabTreasure.value)
		{
			if (user.max_treasure >= user.max_treasure_expand)
			{
				LabelAlert.Show("攜帶數量已達上限，無法繼續購買");
				return;
			}

			// Same pricing from a base of 100: max_treasure 100 costs 25, and 115 costs 25 + 15 =
			// 40.
			int count = (user.max_treasure - 100) / 5;
			int cost = Mathf.Max(0, 25 + count * 5);
			Alert.Show("購買5個寶物背包攜帶數量\n需要花費" + cost + "金判", string.Empty, 3u, null, (uint detail)=>{
				if (detail == 1u)
				{
					mBagModel.DoExpandBag(3);
				}
			});
		}
	}
	
	private void OnClickSell()
	{
		if (mTabDirect.value)
		{
			// The popup gets the sell collection, whose selections BagModel clears on every call,
			// a renderer prefab and the bag id. OnSellItems receives the chosen entries.
			GameObject prefab = AssetManager.LoadAtModule("BagDirectSellRenderer", "Bag");
			SellItemPopup.Show(mBagModel.GetAllDirectForSell(), prefab, 6, OnSellItems);
		}
		else if (mTabTreasure.value)
		{
			GameObject prefab = AssetManager.LoadAtModule("BagTreasureSellRenderer", "Bag");
			SellItemPopup.Show(mBagModel.GetAllTreasureForSell(), prefab, 3, OnSellItems);
		}
	}

	/// <summary>
	/// An empty or missing selection stops here with an alert, so no request with an empty item
	/// string is sent.
	/// </summary>
	private void OnSellItems(object data)
	{
		ArrayList list = data as ArrayList;
		if (list == null || list.Count == 0)
		{
			LabelAlert.Show("還沒有選擇需要出售的物品");
			return;
		}

		if (mTabDirect.value)
		{
			SellDirect(list);
		}
		else if (mTabTreasure.value)
		{
			SellTreasure(list);
		}
	}

	/// <summary>
	/// Builds etid:num pairs, each followed by a bar: etid 11 with num 2 and etid 15 with num 1
	/// give 11:2|15:1|. Entries that do not cast to DirectValue are skipped.
	/// </summary>
	private void SellDirect(ArrayList list)
	{
		string istr = string.Empty;
		for (int i = 0; i < list.Count; i++)
		{
			DirectValue item = list[i] as DirectValue;
			if (item != null)
			{
				istr += item.etid + ":" + item.num + "|";
			}
		}
		mBagModel.DoSellItem(6, istr);
	}

	/// <summary>
	/// Same string format as SellDirect, sent with bag id 3.
	/// </summary>
	private void SellTreasure(ArrayList list)
	{
		string istr = string.Empty;
		for (int i = 0; i < list.Count; i++)
		{
			TreasureValue item = list[i] as TreasureValue;
			if (item != null)
			{
				istr += item.etid + ":" + item.num + "|";
			}
		}
		mBagModel.DoSellItem(3, istr);
	}

	/// <summary>
	/// Picks the way to use an item from its minor_type in XmlItemDirect; an item with no XML entry
	/// does nothing.
	/// </summary>
	private void UseDirect(DirectValue value)
	{
		XmlItemDirect xmlItemDirect = XmlModel.Get<XmlItemDirect>(value.item_id);
		if (xmlItemDirect != null)
		{
			if (xmlItemDirect.minor_type == 7)
			{
				// The reward window is instantiated once under this view, given unit scale after
				// reparenting, and reused on later uses.
				if (mSelectController == null)
				{
					GameObject prefab = AssetManager.LoadAtModule("BagSelectRewardWindow", "Bag");
					GameObject go = Instantiate(prefab) as GameObject;
					go.transform.parent = transform;
					go.transform.localScale = Vector3.one;
					mSelectController = go.GetComponent<BagSelectRewardWindowController>();
				}
				mSelectController.gameObject.SetActive(true);
				mSelectController.Data = value;
			}
			else if (xmlItemDirect.minor_type == 8)
			{
				mBagModel.DoUseTreasureMap(value.item_id);
			}
			else 
			{
				// If the user does not hold the required item, the use is blocked with an alert
				// naming that item.
				if (xmlItemDirect.need_item != 0)
				{
					DirectValue needValue = mGlobalModel.GetDirectByID(xmlItemDirect.need_item);
					if (needValue == null)
					{
						XmlItemDirect xmlNeedItemDirect = XmlModel.Get<XmlItemDirect>(xmlItemDirect.need_item);
						Alert.Show("需要1個" + xmlNeedItemDirect.name, string.Empty, 1u);
						return;
					}
				}

                if (xmlItemDirect.minor_type == 5)
                {
                    ChangeNamePopup.Show();
                    return;
                }

				// For stacks above one of minor types 1, 3 or 6, the use window lets the player
				// choose the amount; every other item uses one unit directly.
				if (value.num > 1 
					&& (xmlItemDirect.minor_type == 1 
					|| xmlItemDirect.minor_type == 3
					|| xmlItemDirect.minor_type == 6))
				{
				    if (mUseController == null)
				    {
				        GameObject prefab = AssetManager.LoadAtModule("BagUseWindow", "Bag");
				        GameObject go = Instantiate(prefab) as GameObject;
				        go.transform.parent = transform;
				        go.transform.localScale = Vector3.one;
				        mUseController = go.GetComponent<BagUseWindowController>();
				    }
				    mUseController.gameObject.SetActive(true);
				    mUseController.Data = value;
				}
				else
				{
					mBagModel.DoUseDirect(value.etid, 1);
				}
			}
		}
	}
	
	/// <summary>
	/// Acts only when the tab turns on. It swaps in the direct renderer and collection, replays the
	/// list animation, restores the widgets the collect tab hides, and records 6 in mBagFlag.
	/// </summary>
	private void OnChangeDirect()
	{
		if (mTabDirect.value)
		{
			mListPanel.gameObject.SetActive(true);
			mButtonSell.gameObject.SetActive(true);
			mButtonExpand.gameObject.SetActive(true);
			mListContent.ItemRenderer = AssetManager.LoadAtModule("BagDirectRenderer", "Bag");
			mListContent.DataProvider = mBagModel.GetAllDirect();
			mListContent.InvalidAnimateNow();
			mBottom.SetActive(true);
			UpdateCapactiy();
			mTreasureBuff.gameObject.SetActive(false);
			#region New
			mBagFlag = 6;
			#endregion
		}
	}

	/// <summary>
	/// Mirrors OnChangeDirect for treasures, and also clears the treasure tab flag.
	/// </summary>
	private void OnChangeTreasure()
	{
		if (mTabTreasure.value)
		{
			mListPanel.gameObject.SetActive(true);
			mButtonSell.gameObject.SetActive(true);
			mButtonExpand.gameObject.SetActive(true);
			mListContent.ItemRenderer = AssetManager.LoadAtModule("BagTreasureRenderer", "Bag");
			mListContent.DataProvider = mBagModel.GetAllTreasures();
			mListContent.InvalidAnimateNow();
			mBottom.SetActive(true);
			UpdateCapactiy();
			mTreasureBuff.gameObject.SetActive(false);
			#region New
			mTreasureFlag.SetActive(false);
			mBagFlag = 3;
			#endregion
		}
	}

	#region New
	/// <summary>
	/// Below the open level the tab is refused: the collect tab's toggled objects are switched off
	/// and the tab recorded in mBagFlag is turned back on, and if mBagFlag is still 0 no tab is
	/// restored. Otherwise the buff panel replaces the list, the buttons and the bottom bar, and
	/// the collect flag is cleared.
	/// </summary>
	private void OnChangeTreasureCollect() {
		if (mTabTreasureCollect.value) {
			XmlOpenConditions xmlOC = XmlModel.Get<XmlOpenConditions>("TreasureCollect");
			if (xmlOC.open_point > GlobalModel.GetUser().level) {
				LabelAlert.Show(xmlOC.name + xmlOC.point_out);
				UIToggledObjects temp = mTabTreasureCollect.GetComponent<UIToggledObjects>();
				temp.Set(false);
				if (mBagFlag == 6) {
					temp = mTabDirect.GetComponent<UIToggledObjects>();
					temp.Set(true);
					mTabDirect.value = true;
				}
				if (mBagFlag == 3) {
					temp = mTabTreasure.GetComponent<UIToggledObjects>();
					temp.Set(true);
					mTabTreasure.value = true;
				}
			} else {
				mTreasureBuff.gameObject.SetActive(true);
				mTreasureBuff.InvalidNow();
				mListPanel.gameObject.SetActive(false);
				mButtonSell.gameObject.SetActive(false);
				mButtonExpand.gameObject.SetActive(false);
				mBottom.SetActive(false);
				mCollectFlag.SetActive(false);
			}
		}
	}
	#endregion

	/// <summary>
	/// Shows the current list count against the bag maximum: 37 items on the direct tab with
	/// max_direct 60 reads 37/60, and the [00ff00] tag colours the numbers green. Any tab other
	/// than direct uses max_treasure.
	/// </summary>
	private void UpdateCapactiy()
	{
		UserValue user = GlobalModel.GetUser();
		if (mTabDirect.value)
		{
			mLabelCapacity.text = "攜帶數: [00ff00]" + mListContent.DataProvider.Count + "/" + user.max_direct;
		}
		else
		{
			mLabelCapacity.text = "攜帶數: [00ff00]" + mListContent.DataProvider.Count + "/" + user.max_treasure;
		}
	}
	
	/// <summary>
	/// Routes events from list renderers and from TreasurePopup, which is handed this same handler.
	/// Its strengthen and refine choices therefore come back here and open the matching popup.
	/// </summary>
	private void OnTriggerEvent(string type, object data)
	{
		if (type == "ClickItem")
		{
			DirectPopup.Show(data);
		}
		else if (type == "ClickTreasure")
		{
			TreasurePopup.Show(data as TreasureValue, "Strengthen|Refine", OnTriggerEvent);
		}
		else if (type == "UseItem")
		{
			UseDirect(data as DirectValue);
		}
		else if (type == "TreasureStrengthen")
		{
			TreasureStrengthenPopup.Show(data as TreasureValue, OnStrengthenTreasure);
		}
		else if (type == "TreasureRefine")
		{
			TreasureRefinePopup.Show(data as TreasureValue, OnRefineTreasure);
		}
	}
	
	/// <summary>
	/// Joins the etids of the chosen treasures with commas, so 11 and 15 give 11,15, and sends them
	/// with the etid of the treasure being strengthened.
	/// </summary>
	private void OnStrengthenTreasure(object sender, object data)
	{
		TreasureValue value = sender as TreasureValue;
		ArrayList list = data as ArrayList;
		
		string istr = (list[0] as TreasureValue).etid.ToString();	
		for (int i = 1; i < list.Count; i++)
		{
			istr += "," + (list[i] as TreasureValue).etid;
		}
		
		mBagModel.DoStrengthen(value.etid, istr);
	}
	
	private void OnRefineTreasure(object data)
	{
		TreasureValue value = data as TreasureValue;
		mBagModel.DoRefine(value.etid);
	}
}
