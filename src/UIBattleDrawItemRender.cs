/*
 * Displays one clickable item whose face shows goods data: clicking raises a "Click" event and
 * then turns it face-up by hiding the back, showing the name and optionally the light, while
 * ShowScale plays a quick grow-and-shrink pulse that ShowRotation cancels.
 */
using UnityEngine;

public class UIBattleDrawItemRender : UIItemRenderer
{
	GameObject mBack,mLight,mName;
	UIGoodsItemRenderer mGoods;

	protected override void Start()
	{
		mBack=UnityHelper.GetObject(transform,"Back");
		mLight=UnityHelper.GetObject(transform,"Light");
		mGoods=UnityHelper.Get<UIGoodsItemRenderer>(transform,"Face/GoodsItemRenderer");
		// Name is looked up under the goods renderer, so mGoods must be found first.
		mName=UnityHelper.GetObject(mGoods,"Name");

		base.Start();
	}

	protected override void CommitData()
	{
		mGoods.Data=mData;
	}

	void OnClick()
	{
		if(eventHandler!=null)
			eventHandler.Invoke("Click",this);
		
		ShowRotation(true);
	}

	public bool ClickEnable
	{
		set
		{
			BoxCollider c=GetComponent<BoxCollider>();
			if(c!=null)
				c.enabled=value;
		}
	}

	TweenScale mTweenScale;

	public void ShowRotation(bool light)
	{
		// Stopping a running pulse first keeps it from overwriting the scale reset below.
		if(mTweenScale!=null)
			mTweenScale.enabled=false;

		transform.localScale=Vector3.one;
		mBack.SetActive(false);
		mName.SetActive(true);

		mLight.SetActive(light);
	}

	public void ShowScale()
	{
		Vector3 scale=new Vector3(1.2f,1.2f,1.2f);
		mTweenScale=TweenScale.Begin(gameObject,0.05f,scale);
		mTweenScale.method=UITweener.Method.EaseIn;
		EventDelegate.Add(mTweenScale.onFinished,delegate()
		{
			scale.Set(1f,1f,1f);
			mTweenScale=TweenScale.Begin(gameObject,0.05f,scale);
			mTweenScale.method=UITweener.Method.EaseOut;
			EventDelegate.Add(mTweenScale.onFinished,delegate()
			{
				mTweenScale=null;
			},true);
		},true);
	}
}
