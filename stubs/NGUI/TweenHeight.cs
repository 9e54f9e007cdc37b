// Replaces NGUI: TweenHeight, changes a widget's height.
using UnityEngine;

public class TweenHeight : UITweener
{
	public int from = 100;
	public int to = 100;

	protected int value
	{
		get { UIWidget w = NGUITools.FindOwn<UIWidget>(gameObject); return w != null ? w.height : 0; }
		set { UIWidget w = NGUITools.FindOwn<UIWidget>(gameObject); if (w != null) w.height = value; }
	}

	/// <summary>
	/// Unlike NGUI's, this has no updateTable option, so a parent table is never repositioned.
	/// </summary>
	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.RoundToInt(from * (1f - factor) + to * factor); }

	public static TweenHeight Begin(UIWidget widget, float duration, int height)
	{
		TweenHeight comp = Begin<TweenHeight>(widget.gameObject, duration);
		comp.from = widget.height;
		comp.to = height;
		if (duration <= 0f) comp.Sample(1f, true);
		return comp;
	}
}
