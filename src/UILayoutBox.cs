/*
 * Stacks the children of this object in one line, top to bottom or left to right, each placed
 * after the previous child's scaled widget bounds plus gap. Setting layoutNow defers one Layout to
 * the next LateUpdate. After laying out it can ask a UIAutoSize in its parent chain to resize, and
 * UIAutoSize in turn can ask a UILayoutBox to lay out again, so changes ripple through these
 * deferred passes.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILayoutBox : MonoBehaviour
{
    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
        Custom,
    }

    public enum Direction
    {
        Horizontal,
        Vertical,
    };

    /// <summary>
    /// How should the children be sorted?
    /// </summary>

    public Sorting sorting = Sorting.None;
    public bool autoSize = false;
    public Direction style = Direction.Vertical;
    public int gap;
    public int padding;
    public bool hideInactive = true;
    public VoidEventHandler onFinished;

    protected List<Transform> mChildren = new List<Transform>();
    protected bool mRelayout = false;
    protected Bounds mBounds;
    protected bool mCalculatedBounds = false;

    void LateUpdate()
    {
        if (mRelayout)
        {
            Layout();
        }
        enabled = false;
    }

    /// <summary>
    /// Custom sorting falls back to the same name comparison as Alphabetic.
    /// </summary>
    protected void Sort (List<Transform> list) { list.Sort(UIGrid.SortByName); }

    /// <summary>
    /// Only true has an effect; false neither cancels a pending layout nor disables the component.
    /// </summary>
    public bool layoutNow
    {
        set
        {
            if (value)
            {
                mRelayout = true;
                enabled = true;
            }
        }
    }

    /// <summary>
    /// Cached after the first read and invalidated only at the end of Layout, so child changes made
    /// in between are not reflected.
    /// </summary>
    public Bounds bounds
    {
        get
        {
            if (!mCalculatedBounds)
            {
                mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
                mCalculatedBounds = true;
            }
            return mBounds;
        }
    }

    /// <summary>
    /// Rebuilt only when the cache is empty, which is why Layout clears it first; a box with no
    /// qualifying children rescans on every read.
    /// </summary>
    public List<Transform> children
    {
        get
        {
            if (mChildren.Count == 0)
            {
                Transform myTrans = transform;
                mChildren.Clear();
                for (int i = 0; i < myTrans.childCount; ++i)
                {
                    Transform t = myTrans.GetChild(i);
                    // With hideInactive false, inactive children are laid out too.
                    if (t && t.gameObject && (!hideInactive || NGUITools.GetActive(t.gameObject)))
                    {
                        mChildren.Add(t);
                    }
                }
                if (sorting != Sorting.None)
                {
                    if (sorting == Sorting.Alphabetic) { mChildren.Sort(UIGrid.SortByName); }
                    else if (sorting == Sorting.Horizontal) { mChildren.Sort(UIGrid.SortHorizontal); }
                    else if (sorting == Sorting.Vertical) { mChildren.Sort(UIGrid.SortVertical); }
                    else { Sort(mChildren); }
                }
            }
            return mChildren;
        }
    }

    [ContextMenu("Execute")]
    public virtual void Layout()
    {
        mChildren.Clear();
        List<Transform> ls = children;

        if (style == Direction.Vertical)
        {
            for (int i = 0; i < ls.Count; ++i)
            {
                Vector3 p = ls[i].localPosition;

                if (i > 0)
                {
                    Transform prev = ls[i - 1];
                    Bounds prevBounds = NGUIMath.CalculateRelativeWidgetBounds(prev);
                    Vector3 prevPos = prev.localPosition;
                    // Example: a previous child at y -10 with bounds height 50, scale 1 and gap 4
                    // puts this child at y -64; only y changes.
                    p.y = prevPos.y - prevBounds.size.y * prev.localScale.y - gap;
                    ls[i].localPosition = p;
                }
                else
                {
                    // The first child starts at padding on the layout axis, with its other
                    // coordinates kept.
                    p.y = padding;
                    ls[i].localPosition = p;
                }
            }
        }
        else
        {
            for (int i = 0; i < ls.Count; ++i)
            {
                Vector3 p = ls[i].localPosition;

                if (i > 0)
                {
                    Transform prev = ls[i - 1];
                    Bounds prevBounds = NGUIMath.CalculateRelativeWidgetBounds(prev);
                    Vector3 prevPos = prev.localPosition;
                    // Example: a previous child at x 0 with width 100, scale 2 and gap 5 puts this
                    // child at x 205.
                    p.x = prevPos.x + prevBounds.size.x * prev.localScale.x + gap;
                    ls[i].localPosition = p;
                }
                else
                {
                    p.x = padding;
                    ls[i].localPosition = p;
                }
            }
        }

        mRelayout = false;
        mCalculatedBounds = false;

        if (autoSize)
        {
            UIAutoSize autoresize = NGUITools.FindInParents<UIAutoSize>(gameObject);
            if (autoresize == null)
            {
                // Without a UIAutoSize in the parent chain, autoSize is switched off for good and
                // this run returns before onFinished is invoked.
                autoSize = false;
                return;
            }
            autoresize.resizeNow = true;
        }

        if (onFinished != null)
        {
            onFinished();
        }
    }
}
