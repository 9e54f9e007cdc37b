/*
 * A single recruit-result star that either appears at once or pops in after a delay. mData holds a
 * boxed float: -1 shows the star immediately, and any other value is passed to DelayCall to
 * schedule StarEffects. RemoveEffects and OnDestroy both remove the pending StarEffects handler.
 */
using UnityEngine;

public class UIShopStarItemRenderer : UIItemRenderer 
{
	private UISprite mStar;

	protected override void Start()
	{
		mStar = UnityHelper.GetSprite(transform,"Star");
		mStar.gameObject.SetActive(false);
		
		base.Start();
	}
	
	private void OnDestroy()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(StarEffects);
	}

	protected override void CommitData()
	{
		if(mData != null)
		{
			// Unboxing with (float) needs a boxed float exactly. A boxed int or double here throws
			// InvalidCastException.
			if((float)mData != -1)
			{
				UpdateManager.GetInstance().DelayCall(StarEffects,(float)mData);
			}
			else
			{
				mStar.gameObject.SetActive(true);
			}
		}
	}
	
	
	/// <summary>
	/// Starts the star at double size and tweens it to normal scale over 0.3 seconds, with a sound.
	/// </summary>
	protected void StarEffects()
	{
		mStar.transform.localScale = new Vector3(2,2,1);
		mStar.gameObject.SetActive(true);
		AudioManager.GetInstance().PlaySound("zhaojiang_xingxing");
		TweenScale.Begin(mStar.gameObject,0.3f,Vector3.one);
	}
	
	/// <summary>
	/// Skips the animation. It removes the scheduled effect and shows the star at its final scale
	/// without sound.
	/// </summary>
	public void RemoveEffects()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(StarEffects);
		mStar.transform.localScale = Vector3.one;
		mStar.gameObject.SetActive(true);
	}
	
}
