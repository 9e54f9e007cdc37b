/*
 * Item renderer for a fate ball at one of seven positions, 0 to 6. CommitData sizes both sprites
 * from the position and hides everything for unusable entries. Otherwise it shows the normal or
 * disabled sprite depending on status. FateBallTranform tweens the visible sprite over 0.3 s
 * toward the next lower position's size. OnFinish then moves the ball down one position, wrapping
 * 0 to 6 with status cleared, and reassigns Data.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFateBallItemRenderer : UIItemRenderer
{
	public UILabel fateName;
	public UISprite fateDisable;
	public UISprite fateNormal;

	private int mFateBallPos;
	private XmlFate mXmlFate;
	private UIWidget mWidgetDisable;
	private UIWidget mWidgetNormal;
	private TweenWidth mTweenWidth1;
	private TweenWidth mTweenWidth2;
	private TweenHeight mTweenHeight1;
	private TweenHeight mTweenHeight2;
	
	protected override void Start()
	{
		mWidgetDisable = fateDisable.GetComponent<UIWidget>();
		mWidgetNormal = fateNormal.GetComponent<UIWidget>();
		base.Start();
	}
	
	protected override void CommitData()
	{
		FateBallValue data =(FateBallValue)mData;
		mFateBallPos = data.ball_pos;
		List<XmlFate> fates = XmlModel.GetAll<XmlFate>();
		
		mXmlFate = XmlModel.Get<XmlFate>(data.ball_id);
		fateDisable.height = (int)GetFateBallSize(data.ball_pos);
		fateDisable.width = (int)GetFateBallSize(data.ball_pos);
		fateNormal.height = (int)GetFateBallSize(data.ball_pos);
		fateNormal.width = (int)GetFateBallSize(data.ball_pos);
		// Hidden when there is no XmlFate, when ball_id is below the first table entry's
		// fate_level, or when fate_level is 0.
		if (mXmlFate == null || data.ball_id < fates[0].fate_level || mXmlFate.fate_level == 0)
		{
			fateDisable.gameObject.SetActive(false);
			fateNormal.gameObject.SetActive(false);
			fateName.text = null;
			return;
		}
		
		if (mXmlFate != null)
		{
			fateNormal.spriteName = mXmlFate.fate_icon;
			fateDisable.spriteName = mXmlFate.fate_icon+"_disable";
				
			// Ids below the user's fate_lv are forced on, and the status is written back into
			// data.
			if ( data.ball_id < GlobalModel.GetUser().fate_lv)
			{
				data.ball_status = true;
			}
			
			if (data.ball_status)
			{
				fateName.text = mXmlFate.name;
				fateDisable.gameObject.SetActive(false);
				fateNormal.gameObject.SetActive(true);
			}
			else
			{
				fateName.text = mXmlFate.name;
				fateDisable.gameObject.SetActive(true);
				fateNormal.gameObject.SetActive(false);
			}
		}
	}  
	
	/// <summary>
	/// Sizes peak at position 3 (130) and fall off on both sides. Any position outside 0 to 6
	/// returns 0.
	/// </summary>
	private float GetFateBallSize(int pos)
	{
		float size = 0;
		switch (pos)
		{ 
		case 0:
			size = 80;
			break;
		case 1:
			size = 80;
			break;
		case 2:
			size = 110;
			break;
		case 3:
			size = 130;
			break;
		case 4:
			size = 110;
			break;
		case 5:
			size = 80;
			break;
		case 6:
			size = 80;
			break;
		}	
		return size;	
	}
	
	public void FateBallTranform()
	{
		// Example: position 3 tweens to position 2's size of 110. From position 0 the lookup is
		// -1, so the target size is 0 and the ball shrinks before it wraps.
		int tweenSize = (int)GetFateBallSize(mFateBallPos - 1);
		if (fateDisable.gameObject.activeSelf)
		{
			mTweenWidth1 = TweenWidth.Begin(mWidgetDisable,0.3f, tweenSize);	
			mTweenHeight1 = TweenHeight.Begin(mWidgetDisable,0.3f,tweenSize);	
		}
		
		if (fateNormal.gameObject.activeSelf)
		{
			mTweenWidth2 = TweenWidth.Begin(mWidgetNormal,0.3f, tweenSize);	
			mTweenHeight2 = TweenHeight.Begin(mWidgetNormal,0.3f,tweenSize);	
		}
			
		// Only one finish callback is registered: on the normal sprite's height tween if it
		// started, otherwise on the disabled one. With neither sprite visible, OnFinish runs at
		// once.
		if (mTweenHeight2)
		{
			mTweenHeight2.AddOnFinished(OnFinish);
		}
		else if (mTweenHeight1)
		{
			mTweenHeight1.AddOnFinished(OnFinish);
		}
		else
		{
			OnFinish();
		}
		
	}
	
	public void OnFinish()
	{
		FateBallValue data =(FateBallValue)mData;
		// All tween components are destroyed, so the next FateBallTranform starts from fresh ones.
		Destroy(mTweenHeight2);
		Destroy(mTweenHeight1);
		Destroy(mTweenWidth1);
		Destroy(mTweenWidth2);
		if (mFateBallPos == 0)
		{
			mFateBallPos = 6;
			data.ball_status = false;
		}
		else
		{
			mFateBallPos--;
		}
		data.ball_pos = mFateBallPos;
		mData = data;
		// Data is reassigned with the updated ball_pos and status.
		this.Data = mData; 
	}
	
	public XmlFate XmlFate
	{
		get
		{
			return mXmlFate;
		}
	}
	
}
