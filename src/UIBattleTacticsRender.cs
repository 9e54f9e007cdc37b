/*
 * Shows a formation emblem built from the child sprites, all taken from one tactics atlas.
 * CommitData fades in the third part and pops the second and first, with a fading echo on the
 * first. It spins parts as listed in swing_type, and after 0.5 s fades the whole object out and
 * destroys it. Start hides the first three sprites, so at least three are needed.
 */
using UnityEngine;

public class UIBattleTacticsRender : UIItemRenderer
{
	UISprite[] mParts;

	protected override void Start()
	{
		mParts = GetComponentsInChildren<UISprite> ();
		mParts [0].alpha = 0;
		mParts [1].alpha = 0;
		mParts [2].alpha = 0;
		base.Start ();
	}

	protected override void CommitData()
	{
		XmlFormation formation = mData as XmlFormation;
		if (formation == null)
			return;

		string path = AssetURI.GetTacticsPath(formation.body_img);
		UIAtlas atlas = AssetManager.Load<UIAtlas>(path);
		// Sprite names are 1-based: with body_img "f", the first child gets "f_1" and the second
		// gets "f_2".
		for (int i = 1; i <= mParts.Length; ++i)
		{
			mParts[i - 1].atlas = atlas;
			mParts[i - 1].spriteName = string.Format("{0}_{1}", formation.body_img, i);
			mParts[i - 1].MakePixelPerfect();
		}

		TweenAlpha.Begin (mParts [2].gameObject, 0.1f, 1f);
		AnimatePart (mParts [1], false);
		AnimatePart (mParts [0], true);
		RotatePart ();

		UIDelayCall.Begin (gameObject, 0.5f, delegate () {
			TweenAlpha tweenAlpha = TweenAlpha.Begin (gameObject, 0.25f, 0f);
			EventDelegate.Add (tweenAlpha.onFinished, delegate() {
				Destroy (gameObject);
			});
		});
	}

	void AnimatePart(UISprite part, bool shadow)
	{
		part.transform.localScale = Vector3.zero;
		TweenAlpha.Begin (part.gameObject, 0.15f, 1f);
		TweenScale tweenScale = TweenScale.Begin (part.gameObject, 0.15f, new Vector3 (1.2f, 1.2f, 1f));
		tweenScale.method = UITweener.Method.EaseIn;

		if (shadow)
		{
			// The echo is a child of the part. It grows from 0 to 1.5x at half alpha, then fades
			// out and is destroyed.
			GameObject go = UnityEngine.Object.Instantiate (part.gameObject) as GameObject;
			go.transform.parent = part.transform;
			go.transform.localScale = Vector3.zero;
			go.transform.localPosition = part.transform.localPosition;
			TweenAlpha.Begin (go.gameObject, 0.25f, 0.5f);
			TweenScale tweenEnd = TweenScale.Begin (go, 0.25f, new Vector3 (1.5f, 1.5f, 1f));
			tweenEnd.method = UITweener.Method.EaseOut;
			EventDelegate.Add (tweenEnd.onFinished, delegate() {
				TweenAlpha tweenAlpha = TweenAlpha.Begin(go, 0.15f, 0f);
				EventDelegate.Add(tweenAlpha.onFinished, delegate() {
					Destroy(go);
				});
			});
		}
	}

	void RotatePart()
	{
		XmlFormation formation = mData as XmlFormation;
		if (formation == null)
			return;

		// swing_type is a '|' list of "part,direction" pairs. "2,-1" makes the second part turn to
		// -360 degrees over 10 s, looping. Entries with fewer than two fields, or with a part past
		// the end, are skipped.
		string[] swing = formation.swing_type.Split('|');
		for (int i = 0; i < swing.Length; ++i)
		{
			string[] value = swing[i].Split(',');
			if (value.Length < 2)
				continue;
			int index = int.Parse(value[0]) - 1;
			int direct = int.Parse(value[1]);
			if (index >= mParts.Length)
				continue;

			TweenRotation tween = UITweener.Begin<TweenRotation>(mParts[index].gameObject, 10f);
			tween.from = new Vector3(0, 0, 0);
			tween.to = new Vector3(0, 0, 360 * direct);
			tween.style = UITweener.Style.Loop;
		}
	}
}
