/*
 * Shows one page of family entries in a grid. Start creates nine mountain renderers once, and
 * CommitData shows the first entries of a list and hides the remaining renderers.
 */
using UnityEngine;

using System.Collections.Generic;

public class UIGrabPageItemRenderer : UIItemRenderer
{
	private UIGrid mGrid;
	private List<UIMountainsItemRenderer> mRenderList;

	protected override void Start()
	{

		mGrid = UnityHelper.Get<UIGrid>(transform, "Grid");


		mRenderList = new List<UIMountainsItemRenderer>();
		GameObject prefab = AssetManager.LoadAtModule("MountainsItemRenderer", "GrabPearl");
		// The page holds exactly nine slots; list entries past the ninth are not shown.
		for (int i = 0; i < 9; i++)
		{
			GameObject render = Instantiate(prefab) as GameObject;
			render.transform.parent = mGrid.transform;
			render.transform.localScale = Vector3.one;
			render.transform.localPosition = Vector3.zero;
			UIMountainsItemRenderer item = render.GetComponent<UIMountainsItemRenderer>();
			item.eventHandler = Event;
			mRenderList.Add(item);
		}

		base.Start();
	}
	
	
	protected override void CommitData()
	{
		if (mData != null)
		{
			List<FamilyDragonInfValue> list = mData as List<FamilyDragonInfValue>;
			// Renderers with no matching entry are hidden rather than destroyed, so the same nine
			// are reused for every page.
			for (int i = 0; i < mRenderList.Count; i++)
			{
				if (list.Count > i)
				{
					mRenderList[i].gameObject.SetActive(true);
					mRenderList[i].Data = list[i];
				}
				else
				{
					mRenderList[i].gameObject.SetActive(false);
				}
			}

			mGrid.repositionNow = true;
		}
	}
	
	private void Event(string type, object data)
	{
		// Only "Open_snatch_win" is passed up to this page's own handler with its data; any other
		// event type is dropped here.
		switch (type)
		{
			case "Open_snatch_win":
				eventHandler("Open_snatch_win", data);
				break;
		}
	}
}
