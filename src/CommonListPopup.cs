/*
 * Shows a scrolling list whose rows use a renderer prefab named by the caller, and reports the
 * chosen row through a handler. The first Show creates the popup under the given parent and stores
 * the data, renderer names, title and handler. Later calls, while mInstance is set, keep those
 * settings and only call InvalidNow. Start must run after these fields are filled, since InitView
 * loads the renderer and sets the title from them. Choosing a row passes its type and data to the
 * handler, then destroys the popup.
 */
using UnityEngine;

public class CommonListPopup : UIAutoCommitBehaviour
{
	private static CommonListPopup mInstance = null;
	private ListCollection mData;

	private string mListItemName;

	private string mListModuleName;

	private string mTitle;

	private UIButton mBack;

	private UIPanel mListPanel;

	private UIListContent mListContent;

	protected TypeEventHandler CloseHandler;

	protected override void Start()
	{
		InitView();
		InitEvent();
		base.Start();
	}

	private void InitView()
	{
		mListPanel = UnityHelper.Get<UIPanel>(transform,"ScrollPanel");
		mListContent = mListPanel.GetComponentInChildren<UIListContent>();
		// The renderer prefab comes from the names given to Show, so they must be set before Start
		// runs.
		mListContent.ItemRenderer = AssetManager.LoadAtModule(mListItemName, mListModuleName);
		mListContent.eventHandler = OnChooseTreasureItemEventHandler;

		mBack = UnityHelper.GetButton(transform, "Top/Back");

		UILabel title = UnityHelper.GetLabel(transform,"Top/TitleBg/Title");
		title.text = mTitle;

		Vector4 baseClipRegion = mListPanel.baseClipRegion;
		// The clip height is the real screen height minus 120, 105 and 36; a height of 1136 gives
		// 875. Setting y to -437.5 places the region's center so it spans from y 0 down to -875.
		baseClipRegion.w = Config.RealHeight - 120 - 105 - 36;
		baseClipRegion.y = -baseClipRegion.w / 2;
		mListPanel.baseClipRegion = baseClipRegion;
	}

	private void InitEvent()
	{
		EventDelegate.Add(mBack.onClick, OnClickBack);
	}

	public static void Show(ListCollection data, TypeEventHandler closeHandler = null,
		Transform parent = null, string listItemName = "", 
		string listModuleName = "", string title = "")
	{
		if (mInstance == null)
		{
			GameObject tmp = AssetManager.LoadAtControls("CommonListPopup");
			GameObject obj = Instantiate(tmp) as GameObject;
			obj.name = "CommonListPopup";
			obj.transform.parent = parent;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			mInstance = obj.GetComponent<CommonListPopup>();
			mInstance.mData = data;
			mInstance.mListItemName = listItemName;
			mInstance.mListModuleName = listModuleName;
			mInstance.mTitle = title;
			mInstance.CloseHandler = closeHandler;
		}
		mInstance.InvalidNow();
	}
	
	protected override void CommitData()
	{
		// Null data leaves the list content unchanged.
		if (mData != null)
			mListContent.DataProvider = mData;
	}

	private void OnClickBack()
	{
		Close();
	}
	
	private void Close()
	{
		// The handler is cleared before the object is destroyed, so it cannot fire again.
		CloseHandler = null;
		Destroy(gameObject);
	}

	private void OnChooseTreasureItemEventHandler(string type, object data)
	{
		if (CloseHandler != null)
		{
			// The handler runs before Close, while the popup and its handler still exist.
			CloseHandler(type, data);
		}
		Close();
	}
}
