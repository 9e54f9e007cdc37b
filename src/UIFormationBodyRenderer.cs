/*
 * Shows a formation slot's full-body hero picture, or a placeholder texture when the slot is
 * empty. It also shows an awakening effect sprite once the hero's awaken level reaches a threshold
 * listed in its XmlHero row.
 */
using UnityEngine;

public class UIFormationBodyRenderer : UIItemRenderer {
    public UITexture body;
    public UISprite awakeSkillEffect;
	
	
	protected override void CommitData () {
		FormationItemValue value = (FormationItemValue)mData;
        // Hidden first so an entry reused for another hero or an empty slot does not keep the
        // previous effect.
        awakeSkillEffect.gameObject.SetActive(false);
        
        if (value != null) {
            if (value.isEmpty) {
                string pathempty = AssetURI.GetHeroPath("testselect");
                body.mainTexture = AssetManager.Load<Texture>(pathempty);
            } else {
                XmlHero xml = XmlModel.Get<XmlHero>(value.hero.hero_id);
                body.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xml.body_img));
                body.gameObject.SetActive(true);
                if (!string.IsNullOrEmpty(xml.awaken_eff)) {
                    // awaken_eff holds "level,name" pairs separated by "|". Every pair whose level
                    // is reached loads its atlas, so the last qualifying pair wins. With "3,A|6,B"
                    // and awaken level 7, A is loaded and then replaced by B; at level 4 only A
                    // applies.
                    string[] effList = xml.awaken_eff.Split('|');
                    for (int i = 0; i < effList.Length; i++) {
                        string[] val = effList[i].Split(',');
                        if (value.hero.awaken_lv >= int.Parse(val[0])) {
                            awakeSkillEffect.gameObject.SetActive(true);
                            string url = AssetURI.GetUIEffectsPath("AwakeSkill_" + val[1]);
                            UIAtlas atlas = AssetManager.Load<UIAtlas>(url);
                            awakeSkillEffect.atlas = atlas;
                            awakeSkillEffect.MakePixelPerfect();
                        }
                    }
                } else {
                    awakeSkillEffect.gameObject.SetActive(false);
                }
            }
		}
	}
}
