/*
 * Formation "genuine" slot. An unlocked slot shows its equipped item as an animated sprite with a
 * quality-coloured name and level, or an add marker when empty. A locked slot shows a lock and its
 * unlock level as one digit sprite per character. Clicking raises "ClickGenuine" with the slot
 * data. CommitData first fills the item and lock parts, then a second pass sets the add marker,
 * level background and name from isEmpty and isLock.
 */
using UnityEngine;

public class UIFormationGenuineItemRenderer : UIItemRenderer {

    public UISprite locked;
    public UISprite genuine;
    public UISprite genuineBorder;
    public UISprite genuineBg;


    public UISprite[] lvs;
    public UIGrid lvGrid;
    public UISprite open;

    public UISpriteAnimation genuineMC;
    public UISprite lvBg;
    public UILabel lv;

    public GameObject addition;

    public UILabel geunineName;



    /// <summary>
    /// Reached through NGUI's OnClick message on this object.
    /// </summary>
    private void OnClick() {
        if (eventHandler != null) {
            eventHandler.Invoke("ClickGenuine", mData);
        }
    }

    protected override void CommitData() {
        FormationGenuineItemValue value = (FormationGenuineItemValue)mData;
        if (value != null) {
            if (value.genuine != null) {
                this.genuineMC.Pause();
                this.addition.SetActive(false);
                XmlZhenqi xml = XmlModel.Get<XmlZhenqi>(value.genuine.item_id);
                string url = AssetURI.GetUIEffectsPath(xml.head_icon);
                UIAtlas atlas = AssetManager.Load<UIAtlas>(url);
                genuine.atlas = atlas;
                genuine.spriteName = xml.head_icon + "_1";
                genuine.MakePixelPerfect();
                this.genuineMC.namePrefix = xml.head_icon;
                this.genuineMC.Play();

                // QulityStr supplies the colour markup opening for the quality, and "[-]" closes
                // it.
                geunineName.text = ColorConfig.QulityStr[xml.quality] + xml.name + "[-]"; 
			} else {
                genuine.spriteName = string.Empty;
                genuine.atlas = null;
                geunineName.text = string.Empty;
            }

            locked.gameObject.SetActive(value.isLock);
            genuine.gameObject.SetActive(!value.isLock);
            if (value.isLock) {
                // Each character of the unlock level picks a digit sprite by name, e.g. lockLevel
                // 35 sets lvs[0] to "3" and lvs[1] to "5". lvs needs one entry per digit.
                char[] lvStrs = value.lockLevel.ToString().ToCharArray();
                for (int i = 0; i < lvStrs.Length; i++) {
					lvs[i].gameObject.SetActive(true);
                    lvs[i].spriteName = lvStrs[i].ToString();
                }
                open.gameObject.SetActive(true);
                lvBg.gameObject.SetActive(false);
                geunineName.text = string.Empty;
            } else {
                // Unlocked slots hide the first three digit sprites, so lvs must hold at least
                // three.
                for (int i = 0; i < 3; i++) {
					lvs[i].gameObject.SetActive(false);
                }
                open.gameObject.SetActive(false);
                lvBg.gameObject.SetActive(true);
                if (value.genuine != null) {
                    lv.text = value.genuine.level.ToString();
				
                } else {
                    lv.text = string.Empty;
                }

                
            }
            // Lays the grid out again after the digit sprites change visibility.
            lvGrid.repositionNow = true;

        }
        // This runs after the null check, so a null value returns here.
        if (value == null) {
            return;
        }
        // Only an empty, unlocked slot gets the add marker. A locked slot keeps the level
        // background hidden from above and its name cleared.
        if (value.isEmpty && !value.isLock) {
            addition.SetActive(true);
            this.lvBg.gameObject.SetActive(false);
            geunineName.text = string.Empty;
        } else {
            addition.SetActive(false);
            if (!value.isLock) {
                this.lvBg.gameObject.SetActive(true);
            } else {
                geunineName.text = string.Empty;
            }
        }
    }
}
