/*
 * Popup that lists group war rankings in one list, switching between player rows and family rows.
 * Start asks for the player ranking, and each tab button sends a new request. The matching
 * observer swaps the row prefab and the data together, so the rows fit the ranking kind. Closing
 * destroys the popup and then calls OnClose so the owner can clear its popup flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GroupWarRank : UIScriptBehaviour
{
	public VoidEventHandler OnClose;

	private UIListContent mContent;

	private GroupWarModel mModel;

	protected override void Start()
	{
		mContent = UnityHelper.Get<UIListContent>(transform, "Center/ScrollView/ListContent");

		UIButton player = UnityHelper.GetButton(transform, "Center/Player");
		UIButton family = UnityHelper.GetButton(transform, "Center/Family");
		UIButton close = UnityHelper.GetButton(transform, "Center/Close");

		EventDelegate.Add(player.onClick, OnClickPlayer);
		EventDelegate.Add(family.onClick, OnClickFamily);
		EventDelegate.Add(close.onClick, OnClickClose);

		mModel = ModelManager.GetModel<GroupWarModel>();
		mModel.AddObserver("GetPlayerRankSucceed", OnGetPlayerRankSucceed);
		mModel.AddObserver("GetFamilyRankSucceed", OnGetFamilyRankSucceed);

		mModel.DoGetPlayerRank();

		base.Start();
	}

	private void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver("GetPlayerRankSucceed", OnGetPlayerRankSucceed);
			mModel.RemoveObserver("GetFamilyRankSucceed", OnGetFamilyRankSucceed);
			mModel = null;
		}
	}

	private void OnGetPlayerRankSucceed(object data)
	{
		// Each reply replaces the whole list; the renderer is set before the data, so the new rows
		// use the matching prefab.
		ListCollection collection = new ListCollection(data as ICollection);
		mContent.ItemRenderer = AssetManager.LoadAtModule("GroupWarPlayerRankRender", "GroupWar");
		mContent.DataProvider = collection;
	}

	private void OnGetFamilyRankSucceed(object data)
	{
		ListCollection collection = new ListCollection(data as ICollection);
		mContent.ItemRenderer = AssetManager.LoadAtModule("GroupWarFamilyRankRender", "GroupWar");
		mContent.DataProvider = collection;
	}

	private void OnClickPlayer()
	{
		mModel.DoGetPlayerRank();
	}

	private void OnClickFamily()
	{
		mModel.DoGetFamilyRank();
	}

	private void OnClickClose()
	{
		// DestroyImmediate runs OnDestroy, which unhooks both observers, before the owner's
		// callback fires.
		DestroyImmediate(gameObject);
		if (OnClose != null)
		{
			OnClose();
		}
	}
}
