/*
 * Shows a guide arrow at a target position and hides it again, deferring the placement to
 * CommitData through InvalidNow.
 */
using UnityEngine;

public class GuideArrow : UIAutoCommitBehaviour
{
    private const int OFFSET = 50; //箭头偏移尺寸
    private const float DURATION = 0.5f; //箭头动画的持续时间

    private Vector3 mTarget;
    private TweenPosition mTween;
    private bool mActive;

    protected override void CommitData()
    {
        if (mActive)
        {
            // While active, each commit snaps the arrow to the last target given to Show.
            transform.localPosition = mTarget;
        }
        else if(mTween != null)
        {
            mTween.enabled = false;
            mTween = null;
        }
    }

    private float CalulateAnagle(Vector3 direction)
    {
        if (direction.x == 0)
        {
            return direction.y > 0 ? 90 : -90;
        }
        else if (direction.y == 0)
        {
            return direction.x > 0 ? 0 : 180;
        }

        float anagle = Mathf.Atan(direction.y / direction.x) * 180.0f / (Mathf.PI);
        if (direction.x < 0 && direction.y < 0)
        {
            return anagle - 180;
        }
        else if (direction.x < 0 && direction.y > 0)
        {
            return anagle + 180;
        }
        else
        {
            return anagle;
        }
    }

    public void Show(Vector3 start, Vector3 target)
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        // The target and the flag are stored before InvalidNow, because the commit reads them.
        mTarget = target;
        mActive = true;
        InvalidNow();
    }

    public void Show(Rect rt, Vector3 direction, float distance)
    {
        Vector3 target = new Vector3();
        target.x = rt.x;
        // Passes the rect's x and y as both the start and the target of the first overload.
        target.y = rt.y;
        Show(target, target);
    }

    public void Hide()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
        // Cleared before InvalidNow so that the next commit skips repositioning.
        mActive = false;
        InvalidNow();
    }
}
