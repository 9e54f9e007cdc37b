/*
 * Shows a level-up change as two strings on inspector-assigned labels, each prefixed with its own
 * colour tag.
 */
using UnityEngine;
 
public class UILvUpChangeItemRenderer : UIItemRenderer
{
 
    public UILabel lvUpAfterLabel;
    public UILabel lvUpBeforeLabel;
 
    protected override void CommitData()
    {
        if (mData != null)
        {
            LvUpChangeValue value = mData as LvUpChangeValue;
 
            lvUpAfterLabel.text = "[4A190A]" + value.afterStr;
            lvUpBeforeLabel.text = "[006000]" + value.beforeStr ;
        }
    }
}
