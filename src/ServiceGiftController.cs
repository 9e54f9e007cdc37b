/*
 * Builds a two-tab daily reward popup on a cloned LevelGift prefab, reusing the inherited panel
 * and list fields after destroying the clone's own controller. The normal tab asks the model for
 * new-server login rewards and the special tab asks for luxury rewards. Replies arrive as named
 * observer events, and CommitData turns the returned ServiceGiftVO list into list rows. While type
 * is still 0, replies also fill mAllLst, which drives the two tab red dots and, through CheckFlag,
 * the city icon state. Claim replies set flag 1 on the matching row and mAllLst entry, then
 * refresh the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ServiceGiftController : LevelGiftController
{
	private ServiceGiftModel mServiceGiftModel;
	/// <summary>
	/// The list most recently handed to CommitData; it is replaced by every info reply that is
	/// displayed.
	/// </summary>
	private List<ServiceGiftVO> mData;
	private UILabel mLblDesc;
	private UIButton mBtnNormal;
	private UISprite mNormalRedDot;
	private UIButton mBtnSpecial;
	private UISprite mSpecialRedDot;
	private Transform mNTittle;
	/// <summary>
	/// Starts at 0 and becomes 1 the first time the special tab opens; nothing sets it back, so
	/// only the first normal-tab visit collects both lists into mAllLst.
	/// </summary>
	private int type;
	/// <summary>
	/// Entries from both reward lists, tagged by the model with type 1 (new server) or 2 (luxury);
	/// OnSetRedDot and CheckFlag scan it, and the award handlers set flag 1 on the entry matching
	/// type and day.
	/// </summary>
	private List<ServiceGiftVO> mAllLst;

	protected override void Start()
	{
		// The clone's LevelGiftController is destroyed so only this controller drives the
		// hierarchy; InitView runs on the clone before the layout code below reads mPnlReward.
		GameObject prefab = AssetManager.LoadAtModule("LevelGiftModule", "LevelGift");
        GameObject res = Instantiate(prefab) as GameObject;
        res.transform.parent = gameObject.transform;
        res.transform.localPosition = Vector3.zero;
        res.transform.localScale = Vector3.one;
        Destroy(res.GetComponent<LevelGiftController>());
		mServiceGiftModel = ModelManager.GetModel<ServiceGiftModel>();
		// These event names must match the strings the model notifies with and the ones removed in
		// OnDestroy.
		mServiceGiftModel.AddObserver("NewServerInfoResult", OnNewServerInfoResult);
		mServiceGiftModel.AddObserver("NewServerAwardResult", OnNewServerAwardResult);
		mServiceGiftModel.AddObserver("LuxuryAwardResult", OnLuxuryAwardResult);
		mServiceGiftModel.AddObserver("LuxuryInfoResult", OnLuxuryInfoResult);
		InitView(res.transform);

		UISprite mSprite = UnityHelper.GetSprite(res,"Popup/Sprite");
		// The background loses 80 units of height and moves down 50, in step with the 80-unit cut
		// to the reward panel's clip region below.
		mSprite.height -= 80;
		mSprite.transform.localPosition = new Vector3(0, mSprite.transform.localPosition.y - 50);

		Vector4 vector4 = mPnlReward.baseClipRegion;
		// Setting y to -w/2 keeps the region's top edge at the panel origin: a 600-high panel
		// gives w 520 and y -260, so the region spans 0 to -520.
		vector4.w = mPnlReward.height - 80f;
		vector4.y = -vector4.w / 2;
		mPnlReward.baseClipRegion = vector4;

		mPnlReward.transform.localPosition = new Vector3(0, mPnlReward.transform.localPosition.y - 90 , 0);


		Transform mTranPop =  UnityHelper.Get<Transform>(res, "Popup");
		mNTittle = UnityHelper.Get<Transform>(res, "Popup/Tittle");
		mNTittle.gameObject.SetActive(false);

		// The label and both tab buttons come from this object's own hierarchy and are reparented
		// under the clone's Popup so they sit inside the popup.
		mLblDesc= UnityHelper.GetLabel(this.transform,"Label");
		mLblDesc.transform.parent = mTranPop;
		mLblDesc.text = "每天儲值30NT$或以上，即可領取豪華獎勵";
		mLblDesc.MakePixelPerfect();
		mLblDesc.transform.localPosition = new Vector3(0, 260);

		
		mBtnNormal = UnityHelper.GetButton(this.transform, "BtnNormal");
		mBtnNormal.transform.parent = mTranPop;
		mBtnNormal.transform.localPosition = new Vector3(-150, 315);
		EventDelegate.Add(mBtnNormal.onClick, OnClickNormal);

		mBtnSpecial = UnityHelper.GetButton(this.transform, "BtnSpecial");
		mBtnSpecial.transform.parent = mTranPop;
		mBtnSpecial.transform.localPosition = new Vector3(150, 315);
		EventDelegate.Add(mBtnSpecial.onClick, OnClickSpecial);

		mListContent = mPnlReward.GetComponentInChildren<UIListContent>();
		// Normal-tab renderer; OnClickNormal and OnClickSpecial swap renderers each time the tab
		// changes.
		mListContent.ItemRenderer = AssetManager.LoadAtModule("ServiceGiftItemRenderer", "ServiceGift");
		mListContent.itemSize = 200;
		mListContent.childrenCount = 6;
		mListContent.eventHandler = OnClickReward;

		// Red dots stay hidden until OnSetRedDot finds an mAllLst entry with flag 2.
		mNormalRedDot = UnityHelper.GetSprite(mBtnNormal, "Sprite");
		mNormalRedDot.gameObject.SetActive(false);
		mSpecialRedDot = UnityHelper.GetSprite(mBtnSpecial, "Sprite");
		mSpecialRedDot.gameObject.SetActive(false);

		type = 0;
		// With type still 0, this sends both info requests, so mAllLst collects both lists for the
		// red dots.
		OnClickNormal();
		mListCollection = new ListCollection();
		mAllLst = new List<ServiceGiftVO>();
		
	}


	private void OnClickNormal()
	{
		mLblDesc.text = "每天登入即可領取相應登入天數的獎勵";
		mLblDesc.MakePixelPerfect();
		mBtnSpecial.isEnabled = true;
		// Disabling the active tab's button and enabling the other means only the inactive tab can
		// be clicked.
		mBtnNormal.isEnabled = false;
		mListContent.ResetPosition();
		mListContent.ItemRenderer = AssetManager.LoadAtModule("ServiceGiftItemRenderer", "ServiceGift");
		// The reply reaches OnNewServerInfoResult, which shows it whatever type is.
		mServiceGiftModel.DoNewServerInfoRequest();
		//make sure the normal award's red dot
		if (type == 0)
		{
			mServiceGiftModel.DoLuxuryInfoRequest();
		}
	}

	private void OnClickSpecial()
	{
		//for send requst to juage
		type = 1;
		mLblDesc.text = "每天儲值[ff0000]30NT$或以上[-]，即可領取豪華獎勵";
		mLblDesc.MakePixelPerfect();
		mBtnNormal.isEnabled = true;
		mBtnSpecial.isEnabled = false;
		mListContent.ResetPosition();
		// Luxury rows use a different renderer; OnClickReward handles its "clickNewReward" event.
		mListContent.ItemRenderer = AssetManager.LoadAtModule("NewServiceGiftItemRenderer", "ServiceGift");

		mServiceGiftModel.DoLuxuryInfoRequest();
	}
	#region New request
	/// <summary>
	/// With type 1 the luxury list is shown; with type 0 it is only added to mAllLst. The red dots
	/// are refreshed in both cases.
	/// </summary>
	private void OnLuxuryInfoResult(object data)
	{
		if (type == 1)
		{
			this.mData = (List<ServiceGiftVO>)data;
			CommitData();
		}
		else
		{
			List<ServiceGiftVO> mTemlst = (List<ServiceGiftVO>)data;
			for (int i = 0; i < mTemlst.Count; i++)
			{
				mAllLst.Add(mTemlst[i]);
			}
		}
		OnSetRedDot();
	}

	private void OnSetRedDot()
	{
		// Both dots are cleared first, so a dot stays on only while some entry still has flag 2.
		mNormalRedDot.gameObject.SetActive(false);
		mSpecialRedDot.gameObject.SetActive(false);

		for (int i = 0; i < mAllLst.Count; i++)
		{
			if (mAllLst[i].flag == 2)
			{
				if (mAllLst[i].type == 1)
				{
					mNormalRedDot.gameObject.SetActive(true);
				}
				if (mAllLst[i].type == 2)
				{
					mSpecialRedDot.gameObject.SetActive(true);
				}
			}
		}
	}

	private void OnLuxuryAwardResult(object data)
	{
		// data is the claimed day; each row whose val equals it gets flag 1 and is redrawn.
		for (int i = 0; i < mListCollection.Count; i++)
		{
			ASObject aso = mListCollection[i] as ASObject;
			if ((int)aso["val"] == (int)data)
			{
                aso["flag"] = 1;
				mListContent.DataProvider.UpdateItem(aso);
			}

			#region 提示
			// This inner scan runs for every row, matched or not, and marks mAllLst entries that
			// share a row's type and the claimed day.
			for (int j = 0; j < mAllLst.Count; j++)
			{
				if ((int)aso["type"] == mAllLst[j].type && (int)data == mAllLst[j].day)
				{
					mAllLst[j].flag = 1;
				}
			}
			#endregion

		}
		CheckFlag();
	}
	#endregion

	#region 
	protected override void OnDestroy()
	{
		base.OnDestroy();

		// mServiceGiftModel is set only in Start, so the guard covers destruction before Start
		// ran.
		if (mServiceGiftModel != null)
		{
			mServiceGiftModel.RemoveObserver("NewServerInfoResult", OnNewServerInfoResult);
			mServiceGiftModel.RemoveObserver("NewServerAwardResult", OnNewServerAwardResult);
			mServiceGiftModel.RemoveObserver("LuxuryAwardResult", OnLuxuryAwardResult);
			mServiceGiftModel.RemoveObserver("LuxuryInfoResult", OnLuxuryInfoResult);
			mServiceGiftModel = null;
		}
	}

	protected override void OnClickClose()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// The type parameter hides the type field here, so these checks compare event names, not the
	/// tab state.
	/// </summary>
	protected override void OnClickReward(string type, object data)
	{
		if (type == "clickReward")
		{
			ASObject aso = (ASObject)data;
			ASObject mAso = new ASObject();
			// The model reads this day key back from the request when the reply arrives and uses
			// it to index Rewards.
			mAso["day"] = aso["val"];
			mServiceGiftModel.DoNewServerAwardRequest(mAso);
		}
		if (type == "clickNewReward")
		{
			//3代表儲值購買
			ASObject mAso = (ASObject)data;
			// A flag 3 row opens the recharge popup and hides this module instead of sending a
			// claim.
			if ((int)mAso["flag"] == 3)
			{
				RechargePopup.Show(1, null);
				ModuleManager.Hide(gameObject, true);
				return;
			}
			ASObject mBao = new ASObject();
			mBao["day"] = mAso["val"];
			mServiceGiftModel.DoLuxuryAwardRequest(mBao);
		}

	}

	private void OnClickRecharge(object sender)
	{
		OnClickSpecial();
	}

	/// <summary>
	/// Unlike the luxury handler, mAllLst is updated only inside a matched row.
	/// </summary>
	private void OnNewServerAwardResult(object data)
	{
		for (int i = 0; i < mListCollection.Count; i++)
		{
			ASObject aso = mListCollection[i] as ASObject;
			if ((int)aso["val"] == (int)data)
			{
                aso["flag"] = 1;
				mListContent.DataProvider.UpdateItem(aso);
				#region 提示

					for (int j = 0; j < mAllLst.Count; j++)
					{
						if ((int)aso["type"] == mAllLst[j].type && (int)data == mAllLst[j].day)
						{
							mAllLst[j].flag = 1;
						}
					}
				#endregion
			}
		}

		CheckFlag();
	}


	private void OnNewServerInfoResult(object obj)
	{
		if (type == 0)
		{
			// Only while type is 0 does the list also go into mAllLst, so later visits to the
			// normal tab add no duplicates.
			List<ServiceGiftVO> mTemlst = (List<ServiceGiftVO>)obj;
			for (int i = 0; i < mTemlst.Count; i++)
			{
				mAllLst.Add(mTemlst[i]);
			}
		}
					
		#region TextChange
		this.mData = (List<ServiceGiftVO>)obj;
		CommitData();
		#endregion	
	}

	/// <summary>
	/// Row i and mRewards[i] come from the same mData entry, and the model reads Rewards[day - 1]
	/// on a claim, so row i must hold day i + 1: claiming day 3 shows Rewards[2].
	/// </summary>
	protected override void CommitData()
	{
		if (mData != null)
		{
			// Clearing the shared collection drops the previous tab's rows before the new ones are
			// added.
			mListCollection.Clear();
			List<List<ResourceValue>> mRewards = new List<List<ResourceValue>>();
			for (int i = 0; i < mData.Count; i++)
			{
				ASObject aso = new ASObject();
				aso["val"] = mData[i].day;
				aso["round"] = "登入第" + mData[i].day + "天";
                aso["type"] = mData[i].type; 
				ArrayList mList = new ArrayList();
				List<ResourceValue> mReward = new List<ResourceValue>();
				for (int j = 0; j < mData[i].award.Count; j++)
				{
					// Awards with bid 9 get ctype "resource" before ToValue converts them; the
					// change is made on the award object itself, so it persists into later
					// commits.
					if (mData[i].award[j].bid == 9)
					{
						mData[i].award[j].ctype = "resource";
					}
					mList.Add(mData[i].award[j].ToValue());
					mReward.Add(mData[i].award[j]);
				}
				aso["rewardList"] = mList;
				// GetListFlag reads this flag to choose the row to scroll to, and the award
				// handlers overwrite it with 1.
				aso["flag"] = mData[i].flag;
				mListCollection.Add(aso);
				mRewards.Add(mReward);
			}
			mListContent.DataProvider = mListCollection;
			// The model keeps this list for the award replies, replacing the one from the other
			// tab.
			mServiceGiftModel.Rewards = mRewards;
			GetListFlag();
		}
	}
	#endregion

	#region MyRegion
	//only fot 消除小图标
	private void CheckFlag()
	{
		// If any entry still has flag 2, the method returns after refreshing the dots and leaves
		// the city state alone. Otherwise it clears the ServiceGift flag and hides the icon only
		// when every entry has flag 1. With 7 entries, five at 1 and two at 0, the flag clears but
		// the icon stays; an empty mAllLst hides it.
		OnSetRedDot();
		int count = 0;
		for (int i = 0; i < mAllLst.Count; i++)
		{
			if (mAllLst[i].flag == 2)
			{
				return; 
			}
			if(mAllLst[i].flag==1)
			{
				count++;
			}
		}
		CityModel mCityModel = ModelManager.GetModel<CityModel>();
		mCityModel.UpdateFlag("ServiceGift", false, 0);
		if (count == mAllLst.Count)
		{
			mCityModel.UpdateVisible("ServiceGift",false);
		}
	}
	#endregion

	#region ListPos
	//get flag for sorting the next item's position
	protected override void GetListFlag()
	{
		// Scrolls to the first row whose flag is 2 or 3; when no row has either flag, the position
		// is left as it is.
		for (int i = 0; i < mListCollection.Count; i++)
		{
			if ((int)(mListCollection[i] as ASObject)["flag"] == 2)
			{
				SetListPos(mListCollection, i);
				break;
			}
			if ((int)(mListCollection[i] as ASObject)["flag"] == 3)
			{
				SetListPos(mListCollection, i);
				break;
			}
		}
	}
	#endregion

	#region Nicecode

	//create text for new award 
	private void CreateDesc(int i)
	{
		// Ranges: 2 or less, 3 to 7, and 8 to 30. Above 30 the text is left unchanged, but
		// MakePixelPerfect still runs.
		if (i <= 2)
		{
			mLblDesc.text = "[651f01]登入第[009900]二[651f01]天，就送極品5星夥伴[D98200]“齊天大聖”";
		}
		if (i <= 7 && i > 2)
		{
			mLblDesc.text = "[651f01]登入第[009900]七[651f01]天，就送極品5星夥伴[D98200]“朱雀”";
		}
		if (i <= 30 && i > 7)
		{
			mLblDesc.text = "[651f01]登入第[009900]三十[651f01]天，就送極品5星法寶[D98200]“芭蕉扇”";
		}
		mLblDesc.MakePixelPerfect();
	}


	#endregion

	}
