/*
 * At Start, sizes this object's widget and box collider, where present, to Config.RealWidth by
 * Config.RealHeight, then disables itself; the context menu entry reruns it.
 */
using UnityEngine;

public class UIFullScreenAdjustor : MonoBehaviour
{
    void Start()
    {
        Resize();
        enabled = false;
    }

    [ContextMenu("Execute")]
    public void Resize()
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.width = (int)Config.RealWidth;
            widget.height = (int)Config.RealHeight;
        }
        BoxCollider box = GetComponent<BoxCollider>();
        if (box != null)
        {
            box.size = new Vector3(Config.RealWidth, Config.RealHeight, 0);
        }
    }
}
