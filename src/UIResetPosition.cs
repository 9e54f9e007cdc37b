/// <summary>
/// Places this node just below, or just right of, the widgets under baseTransform, with gap between
/// them. Start only disables the component, so UpdatePosition runs only when it is called.
/// </summary>
public class UIResetPosition : UnityEngine.MonoBehaviour {

	public enum Style : int {
		Horizontal,
		vertical
	}

	public UnityEngine.Transform baseTransform;

	public float gap;

	public Style style = Style.vertical;

	void Start()
	{
		enabled = false;
	}

	[UnityEngine.ContextMenu("Execute")]
	public void UpdatePosition()
	{
		UnityEngine.Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(baseTransform);
		if (style == Style.vertical) {
			// For example, a base y of -100, a measured height of 40 and a gap of 10 give a y of
			// -150.
			float y = baseTransform.localPosition.y - bounds.size.y - gap;
            transform.localPosition = new UnityEngine.Vector3(transform.localPosition.x, y, transform.localPosition.z);
		} else {
			float x = baseTransform.localPosition.x + bounds.size.x + gap;
			transform.localPosition = new UnityEngine.Vector3(x, transform.localPosition.y, transform.localPosition.z);
		}
	}
}
