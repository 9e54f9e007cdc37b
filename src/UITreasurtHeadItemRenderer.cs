/*
 * Item renderer that draws nothing, since its CommitData is empty.
 */
using UnityEngine;

public class UITreasurtHeadItemRenderer : UIItemRenderer
{
    protected override void CommitData()
    {
    }
}
