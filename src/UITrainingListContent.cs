/*
 * List content for the training menu that sizes the scroll bounds from the item count alone. The
 * list rows themselves are not laid out here. CalculateBounds sets custom bounds only when the
 * scroll view is a UIListScrollView, and does nothing without a data provider.
 */
using UnityEngine;

public class UITrainingListContent : UIListContent
{
    /// <summary>
    /// Left empty so the base content update is not run for this list.
    /// </summary>
    public override void UpdateContent()
    {
    }

    protected override void CalculateBounds()
    {
        if (mDataProvider == null)
        {
            return;
        }
        
        Vector3 contentSize = new Vector3(0f, 0f, 0f);
        Vector3 contentCenter = new Vector3(0f, 0f, 0f);
        
        if (mHorizontal)
        {
            contentSize.x = itemSize * mDataProvider.Count;
            contentSize.y = mPanel.baseClipRegion.w;
            contentCenter.x = contentSize.x / 2f;
        }
        else
        {
            contentSize.x = mPanel.baseClipRegion.z;
            // The vertical height is itemSize times the count plus 80, centred at minus half so
            // the bounds extend downward from the top. For example, itemSize 100 and 10 items give
            // 1080 with a center y of -540.
            contentSize.y = itemSize * mDataProvider.Count + 80;
            contentCenter.y = - contentSize.y / 2f;
        }
        
        if (mScroll is UIListScrollView)
        {
            (mScroll as UIListScrollView).CustomBounds = new Bounds(contentCenter, contentSize);
        }
    }
}
