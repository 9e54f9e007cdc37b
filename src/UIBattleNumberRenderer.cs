/*
 * Pools damage numbers. Get reuses a parked instance or instantiates the prefab. StartTween pops
 * the number, floats it up, fades it, then hides it and parks it again through Add. The pool is
 * static and shared by every caller, and Clear empties the list without destroying the objects.
 * Each started instance takes panel depth 99 plus the live count.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIBattleNumberRenderer : MonoBehaviour {
	public UIPanel panel;
	public NumberSprite numberSprite;
	public UISprite critical;
	
	private static int count = 0;
	private static List<GameObject> list;

	private void Start ()
	{
		panel.depth = 99 + count;
		++count;
	}
	
	private void OnDestroy ()
	{
		--count;
	}
	
	public void SetPrefix (string value)
	{
		numberSprite.prefix = value;
	}
	
	public void SetNumber (string value)
	{
		numberSprite.Number = value;
	}
	
	public void StartTween (float timeScale)
	{
		panel.alpha = 1f;
		transform.localScale = new Vector3 (2f, 2f, 1f);
		// The pop scales from 2 to 2.5 and back to 1, then after a 0.5/timeScale pause the number
		// rises 50 units while fading out.
		TweenScale tweenScale = TweenScale.Begin (gameObject, 0.03f / timeScale, new Vector3 (2.5f, 2.5f, 1f));
		tweenScale.delay = 0.01f;
		tweenScale.method = UITweener.Method.EaseIn;
		EventDelegate.Add (tweenScale.onFinished, delegate() {
			tweenScale = TweenScale.Begin (gameObject, 0.05f / timeScale, new Vector3 (1f, 1f, 1f));
			tweenScale.method = UITweener.Method.EaseOut;
			EventDelegate.Add (tweenScale.onFinished, delegate() {
				transform.localScale = new Vector3 (1f, 1f, 1f);
				Vector3 targetPosition = transform.localPosition + new Vector3 (0, 50, 0);
				TweenPosition tweenPosition = TweenPosition.Begin (gameObject, 0.3f, targetPosition);
				TweenAlpha tweenAlpha = TweenAlpha.Begin (gameObject, 0.3f / timeScale, 0);
				tweenPosition.delay = 0.5f / timeScale;
				tweenAlpha.delay = 0.5f / timeScale;
				EventDelegate.Add (tweenAlpha.onFinished, delegate() {
					// Instead of being destroyed, the finished number is hidden and parked for
					// reuse by Get.
					gameObject.SetActive (false);
					Add (gameObject);
				}, true);
			}, true);
		}, true);
	}
	
	public static GameObject Get (Transform parent, Vector3 position)
	{
		if (list == null)
		{
			list = new List <GameObject> ();
		}
		if (list.Count == 0)
		{
			GameObject prefab = AssetManager.LoadAtModule ("BattleNumberRenderer", "Battle");
			GameObject number = UnityEngine.Object.Instantiate (prefab) as GameObject;
			// Only a new instance is parented to parent. A reused one keeps whatever parent it
			// already had.
			number.transform.parent = parent;
			number.name = "DamageNumber";
			list.Add (number);
		}
		int index = list.Count - 1;
		GameObject go = list [index];
		list.RemoveAt (index);
		if (go == null)
		{
			return Get (parent, position);
		}
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = position;
		go.SetActive (true);
		return go;
	}
	
	public static void Add (GameObject go)
	{
		if (list == null)
		{
			list = new List <GameObject> ();
		}
		list.Add (go);
	}
	
	public static void Clear ()
	{
		if (list != null)
		{
			list.Clear ();
		}
	}
}
