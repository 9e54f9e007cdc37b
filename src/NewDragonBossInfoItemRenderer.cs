/*
 * Renders one boss entry of the info list. From the boss id it looks up the hero config for body
 * art and name, and the boss config for the cap display and the item needed to summon. It also
 * shows how many of that item the entry reports as owned.
 */
using UnityEngine;

public class NewDragonBossInfoItemRenderer : UIItemRenderer
{
    private UILabel mLblName;
    private UITexture mBoss;
    private UIScriptBehaviour mDragonBossBattleMaxCanvas;
    private UILabel mLblNeed;
    private UISprite mIcon;
    private UILabel mLblHave;
    private UILabel mLblTime;

    protected override void Start()
    {
        mBoss = UnityHelper.Get<UITexture>(transform, "Background/Boss");

        GameObject max = UnityHelper.GetObject(transform, "Background/BossMax");
        mDragonBossBattleMaxCanvas = ScriptManager.AddScript(max, "DragonBossBattleMaxCanvas");

        mLblNeed = UnityHelper.GetLabel(transform, "Background/LabelDesc/Sprite/Label");
        mIcon = UnityHelper.GetSprite(transform, "Background/LabelDesc/Sprite");
        mLblHave = UnityHelper.GetLabel(transform, "Background/LabelDesc/Sprite/Label/Label");
        mLblName = UnityHelper.GetLabel(transform, "Background/Name");

        mLblTime = UnityHelper.GetLabel(transform, "Background/LabelTime");
        mLblTime.text = "[FFF600]每天15:00自動進行召喚";
        mLblTime.MakePixelPerfect();

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            NewDragonBossData value = (NewDragonBossData)mData;
            // The boss config is keyed by draid minus 15251, while the hero config uses draid
            // directly.
            XmlBoss boss = XmlModel.Get<XmlBoss>(value.draid - 15251);
            XmlHero info = XmlModel.Get<XmlHero>(value.draid);

            mBoss.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(info.body_img));
            mBoss.MakePixelPerfect();
            // MakePixelPerfect sets native size first, and the texture is then scaled to 45
            // percent of it.
            mBoss.transform.localScale = new Vector3(0.45f, 0.45f, 0.45f);

            mDragonBossBattleMaxCanvas.Data = boss;
            // ballneed must have at least three comma-separated fields: the third is shown as the
            // required count, and the second is parsed as the resource id for the icon.
            string[] mArray = boss.ballneed.Split(',');
            mLblNeed.text = "X" + mArray[2];
            mLblNeed.MakePixelPerfect();

            mIcon.spriteName = XmlModel.Get<XmlResourceBaseCell>(int.Parse(mArray[1])).head_icon;
            mIcon.MakePixelPerfect();
            mIcon.width = 30;
            mIcon.height = 30;

            // num is the entry's own count, shown as the amount currently owned.
            mLblHave.text = "現有（" + value.num + ")";
            mLblHave.MakePixelPerfect();
            mLblName.text = ColorConfig.GetColorStr(info.quality) + info.name;
            mLblName.MakePixelPerfect();
            

        }
    }

}
