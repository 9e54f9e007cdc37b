using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a ListCollection with a pool of ItemRenderer instances, laid out itemSize apart along the
/// scroll view's direction (down from y 0, or right from x 0). A pool of childrenCount renderers is
/// recycled as the panel scrolls; 0 gives one renderer for every item. Children beyond the data
/// are hidden. Changes of the collection, the renderer or the provider are applied together at
/// the end of the frame, then onValidate is called.
/// </summary>
public class UIListContent : MonoBehaviour
{
    public int itemSize = 100;

    public int childrenCount;

    /// <summary>
    /// Receives the events of every renderer of the list.
    /// </summary>
    public TypeEventHandler eventHandler;

    /// <summary>
    /// Called each time the list has rebuilt its renderers.
    /// </summary>
    public VoidEventHandler onValidate;

    [System.NonSerialized]
    protected Transform mTrans;
    [System.NonSerialized]
    protected UIPanel mPanel;
    [System.NonSerialized]
    protected UIScrollView mScroll;
    [System.NonSerialized]
    protected bool mHorizontal;
    [System.NonSerialized]
    protected BetterList<Transform> mChildren = new BetterList<Transform>();
    [System.NonSerialized]
    protected Dictionary<object, UIItemRenderer> mRenderMap = new Dictionary<object, UIItemRenderer>();
    [System.NonSerialized]
    protected ListCollection mDataProvider;
    [System.NonSerialized]
    protected GameObject mItemRenderer;

    [System.NonSerialized]
    private bool mInvalidate;
    [System.NonSerialized]
    private bool mInvalidateChildren;
    [System.NonSerialized]
    private int mAnimate;
    [System.NonSerialized]
    private List<TweenPosition> mTweens = new List<TweenPosition>();
    [System.NonSerialized]
    private Vector2 mClipOffset;

    public GameObject ItemRenderer
    {
        get { return mItemRenderer; }
        set
        {
            mItemRenderer = value;
            mInvalidateChildren = true;
            mInvalidate = true;
        }
    }

    /// <summary>
    /// Null empties the list.
    /// </summary>
    public ListCollection DataProvider
    {
        get { return mDataProvider; }
        set
        {
            if (mDataProvider != null)
            {
                mDataProvider.onChange -= OnDataChange;
            }
            mDataProvider = value;
            if (mDataProvider != null)
            {
                mDataProvider.onChange += OnDataChange;
            }
            mInvalidate = true;
            // Once the list has been built, new data is shown at once, so that the code that
            // gives it (a guide step that follows the reply) finds its renderers.
            if (mTrans != null)
            {
                Validate();
            }
        }
    }

    /// <summary>
    /// Rebuilds the list at the end of the frame and slides the renderers in from type item sizes
    /// further along the list.
    /// </summary>
    public void InvalidAnimateNow(int type = 1)
    {
        mAnimate = type;
        mInvalidate = true;
    }

    public void InvalidAnimateNow(bool animate)
    {
        InvalidAnimateNow(animate ? 1 : 0);
    }

    /// <summary>
    /// Ends the slide-in at once, with every renderer at its place.
    /// </summary>
    public void ClearAnimate()
    {
        mAnimate = 0;
        for (int i = 0; i < mTweens.Count; i++)
        {
            TweenPosition tween = mTweens[i];
            if (tween != null && tween.enabled)
            {
                tween.enabled = false;
                tween.transform.localPosition = tween.to;
            }
        }
        mTweens.Clear();
    }

    /// <summary>
    /// Puts the pool back at the start, child i showing item i, and scrolls back to the start.
    /// </summary>
    public virtual void ResetPosition()
    {
        mRenderMap.Clear();
        for (int i = 0; i < mChildren.size; ++i)
        {
            Transform t = mChildren[i];
            t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
            UpdateItem(t, i, false);
        }
        if (mScroll != null)
        {
            mScroll.ResetPosition();
        }
    }

    /// <summary>
    /// Moves the renderers that scrolled more than half the pool away from the panel centre to the
    /// other end, where they show the items that come into view.
    /// </summary>
    public virtual void UpdateContent()
    {
        float halfMaxSize = itemSize * mChildren.size * 0.5f;
        Vector3[] corners = mPanel.worldCorners;
        for (int i = 0; i < 4; ++i)
        {
            corners[i] = mTrans.InverseTransformPoint(corners[i]);
        }
        Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);

        for (int i = 0; i < mChildren.size; ++i)
        {
            Transform t = mChildren[i];
            if (mHorizontal)
            {
                float offset = t.localPosition.x - center.x;
                if (offset < -halfMaxSize)
                {
                    float x = t.localPosition.x + halfMaxSize * 2f;
                    if (x < mDataProvider.Count * itemSize)
                    {
                        t.localPosition = new Vector3(x, 0f, 0f);
                        UpdateItem(t, (int)x / itemSize, true);
                    }
                }
                else if (offset > halfMaxSize)
                {
                    float x = t.localPosition.x - halfMaxSize * 2f;
                    if (x >= 0f)
                    {
                        t.localPosition = new Vector3(x, 0f, 0f);
                        UpdateItem(t, (int)x / itemSize, true);
                    }
                }
            }
            else
            {
                float offset = t.localPosition.y - center.y;
                if (offset < -halfMaxSize)
                {
                    float y = t.localPosition.y + halfMaxSize * 2f;
                    if (y <= 0f)
                    {
                        t.localPosition = new Vector3(0f, y, 0f);
                        UpdateItem(t, Mathf.Abs((int)y / itemSize), true);
                    }
                }
                else if (offset > halfMaxSize)
                {
                    float y = t.localPosition.y - halfMaxSize * 2f;
                    if (y > -mDataProvider.Count * itemSize)
                    {
                        t.localPosition = new Vector3(0f, y, 0f);
                        UpdateItem(t, Mathf.Abs((int)y / itemSize), true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gives the renderer of item the item at index. Out-of-range indexes leave it unchanged.
    /// </summary>
    protected virtual void UpdateItem(Transform item, int index, bool checkOriginal)
    {
        if (mDataProvider == null || index < 0 || index >= mDataProvider.Count)
        {
            return;
        }
        UIItemRenderer renderer = item.GetComponent<UIItemRenderer>();
        object newData = mDataProvider[index];
        if (checkOriginal && renderer.Data != null)
        {
            mRenderMap.Remove(renderer.Data);
        }
        renderer.Data = newData;
        if (newData != null)
        {
            mRenderMap[newData] = renderer;
        }
    }

    /// <summary>
    /// Sets the scroll bounds to the size of all the items, not just the pool.
    /// </summary>
    protected virtual void CalculateBounds()
    {
        if (mDataProvider == null || !(mScroll is UIListScrollView))
        {
            return;
        }
        Vector3 size = new Vector3();
        Vector3 center = new Vector3();
        if (mHorizontal)
        {
            size.x = itemSize * mDataProvider.Count;
            size.y = mPanel.baseClipRegion.w;
            center.x = size.x / 2f;
        }
        else
        {
            size.x = mPanel.baseClipRegion.z;
            size.y = itemSize * mDataProvider.Count;
            center.y = -size.y / 2f;
        }
        (mScroll as UIListScrollView).CustomBounds = new Bounds(center, size);
    }

    protected virtual void LateUpdate()
    {
        if (mInvalidate)
        {
            Validate();
        }
        else if (mPanel != null && mDataProvider != null && mPanel.clipOffset != mClipOffset)
        {
            mClipOffset = mPanel.clipOffset;
            UpdateContent();
        }
    }

    protected virtual void OnDestroy()
    {
        if (mDataProvider != null)
        {
            mDataProvider.onChange -= OnDataChange;
        }
    }

    private void Validate()
    {
        mInvalidate = false;
        mTrans = transform;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
        mHorizontal = mScroll != null && mScroll.movement == UIScrollView.Movement.Horizontal;

        int animate = mAnimate;
        ClearAnimate();
        if (mInvalidateChildren)
        {
            mInvalidateChildren = false;
            for (int i = 0; i < mChildren.size; ++i)
            {
                mChildren[i].gameObject.SetActive(false);
                Destroy(mChildren[i].gameObject);
            }
            mChildren.Clear();
        }

        int count = mDataProvider != null ? mDataProvider.Count : 0;
        int size = childrenCount > 0 ? childrenCount : count;
        while (mItemRenderer != null && mChildren.size < size)
        {
            GameObject go = NGUITools.AddChild(gameObject, mItemRenderer);
            go.GetComponent<UIItemRenderer>().eventHandler = OnItemEvent;
            mChildren.Add(go.transform);
        }
        for (int i = 0; i < mChildren.size; ++i)
        {
            mChildren[i].gameObject.SetActive(i < count);
        }

        CalculateBounds();
        ResetPosition();
        if (mPanel != null)
        {
            mClipOffset = mPanel.clipOffset;
        }
        if (animate != 0)
        {
            Animate(animate);
        }
        if (onValidate != null)
        {
            onValidate();
        }
    }

    private void Animate(int type)
    {
        Vector3 offset = mHorizontal ? new Vector3(itemSize * type, 0f, 0f) : new Vector3(0f, -itemSize * type, 0f);
        for (int i = 0; i < mChildren.size; ++i)
        {
            Transform t = mChildren[i];
            if (!t.gameObject.activeSelf)
            {
                continue;
            }
            Vector3 to = t.localPosition;
            t.localPosition = to + offset;
            mTweens.Add(TweenPosition.Begin(t.gameObject, 0.3f, to));
        }
    }

    /// <summary>
    /// An item's fields changed: its renderer shows it again. Any other change rebuilds the list.
    /// </summary>
    private void OnDataChange(string type, object data)
    {
        if (type == "update")
        {
            UIItemRenderer renderer;
            if (data != null && mRenderMap.TryGetValue(data, out renderer))
            {
                renderer.Data = data;
            }
            return;
        }
        mInvalidate = true;
    }

    private void OnItemEvent(string type, object data)
    {
        if (eventHandler != null)
        {
            eventHandler(type, data);
        }
    }
}
