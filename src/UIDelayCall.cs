using UnityEngine;

/// <summary>
/// Calls onFinished once, a number of seconds after Begin, on the object it was begun on. It
/// counts only while enabled, so disabling it or clearing onFinished cancels the call. An object
/// holds one: the next Begin there replaces its call, as ConnectAlert and GuideStoryPopup expect.
/// </summary>
public class UIDelayCall : MonoBehaviour
{
    public EventDelegate.Callback onFinished;

    private float mDuration;
    private float mTime;

    public static UIDelayCall Begin(GameObject go, float duration, EventDelegate.Callback callback)
    {
        UIDelayCall delayCall = go.GetComponent<UIDelayCall>();
        if (delayCall == null)
        {
            delayCall = go.AddComponent<UIDelayCall>();
        }
        delayCall.mDuration = duration;
        delayCall.mTime = 0f;
        delayCall.onFinished = callback;
        delayCall.enabled = true;
        return delayCall;
    }

    void Update()
    {
        mTime += Time.deltaTime;
        if (mTime < mDuration)
        {
            return;
        }
        // Disabled before the call, so the callback may Begin again on this object.
        enabled = false;
        EventDelegate.Callback callback = onFinished;
        onFinished = null;
        if (callback != null)
        {
            callback();
        }
    }
}
