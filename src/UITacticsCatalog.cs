/*
 * Popup catalog of tactics icons, filled from a ListCollection passed as data. Clicking an icon
 * closes the popup and sends "MoveToBody" with that item through the TacticsModel. Clicking the
 * modal background only closes it. Toggle opens or closes with a 0.2 second scale tween on the
 * Content child.
 */
using UnityEngine;

public class UITacticsCatalog : UIScriptBehaviour
{
	private GameObject mContent;
	
	private UIListLayoutTiled mLayout;
	
	private TacticsModel mModel;
	
	protected override void Start()
	{
		mModel = ModelManager.GetModel<TacticsModel>();
		
		mContent = UnityHelper.GetObject(transform, "Content");
		mLayout = UnityHelper.Get<UIListLayoutTiled>(mContent, "ScrollView/Layout");
		mLayout.ItemRenderer = AssetManager.LoadAtModule("TacticsIconRender", "Tactics");
		mLayout.EventHandler = OnClickRender;
		
		GameObject modal = UnityHelper.GetObject(transform, "Modal");
		UIEventListener.Get(modal).onClick = OnClickClose;
		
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
	
	private void OnClickClose(GameObject go)
	{
		Toggle();
	}
	
	private void OnClickRender(string type, object data)
	{
		Toggle();
		
		mModel.NotifyAnObserver("MoveToBody", data);
	}
	
	/// <summary>
	/// Content is looked up here as well, because Toggle can run before Start has cached it.
	/// </summary>
	public void Toggle()
	{
		if (mContent == null)
		{
			mContent = UnityHelper.GetObject(transform, "Content");
		}
		
		// Closing tweens the scale to zero and deactivates the object in a one-shot onFinished
		// callback, so it stays visible during the animation. Opening resets the scale to zero
		// first so the grow tween always starts from nothing.
		if (gameObject.activeSelf)
		{
			gameObject.SetActive(true);
			TweenScale tweenScale = TweenScale.Begin(mContent, 0.2f, Vector3.zero);
			tweenScale.method = UITweener.Method.EaseOut;
			EventDelegate.Add(tweenScale.onFinished, delegate(){
				gameObject.SetActive(false);
			}, true);
		}
		else
		{
			gameObject.SetActive(true);
			mContent.transform.localScale = Vector3.zero;
			TweenScale tweenScale = TweenScale.Begin(mContent, 0.2f, Vector3.one);
			tweenScale.method = UITweener.Method.EaseOut;
		}
	}
}
