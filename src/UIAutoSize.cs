/*
 * Resizes this object's widget to the widget bounds under baseTransform plus gap, as height or
 * width by style, then optionally asks the UILayoutBox found in its parent chain to lay out again.
 * Setting resizeNow defers one Resize to the next LateUpdate, after which the component disables
 * itself.
 */
using UnityEngine;

public class UIAutoSize : MonoBehaviour
{
    public enum Direction
    {
        Horizontal,
        vertical,
    }

    public Direction style = Direction.vertical;
    public Transform baseTransform;
    public float gap;
    public bool autoLayout = false;
    private bool mResize;

    void LateUpdate()
    {
        if (mResize)
        {
            Resize();
        }
        enabled = false;
    }

    public bool resizeNow
    {
        set
        {
            if (value)
            {
                mResize = true;
                enabled = true;
            }
        }
    }

    [ContextMenu("Execute")]
    public void Resize()
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(baseTransform);
            if (style == Direction.vertical)
            {
                // Example: bounds height 200.7 with gap 10 gives height 210, since the cast
                // truncates toward zero.
                widget.height = (int)(b.size.y  + gap);
            }
            else
            {
                widget.width = (int)(b.size.x  + gap);
            }
        }

        if (autoLayout)
        {
            UILayoutBox layoutBox = NGUITools.FindInParents<UILayoutBox>(gameObject);
            if (layoutBox == null)
            {
                // With no layout box found, autoLayout is switched off for good and the method
                // returns before clearing mResize.
                autoLayout = false;
                return;
            }
            layoutBox.layoutNow = true;
        }

        mResize = false;
    }
}
