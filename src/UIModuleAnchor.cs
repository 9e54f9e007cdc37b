/// <summary>
/// Snaps a UI node's local position to an edge, corner or center of the area given by
/// Config.RealWidth and Config.RealHeight, then adds offset. Start applies this once and disables
/// the component. The context menu entry reruns it, and outside play mode RealHeight is first set
/// to 1136.
/// </summary>
public class UIModuleAnchor : UnityEngine.MonoBehaviour {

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
        // x is centered on the origin, so left sides get -RealWidth/2. OnlyTop and OnlyBottom
        // leave x as it was.
        if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft || side == Side.OnlyLeft) {
			pos.x = -Config.RealWidth / 2;
        } else if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight || side == Side.OnlyRight) {
			pos.x = Config.RealWidth / 2;
        } else if (side == Side.Top || side == Side.Center || side == Side.Bottom) {
			pos.x = 0;
		}
        // y takes the origin as the top edge. With RealHeight 1136, Top gives 0, Bottom -1136 and
        // Center -568. OnlyLeft and OnlyRight leave y as it was.
        if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight || side == Side.OnlyTop) {
			pos.y = 0;
        } else if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight || side == Side.OnlyBottom) {
			pos.y = -Config.RealHeight;
        } else if (side == Side.Left || side == Side.Center || side == Side.Right) {
			pos.y = -Config.RealHeight / 2;
		}
		pos.x += offset.x;
		pos.y += offset.y;
		transform.localPosition = pos;
    }
}
