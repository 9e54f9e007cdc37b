/*
 * Lists candidate stones for inserting or putting on. CommitData takes a ListCollection, loads the
 * row prefab that matches type and binds the data. The tips and the shop button show only when the
 * list is empty. Row events go straight to onTrigger, and Back asks it to close the popup with
 * ClosePopup.
 */
using UnityEngine;

/// <summary>
/// Stone chooser; type selects the row prefab: Insert uses insert rows and PutOn uses put-on rows.
/// </summary>
public class UIStoneListPopup : UIScriptBehaviour
{
	public enum Type
	{
		Insert,
		PutOn,
	}

	public Type type;

	private UILabel     mTitle;
	private UILabel     mTips;
	private UIButton    mShop;
	private UIListContent  mListContent;

	protected override void Start()
	{
		var scrollView = UnityHelper.Get<UIPanel>(transform, "ScrollView");
		var region = scrollView.baseClipRegion;

		region.w = Config.RealHeight - 296;
		region.y = -region.w / 2;
		scrollView.baseClipRegion = region;

		mTitle  = UnityHelper.GetLabel(transform, "Top/Title");
		mTips   = UnityHelper.GetLabel(transform, "Tips");
		mShop   = UnityHelper.GetButton(transform, "Shop");

		mListContent = UnityHelper.Get<UIListContent>(scrollView, "ListContent");
		// onTrigger is copied here, so it must be set before Start runs for row events to reach
		// it.
		mListContent.eventHandler = onTrigger;

		var btnBack = UnityHelper.GetButton(transform, "Top/Back");

		EventDelegate.Add(btnBack.onClick, OnClickBack);
		EventDelegate.Add(mShop.onClick, OnClickShop);

		base.Start();
	}

	protected override void CommitData()
	{
		// Anything other than a ListCollection leaves the view unchanged.
		var data = mData as ListCollection;

		if (data == null)
		{
			return;
		}

		if (type == Type.Insert)
		{
			var prefab = AssetManager.LoadAtModule("StoneInsertRender", "Stone");
			mListContent.ItemRenderer = prefab;
			mListContent.DataProvider = data;
			mTips.gameObject.SetActive(data.Count == 0);
			mShop.gameObject.SetActive(data.Count == 0);
			mTitle.text = "選擇符石";
		}
		else if (type == Type.PutOn)
		{
			var prefab = AssetManager.LoadAtModule("StonePutOnRender", "Stone");
			mListContent.ItemRenderer = prefab;
			mListContent.DataProvider = data;

			mTips.gameObject.SetActive(data.Count == 0);
			mShop.gameObject.SetActive(data.Count == 0);

			mTitle.text = "選擇符石";
		}
	}

	private void OnClickShop()
	{
		var model = ModelManager.GetModel<ExploreModel>();
		// Sets the explore screen's open type before showing the Explore module.
		model.OpenType = 1;
		ModuleManager.Show("Explore");
	}

	private void OnClickBack()
	{
		if (onTrigger != null)
		{
			onTrigger("ClosePopup", null);
		}
	}
}
