/*
 * Formation head slot. It shows a hero portrait with quality frames, a partner marker, an add
 * marker for an empty slot, or a lock with its unlock level drawn as digit sprites. The selected
 * slot shows the highlight and uses smaller frame, icon and background sizes. CommitData hides the
 * lock, add, partner and icon parts first and then enables only those the slot's state needs, so a
 * reused entry drops the parts of its previous state.
 */
using UnityEngine;

public class UIFormationHeadRenderer : UIItemRenderer {
	
	public UISprite highlight;
    public UISprite icon;
    public UISprite border;
    public UISprite iconBg;
	public UILabel lockerLabel;
	
	public GameObject locker;
	public GameObject addition;
    public GameObject partner;	

	public UISprite[] lvs;
	public UIGrid lvGrid;
	public UISprite open;
	
	/// <summary>
	/// Raises "ClickHead" with the slot data; reached through NGUI's OnClick message.
	/// </summary>
	private void OnClick() {
		if(eventHandler!=null) {
			eventHandler.Invoke("ClickHead",mData);
		}
	}
	
	protected override void CommitData() {
		FormationItemValue value = (FormationItemValue)mData;
        if (value != null) {
			locker.SetActive(false);
			addition.SetActive(false);
            partner.SetActive(false);
			
			icon.gameObject.SetActive(false);

			highlight.gameObject.SetActive(value.isSelected);

            // Selected: frame 88 by 86, icon 76 and background 90. Unselected: 98 by 96, 85 and
            // 100.
            if (value.isSelected) {

                border.height = 86;
                border.width = 88;

                icon.height = 76;
                icon.width = 76;

                iconBg.height = 90;
                iconBg.width = 90;
            } else {
                border.height = 96;
                border.width = 98;

                icon.height = 85;
                icon.width = 85;

                iconBg.height = 100;
                iconBg.width = 100;
		
            }

			GameObject headIconPrefab = AssetManager.LoadAtCommon("HeadIcon");
			GameObject controlsPrefab = AssetManager.LoadAtCommon("Controls");
			
			UIAtlas headIconAtlas = headIconPrefab.GetComponent<UIAtlas>();
			UIAtlas controlsAtlas = controlsPrefab.GetComponent<UIAtlas>();
			
			
            border.atlas = controlsAtlas;
            // Locked slots show the unlock level one sprite per digit (lockLevel 12 gives "1" and
            // "2") on the basic "hero_frame_1" border.
            if (value.isLock) {
				locker.SetActive(true);
				char[] lvStrs = value.lockLevel.ToString().ToCharArray();
				for(int i = 0; i < lvStrs.Length; i++) {
					lvs[i].gameObject.SetActive(true);
					lvs[i].spriteName = lvStrs[i].ToString();
				}
				open.gameObject.SetActive(true);
                border.spriteName = "hero_frame_1";

				lvGrid.repositionNow = true;
            } else {
			
				// Unlocked slots hide the three digit sprites, so lvs must hold at least three.
				for(int i = 0; i < 3; i++) {
					lvs[i].gameObject.SetActive(false);
				}
				open.gameObject.SetActive(false);	
				lvGrid.repositionNow = true;
                // Empty and partner slots also use "hero_frame_1". Only a regular hero gets the
                // quality frame, background and portrait, e.g. quality 5 gives "hero_frame_5" and
                // "frame_color_5".
                if (value.isEmpty) {
                    addition.SetActive(true);
					icon.gameObject.SetActive(false);
                    iconBg.gameObject.SetActive(false);
                    border.spriteName = "hero_frame_1";

                } else {
                    if (value.isPartner) {
                        partner.SetActive(true);
                        border.spriteName = "hero_frame_1";

                    } else {
                        XmlHero xml = XmlModel.Get<XmlHero>(value.hero.hero_id);
                        border.spriteName = "hero_frame_" + xml.quality;
						iconBg.atlas = controlsAtlas;
						iconBg.spriteName = "frame_color_" + xml.quality;
						iconBg.gameObject.SetActive(true);

                        icon.atlas = headIconAtlas;
                        icon.spriteName = xml.head_icon;
                        icon.gameObject.SetActive(true);
                    }
                }

               
            }

        }
	}
}
