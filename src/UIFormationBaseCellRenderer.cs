/*
 * Base class for formation slot cells. It holds the icon, frame, name label and background, an
 * optional level sprite and label, an optional refine label, and suit effect parts that subclasses
 * fill in. SetActive shows or hides the core parts together.
 */
using UnityEngine;

public class UIFormationBaseCellRenderer : UIItemRenderer {
    public UISprite icon;
    public UISprite border;
    public UILabel label;
    public UISprite iconBg;
    public UISprite spriteLevel;
    public UILabel labelLevel;

    public UILabel refineLevel;

    public UISprite spriteSuitEffect;
    public UIAnimation suitEffect;
    
    protected void SetActive(bool value) {
        icon.gameObject.SetActive(value);
        border.gameObject.SetActive(value);
        label.gameObject.SetActive(value);
        iconBg.gameObject.SetActive(value);
        // The level parts are toggled only when both are assigned, and the refine label only when
        // assigned. The suit effect parts are left to subclasses.
        if (spriteLevel != null && labelLevel != null) {
            spriteLevel.gameObject.SetActive(value);
            labelLevel.gameObject.SetActive(value);
        }
        if (refineLevel != null) {
            refineLevel.gameObject.SetActive(value);
        }
    }
}
