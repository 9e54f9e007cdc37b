/*
 * Shows a text label on its own panel that fades in, fades back out after a 0.9 s delay, then
 * destroys its object.
 */
using UnityEngine;

public class UIBattleLabelRenderer : MonoBehaviour {
	public UIPanel panel;
	public UILabel label;
	
	private static int count = 0;
	private void Start ()
	{
		// A label started later gets a higher panel depth, so it draws above the earlier labels
		// still alive.
		panel.depth = 99 + count;
		++count;
	}
	
	private void OnDestroy ()
	{
		--count;
	}
	
	public void SetText (string value)
	{
		label.text = value;
	}
	
	public void StartTween ()
	{
		TweenAlpha tween = gameObject.AddComponent<TweenAlpha> ();
		tween.from = 0;
		tween.to = 1;
		tween.duration = 0.1f;
		EventDelegate.Add(tween.onFinished, delegate() {
			tween.delay = 0.9f;
			tween.PlayReverse();
			EventDelegate.Add (tween.onFinished, delegate() {
				GameObject.Destroy(gameObject);
			});
		}, true);
	}
}
