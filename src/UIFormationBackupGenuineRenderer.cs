/*
 * Fills one backup "genuine" list entry from a GenuineValue and its XmlZhenqi row: an animated
 * icon, name, level, aptitude, wearer tip and a base attribute scaled by level. Clicking the icon
 * opens GenuineAlert for the item, and a "yes" answer there opens GenuineStrengController for the
 * same item. The setup button raises "SetupGenuine". UpdateGenuine raises "updateBackupGenuine"
 * only when passed code 1.
 */
using UnityEngine;

public class UIFormationBackupGenuineRenderer : UIItemRenderer {
	
    public UISprite equipIcon;
    public UISprite equipBorder;
    public UISprite equipIconBg;

    public UILabel level;
    public UILabel equipName;
    public UILabel quality;
    public UILabel lineupTips;
    public UILabel attribute;
    public UISpriteAnimation genuineMC;
    public UISprite qualification;

    public void OnClickSetup () {
        if (eventHandler != null) {
            AudioManager.PlayButtonSound();
            eventHandler.Invoke("SetupGenuine", mData);
        }
    }

    protected override void Start () {
        base.Start();
        // Registered after base.Start. Assigning onClick replaces any click handler already on the
        // icon object.
        UIEventListener.Get(equipIcon.gameObject).onClick = OnShowGenuine;
	}
    private void OnShowGenuine(GameObject go) {
        // Uses a direct cast, so mData must be a GenuineValue or null when the icon is clicked.
        GenuineValue value = (GenuineValue)mData;
        GenuineAlert.Show(value, OnStrengthen, "升級", "關閉", true, string.Empty);
    }

    private void OnStrengthen(string type, object data) {
        if (type == "yes")
        {
            GenuineStrengController.Show((GenuineValue)mData, null);
        }
    }
	
	private void UpdateGenuine(uint e){
		if(e == 1){
			if(eventHandler!=null){
	            eventHandler.Invoke("updateBackupGenuine", mData);
			}
		}
	}


    /// <summary>
    /// Reads a config string of two "name:number" pairs joined by a comma. The first number is the
    /// base value and the second is the growth for each level above 1. Example: "a:10,b:3" at level
    /// 5 gives 10 + 3 * 4 = 22, returned as "+22". An empty string returns empty. Any other string
    /// needs two pairs with numeric right-hand parts, or the indexing or int.Parse throws.
    /// </summary>
    public static string SetBaseAttrl(string str,int level)
    {
        if (str == string.Empty)
        {
            return string.Empty;
        }
        string[] attrs = str.Split(',');
        string[] attr1 = attrs[0].Split(':');
        string[] attr2 = attrs[1].Split(':');

        int value = (int.Parse(attr1[1]) + int.Parse(attr2[1]) * (level - 1));
        return "+" + value; 
    }

    protected override void CommitData () {
        GenuineValue value = (GenuineValue)mData;
        if (value!=null) {
            // The animation is paused while the atlas and frame prefix are swapped to the new
            // item, then played again.
            genuineMC.Pause();
            XmlZhenqi xml = XmlModel.Get<XmlZhenqi>(value.item_id);
            if (xml!=null){
                string url = AssetURI.GetUIEffectsPath(xml.head_icon);
                UIAtlas atlas = AssetManager.Load<UIAtlas>(url);
                equipIcon.atlas = atlas;
                // Frame sprites are named head_icon plus a frame number, and the static sprite is
                // set to the "_1" frame of that set.
                equipIcon.spriteName = xml.head_icon + "_1";
                equipIcon.MakePixelPerfect();
                genuineMC.namePrefix = xml.head_icon;
                genuineMC.Play();

                quality.text = "[4A190A]"+xml.quality;

                equipName.color = ColorConfig.GetColor(xml.quality);
                equipName.text = xml.name;
                level.text = value.level.ToString();

                qualification.spriteName = "qualification_" + xml.qualifications;
                qualification.MakePixelPerfect();
                attribute.text = "[4A190A]" + xml.minor_display + SetBaseAttrl(xml.base_attrl, value.level);
                if (value.hpos > 0) {
                    GlobalModel model = ModelManager.GetModel<GlobalModel>();
                    HeroValue heroValue = model.GetHeroByHPos(value.hpos);
                    if (heroValue != null) {
                        lineupTips.text = "@" + heroValue.hero_name;
                    }
                    lineupTips.gameObject.SetActive(true);
                } else {
                    lineupTips.gameObject.SetActive(false);
                }
            }
        }
	}
}
