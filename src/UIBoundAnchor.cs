/*
 * Snaps this object to an edge, a corner or the center of the combined widget bounds of its
 * parent, then adds offset. It runs once at Start and then disables itself; the context menu entry
 * reruns it. Outside play mode it first writes a fixed height into Config.RealHeight.
 */
using UnityEngine;

public class UIBoundAnchor : MonoBehaviour
{
    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center,
        OnlyTop,
        OnlyBottom,
        OnlyLeft,
        OnlyRight,
    }

	public Side side = Side.Top;

    public Vector2 offset = new Vector2();

	void Start ()
    {
        Reposition();
        enabled = false;
	}

    [ContextMenu("Execute")]
    public void Reposition()
    {
        if (!Application.isPlaying)
        {
            Config.RealHeight = 1136;
        }
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform.parent);
        Rect baseBounds = new Rect(b.min.x, b.min.y, b.size.x, b.size.y);
        float centerX = (baseBounds.xMin + baseBounds.xMax) * 0.5f;
        float centerY = (baseBounds.yMin + baseBounds.yMax) * 0.5f;

        Vector3 v = transform.localPosition;
        // Only* sides set one axis and leave the other coordinate as it was; Center sets both to
        // the midpoint.
        if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft || side == Side.OnlyLeft)
        {
            v.x = baseBounds.xMin;
        }
        else if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight || side == Side.OnlyRight)
        {
            v.x = baseBounds.xMax;
        }
        else if (side == Side.Top || side == Side.Center || side == Side.Bottom)
        {
            v.x = centerX;
        }

        if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight || side == Side.OnlyTop)
        {
            v.y = baseBounds.yMax;
        }
        else if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight || side == Side.OnlyBottom)
        {
            v.y = baseBounds.yMin;
        }
        else if (side == Side.Left || side == Side.Center || side == Side.Right)
        {
            v.y = centerY;
        }

        // Example: bounds min (-320, -568), size (640, 1136), side TopRight and offset (-10, -20)
        // give (310, 548).
        v.x += offset.x;
        v.y += offset.y;
        transform.localPosition = v;
    }
}
