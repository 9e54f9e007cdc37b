/*
 * At Start, multiplies the local scale by screen aspect over base aspect or its inverse, whichever
 * is at least 1, so the object never shrinks.
 */
using UnityEngine;

public class UIFullDesignAdjustor : MonoBehaviour
{
	void Start()
	{
		UpdateBackground();
	}

	void UpdateBackground()
	{
		float curAspect = (float)Screen.width / (float)Screen.height;
		float baseAspect = 0.5633803f;
		float scale = 0.0f;
		if(curAspect > baseAspect)
		{
			scale = curAspect / baseAspect;
		}
		else
		{
			scale = baseAspect / curAspect;
		}
		transform.localScale *= scale;
	}
}
