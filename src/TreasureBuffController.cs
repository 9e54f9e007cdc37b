/*
 * Shows the treasure collection grid with the stat totals its activated entries grant. Each entry
 * can be activated through an alert or upgraded through the EquipBuffUp panel. CreateData reads
 * every treasure in GlobalModel, derives its buff text and requirements from XML, and adds the
 * bonuses of activated entries into six stat totals. When the TreasureBuffModel reports an
 * activation or the EquipBuffModel reports an upgrade, OnCreateItemData rebuilds everything and
 * pushes the clicked entry back into the grid. That step depends on mCollectInfoVO having been set
 * earlier by OnClickActive.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureBuffController : HeroBuffController
{
	/// <summary>
	/// The entry last clicked for activation or upgrade. The result handlers use its id to find the
	/// matching grid item.
	/// </summary>
	private CollectInfoVO mCollectInfoVO;

	private TreasureBuffModel mTreasureBuffModel;
	
	private EquipBuffUpController mEquipBuffUp;
	private EquipBuffModel mEquipBuffModel;
	
	protected override void Start()
	{
		mTreasureBuffModel = ModelManager.GetModel<TreasureBuffModel>();
		// Both observers are registered before Init, and OnDestroy removes them.
		mTreasureBuffModel.AddObserver("GetActivationTreasureResule", OnActivateHeroResult);
		
		mEquipBuffModel = ModelManager.GetModel<EquipBuffModel>();
		mEquipBuffModel.AddObserver("GetUpItem", OnGetUpItemResule);

		mEquipBuffUp = UnityHelper.Get<EquipBuffUpController>(transform, "EquipBuffUp");
		mEquipBuffUp.gameObject.SetActive(false);

		Init();
		mIsStart = true;
		enabled = false;
		Validate();
	}

	private void OnGetUpItemResule(object data)
	{
		OnCreateItemData();
	}
	/// <summary>
	/// Marks the clicked treasure as activated (activate 2) at level 1 in the shared GlobalModel
	/// record. It then drops the cached lineup attributes so they are recomputed, and rebuilds the
	/// view.
	/// </summary>
	private void OnActivateHeroResult(object data)
	{	
		mHeroBuffAlert.gameObject.SetActive(false);
		GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
		
		globalModel.GetTreasuresCollectByID(mCollectInfoVO.id).activate = 2;
		globalModel.GetTreasuresCollectByID(mCollectInfoVO.id).level = 1;
		
		HeroHelper.InvalidateLineupHeroAttrbuteCache();
		
		OnCreateItemData();
	}
	
	private void OnCreateItemData()
	{

		CreateData();

		CreatSumBuff();
		
		// Replaces the grid row whose id matches the clicked entry with mCollectInfoVO. If no row
		// matches, nothing is updated.
		for (var i = 0; i < mListCollection.Count; i++)
		{
			var itemData = (CollectInfoVO)mListCollection[i];
			if (itemData.id == mCollectInfoVO.id)
			{
				itemData = mCollectInfoVO;
				mGrid.DataProvider.UpdateItem(itemData);
			}
		}
	}
	
	private void OnDestroy()
	{
		// Both models are released together under the check on mTreasureBuffModel.
		if(mTreasureBuffModel != null)
		{
			mTreasureBuffModel.RemoveObserver("GetActivationTreasureResule", OnActivateHeroResult);
			mTreasureBuffModel = null;
			mEquipBuffModel.RemoveObserver("GetUpItem", OnGetUpItemResule);
			mEquipBuffModel = null;
		}
	}
	
	/// <summary>
	/// Type strings are checked independently. CLICK_HERO opens the activation alert and BUFF_UP
	/// opens the upgrade panel; both record the entry in mCollectInfoVO first. DropSearch only
	/// shows the drop search panel.
	/// </summary>
	protected override void OnClickActive(string type, object data)
	{
		if (type == HeroBuffItemRenderer.CLICK_HERO)
		{
			mCollectInfoVO = (CollectInfoVO)data;
			mHeroBuffAlert.gameObject.SetActive(true);
			mHeroBuffAlert.Data = mCollectInfoVO;
		}
		if (type == "DropSearch")
		{
			mChartDropSearchController.gameObject.SetActive(true);
		}
		if (type == HeroBuffItemRenderer.BUFF_UP)
		{
			mCollectInfoVO = (CollectInfoVO)data;
			mEquipBuffUp.gameObject.SetActive(true);
			mEquipBuffUp.Data = data;
		}
	}
	
	protected override void CreateData()
	{
		GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        // The new list holds the same CollectInfoVO objects as GlobalModel. The need_num, sliver,
        // buff and type values written below therefore land on the shared records.
        var collects = new List<CollectInfoVO>(globalModel.TreasuresCollect);
		
		mArrStr = new string[6];
		mArrStrNum = new string[6];
		mSumNum = collects.Count;
		mValNum = 0;
		
		HP = 0;
		AT = 0;
		DF = 0;
		MDF = 0;
		FAT = 0;
		FDF = 0;
		
		// The box holds five items per row at 220 pixels per row. For example, 12 treasures give
		// ceil(2.4) = 3 rows, a height of 660 and a center y of -330, so the box hangs below the
		// origin.
		mBox.size = new Vector2(640, Mathf.CeilToInt(mSumNum / 5f) * 220);
		mBox.center = new Vector2(0, -mBox.size.y/2);
		mWidget.height = (int)mBox.size.y;
		
		for (var i = 0; i < collects.Count; i++)
		{
			var itemVO = collects[i];


			// list_attribute2 is split on '|' and each segment on ','. Field 1 of a segment is an
			// id and field 2 an amount. The first segment sets need_num only when its id is 12093,
			// and the second sets sliver only when its id is 99901. With fewer than two segments,
			// neither is set.
			string[] canative = XmlModel.Get<XmlItemTreasure>(itemVO.id).list_attribute2.Split('|');					
			if(canative.Length > 1)
			{
				string[] canative0 = canative[0].Split(',');
				if(int.Parse(canative0[1]) == 12093)
				{
					int val = int.Parse(canative0[2]);					
					collects[i].need_num = val;
				}

				string[] canative1 = canative[1].Split(',');
				if(int.Parse(canative1[1]) == 99901)
				{
					int sliver = int.Parse(canative1[2]);	
					collects[i].sliver = sliver;
				}
			}

			// list_attribute1 holds "attributeId,baseValue". The attribute's num_type decides
			// between a plain number (1) and a percentage (2).
			string[] attrId = XmlModel.Get<XmlItemTreasure>(itemVO.id).list_attribute1.Split(',');
			XmlNumericBaseCell upCell = XmlModel.Get<XmlNumericBaseCell>(int.Parse(attrId[0]));
			string buffnum = string.Empty;
			if (upCell.num_type == 1)
			{
				buffnum = int.Parse(attrId[1]).ToString();
			}
			else if(upCell.num_type == 2)
			{
				buffnum = int.Parse(attrId[1])+"%";
			}
			
			string[] add_attribute = XmlModel.Get<XmlItemTreasure>(itemVO.id).add_attribute.Split(',');
			// Stat ids 1, 2, 6, 7, 32 and 34 map to slots 0 to 5 of mArrStr and to HP, AT, DF,
			// MDF, FAT and FDF below. Any other id adds to no total.
			if (upCell.id == 1) mArrStr[0] = upCell.display_st + ": ";
			if (upCell.id == 2) mArrStr[1] = upCell.display_st + ": ";
			if (upCell.id == 6) mArrStr[2] = upCell.display_st + ": ";			
			if (upCell.id == 7)	mArrStr[3] = upCell.display_st + ": ";
			if (upCell.id == 32)mArrStr[4] = upCell.display_st + ": ";
			if (upCell.id == 34)mArrStr[5] = upCell.display_st + ": ";

			// Level 1 or below adds no growth. The value is base plus (level - 1) times the second
			// field of add_attribute. For example, base 50, growth 10 and level 3 give 50 + 2 × 10
			// = 70.
			var level = Mathf.Max(itemVO.level -1, 0);
			// Only activated entries count toward mValNum and the stat totals. Every entry still
			// gets its buff text.
			if (itemVO.activate == 2)
			{	
				mValNum ++;
				if (upCell.id == 1)  HP  += int.Parse(attrId[1]) + level * int.Parse(add_attribute[1]);
				if (upCell.id == 2)  AT  += int.Parse(attrId[1]) + level * int.Parse(add_attribute[1]);
				if (upCell.id == 6)	 DF  += int.Parse(attrId[1]) + level * int.Parse(add_attribute[1]);			
				if (upCell.id == 7)	 MDF += int.Parse(attrId[1]) + level * int.Parse(add_attribute[1]);
				if (upCell.id == 32) FAT += int.Parse(attrId[1]) + level * int.Parse(add_attribute[1]);
				if (upCell.id == 34) FDF += int.Parse(attrId[1]) + level * int.Parse(add_attribute[1]);
			}
			
			itemVO.buff = upCell.display + "+" + (int.Parse(attrId[1]) + level * int.Parse(add_attribute[1])) + (upCell.num_type == 2 ? "%" : "");
			itemVO.type = "treasure";
		}
		mArrStrNum[0] = "[00ff00]+" + HP.ToString();
		mArrStrNum[1] = "[00ff00]+" + AT.ToString();
		mArrStrNum[2] = "[00ff00]+" + DF.ToString();
		mArrStrNum[3] = "[00ff00]+" + MDF.ToString();
		mArrStrNum[4] = "[00ff00]+" + FAT.ToString();
		mArrStrNum[5] = "[00ff00]+" + FDF.ToString();
		
		mData = collects;
		
		int petNum = 0;
		// The owned count shown comes from direct item 12093, the same id checked in
		// list_attribute2. It shows 0 when the user holds none.
		DirectValue direct = globalModel.GetDirectByID(12093);
		if(direct != null)
		{
			petNum = direct.num;
		}
		
		mLblHaveNum.text = "[01fd30]" + petNum;
		mLblHaveNum.MakePixelPerfect();	
	}
}
