/*
 * Shows a full-body hero image for an XmlDress on a UITexture and hides itself when Back is
 * pressed.
 */
using UnityEngine;

public class DressTry : UIScriptBehaviour {

    private UITexture mImage;

    protected override void Start(){     

        mImage = UnityHelper.Get<UITexture>(transform, "Image");

        UIButton back = UnityHelper.GetButton(transform, "Back");
        EventDelegate.Add(back.onClick, OnClickBack);        
        
        base.Start();
    }    

    protected override void CommitData()
    {                
        var val = mData as XmlDress;        
        if(val != null){
            var change=val.hero_idchangem.Split('|');
            // The first '|' entry of hero_idchangem is a comma list whose third field is the hero
            // ID. For example, "a,b,1001|..." gives "1001".
            var heroInfo=change[0].Split(',');

            var model=XmlModel.Get<XmlHero>(heroInfo[2]);
            var path=AssetURI.GetHeroPath(model.body_img);
            mImage.mainTexture=AssetManager.Load<Texture>(path);            
        }
    }    

    private void OnClickBack(){        
        gameObject.SetActive(false);
    }
}
