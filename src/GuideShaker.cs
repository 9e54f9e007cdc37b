/*
 * Jiggles its object sideways for a set time after a delay, then puts it back at the saved
 * position and disables itself.
 */
using UnityEngine;

public class GuideShaker : MonoBehaviour 
{
    public float delay;
    public float duration;

    private Vector3 save;
    private float time;
    private void Start()
    {
        save = transform.localPosition;
    }

    private void Update()
    {
        delay -= Time.deltaTime;
        // Time builds up in 0.05-second slices; each full slice uses 0.05 of the remaining
        // duration and moves the object once, so a 0.15-second shake moves it about three times.
        if (delay <= 0)
        {
            if (duration > 0)
            {
                time += Time.deltaTime;
                if (time >= 0.05f)
                {
                    duration -= 0.05f;
                    time -= 0.05f;
                    DoShake();
                }
            }
            else
            {
                transform.localPosition = save;
                enabled = false;
            }
        }
    }

    private void DoShake()
    {
        Vector3 position = transform.localPosition;

        float offset = NGUITools.RandomRange(9, 15) * Config.RealHeight * 0.002f;

        // Direction alternates: right of the saved x it moves left, otherwise right, by 9 to 15
        // units scaled by screen height (at 640 high, 11.52 to 19.2).
        if (position.x > save.x)
        {
            offset = -offset;
        }
        position.x += offset;
        transform.localPosition = position;
    }

    public void Shake(float delayTime, float durationTime)
    {
        // A shake that is still running keeps the position it saved, so the body returns there.
        if (!enabled)
        {
            save = transform.localPosition;
        }
        delay = delayTime;
        duration = durationTime;
        enabled = true;
    }
}
