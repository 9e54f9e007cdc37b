/// <summary>
/// Resizes this node's UIWidget to the measured height or width of the widgets under baseTransform,
/// plus gap, truncated to an int. UpdateSize does nothing when there is no UIWidget, and it runs
/// only when called.
/// </summary>
public class UIResetSize : UnityEngine.MonoBehaviour {

    public enum Style : int {
        Horizontal,
        vertical
    }

    public UnityEngine.Transform baseTransform;

    public float gap;

    public Style style = Style.vertical;

    void Start()
    {
    }

    [UnityEngine.ContextMenu("Execute")]
    public void UpdateSize()
    {
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) {
            UnityEngine.Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(baseTransform);
			if (style == Style.vertical) {
				widget.height = (int)(bounds.size.y + gap);
			} else {
				widget.width = (int)(bounds.size.x + gap);
            }
		}
    }
}
