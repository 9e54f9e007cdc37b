/*
 * Formation equipment cell. It shows an equipped item's icon, frames, name, level and forge badge,
 * a suit effect when onSuit_Count is above 1, and a flag when the item's isWash is 1. Start
 * creates the flag from the City module's NumberFlag prefab and places the forge badge, all before
 * base.Start. CommitData hides the flag each time, then either fills the cell from the EquipValue
 * or hides all parts through the base SetActive when the slot holds no equipment.
 */
using UnityEngine;

public class UIFormationEquipCellRenderer : UIFormationBaseCellRenderer {
	
	private GameObject mRedDot;

    private UISprite mForgeQuality;
	
	protected override void Start() {		
		GameObject prefab = AssetManager.LoadAtModule("NumberFlag","City");
        GameObject item = Object.Instantiate(prefab) as GameObject;
		item.name = "NumberFlag";
        item.transform.parent = transform;
        item.transform.localScale = Vector3.one;
        // The flag sits 40 units right of and above the cell centre, and starts hidden.
        item.transform.localPosition = new Vector3(40f, 40f, 0f);
        mRedDot = item;
		mRedDot.gameObject.SetActive(false);

        mForgeQuality = UnityHelper.GetSprite(transform, "ForgeFlag");
        // The forge badge is moved to the lower-left of the cell and sized to its sprite.
        mForgeQuality.transform.localPosition = new Vector3(-33.5f, -34.5f, 0f);

        mForgeQuality.MakePixelPerfect();

		base.Start();
	}
	
	protected override void CommitData() {
		EquipValue value = mData as EquipValue;
		mRedDot.gameObject.SetActive(false);

		if(value!=null){
			XmlItemArm xml = XmlModel.Get<XmlItemArm>(value.item_id);

            GameObject equipIconPrefab = AssetManager.LoadAtCommon("EquipIcon");
            GameObject controlsPrefab = AssetManager.LoadAtCommon("Controls");
            mForgeQuality.gameObject.SetActive(value.evolve_lv > 0);
            mForgeQuality.spriteName = "forge_quality_" + value.evolve_lv;

            // A count of 2 or more shows the suit effect on a 130 by 130 sprite at depth 7,
            // playing at 8 frames a second. A count of 0 or 1 hides it and stops play.
            if (value.onSuit_Count > 1) {
                string url = AssetURI.GetUIEffectsPath("HeroBuffEffect");
                UIAtlas atlas = AssetManager.Load<UIAtlas>(url);
                this.spriteSuitEffect.atlas = atlas;
                this.spriteSuitEffect.width = 130;
                this.spriteSuitEffect.height = 130;
                this.spriteSuitEffect.depth = 7;
                this.spriteSuitEffect.gameObject.SetActive(true);
                this.suitEffect.framerate = 8;
                this.suitEffect.Play();
            } else {
                this.spriteSuitEffect.gameObject.SetActive(false);
                this.suitEffect.isPlay = false;
            }
            UIAtlas equipIconAtlas = equipIconPrefab.GetComponent<UIAtlas>();
            icon.atlas = equipIconAtlas;
            icon.spriteName = xml.head_icon;

            border.atlas = controlsPrefab.GetComponent<UIAtlas>();
            border.spriteName = "item_frame_" + xml.quality;

            iconBg.atlas = controlsPrefab.GetComponent<UIAtlas>();
            iconBg.spriteName = "frame_color_"+xml.quality;

			label.text = xml.name;
            label.color = ColorConfig.GetColor(xml.quality); ;
            
            // The level sprite follows item quality and the label shows the item level, but only
            // when both parts exist.
            if (spriteLevel != null && labelLevel != null) {
                spriteLevel.spriteName = "level_" + xml.quality;
                labelLevel.text = value.level.ToString();
            }

			// Any other isWash value leaves the flag hidden from the reset above.
			if(value.isWash==1)
			{
				mRedDot.gameObject.SetActive(true);
			}
			SetActive(true);
		}else{
			SetActive(false);
            mForgeQuality.gameObject.SetActive(false);
            if (spriteSuitEffect != null && suitEffect != null) {
                this.spriteSuitEffect.gameObject.SetActive(false);
                this.suitEffect.isPlay = false;
            }
		}
	}
}
