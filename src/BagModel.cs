/*
 * Holds the bag screen's item lists and its server traffic. Four ListCollections, a display list
 * and a sell list each for direct items and for treasures, are built lazily from GlobalModel on
 * the first Get call and kept until Clear. Each Do method pushes a socket request, and the
 * constructor registers a callback under the same pair of codes. That callback checks the result,
 * updates GlobalModel where needed and notifies observers with events such as StrengthenSucceed.
 * The Update methods keep the cached lists in step with single item changes.
 */
using System;
using System.Collections.Generic;


public class BagModel : Model
{
	/// <summary>
	/// Tab to open first: 0 selects the direct tab, and any other value selects the treasure tab.
	/// </summary>
	public static int DefaultOpen = 0;
	#region Field
	/// <summary>
	/// When 1, the next GetAllDirect moves an item of minor_type 8 to the front and resets this to
	/// 0.
	/// </summary>
	public static int SortType;
	#endregion
	
	private GlobalModel mGlobalModel;
	private SocketManager mSocketManager;
	
	private ListCollection mDirectCollection;
	private ListCollection mTreasureCollection;
	
	private ListCollection mDirectSellCollection;
	private ListCollection mTreasureSellCollection;
	
	public BagModel()
	{
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mSocketManager = SocketManager.GetInstance();
		// Each registration pairs with a Do method below that uses the same two codes, for example
		// 3, 5 with DoSellItem.
		mSocketManager.RegisterCallback(3, 5, SellItemCallback, true);
		mSocketManager.RegisterCallback(3, 8, ExpandBagCallback, true);

		mSocketManager.RegisterCallback(3, 13, UseDirectCallback, true);
		mSocketManager.RegisterCallback(3, 15, StrengthenTreasureCallback, true);
		mSocketManager.RegisterCallback(3, 16, RefineTreasureCallback, true);

		mSocketManager.RegisterCallback(38, 1, UseTreasureMapCallback, true);
	}

	private void SellItemCallback(ASObject response, ASObject request)
	{
		// The bag id is read back from the request, not the response, and ids other than 6 and 3
		// are ignored. Both bags raise the same SellSucceed event.
		int bagid = (int)request["bid"];
		if (bagid != 6 && bagid != 3) return;
		
		if (ActionResult.Check(response, true))
		{
			if (bagid == 6)
			{
				NotifyAnObserver("SellSucceed");
			}
			else if (bagid == 3)
			{
				NotifyAnObserver("SellSucceed");
			}
		}
	}
	
	private void ExpandBagCallback(ASObject response, ASObject request)
	{
		int bagid = (int)request["bid"];
		if (bagid != 6 && bagid != 3) return;
		
		// The capacity is raised locally before notifying, so ExpandSucceed listeners read the new
		// maximum.
		if (ActionResult.Check(response, true))
		{
			if (bagid == 6)
			{
				mGlobalModel.User.max_direct += 5;
			}
			else
			{
				mGlobalModel.User.max_treasure += 5;
			}
			NotifyAnObserver("ExpandSucceed");
		}
	}
	
	private void UseDirectCallback(ASObject response, ASObject request)
	{
		// Requests carrying a type key are skipped; DoUseDirect never sets one. A single silver,
		// gold, order or endurace reward gets a short label, while anything else, or several
		// items, opens the reward popup.
		if (request.ContainsKey("type")) return;
		if (!ActionResult.Check(response["actionResult"], true)) return;
		
		List<ResourceValue> items = ObjectHelper.Get<List<ResourceValue>>(response["list"]);
		if (items.Count == 1)
		{
			if (items[0].ctype == "silver")
			{
				LabelAlert.Show("您獲得了 " + items[0].num + " 銀幣");
			}
			else if (items[0].ctype == "gold")
			{
				LabelAlert.Show("您獲得了 " + items[0].num + " 金判");
			}
			else if (items[0].ctype == "order")
			{
				LabelAlert.Show("您獲得了 " + items[0].num + " 點體力");
			}
			else if (items[0].ctype == "endurace")
			{
				LabelAlert.Show("您獲得了 " + items[0].num + " 點耐力");
			}
			else
			{
				RewardPopup.Show(items);
			}
		}
		else
		{
			RewardPopup.Show(items);
		}
	}
	
	private void StrengthenTreasureCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], true))
		{
			// Observers receive the treasure returned by GlobalModel.UpdateTreasure, not the
			// freshly parsed one.
			TreasureValue data = ObjectHelper.Get<TreasureValue>(response["datavo"]);
			data = mGlobalModel.UpdateTreasure(data);
			NotifyAnObserver("StrengthenSucceed", data);
		}	
	}
	
	private void RefineTreasureCallback(ASObject response, ASObject request)
	{
		// The result is read up front so its message can be shown when the check fails.
		ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(response["actionResult"], false))
		{
			TreasureValue data = ObjectHelper.Get<TreasureValue>(response["datavo"]);
			data = mGlobalModel.UpdateTreasure(data);
			NotifyAnObserver("RefineSucceed", data);
            NavigationHelper.CheckTreasureStone();
		}
		else
		{
			LabelAlert.Show(result.msg);
		}
	}
	
	private void UseTreasureMapCallback(ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(response["actionResult"], false))
		{
			// A successful map use sets IsCaptain, hands the whole response to TreasureMapModel
			// and opens the TreasureMap module.
			TreasureMapModel model = ModelManager.GetModel<TreasureMapModel>();
			model.IsCaptain = true;
			model.SetData(response);
            
            ModuleManager.Show("TreasureMap");
		}
		else
		{
			LabelAlert.Show(result.msg);
		}
	}
	
	/// <summary>
	/// Linear search by etid. It returns null when the collection is not built or holds no match.
	/// </summary>
	private DirectValue GetDirectByTID(int tid)
	{
		if (mDirectCollection != null)
		{
			for (int i = 0; i < mDirectCollection.Count; i++)
			{
				DirectValue value = mDirectCollection[i] as DirectValue;
				if (value.etid == tid)
				{
					return value;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Matches on the etid of the wrapped item rather than the wrapper.
	/// </summary>
	private DirectCheckValue GetDirectSellByTID(int tid)
	{
		if (mDirectSellCollection != null)
		{
			for (int i = 0; i < mDirectSellCollection.Count; i++)
			{
				DirectCheckValue value = mDirectSellCollection[i] as DirectCheckValue;
				if (value.direct.etid == tid)
				{
					return value;
				}
			}
		}
		return null;
	}
	
	private TreasureValue GetTreasureByTID(int tid)
	{
		if (mTreasureCollection != null)
		{
			for (int i = 0; i < mTreasureCollection.Count; i++)
			{
				TreasureValue value = mTreasureCollection[i] as TreasureValue;
				if (value.etid == tid)
				{
					return value;
				}
			}
		}
		return null;
	}
	
	private TreasureCheckValue GetTreasureSellByTID(int tid)
	{
		if (mTreasureSellCollection != null)
		{
			for (int i = 0; i < mTreasureSellCollection.Count; i++)
			{
				TreasureCheckValue value = mTreasureSellCollection[i] as TreasureCheckValue;
				if (value.treasure.etid == tid)
				{
					return value;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Does nothing until GetAllDirect has built the list. An unknown etid adds the item, a known
	/// entry whose num is 0 is removed, and any other known entry is refreshed in place.
	/// </summary>
	public void UpdateDirect(DirectValue direct)
	{
		if (mDirectCollection == null) return;
		
		DirectValue value = GetDirectByTID(direct.etid);
		if (value == null)
		{
			mDirectCollection.Add(direct);
		}
		else if (value.num == 0)
		{
			mDirectCollection.Remove(value);
		}
		else 
		{
			mDirectCollection.UpdateItem(value);
		}
	}
	
	/// <summary>
	/// Same rules for the sell list, wrapping a new item in a DirectCheckValue.
	/// </summary>
	public void UpdateDirectForSell(DirectValue direct)
	{
		if (mDirectSellCollection == null) return;

		DirectCheckValue value = GetDirectSellByTID(direct.etid);
		if (value == null)
		{
			value = new DirectCheckValue();
			value.direct = direct;
			mDirectSellCollection.Add(value);
		}
		else if (value.direct.num == 0)
		{
			mDirectSellCollection.Remove(value);
		}
		else 
		{
			mDirectSellCollection.UpdateItem(value);
		}
	}
	
	/// <summary>
	/// Treasure counterpart of UpdateDirect, with the same add, remove and refresh rules.
	/// </summary>
	public void UpdateTreasure(TreasureValue treasure)
	{
		if (mTreasureCollection == null) return;
		
		TreasureValue value = GetTreasureByTID(treasure.etid);
		if (value == null)
		{
			mTreasureCollection.Add(treasure);
		}
		else if (value.num == 0)
		{
			mTreasureCollection.Remove(value);
		}
		else 
		{
			mTreasureCollection.UpdateItem(value);
		}
	}
	
	public void UpdateTreasureForSell(TreasureValue treasure)
	{
		if (mTreasureSellCollection == null) return;

		TreasureCheckValue value = GetTreasureSellByTID(treasure.etid);
		if (value == null)
		{
			value = new TreasureCheckValue();
			value.treasure = treasure;
			mTreasureSellCollection.Add(value);
		}
		else if (value.treasure.num == 0)
		{
			mTreasureSellCollection.Remove(value);
		}
		else 
		{
			mTreasureSellCollection.UpdateItem(value);
		}
	}
	
	/// <summary>
	/// istr carries the etid:num| list built by the controller, and bid is read back from the
	/// request in SellItemCallback.
	/// </summary>
	public void DoSellItem(int majorType, string istr)
	{
		ASObject param = new ASObject();
		param["bid"] = majorType;
		param["istr"] = istr;
		
		mSocketManager.PushMessage(3, 5, param);
	}
	
	public void DoExpandBag(int majorType)
	{
		ASObject param = new ASObject();
		param["bid"] = majorType;
		
		mSocketManager.PushMessage(3, 8, param);
	}
	
	/// <summary>
	/// inkey defaults to 0 when callers pass only the item and the amount.
	/// </summary>
	public void DoUseDirect(int tid, int num, int inkey = 0)
	{
		ASObject param = new ASObject();
		param["etid"] = tid;
		param["num"] = num;
		param["inkey"] = inkey;
		
		mSocketManager.PushMessage(3, 13, param);
	}
	
	public void DoStrengthen(int tid, string istr)
	{
		ASObject param = new ASObject();
		param["etid"] = tid;
		param["istr"] = istr;
		
		mSocketManager.PushMessage(3, 15, param);
	}
	
	public void DoRefine(int tid)
	{
		ASObject param = new ASObject();
		param["etid"] = tid;
		
		mSocketManager.PushMessage(3, 16, param);
	}
	
	public void DoUseTreasureMap(int itemID)
	{
		ASObject param = new ASObject();
		param["item_id"] = itemID;
		
		mSocketManager.PushMessage(38, 1, param);
	}
	
	public ListCollection GetAllDirect()
	{
		// Built once from GlobalModel.Direct and sorted with DirectComparer; later calls return
		// the same collection.
		if (mDirectCollection == null)
		{
			List<DirectValue> directs = mGlobalModel.Direct;
			mDirectCollection = new ListCollection(directs);
			mDirectCollection.Sort(DirectComparer.Instance);
		}
		// One-shot reorder: the first item of minor_type 8 moves to index 0. An item at index 4 is
		// removed and reinserted at 0, and items 0 to 3 shift down by one. Nothing moves when it
		// is already first or when none exists.
		if (SortType == 1) {
			SortType = 0;
			DirectValue temp;
			XmlItemDirect xmlTemp;
			for (int i = 0; i < mDirectCollection.Count; i++) {
				temp = mDirectCollection[i] as DirectValue;
				xmlTemp = XmlModel.Get<XmlItemDirect>(temp.item_id);
				if (xmlTemp != null && xmlTemp.minor_type == 8) {
					if (i == 0) {
						break;
					}
					mDirectCollection.RemoveAt(i);
					mDirectCollection.Insert(0,temp);
					break;
				}
			}
		}
		return mDirectCollection;
	}
	
	public ListCollection GetAllTreasures()
	{
		if (mTreasureCollection == null)
		{
			List<TreasureValue> treasures = mGlobalModel.Treasures;
			mTreasureCollection = new ListCollection(treasures);
			mTreasureCollection.Sort(TreasureComparer.Instance);
		}
		return mTreasureCollection;
	}
	
	public ListCollection GetAllDirectForSell()
	{
		// The first call sorts with DirectValueComparer and keeps only items whose XML marks
		// sell_able as 1. Later calls return the same list with every selection cleared, so the
		// sell popup opens with nothing ticked.
		if (mDirectSellCollection == null)
		{
			List<DirectValue> directs = mGlobalModel.Direct;
			directs.Sort(DirectValueComparer.Instance);

			mDirectSellCollection = new ListCollection();
			for (int i = 0; i < directs.Count; i++)
			{
				XmlItemDirect xml = XmlModel.Get<XmlItemDirect>(directs[i].item_id);
				if (xml != null && xml.sell_able == 1)
				{
					DirectCheckValue checkValue = new DirectCheckValue();
					checkValue.direct = directs[i];
					mDirectSellCollection.Add(checkValue);
				}
			}
		}
		else
		{
			for (int i = 0; i < mDirectSellCollection.Count; i++)
			{
				DirectCheckValue checkValue = mDirectSellCollection[i] as DirectCheckValue;
				checkValue.isSelected = false;
			}
		}
		return mDirectSellCollection;
	}
	
	public ListCollection GetAllTreasureForSell()
	{
		if (mTreasureSellCollection == null)
		{
			List<TreasureValue> treasures = mGlobalModel.Treasures;
			treasures.Sort(TreasureValueComparer.Instance);

			mTreasureSellCollection = new ListCollection();
			for (int i = 0; i < treasures.Count; i++)
			{
				// Treasures with hpos above 0 are left out of the sell list.
				if (treasures[i].hpos > 0) continue;

				XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(treasures[i].item_id);
				if (xml != null && xml.sell_able == 1)
				{
					TreasureCheckValue checkValue = new TreasureCheckValue();
					checkValue.treasure = treasures[i];
					checkValue.isSelected = false;
					mTreasureSellCollection.Add(checkValue);
				}
			}
		}
		else
		{
			for (int i = 0; i < mTreasureSellCollection.Count; i++)
			{
				TreasureCheckValue checkValue = mTreasureSellCollection[i] as TreasureCheckValue;
				checkValue.isSelected = false;
			}
		}
		return mTreasureSellCollection;
	}

    #region 清空列表
    /// <summary>
    /// Empties and drops all four caches so the next Get call rebuilds them from GlobalModel.
    /// BagController calls this when it is destroyed.
    /// </summary>
    public void Clear()
    {
        if (mDirectCollection != null)
        {
            mDirectCollection.Clear();
            mDirectCollection = null;
        }

        if (mTreasureCollection != null)
        {
            mTreasureCollection.Clear();
            mTreasureCollection = null;
        }

        if (mDirectSellCollection != null)
        {
            mDirectSellCollection.Clear();
            mDirectSellCollection = null;
        }

        if (mTreasureSellCollection != null)
        {
            mTreasureSellCollection.Clear();
            mTreasureSellCollection = null;
        }
    }
    #endregion
}
