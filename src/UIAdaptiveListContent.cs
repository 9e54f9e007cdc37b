/*
 * Keeps a vertical or horizontal list whose items each have their own size, using a small pool of
 * child renderers. CalculateBounds measures every data item in turn in one standalone copy of the
 * item prefab. Each UIAdaptiveItemRenderer reports through commitHandler, and MaxSizeComplete
 * records cumulative offsets in mChildPosArr, then sets the scroll view's custom bounds after the
 * last item. ResetPosition binds the pooled children to the first items, and once enough children
 * report, RealResetPosition stacks them end to end. UpdateContent moves a child that has drifted
 * more than itemSize from the panel center to the item childrenCount ahead or behind, at its
 * cached offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 垂直可适配列表容器
/// </summary>
public class UIAdaptiveListContent : UIListContent
{
    /// <summary>
    /// Each item to interval the gap
    /// </summary>
    public int Gap;

    /// <summary>
    /// 绘制面板最大尺寸
    /// </summary>
    protected float mPanelMaxSize;
    /// <summary>
    /// 已缓存位置数量
    /// </summary>
    protected int mPosCount;
    /// <summary>
    /// 剩余缓存位置数量
    /// </summary>
    protected int mMSzieCount;
    /// <summary>
    /// 已缓存的item位置
    /// </summary>
    protected ArrayList mChildPosArr;
    /// <summary>
    /// 用于实例化item 获取尺寸
    /// </summary>
    GameObject mSnapItemRenderer;

    /// <summary>
    /// Clears the renderer map and the commit counter, binds child i to data item i, and points
    /// each child's commitHandler at ResetPosComplete, so the layout waits for children to report
    /// their content.
    /// </summary>
    public override void ResetPosition()
    {
        mRenderMap.Clear();
        mPosCount = 0;

        for (int i = 0; i < mChildren.size; ++i)
        {
            Transform child = mChildren[i];
            UpdateItem(child,i,false);
            // Every child is expected to carry a UIAdaptiveItemRenderer for the handler to be
            // attached.
            UIAdaptiveItemRenderer item = child.gameObject.GetComponent<UIAdaptiveItemRenderer>();
            item.commitHandler = ResetPosComplete;
        }

        //重置统多滚动状态
        mScroll.ResetPosition();
    }
    /// <summary>
    /// 重载函数会下UIGird中的其中重置位置 可适配滚动容器 会因数据量不同使位置不同
    /// </summary>
    protected  void RealResetPosition()
    {
        // Places children one after another from the origin using a running offset. Vertical lists
        // grow toward negative y. For example, heights of 110 and 160 (Gap already added) put the
        // first three children at y = 0, -110 and -270.
        float value = 0;
        for (int i = 0; i < this.mChildren.size; ++i)
        {
            Transform child = mChildren[i];
            UIWidget item = child.gameObject.GetComponent<UIWidget>();
            child.localPosition =  mHorizontal ? new Vector3(value, 0f, 0f): new Vector3(0f, -value, 0f);
            //offset
            value += mHorizontal ? item.width : item.height;

        }
    }
    /// <summary>
    /// 放在内部之间调用 不要在往外传
    /// </summary>
    /// <param name="type"></param>
    /// <param name="data">Data.</param>
    protected  virtual void ResetPosComplete(string type, object data)
    {
        // Runs each time a child reports its data. It adds Gap to that child's widget size and
        // counts the report. When there are at least as many data items as children, layout runs
        // once the count reaches the child count minus 1, otherwise at the data count minus 1. For
        // example, 10 children with 25 items lay out on the 9th report, and 4 items lay out on the
        // 3rd.
        switch (type)
        {
            case "Datainvalid":
            // GetChildOnIndex finds the child whose renderer holds this data.
            UIWidget item = mChildren[GetChildOnIndex(data)].gameObject.GetComponent<UIWidget>();
            if (mHorizontal)
            {
                item.width+=Gap;
            }
            else
            {
                item.height+=Gap;
            }


            mPosCount++;
            if(mDataProvider.Count >= mChildren.size)
            {
                if(mPosCount == mChildren.size-1)
                {
                    RealResetPosition();
                }
            }
            else if(mPosCount == mDataProvider.Count-1)
            {
                RealResetPosition();
            }
            break;
        }
    }
    /// <summary>
    /// 刷新内容
    /// </summary>
    public override void UpdateContent()
    {
        // Sums the collider sizes of all children except the last.
        float curSize = GetCurChildSize();
        //  获取裁剪面板四个顶点的局部坐标  
        Vector3[] corners = mPanel.worldCorners;
        // Converts the panel's world corners into this transform's local space. The midpoint of
        // corners 0 and 2 (bottom-left and top-right) is the panel center.
        for (int i = 0; i < 4; ++i)
        {
            Vector3 v = corners[i];
            v = mTrans.InverseTransformPoint(v);
            corners[i] = v;
        }
        Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
        if (mHorizontal) {
            for (int i = 0; i < mChildren.size; ++i)
            {
                Transform t = mChildren[i];
                float distance = t.localPosition.x - center.x;
                float childPos = 0;
                // A child more than itemSize right of center takes the item childrenCount behind
                // it, and one more than itemSize left takes the item childrenCount ahead, each
                // only while in range. For example, with childrenCount 10, a child showing item 3
                // that scrolls far left becomes item 13 at mChildPosArr[13].
                if (distance > itemSize)
                {
                    childPos = t.localPosition.x + curSize;
                    UIItemRenderer item = mChildren[i].GetComponent<UIItemRenderer>();
                    string cid = GetDataOnIndex(item.Data);
                    // GetDataOnIndex returns an empty string when the child's data is not in the
                    // provider, and that case is treated as index 0.
                    cid = cid == string.Empty ? "0" : cid;
                    if (int.Parse(cid) - childrenCount >= 0)
                    {
                        UpdateItem(t, int.Parse(cid) - childrenCount, true);
                        childPos = GetChildPosInIndex(int.Parse(cid) - childrenCount);
                        t.localPosition = new Vector3(childPos, 0f, 0f);

                    }

                }
                else if (distance < -itemSize)
                {
                    UIItemRenderer item = mChildren[i].GetComponent<UIItemRenderer>();
                    string cid = GetDataOnIndex(item.Data);
                    cid = cid == string.Empty ? "0" : cid;
                    if (int.Parse(cid) + childrenCount < this.mDataProvider.Count)
                    {
                        childPos = GetChildPosInIndex(int.Parse(cid) + childrenCount);
                        t.localPosition = new Vector3(childPos, 0f, 0f);
                        UpdateItem(t, int.Parse(cid) + childrenCount, true);
                    }

                }

            }
        
        }
        else
        {
            for (int i = 0; i < mChildren.size; ++i)
            {
                Transform t = mChildren[i];
                float distance = t.localPosition.y - center.y;
                float childPos = 0;
                // Vertical items stack downward, so a child more than itemSize below center takes
                // the item childrenCount behind, and one more than itemSize above takes the item
                // childrenCount ahead. For example, with childrenCount 10, item 12 far below
                // becomes item 2.
                if (distance < -itemSize)
                {
                    childPos = t.localPosition.y + curSize;
                    UIItemRenderer item = mChildren[i].GetComponent<UIItemRenderer>();
                    string cid = GetDataOnIndex(item.Data);
                    cid = cid == string.Empty ? "0" : cid;
                    if (int.Parse(cid) - childrenCount >= 0)
                    {
                        childPos = GetChildPosInIndex(int.Parse(cid) - childrenCount);
                        // The cached offset is negated because vertical layout grows toward
                        // negative y.
                        t.localPosition = new Vector3(0f, -childPos, 0f);
                        UpdateItem(t, int.Parse(cid) - childrenCount, true);
                    }

                }
                else if (distance > itemSize)
                {
                    UIItemRenderer item = mChildren[i].GetComponent<UIItemRenderer>();
                    string cid = GetDataOnIndex(item.Data);
                    cid = cid == string.Empty ? "0" : cid;
                    if (int.Parse(cid) + childrenCount < this.mDataProvider.Count)
                    {
                        childPos = GetChildPosInIndex(int.Parse(cid) + childrenCount);
                        t.localPosition = new Vector3(0f, -childPos, 0f);
                        UpdateItem(t, int.Parse(cid) + childrenCount, true);
                    }

                }


            }
        }
        
    }
    /// <summary>
    /// 刷新一个item
    /// </summary>
    /// <param name="item">Item.</param>
    /// <param name="index">Index.</param>
    /// <param name="checkOriginal">If set to <c>true</c> check original.</param>
    protected override void UpdateItem(Transform item, int index,bool checkOriginal)
    {
        // Leaves the child untouched when there is no data or the index is past the end.
        if (mDataProvider == null || mDataProvider.Count == 0 || index >= mDataProvider.Count)
        {
            return;
        }

        UIItemRenderer renderer = item.GetComponent<UIItemRenderer>();
        object oldData = renderer.Data;
        object newData = mDataProvider[index];
        // When checkOriginal is true, the old data's map entry is removed before the new one is
        // added, so the map is keyed by data that children currently show.
        if (checkOriginal && oldData != null && mRenderMap.ContainsKey(oldData))
        {
            mRenderMap.Remove(oldData);
        }

        if (renderer != null)
        {
            
            renderer.Data = newData;
            mRenderMap.Add(newData, renderer);
        }
    }

    protected override void CalculateBounds()                                 //计算面板移动范围
    {

        if (mDataProvider == null || mDataProvider.Count == 0)                //若不存在数据（即子物体）,则不执行以下程序
        {
            return;
        }
        // This only starts the measurement. The bounds are set later, from MaxSizeComplete, after
        // the last item has reported.
        GetPanelMaxSize();
    }
    /// <summary>
    /// 执行计算
    /// </summary>
    protected  void RealCalculateBounds()
    {
        //Drag range calculate
        Vector3 Size = new Vector3(0f, 0f, 0f);
        Vector3 Center = new Vector3(0f, 0f, 0f);

        // The bounds span the measured content length along the scroll axis and the clip region
        // across it, centred halfway along that length. For example, a vertical list with
        // mPanelMaxSize 1200 and a clip width of 600 gets size (600, 1200) and center (0, -600).
        if (mHorizontal)
        {
            Size.x = mPanelMaxSize;
            Size.y = mPanel.baseClipRegion.w;
            Center.x = Size.x/2;
        }
        else
        {
            Size.x = mPanel.baseClipRegion.z;
            Size.y = mPanelMaxSize;
            Center.y = -Size.y/2;
        }

        //找到滚动容器
        if (mScroll is UIListScrollView)
            (mScroll as UIListScrollView).CustomBounds = new Bounds(Center,Size);

    }
    /// <summary>
    /// 实例化每个item 并计算每个item位置
    /// </summary>
    void GetPanelMaxSize()
    {
        // Resets the totals and creates one standalone copy of the item prefab, used to measure
        // each data item in turn.
        mPanelMaxSize = 0;
        mMSzieCount = 0;
        mSnapItemRenderer = UnityEngine.Object.Instantiate(mItemRenderer) as GameObject;
        mSnapItemRenderer.transform.localPosition = UnityEngine.Vector3.zero;
        mSnapItemRenderer.transform.localRotation = UnityEngine.Quaternion.identity;
        mSnapItemRenderer.transform.localScale = UnityEngine.Vector3.one;
        
        UIAdaptiveItemRenderer itemRender = mSnapItemRenderer.GetComponent<UIAdaptiveItemRenderer>();
        mChildPosArr = new ArrayList();
        // Assigning Data to item 0 starts the chain. Each commit calls MaxSizeComplete, which
        // feeds the next item.
        itemRender.Data = mDataProvider[mMSzieCount];
        itemRender.commitHandler = MaxSizeComplete;
        // Offset 0 is recorded for item 0, and Gap is added before the first measured size. With
        // Gap 10 and heights 100, 150 and 80, mChildPosArr becomes [0, 110, 270, 360] and
        // mPanelMaxSize ends at 360.
        mChildPosArr.Add(mPanelMaxSize);
        mPanelMaxSize += Gap;
    }
    /// <summary>
    /// 最大尺寸计算完成后
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="data">Data.</param>
    protected void MaxSizeComplete(string type, object data)
    {

        switch (type)
        {
            case "Datainvalid":
            // Stops and discards the measuring copy if the data vanished during measurement.
            if (mDataProvider == null || mDataProvider.Count <= 0)
            {
                if (mSnapItemRenderer != null)
                {
                    UnityEngine.Object.Destroy(mSnapItemRenderer.gameObject);
                }
                return;
            }
            if (mMSzieCount > mDataProvider.Count - 1)
            {
                UnityEngine.Object.Destroy(mSnapItemRenderer.gameObject);

                return;
            }
            UIWidget item = mSnapItemRenderer.GetComponent<UIWidget>();
            // Reads the measuring copy's widget size after its CommitData has run for the current
            // item.
            mPanelMaxSize += mHorizontal? item.width:item.height;
            mChildPosArr.Add(mPanelMaxSize);

            // After the last item, the bounds are applied and the measuring copy is destroyed.
            if (mMSzieCount == mDataProvider.Count - 1)
            {

                RealCalculateBounds();
                UnityEngine.Object.Destroy(mSnapItemRenderer.gameObject);

                return;
            }

            mPanelMaxSize += Gap;
            mMSzieCount++;
            UIAdaptiveItemRenderer snapItemRenderer = mSnapItemRenderer.GetComponent<UIAdaptiveItemRenderer>();

            // A new component of the same runtime type replaces the old one, which is destroyed,
            // so each item is measured by a freshly created renderer. Its Data assignment triggers
            // the next report.
            UIAdaptiveItemRenderer newRenderer = mSnapItemRenderer.AddComponent(snapItemRenderer.GetType()) as UIAdaptiveItemRenderer;
            UnityEngine.Object.Destroy(snapItemRenderer);

            newRenderer.Data = mDataProvider[mMSzieCount];
            newRenderer.commitHandler = MaxSizeComplete;
            break;
        }
    }
    //getChildSize
    float GetCurChildSize()
    {
        // Each child is expected to carry a BoxCollider, since its size along the scroll axis is
        // read here.
        float size = 0;
        for (int i = 0; i < mChildren.size-1; ++i)
        {
            BoxCollider item = mChildren[i].gameObject.GetComponent<BoxCollider>();
            size+=mHorizontal ? item.size.x : item.size.y;
        }
        return size;
    }
    /// <summary>
    /// 根据数据源获取对应item的下标
    /// </summary>
    /// <returns>The on index.</returns>
    /// <param name="data">Data.</param>
    string GetDataOnIndex(object data)
    {
        // Compares each data entry to data by reference and returns the index as a string. Returns
        // an empty string when there is no provider or no match.
        if (mDataProvider != null)
        {
            for (int i = 0; i < mDataProvider.Count; ++i)
            {
                if (mDataProvider[i] == data)
                {
                    return i.ToString();
                }
            }
        
        }
        return string.Empty;
    }
    /// <summary>
    /// 根据item数据获取item在子元素里的下标
    /// </summary>
    /// <returns>The on index.</returns>
    /// <param name="data">Data.</param>
    int GetChildOnIndex(object data)
    {
        // Compares each child's Data by reference and returns -1 when no child holds data.
        for (int i = 0; i < mDataProvider.Count; ++i)
        {

            UIItemRenderer child = mChildren[i].gameObject.GetComponent<UIItemRenderer>();

            if (child.Data == data)
                return i;

        }

        return -1;
    }

    /// <summary>
    /// 根据下标获取该item在判定区域的位置
    /// </summary>
    /// <returns>The child in index.</returns>
    /// <param name="index">Index.</param>
    public float GetChildPosInIndex(int index)
    {
        // Returns 0 for an index outside the cached range or before any measurement has run.
        if(mChildPosArr!= null && index < mChildPosArr.Count && index >= 0)
        {
            return (float)mChildPosArr[index];
        }
        return 0f;
    }
}
