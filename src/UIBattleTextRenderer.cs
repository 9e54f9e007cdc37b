/*
 * Shows a text sprite that fades in, holds for 2 s, fades out and destroys itself, with every time
 * divided by timeScale.
 */
using UnityEngine;

public class UIBattleTextRenderer : MonoBehaviour {
	public UISprite textSprite;

	public void SetText (string value)
	{
		textSprite.spriteName = value;
		textSprite.MakePixelPerfect ();
	}

	public void StartTween (float timeScale)
	{
		TweenAlpha tween = TweenAlpha.Begin(gameObject, 0.2f / timeScale, 1f);
		tween.from = 0;
		EventDelegate.Add (tween.onFinished, delegate() {
			tween = TweenAlpha.Begin(gameObject, 0.2f / timeScale, 0f);
			tween.delay = 2f / timeScale;
			EventDelegate.Add(tween.onFinished, delegate() {
				Destroy (gameObject);
			});
		}, true);
	}
}
