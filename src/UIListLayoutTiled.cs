/*
 * Recycles a pool of children laid out as a grid of columnLimit columns that grows downward from y
 * 0. A child that strays more than half the pool's height from the panel center jumps one pool
 * height, keeps its column and rebinds to row * columnLimit + column. ResetPosition fills the pool
 * row by row, and CalculateBounds covers every data row.
 */
using System;
using UnityEngine;

public class UIListLayoutTiled : UIListLayout
{
	public int cellWidth;
	public int cellHeight;
	public int columnLimit;

	protected override void UpdateContent()
	{
		// This is half the pool's height: 12 children, 3 columns and cellHeight 100 give 200.
		// columnLimit must be nonzero.
		float halfMaxSize = cellHeight * mChildren.size * 0.5f / columnLimit;
		Vector3[] corners = mPanel.worldCorners;
		
		for (int index = 0; index < 4; index++)
		{
			Vector3 vector = corners[index];
			vector = transform.InverseTransformPoint(vector);
			corners[index] = vector;
		}
		
		Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
		int childIndex = 0;
		int count = mChildren.size;
		
		while (childIndex < count)
		{
			Transform child = mChildren[childIndex];
			float offset = child.localPosition.y - center.y;
			float newOffset = 0f;
			if (offset < -halfMaxSize)
			{
				newOffset = child.localPosition.y + halfMaxSize * 2f;
				
				// Upward moves stop at the top row, y 0.
				if(newOffset <= 0 )
				{
					
					child.localPosition += new Vector3(0f, halfMaxSize * 2f, 0f);
					offset = child.localPosition.y - center.y;
					int column = (int)child.localPosition.x / cellWidth;
					int row = Mathf.Abs((int)newOffset / cellHeight);
					
					UpdateItem(child, row * columnLimit + column, true);
				}
				
			}
            else if (offset > halfMaxSize)
			{
				// Using the example above, a child at row 0, column 1 with center -300 gets
				// newOffset -400, row 4 and index 13. It moves only when item 13 exists in the
				// data.
				newOffset = child.localPosition.y - halfMaxSize * 2f;
				int column = (int)child.localPosition.x / cellWidth;
				int row = Mathf.Abs((int)newOffset / cellHeight);
				int itemIndex = row * columnLimit + column;
				
				if (itemIndex < mDataProvider.Count)
				{
					child.localPosition -= new Vector3(0f, halfMaxSize * 2f, 0f);
					offset = child.localPosition.y - center.y;
					UpdateItem(child, row * columnLimit + column, true);
				}
			}
			childIndex++;
		}
	}
	
	protected override void ResetPosition()
	{
        mRenderMap.Clear();
		for (int index = 0; index < mChildren.size; index++)
		{
			Transform child = mChildren[index];
			// With 3 columns, index 4 lands at column 1, row 1, which is (cellWidth, -cellHeight).
			int column = index % columnLimit;
			int row = index / columnLimit;
			child.localPosition = new Vector3(column * cellWidth, -row * cellHeight, 0f);
			UpdateItem(child, index, false);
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

        // This is the number of rows, rounded up: 10 items at 3 per row give 4.
        float columnCount = Mathf.Ceil((float)mDataProvider.Count / columnLimit);

        size.x = mPanel.baseClipRegion.z;
        size.y = cellHeight * columnCount;
        center.x = size.x / 2;
        center.y = -size.y / 2;

        (mScroll as UIListScrollView).CustomBounds = new Bounds(center, size);
	}
}
