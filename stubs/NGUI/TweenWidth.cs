// Replaces NGUI: TweenWidth, changes a widget's width.
using UnityEngine;

public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	protected int value
	{
		get { UIWidget w = NGUITools.FindOwn<UIWidget>(gameObject); return w != null ? w.width : 0; }
		set { UIWidget w = NGUITools.FindOwn<UIWidget>(gameObject); if (w != null) w.width = value; }
	}

	/// <summary>
	/// Unlike NGUI's, this has no updateTable option, so a parent table is never repositioned.
	/// </summary>
	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.RoundToInt(from * (1f - factor) + to * factor); }

	public static TweenWidth Begin(UIWidget widget, float duration, int width)
	{
		TweenWidth comp = Begin<TweenWidth>(widget.gameObject, duration);
		comp.from = widget.width;
		comp.to = width;
		if (duration <= 0f) comp.Sample(1f, true);
		return comp;
	}
}
