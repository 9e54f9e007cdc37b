/*
 * Plays a linkage splash. CommitData loads the XmlLinkage picture and name sprites and hides them.
 * Show then scales the picture in with two pulsing copies behind it and shakes the scene. It also
 * spawns the effect animation, whose frame 3 reveals the names, and 1.8/speed seconds later it
 * ends the shake and fades everything out.
 */
using UnityEngine;

public class UIBattleLinkageSplashInk : UIScriptBehaviour
{
	private UISprite mBackground;
	private UITexture mImage;
	private UISprite[] mNames;
	private UIGrid mGrid;
	// Use this for initialization
	protected override void Start()
	{
		// Returns early once mIsStart is set, because Data's setter can call Start before Unity
		// does.
		if (mIsStart)
			return;

		mBackground = UnityHelper.GetSprite (transform, "Background");
		mImage = UnityHelper.Get<UITexture>(transform, "Image");
		mGrid = UnityHelper.Get<UIGrid>(transform, "Names");
		// The name slots are the UISprite children under the grid, in the order
		// GetComponentsInChildren returns them.
		mNames = mGrid.GetComponentsInChildren<UISprite> ();
		base.Start ();
	}

	protected override void CommitData ()
	{
		XmlLinkage data = mData as XmlLinkage;
		if (data != null)
		{
			string path = AssetURI.GetLinkagePath(data.png);
			mImage.mainTexture = AssetManager.Load<Texture>(path);
			mImage.alpha = 0f;
			mImage.MakePixelPerfect ();

			// link_brushes is a comma list of sprite names: "a,b" with four slots shows slots 0
			// and 1 and hides slots 2 and 3. Every slot starts transparent until Show reveals it.
			string[] actors = data.link_brushes.Split (',');
			for (int i = 0; i < mNames.Length; ++i)
			{
				mNames[i].gameObject.SetActive(i < actors.Length);
				mNames[i].alpha = 0;
				if (i < actors.Length)
				{
					mNames[i].spriteName = actors[i];
				}
			}

			// Resets the grid's alpha and position, because Show's exit fades the grid to 0 and
			// moves it to x = 50.
			UIWidget widget = mGrid.GetComponent<UIWidget>();
			widget.alpha = 1f;
			mGrid.Reposition();
			mGrid.transform.localPosition = Vector3.zero;

			mBackground.alpha = 0f;
		}
	}

	public override object Data
	{
		get { return mData; }
		set
		{
			// Before Start has run, the setter marks the data invalid and runs Start so the
			// children exist. Otherwise it commits at once.
			mData = value;
			if (!mIsStart)
			{
				mInvalidate = true;
				Start ();
			} else
			{
				CommitData();
			}
		}
	}

	public void Show (float speed, Vector3 position, BattleSceneShaker shaker, int order, EventDelegate.Callback onFinish)
	{
		mImage.transform.localPosition = position;

		// Most durations are divided by speed, so at speed 2 the 0.3 s scale-in takes 0.15 s. The
		// background fade stays at 0.1 s.
		TweenAlpha.Begin (mBackground.gameObject, 0.1f, 1f);
		TweenAlpha.Begin (mImage.gameObject, 0.3f / speed, 1f);

		TweenScale tweenScale = TweenScale.Begin (mImage.gameObject, 0.3f / speed, Vector3.one);
		tweenScale.from = new Vector3 (3f, 3f, 1f);
		tweenScale.method = UITweener.Method.EaseOut;

		// Two copies of the picture sit one and two depths below it and serve as echoes.
		GameObject shadow1 = UnityEngine.Object.Instantiate (mImage.gameObject) as GameObject;
		shadow1.transform.parent = mImage.transform.parent;
		shadow1.transform.localScale = mImage.transform.localScale;
		shadow1.transform.localPosition = mImage.transform.localPosition;
		UITexture shadowTexture1 = shadow1.GetComponent<UITexture> ();
		shadowTexture1.depth = mImage.depth - 1;

		GameObject shadow2 = UnityEngine.Object.Instantiate (shadow1) as GameObject;
		shadow2.transform.parent = shadow1.transform.parent;
		shadow2.transform.localPosition = shadow1.transform.localPosition;
		shadow2.transform.localScale = shadow1.transform.localScale;
		UITexture shadowTexture2 = shadow2.GetComponent<UITexture> ();
		shadowTexture2.alpha = 0f;
		shadowTexture2.depth = mImage.depth - 2;

		TweenAlpha tweenAlpha = TweenAlpha.Begin (shadow1.gameObject, 0.3f / speed, 0.5f);
		tweenAlpha.delay = 0.1f / speed;
		tweenAlpha.from = 0.3f;
		TweenScale tweenScale2 = TweenScale.Begin (shadow1, 0.3f / speed, Vector3.one);
		tweenScale2.delay = 0.1f / speed;
		tweenScale2.method = UITweener.Method.EaseOut;

		EventDelegate.Add (tweenScale2.onFinished, delegate () {
			// Shake strength grows with order: order 2 passes 4 and 7, order 3 passes 7 and 12,
			// and any other value passes 1 and 4.
			if (order == 2)
			{
				shaker.StartShake(BattleSceneShaker.Type.Horizontal, 4, 7);
			} else if (order == 3)
			{
				shaker.StartShake(BattleSceneShaker.Type.Horizontal, 7, 12);
			} else
			{
				shaker.StartShake(BattleSceneShaker.Type.Horizontal, 1, 4);
			}
			// Both copies now loop, growing to 1.5x while fading to 0. shadow2 is shown at 0.5 and
			// starts 0.5/speed later, so the two echoes alternate.
			tweenScale2 = TweenScale.Begin (shadow1.gameObject, 1.0f / speed, new Vector3 (1.5f, 1.5f, 1));
			tweenScale2.style = UITweener.Style.Loop;
			tweenAlpha = TweenAlpha.Begin (shadow1.gameObject, 1.0f / speed, 0f);
			tweenAlpha.style = UITweener.Style.Loop;

			shadowTexture2.alpha = 0.5f;
			tweenScale2 = TweenScale.Begin (shadow2, 1.0f / speed, new Vector3 (1.5f, 1.5f, 1));
			tweenScale2.style = UITweener.Style.Loop;
			tweenScale2.delay = 0.5f / speed;
			tweenAlpha = TweenAlpha.Begin (shadow2, 1.0f / speed, 0f);
			tweenAlpha.style = UITweener.Style.Loop;
		}, true);

		EventDelegate.Add (tweenScale.onFinished, delegate() {
			// This runs when the picture reaches full size and reads mData again, so mData must
			// still be an XmlLinkage here.
			XmlLinkage linkage = mData as XmlLinkage;
			string path = AssetURI.GetEffectPath(linkage.link_effect);
			GameObject prefab = AssetManager.Load (path);
			GameObject go = GameObject.Instantiate (prefab) as GameObject;
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;

			UISprite sprite = go.GetComponent<UISprite> ();
			sprite.depth = 5;

			UIMovableSpriteAnimation animte = go.GetComponent<UIMovableSpriteAnimation> ();
			// With speed 1.3, 8 * 1.3 = 10.4 is truncated to 10 frames per second.
			animte.framerate = (int)(8 * speed);
			animte.RebuildSpriteList ();
			// The caller's onFinish fires when the effect animation ends, not when the exit tweens
			// below end.
			animte.onFinished = onFinish;
			animte.AddEvent(3, delegate() {
				for (int i = 0; i < mNames.Length; ++i)
				{
					// CommitData activates only the leading slots, so the first inactive slot ends
					// the loop. Each name drops from 4x to 1.5x, starting 0.15/speed after the
					// previous one.
					if (!mNames[i].gameObject.activeSelf)
						break;
					tweenScale = TweenScale.Begin (mNames[i].gameObject, 0.15f / speed, new Vector3(1.5f, 1.5f, 1));
					tweenScale.from = new Vector3(4, 4, 1);
					tweenScale.delay = 0.15f * i / speed;
					tweenScale.method = UITweener.Method.EaseInOut;
					
					tweenAlpha = TweenAlpha.Begin (mNames[i].gameObject, 0.05f / speed, 1);
					tweenAlpha.delay = 0.15f * i / speed;
				}
			});
			animte.Play ();

			UIDelayCall.Begin(gameObject, 1.8f / speed, delegate() {
				shaker.EndShake ();
				TweenPosition.Begin(mGrid.gameObject, 0.2f / speed, new Vector3 (50, 0, 0));
				TweenAlpha.Begin (mGrid.gameObject, 0.2f / speed, 0f);
				TweenAlpha.Begin (mImage.gameObject, 0.2f / speed, 0f);
				Destroy (shadow1);
				Destroy (shadow2);
			});
		}, true);
	}
}
