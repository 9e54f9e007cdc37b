/*
 * Fills one backup hero list entry from a HeroValue and its XmlHero row: portrait, quality frames,
 * race, star row, name, level, aptitude and relive level. Start wires the lineup button to raise
 * "LineupHero" and a click on the portrait frame to raise "CheckHero", each passing the entry's
 * data. Only the lineup click plays the button sound.
 */
using UnityEngine;

public class UIFormationBackupHeroRenderer : UIItemRenderer {
	
    public UISprite headIcon;
    public UISprite headBorder;
    public UISprite headIconBg;
    public UILabel level;
    public UILabel heroName;
    public UILabel qualification;
    public UIButton lineup;
    public GameObject[] stars;
    public UISprite race;
    public UILabel relive;
	
    protected override void Start() {
        base.Start();
        // Handlers are added after base.Start. EventDelegate.Add appends to the button's onClick
        // list, while the frame listener's onClick is assigned outright.
        EventDelegate.Add(lineup.onClick, OnClickLineup);
        UIEventListener.Get(headBorder.gameObject).onClick = OnClickHead;
    }
    private void OnClickLineup() {
        if (eventHandler != null) {
            AudioManager.PlayButtonSound();
            eventHandler.Invoke("LineupHero", mData);
        }
    }
    private void OnClickHead(GameObject go) {
        if (eventHandler != null) {
            eventHandler.Invoke("CheckHero", mData);
        }
    }
	

	protected override void CommitData () {
		HeroValue value = mData as HeroValue;
		if (value != null) {
			XmlHero xml = XmlModel.Get<XmlHero>(value.hero_id);
			if (xml != null) {
				GameObject headIconPrefab = AssetManager.LoadAtCommon("HeadIcon");
				GameObject controlsPrefab = AssetManager.LoadAtCommon("Controls");
				
				UIAtlas headIconAtlas = headIconPrefab.GetComponent<UIAtlas>();
				UIAtlas controlsAtlas = controlsPrefab.GetComponent<UIAtlas>();
				
				headIcon.atlas = headIconAtlas;
				headIcon.spriteName = xml.head_icon;

                headBorder.atlas = controlsAtlas;
                headBorder.spriteName = "hero_frame_" + xml.quality;

                headIconBg.atlas = controlsAtlas;
                headIconBg.spriteName = "frame_color_" + xml.quality;

                race.spriteName = "race_" + xml.race;

                // One star object per quality point: with quality 3 and five stars, indices 0 to 2
                // are shown and 3 and 4 are hidden.
                for (int i = 0; i < stars.Length; i++)
                {
                    stars[i].SetActive(i < xml.quality);
                }
				
				heroName.color = ColorConfig.GetColor(xml.quality);
				heroName.text = value.hero_name;
				level.text = "LV. " + value.hero_level;
				qualification.text = "[4A190A]資質: " + xml.qualifications;
                
                relive.text = "+" + value.relive_level; 
			}
		}
	}
}
