/*
 * At Start, multiplies local scale by screen aspect over base aspect, plus 0.005.
 */
using UnityEngine;

public class UIFullWidthAdjustor : MonoBehaviour
{
	void Start()
	{
        float curAspect = (float)Screen.width / (float)Screen.height;
        float baseAspect = 0.5633803f;

        float scale = curAspect / baseAspect + 0.005f;       ///消除微小黑块
        transform.localScale *= scale;
	}
}
