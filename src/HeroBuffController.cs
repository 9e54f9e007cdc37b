/*
 * Screen listing every DaoHeng hero, with a summary of the stat bonuses from heroes that are both
 * owned and activated. CommitData runs three steps in a fixed order. CreateData rebuilds the hero
 * list from GlobalModel and parses each hero's list_attribute into buff text, costs and six stat
 * totals. CreatSumBuff turns those totals into six label rows and a progress bar, and CreatHero
 * binds the rebuilt list to the scrolling grid. Grid clicks open the embedded HeroBuffAlert or a
 * drop search; when DaoHengModel reports ActivateHeroResult, the selected hero is marked active
 * and the summary is rebuilt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class HeroBuffController : UIScriptBehaviour
{
	/// <summary>
	/// Running totals for attribute ids 1, 2, 6, 7, 32 and 34, summed by CreateData from owned and
	/// activated heroes only.
	/// </summary>
	protected int HP;
	protected int AT;
	protected int DF;
	protected int MDF;
	protected int FAT;
	protected int FDF;
	
	protected UIListLayoutTiled mGrid;
	private UILabel mLblNum;
	private UISprite mProgressNum;
	private UIGrid mGridLbl;
	private List<GameObject> mLblGame;

	private UILabel mLblDesc;
	private UIPanel mHeroPanel;
	
	private DaoHengModel mDaoHengModel;
	private DaoHengHeroValue DaoHengData;
	private UILabel mLblHave;
	protected UILabel mLblHaveNum;
	
	/// <summary>
	/// Six parallel slots in that same attribute order: mArrStr holds each display name, and
	/// mArrStrNum holds the coloured total.
	/// </summary>
	protected string[] mArrStr;
	protected string[] mArrStrNum;
	/// <summary>
	/// mValNum counts owned and activated heroes and mSumNum counts all heroes; together they drive
	/// the completion label and the bar.
	/// </summary>
	protected int mValNum;
	protected int mSumNum;
	
	protected HeroBuffAlert mHeroBuffAlert;
	protected GameObject mChartDropSearchController;
	protected ListCollection mListCollection;
	protected BoxCollider mBox;
	protected UIWidget mWidget;

	protected override void Start()
	{
		mDaoHengModel 					= ModelManager.GetModel<DaoHengModel>();
		// Removed again in OnDestroy, so the handler is not called after this screen is gone.
		mDaoHengModel.AddObserver("ActivateHeroResult", OnActivateHeroResult);
		
		Init();
		
		base.Start();
	}
	
	protected virtual void Init()
	{
		mGrid 							= UnityHelper.Get<UIListLayoutTiled>(transform, "HeroPanel/Grid");
		mGrid.ItemRenderer 				= AssetManager.LoadAtModule("HeroBuffItemRenderer", "HeroBuff");
		mGrid.EventHandler 				= OnClickActive;
		
		mHeroPanel						= UnityHelper.Get<UIPanel>(transform, "HeroPanel");
		Vector4 baseRegion 				= mHeroPanel.baseClipRegion;
		// The clip height is RealHeight minus 416 + 128 + 60 = 604. For a RealHeight of 1136 that
		// gives 532, and y = -266 puts the centre half a height below the origin, so the region
		// extends downward.
		baseRegion.w 					= Config.RealHeight - 416 - 128 - 60;
		baseRegion.y 					= -baseRegion.w / 2;
		mHeroPanel.baseClipRegion 		= baseRegion;
		
		mLblDesc						= UnityHelper.GetLabel(transform, "SumPanel/LabelDesc");
		mLblDesc.text 					= "所有上陣夥伴將永久加成";
		mLblDesc.MakePixelPerfect();
		mLblGame 						= new List<GameObject>();
		mLblHave						= UnityHelper.GetLabel(transform, "Border/LabelDesc");
		mLblHave.text 					= "[01fd30]擁有" + XmlModel.Get<XmlItemDirect>(12093).name + ":";
		mLblHave.MakePixelPerfect();
		mLblHaveNum						= UnityHelper.GetLabel(transform, "Border/LabelDesc/Icon/Label");
		mLblHaveNum.text				= string.Empty;
		mLblHaveNum.MakePixelPerfect();
		
		mHeroBuffAlert 					= UnityHelper.Get<HeroBuffAlert>(transform, "Alert");
		// The alert starts hidden and is shown only by OnClickActive.
		mHeroBuffAlert.gameObject.SetActive(false);
		
		mChartDropSearchController				= UnityHelper.GetObject(transform, "DropSearchCanvas");
		mChartDropSearchController.gameObject.SetActive(false);
		
		mLblNum							= UnityHelper.GetLabel(transform, "SumPanel/LabelNum");
		mProgressNum					= UnityHelper.GetSprite(mLblNum, "ProgressBg/Progress");
		
		mGridLbl 						= UnityHelper.Get<UIGrid>(transform, "SumPanel/Grid");
		
		mBox 							= UnityHelper.Get<BoxCollider>(transform, "HeroPanel/Box");
		mWidget 						= mBox.GetComponent<UIWidget>();
	}
	
	private void OnDestroy()
	{
		if (mDaoHengModel != null)
		{
			mDaoHengModel.RemoveObserver("ActivateHeroResult", OnActivateHeroResult);
			mDaoHengModel 				= null;
		}
	}
	
	private void OnActivateHeroResult(object data)
	{
		mHeroBuffAlert.gameObject.SetActive(false);
		
		GlobalModel model 				= ModelManager.GetModel<GlobalModel>();
		// Relies on DaoHengData having been set by the CLICK_HERO click that opened the alert.
		model.GetDaohengHeroByID(DaoHengData.hero_id).activate = 1;
		// Drops cached lineup attributes so they are recomputed with the new bonus.
		HeroHelper.InvalidateLineupHeroAttrbuteCache();
		
		// CreateData must run before CreatSumBuff, which reads the arrays and counts that
		// CreateData fills.
		CreateData();
		CreatSumBuff();
		// The grid's collection built by CreatHero is kept here; only the entry whose hero_id
		// matches is passed to UpdateItem, carrying DaoHengData.
		for (int i = 0; i < mListCollection.Count; i++)
		{
			DaoHengHeroValue data1 = (DaoHengHeroValue)mListCollection[i];
			if (data1.hero_id == DaoHengData.hero_id)
			{
				data1 					= DaoHengData;
				mGrid.DataProvider.UpdateItem(data1);
			}
		}
	}
	
	protected virtual void CreatSumBuff()
	{
		// Label rows from the previous build are destroyed first, so repeated calls do not stack
		// duplicates.
		for (int i = 0; i < mLblGame.Count; i++)
		{
			Destroy(mLblGame[i].gameObject);
		}
		mLblGame.Clear();
		
		// Always six rows, one per slot. A slot whose attribute no hero has keeps a null name.
		for (int i = 0; i < 6; i++)
		{
			ASObject data 				= new ASObject();
			data["val"]					= mArrStr[i];
			data["num"]					= mArrStrNum[i];
			
			GameObject prefab			= AssetManager.LoadAtModule("HeroBuffLabelItemRenderer", "HeroBuff");
 			GameObject go				= Instantiate(prefab) as GameObject;
			go.transform.parent			= mGridLbl.transform;
			go.transform.localScale		= Vector3.one;
			go.transform.localPosition 	= Vector2.zero;
			HeroBuffLabelItemRenderer ren = go.GetComponent<HeroBuffLabelItemRenderer>();
			ren.Data					= data;
			mLblGame.Add(go);
		}
		
		// Asks UIGrid to lay out the newly parented children.
		mGridLbl.repositionNow			= true;
		
		mLblNum.text					= "完成度" + mValNum + "/" + mSumNum;
		mLblNum.MakePixelPerfect();
		
		// Uses integer arithmetic: 3 of 12 activated gives 600 * 3 / 12 - 30 = 120 pixels.
		mProgressNum.width				= 600 * mValNum / mSumNum - 30;
		mProgressNum.MakePixelPerfect();
		
		// With nothing activated the formula gives -30, so the bar is hidden instead.
		if (mValNum == 0) 
		{
			mProgressNum.gameObject.SetActive(false);
		}
		else
		{
			mProgressNum.gameObject.SetActive(true);
		}
	}
	
	protected virtual void CreatHero()
	{
		if (mData != null)
		{
			if (mData is List<DaoHengHeroValue>) 
			{
				List<DaoHengHeroValue> datas = (List<DaoHengHeroValue>)mData;
				// In this class CreateData has already replaced mData with a
				// List<DaoHengHeroValue>, so this branch applies; the CollectInfoVO branch serves
				// subclasses that supply such a list.
				mListCollection			= new ListCollection(datas);
			}
			if (mData is List<CollectInfoVO>)
			{
				List<CollectInfoVO> datas	= (List<CollectInfoVO>)mData;
				mListCollection				= new ListCollection(datas);
			}
			
			mGrid.DataProvider				= mListCollection;
			
			SpringPanel.Begin(mHeroPanel.gameObject, new Vector3(0, -185), 35);
		}
	}
	
	protected override void CommitData()
	{
		CreateData();
		CreatSumBuff();
		CreatHero();
	}
	
	protected virtual void OnClickActive(string type, object data)
	{
		if (type == HeroBuffItemRenderer.CLICK_HERO)
		{
			// Kept so OnActivateHeroResult knows which hero to mark once ActivateHeroResult
			// arrives.
			DaoHengData 				= (DaoHengHeroValue)data;
			mHeroBuffAlert.gameObject.SetActive(true);
			mHeroBuffAlert.Data 		= DaoHengData;
			
		}
		
		if (type == "DropSearch")
		{
			ChartVO chart 					= new ChartVO();
			// The drop search entry is looked up by hero_id, so a DropSearch event must carry a
			// DaoHengHeroValue.
			chart.dropSearch 				= XmlModel.Get<XmlDropSearch>(((DaoHengHeroValue)data).hero_id);
			ChartDropSearchController.Show(chart.dropSearch.id);
		}
	}
	
	protected virtual void CreateData()
	{
		GlobalModel globalModel 				= ModelManager.GetModel<GlobalModel>();
		// The list is new, but need_num, sliver and buff are written below onto the element
		// objects it holds, not onto copies made here.
		List<DaoHengHeroValue> datas 			= new List<DaoHengHeroValue>(globalModel.DaohengHeroes);
		
		mArrStr 								= new string[6];
		mArrStrNum 								= new string[6];
		
		mSumNum 								= datas.Count;
		mValNum 								= 0;
		
		HP 										= 0;
		AT 										= 0;
		DF 										= 0;
		MDF 									= 0;
		FAT 									= 0;
		FDF 									= 0;
		
		// The box is one 220-pixel row per five heroes, rounded up. For example, 12 heroes give 3
		// rows: a 640 by 660 box centred at y = -330, so it hangs below its origin, and the widget
		// height follows.
		mBox.size								= new Vector2((float)640, (float)Mathf.CeilToInt(mSumNum / 5f) * 220);
		mBox.center								= new Vector2(0, -mBox.size.y / 2);
		mWidget.height							= (int)mBox.size.y;
		
		for (int i = 0; i < datas.Count; ++i)
		{
			DaoHengHeroValue data 				= datas[i];
			XmlHero xmlData 					= XmlModel.Get<XmlHero>(data.hero_id);
			// Split on ':' into an attribute part "id,value" and up to two cost parts. In each
			// cost part the second field is checked against an id and the third is the amount. For
			// example, "1,500:x,12093,3:x,99901,2000" gives attribute 1 with value 500, need_num 3
			// and sliver 2000.
			string[] nums 						= xmlData.list_attribute.Split(new char[]{':'});
			if (nums.Length > 1)
			{
				string[] num1 					= nums[1].Split(new char[]{','});
				// A cost is stored only when its id matches; otherwise need_num or sliver keeps
				// its earlier value.
				if (int.Parse(num1[1]) == 12093)
				{
					int need_num 				= int.Parse(num1[2]);
					datas[i].need_num 			= need_num;					
				}
				
				string[] num2 					= nums[2].Split(new char[]{','});
				if (int.Parse(num2[1]) == 99901)
				{
					int sliver 					= int.Parse(num2[2]);
					datas[i].sliver 			= sliver;					
				}
			}

			string[] sumNums	 				= nums[0].Split(new char[]{','});	
			XmlNumericBaseCell nCell 			= XmlModel.Get<XmlNumericBaseCell>(int.Parse(sumNums[0]));
			string str 							= string.Empty;
			// num_type 1 shows the plain value, 2 appends a percent sign, and any other type
			// leaves the value text empty.
			if (nCell.num_type == 1)
			{
				str 							= int.Parse(sumNums[1]).ToString();
			}
			else if (nCell.num_type == 2)
			{
				str 							= int.Parse(sumNums[1]) + "%";
			}
			
			if (nCell.id == 1)
			{
				mArrStr[0] 						= nCell.display_st + ": ";
			}
			if (nCell.id == 2)
			{
				mArrStr[1] 						= nCell.display_st + ": ";
			}
			if (nCell.id == 6)
			{
				mArrStr[2] 						= nCell.display_st + ": ";
			}
			if (nCell.id == 7)
			{
				mArrStr[3] 						= nCell.display_st + ": ";
			}
			if (nCell.id == 32)
			{
				mArrStr[4] 						= nCell.display_st + ": ";
			}
			if (nCell.id == 34)
			{
				mArrStr[5] 						= nCell.display_st + ": ";
			}
			
			// Only heroes both owned and activated add to the completion count and the totals;
			// every hero still gets its buff text below.
			if (data.is_have == 1 && data.activate == 1) 
			{
				mValNum 						= mValNum + 1;
				if (nCell.id == 1)
				{
					HP 							= HP + int.Parse(sumNums[1]);
				}
				if (nCell.id == 2)
				{
					AT 							= AT + int.Parse(sumNums[1]);
				}
				if (nCell.id == 6)
				{
					DF 							= DF + int.Parse(sumNums[1]);
				}
				if (nCell.id == 7)
				{
					MDF 						= MDF + int.Parse(sumNums[1]);
				}
				if (nCell.id == 32)
				{
					FAT 						= FAT + int.Parse(sumNums[1]);
				}
				if (nCell.id == 34)
				{
					FDF 						= FDF + int.Parse(sumNums[1]);
				}
			}
			data.buff 							= nCell.display + "+" + str;
		}
		
		mArrStrNum[0]							= "[00ff00]+" + HP.ToString();
		mArrStrNum[1]							= "[00ff00]+" + AT.ToString();
		mArrStrNum[2]							= "[00ff00]+" + DF.ToString();
		mArrStrNum[3]							= "[00ff00]+" + MDF.ToString();
		mArrStrNum[4]							= "[00ff00]+" + FAT.ToString();
		mArrStrNum[5]							= "[00ff00]+" + FDF.ToString();
		
		// mData now holds the rebuilt list, which CreatHero binds to the grid.
		mData 									= datas;
		
		int sliverNum							= 0;
		// Shows the owned count of direct item 12093, or 0 when GlobalModel has no entry for it.
		DirectValue direct						= globalModel.GetDirectByID(12093);
		if (direct != null)
		{
			sliverNum							= direct.num;
		}
		
		mLblHaveNum.text 						= "[01fd30]" + sliverNum;
		mLblHaveNum.MakePixelPerfect();
	}
}
