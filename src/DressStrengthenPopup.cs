/*
 * Shows a dress strengthening screen for an EquipDressValue held in mData. CommitData fills the
 * name, level, current and next-level stats, costs and remaining stones from the XmlDress and
 * XmlDressLevel tables. The Strengthen and Back buttons only raise onTrigger events. PlayEffect,
 * the public entry point, runs a chain: the hammer animation, then the strengthen animation with a
 * sound, then a success name, a popup of per-level stat gains, and InvalidNow to redraw. The
 * Strengthen button stays disabled from the start of that chain until the second animation ends.
 */
using System;
using UnityEngine;

public class DressStrengthenPopup : UIScriptBehaviour {

    private UIDressBodyRender mBodyRender;
    private UILabel mName;
    private UILabel mLevel;
    private UILabel mAttribute1;
    private UILabel mAttribute2;
    private UILabel mCostSilver;
    private UILabel mCostStone;
    private UILabel mRemainStone;
    private UISprite mEffect1;
    private UISprite mEffect2;
    private UIButton mStrengthen;

    protected override void Start()
    {
        // The body render is a prefab added as a child at a fixed offset, and each commit passes
        // it the dress value.
        var effect=AssetManager.LoadAtControls("DressBodyRender");
        var go=NGUITools.AddChild(gameObject,effect);
        go.transform.localPosition=new Vector3(-142,85,0);
        mBodyRender=go.GetComponent<UIDressBodyRender>();                

        var dress = UnityHelper.GetObject(transform, "DressInfo");
        mName = UnityHelper.GetLabel(dress, "Name");
        mLevel = UnityHelper.GetLabel(dress, "Level");
        mAttribute1 = UnityHelper.GetLabel(dress, "Attribute/Label1");
        mAttribute2 = UnityHelper.GetLabel(dress, "Attribute/Label2");

        var expend = UnityHelper.GetObject(transform, "Expend");
        mCostSilver = UnityHelper.GetLabel(expend, "Silver");
        mCostStone = UnityHelper.GetLabel(expend, "Stone");
        mRemainStone = UnityHelper.GetLabel(expend, "RemainStone");
        
        mEffect1 = UnityHelper.GetSprite(transform, "Effect1");
        mEffect2 = UnityHelper.GetSprite(transform, "Effect2");
        mStrengthen = UnityHelper.GetButton(transform, "Strengthen");

        UIButton back = UnityHelper.GetButton(transform, "Back");
        EventDelegate.Add(back.onClick, OnClickBack);
        EventDelegate.Add(mStrengthen.onClick, OnClickStrengthen);     

        // CommitData reads every field found above, so base Start runs only after all lookups and
        // handlers are in place.
        base.Start();
    }

    protected override void CommitData()
    {                
        // Any mData that is not an EquipDressValue leaves the screen unchanged, and an item_id
        // with no XmlDress does the same.
        var val = mData as EquipDressValue;        
        if(val != null){
            var xml=XmlModel.Get<XmlDress>(val.item_id);
            if(xml == null){
                return;
            }

            mBodyRender.Data=val;
            mName.text=xml.name;
            mName.color=ColorConfig.GetColor(xml.quality);
            mLevel.text="+"+val.level;
            // The left column shows stats at the current level and the right column at level + 1.
            // Both use the same base + grow formula.
            mAttribute1.text=GetAttribute(val,val.level);
            mAttribute2.text=GetAttribute(val,val.level+1);

            var levelup = XmlModel.Get<XmlDressLevel>(xml.levelup_id);            
            // A level entry of "0", or one without two '|' parts, marks max level. It shows six
            // "Max" lines, one for each stat line that GetAttribute makes, and zero costs.
            if(levelup == null || levelup.LV[val.level]=="0" || levelup.LV[val.level].Split('|').Length<2){
                mAttribute2.text="Max\nMax\nMax\nMax\nMax\nMax";             
                mCostSilver.text="0";
                mCostStone.text="0";                                
            }else{            
                string[] before = levelup.LV[val.level].Split('|');            
                // Each '|' part is a comma list whose third field is the amount. For example,
                // "x,y,500|x,y,3" gives silver "500" and stone "3".
                mCostSilver.text=before[0].Split(',')[2];            
                mCostStone.text=before[1].Split(',')[2];                
            }
            var model=ModelManager.GetModel<GlobalModel>();
            var mCost=model.GetDirectByID(12201);
            // The remaining stone count comes from the GlobalModel entry with ID 12201, and shows
            // "0" when there is no entry.
            mRemainStone.text=mCost==null?"0":mCost.num.ToString();
            var pos=mLevel.transform.localPosition;                
            // Places the level label just to the right of the centered name. A name 100 wide gives
            // x = 53.
            pos.x=mName.width/2f+3;
            mLevel.transform.localPosition=pos; 

            pos=mCostSilver.transform.localPosition;
            // Puts the stone cost on the silver label's row, 45 units past its right edge. A
            // silver label at x 10 and 40 wide puts the stone cost at x 95.
            pos.x+=mCostSilver.width+45;
            mCostStone.transform.localPosition=pos;
        }
    }

    /// <summary>
    /// Builds six newline-joined stat values, each base + grow * level. The grow strings are parsed
    /// as floats and the sum is cast to int, which drops the fraction: base_hp 100, grow_hp "12.5"
    /// and level 3 give 137. An unknown item_id returns an empty string.
    /// </summary>
    private string GetAttribute(EquipDressValue val, int level)
    {
        var xml=XmlModel.Get<XmlDress>(val.item_id);
        var vals=new int[6];
        string info=string.Empty;
        if(xml == null){
            return info;
        }

        vals[0]=(int)(xml.base_hp + float.Parse(xml.grow_hp)*level);
        vals[1]=(int)(xml.base_attack + float.Parse(xml.grow_attack)*level);
        vals[2]=(int)(xml.base_physical_defend + float.Parse(xml.grow_physical_defend)*level);
        vals[3]=(int)(xml.base_magic_defend + float.Parse(xml.grow_magic_defend)*level);
        vals[4]=(int)(xml.base_final_damage + float.Parse(xml.grow_final_damage)*level);
        vals[5]=(int)(xml.base_final_immune + float.Parse(xml.grow_final_immune)*level);
        
        for(int i=0;i<vals.Length;i++){            
            if(i!=0){
                info+="\n";
            }                        
            info += vals[i].ToString();
        }  

        return info;
    }

    /// <summary>
    /// Lists the per-level gain of each stat whose grow string is not exactly "0", rounded to a
    /// whole number, so "0.0" still counts as a gain. Every entry after HP starts with a comma, the
    /// separator ShowLabel passes to LabelPopup.Show.
    /// </summary>
    private string GetAttributeDiff(EquipDressValue val){
        var xml=XmlModel.Get<XmlDress>(val.item_id);        
        string info=string.Empty;
        if(xml == null){
            return info;
        }
        
        if(xml.grow_hp!="0"){
            info+="生命 +"+float.Parse(xml.grow_hp).ToString("0");            
        }

        if(xml.grow_attack!="0"){
            info+=",攻擊 +"+float.Parse(xml.grow_attack).ToString("0");            
        }

        if(xml.grow_physical_defend!="0"){
            info+=",物防 +"+float.Parse(xml.grow_physical_defend).ToString("0");            
        }

        if(xml.grow_magic_defend!="0"){
            info+=",法防 +"+float.Parse(xml.grow_magic_defend).ToString("0");            
        }

        if(xml.grow_final_damage!="0"){
            info+=",終傷 +"+float.Parse(xml.grow_final_damage).ToString("0");            
        }

        if(xml.grow_final_immune!="0"){
            info+=",終免 +"+float.Parse(xml.grow_final_immune).ToString("0");            
        }        

        return info;
    }    

    private void ShowEffect1()
    {
        // The button stays off until OnEffect2Finish, so Strengthen cannot be clicked while the
        // animations play.
        mStrengthen.isEnabled = false;
        mEffect1.gameObject.SetActive(true);
        // The atlas is loaded only on the first show. Later plays reuse the one kept on the
        // sprite.
        if (mEffect1.atlas == null){
            var path = AssetURI.GetUIEffectsPath("HammerEffects");                        
            var atlas = AssetManager.Load<UIAtlas>(path);                
            mEffect1.atlas = atlas;
        }
        var anim = mEffect1.GetComponent<UIAnimation>();            
        anim.ResetToBeginning();
        // Assigning replaces any earlier callback, so each play chains into ShowEffect2 exactly
        // once.
        anim.onFinished = OnEffect1Finish;
        anim.Play();            
    }

    private void ShowEffect2(){
        mEffect2.gameObject.SetActive(true);
        if (mEffect2.atlas == null){
            var path = AssetURI.GetUIEffectsPath("EquipStrengthenEffects");                        
            var atlas = AssetManager.Load<UIAtlas>(path);                
            mEffect2.atlas = atlas;
        }        
        AudioManager.GetInstance().PlaySound("qianghua");
        var anim = mEffect2.GetComponent<UIAnimation>();            
        anim.ResetToBeginning();
        anim.onFinished = OnEffect2Finish;
        anim.Play();            
    }

    private void ShowLabel(){        
        var val=mData as EquipDressValue;
        LabelPopup.Show(GetAttributeDiff(val),',',transform);
        // Redraws from mData after the effects, which picks up any change to the level.
        InvalidNow();
    }

    private void OnEffect1Finish()
    {
        mEffect1.gameObject.SetActive(false);
        ShowEffect2();
    }

    private void OnEffect2Finish()
    {
        mStrengthen.isEnabled = true;
        mEffect2.gameObject.SetActive(false);
        EffectManager.ShowName("strengthen_succ",transform,999);//强化成功        
        ShowLabel();
    }

    private void OnClickBack()
    {
        if (onTrigger != null)
            onTrigger("CloseStrengthen", null);
    }

    private void OnClickStrengthen()
    {
        // Passes the current dress to the owner. This popup does not change the level itself.
        if (onTrigger != null)
            onTrigger("StrengthenDress", mData);
    }

    public void PlayEffect()
    {
        ShowEffect1();
    }
}
