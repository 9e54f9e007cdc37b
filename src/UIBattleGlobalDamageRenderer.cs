/*
 * Pops up a damage number that fades in, stays, fades out and then destroys its own object, while
 * the title slides left and settles back; every duration is divided by timeScale.
 */
using UnityEngine;

public class UIBattleGlobalDamageRenderer: MonoBehaviour
{
	public GameObject title=null;
	public NumberSprite numberSprite=null;

	public void SetNumber(int number, float timeScale)
	{
		number=Mathf.Min(number,999999);
		numberSprite.Number=number.ToString();

		// With timeScale 2, fade-in takes 0.1s, the hold 0.5s and fade-out 0.1s.
		TweenAlpha tween=TweenAlpha.Begin(gameObject,0.2f/timeScale,1);
		tween.from=0f;
		EventDelegate.Add(tween.onFinished,delegate()
		{
			tween=TweenAlpha.Begin(gameObject,0.2f/timeScale,0f);
			tween.delay=1f/timeScale;
			EventDelegate.Add(tween.onFinished,OnDispose);
		},true);

		TweenPosition tween1=TweenPosition.Begin(title,0.3f/timeScale,new Vector3(-40,0,0));
		tween1.method=UITweener.Method.EaseOut;
		EventDelegate.Add(tween1.onFinished,delegate()
		{
			TweenPosition.Begin(title,0.1f/timeScale,new Vector3(10,0,0));
		},true);

		TweenAlpha.Begin(title,0.5f/timeScale,1);
	}

	void OnDispose()
	{
		Destroy(gameObject);
	}
}
