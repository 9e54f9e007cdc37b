/*
 * Stacks children one after another, vertically or horizontally, spacing each by the rendered size
 * of the one before it times its scale, plus gap. It then clears the relayout and bounds flags,
 * asks a parent UIAutoSize to resize and finally fires onFinished.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRenderLayoutBox : UILayoutBox
{
    public override void Layout()
    {
        mChildren.Clear();

        List<Transform> children = this.children;

        if (style == Direction.Vertical)
        {
            for (int i = 0; i < children.Count; ++i)
            {
                Vector3 pos = children[i].localPosition;

                // A child is moved only when the child before it has a UIActualSizeItemRenderer;
                // otherwise it keeps its position.
                if (i > 0)
                {
                    Transform preItem = children[i - 1];

                    UIActualSizeItemRenderer preRender = preItem.GetComponent<UIActualSizeItemRenderer>();

                    if (preRender != null)
                    {
                        Vector3 prePos = preItem.localPosition;

                        // With padding 10, gap 5 and a first item 40 high at scale 1, the second
                        // item sits at 10 - 40 - 5 = -35.
                        pos.y = prePos.y - preRender.ActualHeight * preItem.localScale.y - gap;

                        children[i].localPosition= pos;

                    }
                }
                else
                {
                    pos.y = padding;
                    children[i].localPosition= pos;
                }
            }
        }
        else
        {
            for (int i = 0; i < children.Count; ++i)
            {
                Vector3 pos = children[i].localPosition;

                if (i > 0)
                {
                    Transform preItem = children[i - 1];

                    UIActualSizeItemRenderer preRender = preItem.GetComponent<UIActualSizeItemRenderer>();

                    if (preRender != null)
                    {
                        Vector3 prePos = preItem.localPosition;

                        pos.x = prePos.x + preRender.ActualWidth * preItem.localScale.x + gap;

                        children[i].localPosition = pos;
                    }
                }
                else
                {
                    pos.x = padding;
                    children[i].localPosition = pos;
                }
            }
        }

        mRelayout = false;
        mCalculatedBounds = false;

        if (autoSize)
        {
            UIAutoSize resizer = NGUITools.FindInParents<UIAutoSize>(gameObject);

            // With no UIAutoSize parent, autoSize is switched off for later layouts, and this call
            // returns without invoking onFinished.
            if (resizer == null) 
            {
                autoSize = false;
                return;
            }

            resizer.resizeNow = true;

        }

        if (onFinished != null) onFinished();
    }
}
