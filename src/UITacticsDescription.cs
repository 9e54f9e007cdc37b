/*
 * Handbook view listing tactics icons from a ListCollection. Item clicks go to the public
 * eventHandler, and the Close button destroys the whole object.
 */
using UnityEngine;

public class UITacticsDescription : UIScriptBehaviour
{
	public TypeEventHandler eventHandler;
	
	private UIListLayoutTiled mLayout;
	
	protected override void Start()
	{
		GameObject itemRender =  AssetManager.LoadAtModule("TacticsIconRender", "Tactics");
		
		mLayout = UnityHelper.Get<UIListLayoutTiled>(transform, "Handbook/ScrollView/Layout");
		mLayout.ItemRenderer = itemRender;
		
		// The handler is copied once here, so it must be assigned before Start runs.
		mLayout.EventHandler = eventHandler;
		
		UIButton button = UnityHelper.GetButton(transform, "Close");
		EventDelegate.Add(button.onClick, OnClickClose);
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		ListCollection collection = mData as ListCollection;
		
		if (collection != null)
		{
			mLayout.DataProvider = collection;
		}
	}
	
	private void OnClickClose()
	{
		Destroy(gameObject);
	}
}
