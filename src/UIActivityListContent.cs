/*
 * Computes the activity list's scroll bounds from item count and item size, and leaves
 * UpdateContent empty.
 */
using UnityEngine;
public class UIActivityListContent : UIListContent
{
    public override void UpdateContent()
    {
    }

    protected override void CalculateBounds()
    {
        if (mDataProvider == null)
            return;

        Vector3 size = new Vector3(0, 0, 0);
        Vector3 relative = new Vector3(0, 0, 0);

        if (mHorizontal)
        {
            size.x = (itemSize * mDataProvider.Count);
            size.y = mPanel.baseClipRegion.w;
            relative.x = size.x / 2;
        }
        else
        {
            size.x = mPanel.baseClipRegion.z;
            // Vertical lists add 80 to the height and centre it below the origin; eight items of
            // size 200 give a height of 1680 centred at y -840.
            size.y = (itemSize * mDataProvider.Count)+80;
            relative.y = -size.y / 2;
        }

        if (mScroll is UIListScrollView)
        {
            (mScroll as UIListScrollView).CustomBounds = new Bounds(relative, size);
        }
    }
}
