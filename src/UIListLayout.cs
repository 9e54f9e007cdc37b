using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a ListCollection with a pool of ItemRenderer instances that the subclasses lay out and
/// recycle as the panel scrolls (UIListLayoutVertical, UIListLayoutHorizontal, UIListLayoutTiled).
/// The pool holds childrenCount renderers; 0 gives one renderer for every item. Children beyond
/// the data are hidden. Changes of the collection, the renderer or the provider are applied
/// together at the end of the frame.
/// </summary>
public class UIListLayout : MonoBehaviour
{
    public int childrenCount;

    [System.NonSerialized]
    protected UIPanel mPanel;
    [System.NonSerialized]
    protected UIScrollView mScroll;
    [System.NonSerialized]
    protected BetterList<Transform> mChildren = new BetterList<Transform>();
    [System.NonSerialized]
    protected Dictionary<object, UIItemRenderer> mRenderMap = new Dictionary<object, UIItemRenderer>();
    [System.NonSerialized]
    protected ListCollection mDataProvider;
    [System.NonSerialized]
    protected GameObject mItemRenderer;

    [System.NonSerialized]
    private TypeEventHandler mEventHandler;
    [System.NonSerialized]
    private string mScriptName;
    [System.NonSerialized]
    private bool mInvalidate;
    [System.NonSerialized]
    private bool mInvalidateChildren;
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
        }
    }

    /// <summary>
    /// Receives the events of every renderer of the list.
    /// </summary>
    public TypeEventHandler EventHandler
    {
        get { return mEventHandler; }
        set { mEventHandler = value; }
    }

    /// <summary>
    /// When set, each renderer instance gets the script of that name (through ScriptManager), for
    /// ItemRenderer prefabs that carry none.
    /// </summary>
    public string ScriptName
    {
        get { return mScriptName; }
        set
        {
            if (mScriptName != value)
            {
                mScriptName = value;
                mInvalidateChildren = true;
                mInvalidate = true;
            }
        }
    }

    /// <summary>
    /// Moves the renderers that scrolled out of view; the subclasses know the cell sizes.
    /// </summary>
    protected virtual void UpdateContent()
    {
    }

    /// <summary>
    /// Puts the pool back at the start, child i showing item i, and scrolls back to the start.
    /// </summary>
    protected virtual void ResetPosition()
    {
        mRenderMap.Clear();
        for (int i = 0; i < mChildren.size; ++i)
        {
            UpdateItem(mChildren[i], i, false);
        }
        if (mScroll != null)
        {
            mScroll.ResetPosition();
        }
    }

    protected virtual void CalculateBounds()
    {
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
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;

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
            if (!string.IsNullOrEmpty(mScriptName))
            {
                ScriptManager.AddScript(go, mScriptName);
            }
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
        if (mEventHandler != null)
        {
            mEventHandler(type, data);
        }
    }
}
