/*
 * Sizes the attached UIWidget to Config.RealWidth and RealHeight plus sizeOffset and moves it to
 * positionOffset. This runs once in Start, and again whenever Resize is run from the Execute
 * context menu.
 */
using UnityEngine;

public class UISizeAdjustor : DisableBehaviour
{
    public Vector3 positionOffset;
    public Vector3 sizeOffset;

    protected override void Start()
    {
        Resize();

        base.Start();
    }

    [ContextMenu("Execute")]
    public void Resize()
    {
        UIWidget widget = GetComponent<UIWidget>();

        if(widget != null)
        {
            // Sizes are truncated to int, and nothing changes when there is no UIWidget.
            widget.width = (int)(Config.RealWidth + sizeOffset.x);
            widget.height = (int)(Config.RealHeight + sizeOffset.y);
            transform.localPosition = positionOffset;
        }
    }
}
