/*
 * Displays a hero body image on the exploration map and drives its animations: a ping-pong walking
 * bob with a cloud, fades, tweened moves and a horizontal shake. Update only performs the shake,
 * so the component stays disabled except while a shake runs. Shake enables it, and Update or Move
 * disable it again.
 */
using System;
using UnityEngine;

public class UIExploreHeroRender : UIScriptBehaviour
{
	private UITexture mBody;
	private GameObject mCloud;

	private int mType;
	private UITweener mTween;

	private Vector3 mPosition;
	private float mShakeTime;
	private float mShakeDuration;
	private int mShakeDirection = 1;

	public int Type
	{
		set { mType = value; }
	}

	protected override void Start()
	{
		Initialize();
		// No shake is pending at start, so Update is switched off.
		if (mShakeDuration <= 0.0f)
		{
			enabled = false;
		}

		base.Start();
	}

	protected override void CommitData()
	{
		XmlHero xml = mData as XmlHero;
		if (xml != null)
		{
			string url = AssetURI.GetHeroPath(xml.body_img);
			mBody.mainTexture = AssetManager.Load<Texture>(url);
			Vector3 scale = new Vector3(0.45f, 0.45f, 1);
			// Bodies are drawn at 0.45 scale, and mType 1 with gender 1 mirrors the body
			// horizontally.
			if (mType == 1 && xml.gender == 1)
			{
				scale.x = -scale.x;
			}
			mBody.transform.localScale = scale;
		}
	}

	private void Initialize()
	{
		if (mCloud == null)
		{
			mCloud = UnityHelper.GetObject(transform, "Cloud");
		}

		if (mBody == null)
		{
			mBody = UnityHelper.Get<UITexture>(transform, "Body");
		}
	}

	private void Update()
	{
		mShakeTime += Time.deltaTime;
		mShakeDuration -= Time.deltaTime;
		// Every 0.05 seconds the hero steps sideways by a random 2 to 5 units, alternating
		// direction, so it jitters around its start. When the time runs out, the position saved by
		// Shake is restored.
		if (mShakeTime >= 0.05f && mShakeDuration > 0.0f)
		{
			mShakeTime -= 0.05f;
			Vector3 pos = transform.localPosition;
			int offset = NGUITools.RandomRange(2, 5);
			offset *= mShakeDirection;
			mShakeDirection *= -1;
			pos.x += offset;
			transform.localPosition = pos;
		}
		else if (mShakeDuration < 0.0f)
		{
			transform.localPosition = mPosition;
			enabled = false;
		}
	}

	public void Walk(float offset, float duration)
	{
		Initialize();
		// A running walk tween is left alone, so repeated calls do not restart the bob.
		if (mTween != null && mTween.enabled)
		{
			return;
		}

		Vector3 pos = mBody.transform.localPosition;
		pos.y = 0;
		mBody.transform.localPosition = pos;
		pos.y += offset;
		mCloud.SetActive(true);
		mTween = TweenPosition.Begin(mBody.gameObject, duration, pos);
		mTween.method = UITweener.Method.EaseInOut;
		mTween.style = UITweener.Style.PingPong;
	}

	public void Stand()
	{
		mCloud.SetActive(false);
		// Relies on Walk having run first, since Walk creates mTween.
		mTween.enabled = false;
	}

	public void FadeOut(float duration)
	{
		TweenAlpha tween = TweenAlpha.Begin(gameObject, duration, 0);
		tween.from = 1;
		EventDelegate.Add(tween.onFinished, new EventDelegate.Callback(() => {
			gameObject.SetActive(false);
		}), true);
	}

	public void FadeIn(float duration)
	{
		TweenAlpha tween = TweenAlpha.Begin(gameObject, duration, 1);
		tween.from = 0;
		gameObject.SetActive(true);
	}

	public void Move(Vector3 position, float duration, EventDelegate.Callback onFinish = null)
	{
		// Disabling the component stops any shake so it does not fight the position tween; the
		// position saved by Shake is not restored.
		if (enabled)
		{
			enabled = false;
		}
		TweenPosition tween = TweenPosition.Begin(gameObject, duration, position);
		tween.method = UITweener.Method.EaseOut;
		if (onFinish != null)
		{
			EventDelegate.Add(tween.onFinished, onFinish, true);
		}
	}

	public void Shake(float duration)
	{
		mPosition = transform.localPosition;
		mShakeDuration = duration;
		enabled = true;
	}
}
