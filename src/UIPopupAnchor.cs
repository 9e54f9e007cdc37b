/// <summary>
/// Snaps a popup's local position to an edge, corner or center of the area given by
/// Config.RealWidth and Config.RealHeight, then adds offset. It is applied once in Start, which
/// then disables the component, or again from the context menu.
/// </summary>
public class UIPopupAnchor : UnityEngine.MonoBehaviour {

	public enum Side : int {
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
		OnlyRight
	}

	public UnityEngine.Vector2 offset;

	public Side side = Side.Top;

	void Start()
	{
		Reposition();
		enabled = false;
	}

	[UnityEngine.ContextMenu("Execute")]
    public void Reposition()
	{
		if (!UnityEngine.Application.isPlaying) {
			Config.RealHeight = 1136;
		}
		UnityEngine.Vector3 pos = transform.localPosition;
        if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft || side == Side.OnlyLeft) {
			pos.x = -Config.RealWidth / 2;
        } else if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight || side == Side.OnlyRight) {
			pos.x = Config.RealWidth / 2;
        } else if (side == Side.Top || side == Side.Center || side == Side.Bottom) {
			pos.x = 0;
		}
        // Here y is centered on the origin. With RealHeight 1136, Top gives 568, Bottom -568 and
        // Center 0, and OnlyLeft and OnlyRight leave y unchanged.
        if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight || side == Side.OnlyTop) {
			pos.y = Config.RealHeight / 2;
        } else if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight || side == Side.OnlyBottom) {
			pos.y = -Config.RealHeight / 2;
        } else if (side == Side.Left || side == Side.Center || side == Side.Right) {
			pos.y = 0;
		}
		pos.x += offset.x;
		pos.y += offset.y;
		transform.localPosition = pos;
    }
}
