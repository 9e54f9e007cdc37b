/*
 * Draws a full hero card from a HeroValue: body and frame textures, race sprite, god marker,
 * quality stars, an awaken level label and an awaken effect. Start caches the named children and
 * hides the effect. Setting Data stores the hero and calls InvalidNow, and CommitData then
 * rebuilds the visuals from the hero's XmlHero record.
 */
using System;
using UnityEngine;

public class UIHeroBodyRender : UIAutoCommitBehaviour
{
    private UITexture mFrame;

    private UITexture mBody;

    private UISprite mRace;

    private UISprite mGod;

    // stars
    private UISprite[] mStars;

    //awake
    private UILabel mLblAwakeLv;

    private UISprite mAwakeSkillEffect;

    private HeroValue mData;

    protected override void Start()
    {
        mFrame = UnityHelper.Get<UITexture>(transform, "Frame");

        mBody = UnityHelper.Get<UITexture>(transform, "Body");

        mRace = UnityHelper.GetSprite(transform, "Race");

        mGod = UnityHelper.GetSprite(transform, "God");

        GameObject goStar = UnityHelper.GetObject(transform, "Stars");
        mStars = goStar.GetComponentsInChildren<UISprite>();

        mLblAwakeLv = UnityHelper.GetLabel(transform, "LabelAwakeLv");

        mAwakeSkillEffect = UnityHelper.GetSprite(transform, "AwakeSkill/AwakeSkillEffect");
        NGUITools.SetActiveSelf(mAwakeSkillEffect.gameObject, false);

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            //ensure close the effect
            NGUITools.SetActiveSelf(mAwakeSkillEffect.gameObject, false);

            XmlHero xmlHero = XmlModel.Get<XmlHero>(mData.hero_id);
            if (xmlHero == null)
            {
                return;
            }

            mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xmlHero.body_img));

            mFrame.mainTexture = AssetManager.Load<Texture>(AssetURI.GetCardFramePath("hero_" + xmlHero.quality));

            mRace.spriteName = "body_race_" + xmlHero.race;

            NGUITools.SetActiveSelf(mGod.gameObject, xmlHero.if_god == 1);
            // Star i is visible when i is below quality, so quality 3 with five star sprites shows
            // the first three.
            for (int i = 0; i < mStars.Length; i++)
            {
                NGUITools.SetActiveSelf(mStars[i].gameObject, (i < xmlHero.quality));
            }

            mLblAwakeLv.text = "[ff0000]覺醒 [00ff00]+" + mData.awaken_lv;
            mLblAwakeLv.MakePixelPerfect();

            NGUITools.SetActiveSelf(mLblAwakeLv.gameObject, mData.awaken_lv > 0);

            // awaken_eff is read as |-separated entries, each a comma-separated level threshold
            // and atlas suffix. Every entry whose threshold is at most awaken_lv loads its atlas,
            // so the last satisfied entry wins. With 3,a|6,b, awaken_lv 7 ends on AwakeSkill_b, 4
            // ends on AwakeSkill_a, and 2 leaves the effect hidden.
            if (!string.IsNullOrEmpty(xmlHero.awaken_eff))
            {
                string[] arrayAwakenEff = xmlHero.awaken_eff.Split('|');

                for (int i = 0; i < arrayAwakenEff.Length; i++)
                {
                    string[] arrayOne = arrayAwakenEff[i].Split(',');
                    if (mData.awaken_lv >= int.Parse(arrayOne[0]))
                    {
                        NGUITools.SetActiveSelf(mAwakeSkillEffect.gameObject, true);
                        string uri = AssetURI.GetUIEffectsPath("AwakeSkill_" + arrayOne[1]);
                        UIAtlas atlas = AssetManager.Load<UIAtlas>(uri);

                        mAwakeSkillEffect.atlas = atlas;
                        mAwakeSkillEffect.MakePixelPerfect();
                    }
                }
            }
        }
    }

    public HeroValue Data
    {
        get { return mData; }
        set
        {
            mData = value;
            InvalidNow();
        }
    }
}
