// Replaces NGUI: TweenAlpha, fades the widget or panel on a node.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected float mAlpha = 1f;

	protected float value
	{
		get
		{
			UIWidget w = NGUITools.FindOwn<UIWidget>(gameObject);
			if (w != null) return w.alpha;
			UIPanel p = NGUITools.FindOwn<UIPanel>(gameObject);
			// Without a widget or panel this returns the last value set, while NGUI also reads a
			// SpriteRenderer's or material's colour.
			return p != null ? p.alpha : mAlpha;
		}
		set
		{
			mAlpha = value;
			UIWidget w = NGUITools.FindOwn<UIWidget>(gameObject);
			if (w != null) { w.alpha = value; return; }
			UIPanel p = NGUITools.FindOwn<UIPanel>(gameObject);
			if (p != null) p.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f) comp.Sample(1f, true);
		return comp;
	}
}
