/*
 * At Start, multiplies the local scale by the larger of screen and sprite aspect over the smaller,
 * e.g. a 1000 by 500 sprite (2.0) on a 0.5 screen scales by 4.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class UIFullSpriteAdjustor : MonoBehaviour
{
	void Start()
	{
		UpdateBackground();
	}

	void UpdateBackground()
	{
		var backgroundSprite = GetComponent<UISprite>();
		if(backgroundSprite != null)
		{
			float curAspect = (float)Screen.width / (float)Screen.height;
			float backgroundAspect = (float)backgroundSprite.width / (float)backgroundSprite.height;
			float scale = 0.0f;
			if(curAspect > backgroundAspect)
			{
				scale = curAspect / backgroundAspect;
			}
			else
			{
				scale = backgroundAspect / curAspect;
			}
			transform.localScale *= scale;
		}
	}
}
