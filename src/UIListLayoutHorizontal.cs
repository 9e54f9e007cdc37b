/*
 * Recycles a fixed pool of child transforms along x to show a longer data list. Any child that
 * drifts more than half the pool's width from the panel center jumps one full pool width the other
 * way and is rebound to the data index at its new x. ResetPosition lays the pool out from x 0 with
 * indexes 0 onward, and CalculateBounds gives the scroll view bounds that span all the data.
 */
using UnityEngine;

public class UIListLayoutHorizontal : UIListLayout
{
    public int cellWidth;
	
	protected override void UpdateContent()
    {
        float halfMaxSize = cellWidth * mChildren.size * 0.5f;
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
            float offset = t.localPosition.x - center.x;
            float newOffset = 0;

            // The child has fallen off the left. With 5 children of cellWidth 100, halfMaxSize is
            // 250. A child at x 0 with center 300 then moves to x 500 and binds item 5, but only
            // when 500 is under the data width, so with 5 items it stays put.
            if (offset < -halfMaxSize)
            {
                newOffset = t.localPosition.x + halfMaxSize * 2f;

                if(newOffset < mDataProvider.Count * cellWidth)
                {
                    
                    t.localPosition += new Vector3(halfMaxSize * 2f, 0f, 0f);
                    offset = t.localPosition.x - center.x;
    
                    UpdateItem(t, (int)newOffset / cellWidth, true);
                }
    
            }
            else if (offset > halfMaxSize)
            {
                newOffset = t.localPosition.x - halfMaxSize * 2f;

                // Leftward moves stop at x 0, so no negative index is bound.
                if (newOffset >= 0f)
                {
                    
                    t.localPosition -= new Vector3(halfMaxSize * 2f, 0f, 0f);
                    offset = t.localPosition.x - center.x;
    
                    UpdateItem(t, (int)newOffset / cellWidth, true);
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
            t.localPosition = new Vector3(i * cellWidth, 0f, 0f);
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

        // Bounds start at x 0 and cover every data item, not just the pool, at the clip region's
        // height.
        size.x = cellWidth * mDataProvider.Count;
        size.y = mPanel.baseClipRegion.w;
        center.x = size.x / 2;

        (mScroll as UIListScrollView).CustomBounds = new Bounds(center, size);
    }
}
