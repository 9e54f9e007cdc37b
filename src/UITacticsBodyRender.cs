/*
 * Draws a tactic as stacked sprite parts named after its body image with 1-based suffixes, tinted
 * gray until combined, and spins the parts listed in swing_type. Animate pulses two growing,
 * fading copies of the first part and restarts the spin when the larger copy finishes; both copies
 * destroy themselves. OnClick forwards the data to eventHandler as Click.
 */
using UnityEngine;

public class UITacticsBodyRender : UIItemRenderer
{
	UISprite[] mParts;
	
	protected override void Start()
	{		
		// Every UISprite under this object, in hierarchy order; part i gets the sprite
		// body_img_(i+1).
		mParts = GetComponentsInChildren<UISprite>();
		base.Start();
	}
	
	void OnClick()
	{
		if (eventHandler != null)
			eventHandler("Click", mData);
	}
	
	protected override void CommitData()
	{
		TacticsValue data = mData as TacticsValue;
		if (data != null)
		{
			XmlFormation xml = XmlModel.Get<XmlFormation>(data.fid);
			if (xml == null)
				return;
			
			string path = AssetURI.GetTacticsPath(xml.body_img);
			UIAtlas atlas = AssetManager.Load<UIAtlas>(path);
			Color color = data.combine == 1 ? Color.white : Color.gray;
			for (int i = 1; i <= mParts.Length; i++)
			{
				mParts[i-1].atlas = atlas;
				mParts[i-1].spriteName = xml.body_img + "_" + i;
				mParts[i-1].MakePixelPerfect();			
				// Rotation is reset and tweens are disabled because the carousel reuses this
				// render for other tactics.
				mParts[i-1].transform.localRotation = Quaternion.identity;
				mParts[i-1].color = color;
				UITweener tweener = mParts[i-1].GetComponent<UITweener>();
				if (tweener != null)
					tweener.enabled = false;
			}
			
			if (data.combine == 1)
				Rotate();
		}
	}
	
	void Rotate()
	{
		TacticsValue data = mData as TacticsValue;
		XmlFormation xml = XmlModel.Get<XmlFormation>(data.fid);
		// swing_type is a | list of part,turns pairs with 1-based part numbers: "2,3" spins
		// mParts[1] through 1080 degrees per 20 s loop. Pairs naming a part beyond the count are
		// skipped.
		string[] arr = xml.swing_type.Split('|');
		for(int i = 0; i < arr.Length; i++)
		{
			string[] att = arr[i].Split(',');
			if (att.Length < 2)
				continue;
			
			int index = int.Parse(att[0]) - 1;
			int times = int.Parse(att[1]);
			if (index >= mParts.Length)
				continue;
			
			TweenRotation tween = UITweener.Begin<TweenRotation>(mParts[index].gameObject, 20);
			tween.from = new Vector3(0, 0, 0);
			tween.to = new Vector3(0, 0, 360 * times);
			tween.style = UITweener.Style.Loop;
		}
	}
	
	public void Animate()
	{
		for (int i = 0; i < mParts.Length; i++)
		{
			mParts[i].color = Color.white;
		}
		
		// Copy
		GameObject mInnerImage = mParts[0].gameObject;
		// Each copy is a child of the first part, starts at zero scale and is destroyed after
		// fading out.
		GameObject copy1 = Instantiate(mInnerImage) as GameObject;
		copy1.transform.parent = mInnerImage.transform;
		copy1.transform.localScale = Vector3.zero;
		copy1.transform.localPosition = mInnerImage.transform.localPosition;
		
		GameObject copy2 = Instantiate(mInnerImage) as GameObject;
		copy2.transform.parent = mInnerImage.transform;
		copy2.transform.localScale = Vector3.zero;
		copy2.transform.localPosition = mInnerImage.transform.localPosition;
		
		TweenAlpha.Begin(copy1.gameObject, 1f, 0.8f);
		TweenScale s1 = TweenScale.Begin(copy1, 1f, new Vector3(1.3f, 1.3f, 1f));
		s1.method = UITweener.Method.EaseOut;
		EventDelegate.Add(s1.onFinished, ()=>{
			TweenAlpha alpha = TweenAlpha.Begin(copy1, 0.5f, 0f);
			EventDelegate.Add(alpha.onFinished, ()=>{
				Destroy(copy1);
			});
		});
		
		
		TweenAlpha.Begin(copy2.gameObject, 1f, 0.6f);
		TweenScale s2 = TweenScale.Begin(copy2, 1f, new Vector3(1.6f, 1.6f, 1f));
		s2.method = UITweener.Method.EaseOut;
		EventDelegate.Add(s2.onFinished, ()=>{			
			// Spinning restarts here, once the larger copy reaches full size.
			Rotate();
			TweenAlpha alpha = TweenAlpha.Begin(copy2, 0.5f, 0f);
			EventDelegate.Add(alpha.onFinished, ()=>{
				Destroy(copy2);
			});
		});
	}
}
