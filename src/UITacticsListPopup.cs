/*
 * Full-screen tactics picker. It sizes its scroll clip to the screen, lists TacticsValue rows with
 * UITacticsItemRender and forwards row events and the back button to the public handler. The back
 * button sends "ClosePopup".
 */
using UnityEngine;

public class UITacticsListPopup : UIScriptBehaviour
{
	public TypeEventHandler handler;
	
	private UILabel mTitle;
	
	private UILabel mTips;
	
	private UIListContent mListContent;
	
	protected override void Start()
	{
		UIPanel scrollView = UnityHelper.Get<UIPanel>(transform, "ScrollView");
		
		Vector4 baseRegion = scrollView.baseClipRegion;
		// Clip height is the real height less 296 (360 minus 64), with y at minus half so the top
		// edge sits at the panel origin. For example, a height of 960 gives w 664 and y -332.
		baseRegion.w = Config.RealHeight - 360f + 64f;
		baseRegion.y = - baseRegion.w / 2f;
		scrollView.baseClipRegion = baseRegion;
		
		mTitle = UnityHelper.GetLabel(transform, "Top/Title");
		
		mTips = UnityHelper.GetLabel(transform, "Tips");
		mListContent = UnityHelper.Get<UIListContent>(scrollView, "ListContent");
		// The handler is copied at Start, so it must be set before then to receive row events.
		mListContent.eventHandler = handler;
		
		UIButton triggerButton = UnityHelper.GetButton(transform, "Top/Back");
		EventDelegate.Add(triggerButton.onClick, OnClickBack);
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		ListCollection collection = mData as ListCollection;
		
		if (collection == null)
		{
			return;
		}
		
		// The row renderer is assigned with each data commit, just before the data provider.
		GameObject itemRender = AssetManager.LoadAtModule("TacticsItemRender", "Tactics");
		
		mListContent.ItemRenderer = itemRender;
		mListContent.DataProvider = collection;
		
		mTips.gameObject.SetActive(false);
		mTitle.text = "選擇陣法";
	}
	
	private void OnClickBack()
	{
		if (handler != null)
		{
			handler("ClosePopup", null);
		}
	}
}
