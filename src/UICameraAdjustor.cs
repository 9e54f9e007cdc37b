/*
 * On Awake, a screen narrower than the base aspect sets the orthographic size to base over screen
 * aspect; wider screens leave it unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(UICamera))]
public class UICameraAdjustor : MonoBehaviour
{
	void Awake()
	{
		UpdateCameraSize();
	}

	void UpdateCameraSize()
	{
		float curAspect = (float)Screen.width / (float)Screen.height;
		float baseAspect = 0.5633803f;
		if(curAspect < baseAspect)
		{
			GetComponent<Camera>().orthographicSize = baseAspect / curAspect;
		}
	}
}
