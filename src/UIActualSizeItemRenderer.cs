/*
 * Item renderer that only adds stored, settable ActualWidth and ActualHeight values.
 */
using UnityEngine;

public class UIActualSizeItemRenderer : UIItemRenderer
{
	protected int mActualWidth;
	protected int mActualHeight;

	public int ActualWidth { get { return mActualWidth; } set { mActualWidth = value; } }
	public int ActualHeight { get { return mActualHeight; } set { mActualHeight = value; } }
}
