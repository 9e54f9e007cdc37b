/*
 * Recycles a pool of children stacked downward from y 0. Any child more than half the pool's
 * height from the panel center jumps one pool height the other way and rebinds to the item at its
 * new row. ResetPosition restacks the pool from index 0, and CalculateBounds sets bounds for all
 * data rows.
 */
using UnityEngine;

public class UIListLayoutVertical : UIListLayout
{
    public int cellHeight;

    protected override void UpdateContent()
    {
        float halfMaxSize = cellHeight * mChildren.size * 0.5f;
        Vector3[] corners = mPanel.worldCorners;

        for (int i = 0; i < 4; ++i)
        {
            Vector3 v = corners[i];
            v = transform.InverseTransformPoint(v);
            corners[i] = v;
        }

        Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
        for (int i = 0, imax = mChildren.size; i < imax; ++i)
        {
            Transform t = mChildren[i];
            float offset = t.localPosition.y - center.y;
            float newOffset = 0;

            if (offset < -halfMaxSize)
            {
                newOffset = t.localPosition.y + halfMaxSize * 2f;

                // Upward moves stop at y 0, the first item.
                if (newOffset <= 0)
                {
                    
                    t.localPosition += new Vector3(0f, halfMaxSize * 2f, 0f);
                    offset = t.localPosition.y - center.y;

                    // The index is the distance below y 0 in whole cells, hence the absolute
                    // value.
                    UpdateItem(t, Mathf.Abs((int)newOffset / cellHeight), true);
                }
            }
            else if (offset > halfMaxSize)
            {
                newOffset = t.localPosition.y - halfMaxSize * 2f;

                // The move is allowed only while the new row lies inside the data. With cellHeight
                // 80 and 6 children the jump is 480. A child at y 0 goes to -480 and binds item 6
                // when there are 10 items, but stays when there are 6.
                if (newOffset > - mDataProvider.Count * cellHeight)
                {
                    
                    
                    t.localPosition -= new Vector3(0f, halfMaxSize * 2f, 0f);
                    offset = t.localPosition.y - center.y;

                    
                    UpdateItem(t, Mathf.Abs((int)newOffset / cellHeight), true);
                }
            }
        }
    }

    protected override void ResetPosition()
    {
        mRenderMap.Clear();

        for (int i = 0, imax = mChildren.size; i < imax; ++i)
        {
            Transform t = mChildren[i];
            t.localPosition = new Vector3(0f, -i * cellHeight, 0f);
            UpdateItem(t, i, false);
        }

        mScroll.ResetPosition();
    }

    protected override void CalculateBounds()
    {
        if(mDataProvider == null || !(mScroll is UIListScrollView))
        {
            return;
        }

        Vector3 size = new Vector3();
        Vector3 center = new Vector3();

        size.x = mPanel.baseClipRegion.z;
        // Bounds cover every data row downward from y 0, at the clip region's width.
        size.y = cellHeight * mDataProvider.Count;
        center.y = - size.y / 2;

        (mScroll as UIListScrollView).CustomBounds = new Bounds(center, size);
    }
}
