/*
 * Renders one boss reward icon: the hero head icon from draid at 40 by 40, with the boss config
 * (draid minus 15251) passed to a cap display.
 */
using UnityEngine;


public class NewDragonBossRewardItremRenderer : UIItemRenderer 
{
    private UISprite mIcon;
    private UIScriptBehaviour mDragonBossBattleMaxCanvas;
    
	protected override void Start () {
        GameObject max = UnityHelper.GetObject(transform, "BossMax");
        mDragonBossBattleMaxCanvas = ScriptManager.AddScript(max, "DragonBossBattleMaxCanvas");
        mIcon = UnityHelper.GetSprite(transform, "Icon");

        base.Start();
	}

    protected override void CommitData()
    {
        if (mData != null)
        {
            NewDragonBossData value = (NewDragonBossData)mData;
            XmlBoss boss = XmlModel.Get<XmlBoss>(value.draid - 15251);
            XmlHero info = XmlModel.Get<XmlHero>(value.draid);

            // The cap canvas gets the whole boss config and renders it on its own.
            mDragonBossBattleMaxCanvas.Data = boss;
            mIcon.spriteName = info.head_icon;
            mIcon.MakePixelPerfect();
            mIcon.width = 40;
            mIcon.height = 40;
        }
    }

}
