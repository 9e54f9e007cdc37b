/*
 * Presents the result screen after a relive or star-up, showing a hero card, before and after
 * attributes, and the unlocked talent. Show creates or reuses a single instance, stores the hero
 * and a type string, and refreshes it. CommitData fills the view and starts the card drop, the
 * title pop and the arrow cycling animations. ShowEffect is a separate static helper that plays a
 * full-screen success animation, locks input until it ends and then calls back. Clicking the popup
 * closes it and clears the shared instance.
 */
using System;
using UnityEngine;
using PartHeroPopup;

public class HeroReliveSuccPopup : UIAutoCommitBehaviour
{
    private UISprite[] mArrows;
    private UIHeroBodyRender mBodyRender;
    private UILabel mUnlockSkill;
    private UISprite mRefineSuccess;
    private HeroReliveSuccAttribute mSourceAttribute;
    private HeroReliveSuccAttribute mTargetAttribute;

    private int mIndex;

    protected override void Start()
    {
        UISprite bg = UnityHelper.GetSprite(transform, "Background");
        bg.height = (int)Config.RealHeight + 1;
        GameObject light = UnityHelper.GetObject(transform, "Light");
        GameObject arrows = UnityHelper.GetObject(transform, "Attribute/Arrows");
        // Every UISprite under Attribute/Arrows joins the cycle in AnimateArrow.
        mArrows = arrows.GetComponentsInChildren<UISprite>();

        mUnlockSkill = UnityHelper.GetLabel(transform, "Attribute/UnlockSkill");
        mSourceAttribute = UnityHelper.Get<HeroReliveSuccAttribute>(transform, "Attribute/SourceAttribute");
        mTargetAttribute = UnityHelper.Get<HeroReliveSuccAttribute>(transform, "Attribute/TargetAttribute");

        mRefineSuccess = UnityHelper.GetSprite(light, "RefineSuccess");

        GameObject prefab = AssetManager.LoadAtControls("HeroBodyRender");
        GameObject card = UnityEngine.Object.Instantiate(prefab) as GameObject;
        card.transform.parent = light.transform;
        card.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        card.transform.localPosition = Vector3.zero;
        mBodyRender = card.GetComponent<UIHeroBodyRender>();

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            XmlHero heroXML = XmlModel.Get<XmlHero>(Data.hero_id);
            // The before values are the awake attributes at one relive level below the hero's
            // current one; the after values are the current attributes.
            AttributeValue sourceAttribute = HeroHelper.CalculateAwakeAttribute(Data, Data.relive_level - 1);
            AttributeValue targetAttribute = HeroHelper.CalculateAttribute(Data);
            mBodyRender.Data = Data;
            mUnlockSkill.text = GetUnlockAwakeSkill(heroXML.awakeskill_id_group, Data.relive_level);
            mSourceAttribute.SetLevel(Data.hero_level);
            mSourceAttribute.SetAttribute(sourceAttribute);

            mTargetAttribute.SetLevel(Data.hero_level);
            mTargetAttribute.SetAttribute(targetAttribute);

            // Type 'MainHero' uses the star_up title and hides the talent line. Any other type,
            // including the default 'Hero', uses relive_succ and shows it.
            if (mReliveType == "MainHero")
            {
                mRefineSuccess.spriteName = "star_up";
                mRefineSuccess.MakePixelPerfect();
                mUnlockSkill.gameObject.SetActive(false);
            }
            else
            {
                mRefineSuccess.spriteName = "relive_succ";
                mRefineSuccess.MakePixelPerfect();
                mUnlockSkill.gameObject.SetActive(true);
            }

            AnimateCard();
            AnimateArrow();
            AnimateTitle();
        }
    }

    private void AnimateCard()
    {
        // The card starts 100 units above its resting spot at triple size. It settles back over
        // 0.25 s in position and 0.3 s in scale.
        Vector3 pos = mBodyRender.transform.localPosition;
        mBodyRender.transform.localPosition = pos + new Vector3(0, 100, 0);
        TweenPosition pos1 = TweenPosition.Begin(mBodyRender.gameObject, 0.25f, pos);
        pos1.animationCurve = new AnimationCurve(new Keyframe[] {
			new Keyframe(0, 0, 0, 0),
			new Keyframe(1, 1, 2f, 0)
		});

        mBodyRender.transform.localScale = new Vector3(3, 3, 1);
        TweenScale scale1 = TweenScale.Begin(mBodyRender.gameObject, 0.3f, new Vector3(0.8f, 0.8f, 1));
        scale1.animationCurve = new AnimationCurve(new Keyframe[] {
			new Keyframe(0, 0, 0, 0),
			new Keyframe(1, 1, 2.5f, 0)
		});
        
    }

    private void AnimateTitle()
    {
        // The title shrinks from 3x to 0.8x. A one-shot finish handler then grows it to full size
        // over 0.1 s, giving a small rebound.
        mRefineSuccess.transform.localScale = new Vector3(3, 3, 1);
        TweenScale tween = TweenScale.Begin(mRefineSuccess.gameObject, 0.3f, new Vector3(0.8f, 0.8f, 1));
        tween.method = UITweener.Method.EaseIn;
        EventDelegate.Add(tween.onFinished, () =>
        {
            tween = TweenScale.Begin(mRefineSuccess.gameObject, 0.1f, Vector3.one);
            tween.method = UITweener.Method.EaseOut;
        }, true);
    }

    private void AnimateArrow()
    {
        if (mArrows.Length == 0)
        {
            return;
        }
        // mIndex advances on every call, so one arrow at a time is highlighted in turn; with 3
        // arrows the highlighted index runs 0, 1, 2, 0 and so on. Re-scheduling itself every 0.1 s
        // keeps the cycle going.
        int index = mIndex++ % mArrows.Length;

        for (int i = 0; i < mArrows.Length; i++)
        {
            if (i == index)
            {
                mArrows[i].spriteName = "arrow_0";
            }
            else
            {
                mArrows[i].spriteName = "arrow_1";
            }
        }

        UIDelayCall.Begin(gameObject, 0.1f, AnimateArrow);
    }

    /// <summary>
    /// NGUI sends OnClick to this component by name; nothing here calls it directly.
    /// </summary>
    private void OnClick()
    {
        Close();
    }

    private string GetUnlockAwakeSkill(string awakeSkill, int reliveLevel)
    {
        // Reads awake skill entries of the form 'unlockLevel,skillID|...' and returns the name of
        // the first skill unlocked exactly at reliveLevel. With '1,501|3,502' and level 3 it looks
        // up skill 502. No match, or a missing skill record, leaves the default '無' (none).
        string[] heroAwakeSkill = awakeSkill.Split(new char[1] { '|' });
        string unlockSkillName = "無";
        for (int i = 0; i < heroAwakeSkill.Length; i++)
        {
            if (heroAwakeSkill[i] != string.Empty)
            {
                string[] skill = heroAwakeSkill[i].Split(new char[1] { ',' });
                if (skill.Length >= 2)
                {
                    int unlockLevel = int.Parse(skill[0]);
                    int skillID = int.Parse(skill[1]);
                    if (unlockLevel == reliveLevel)
                    {
                        XmlAwakeSkill awakeSkillData = XmlModel.Get<XmlAwakeSkill>(skillID);
                        if (awakeSkillData != null)
                        {
                            unlockSkillName = awakeSkillData.name;
                        }
                        break;
                    }
                }
            }
        }

        return "天賦解鎖: " + unlockSkillName;
    }

    #region property
    private HeroValue mData;
    private string mReliveType;
    private HeroValue Data
    {
        set
        {
            mData = value;
        }
        get
        {
            return mData;
        }
    }
    private string ReliveType
    {
        set
        {
            mReliveType = value;
        }
    }
    #endregion

    #region static
    public static void ShowEffect(EventDelegate.Callback onFinish, Transform pos = null)
    {
        // The effect is sized by the screen aspect ratio divided by a fixed ratio, plus a 0.005
        // margin. Its width comes from RealWidth and its height from a base of 957, both
        // multiplied by that factor.
        float screenScale = (float)Screen.width / (float)Screen.height;
        float oldScale = 0.5633802816901409f;
        float newScale = screenScale / oldScale + 0.005f;
        Transform parent = UIRoot.list[0].transform;
        UIAnimation animation = EffectManager.Show("RefineSucceed", string.Empty, 99, parent);
        animation.width = (int)(Config.RealWidth * newScale);
        animation.height = (int)(957 * newScale);
        animation.framerate = 12;
        animation.loop = false;
        animation.destroyOnFinish = true;
        // Without pos the effect is centred; otherwise it takes pos's local position.
        if (pos == null)
        {
            animation.transform.localPosition = Vector3.zero;
        }
        else
        {
            animation.transform.localPosition = pos.localPosition;
        }
        animation.Play();

        AudioManager.GetInstance().PlaySound("upup");
        
        // Input stays locked while the animation plays. The finish handler destroys the
        // animation's parent and the lock, then calls onFinish, which therefore must not be null.
        GameObject locker = EffectManager.LockScreen(parent);

        animation.onFinished = () => 
        {
            UnityEngine.Object.Destroy(animation.transform.parent.gameObject);
            UnityEngine.Object.Destroy(locker);
            onFinish();
        };
    }

    private void Open()
    {
        PopupManager.AddPopup(gameObject, true);
    }

    private void Close()
    {
        // Clearing mInstance lets the next Show create a fresh popup.
        mData = null;
        mInstance = null;
        PopupManager.RemovePopup(gameObject);
    }

    public static void Show(HeroValue value, string type="Hero")
    {
        // Reuses the open instance if there is one; type defaults to 'Hero'.
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtControls("HeroReliveSuccPopup");
            GameObject item = UnityEngine.Object.Instantiate(prefab) as GameObject;
            mInstance = item.GetComponent<HeroReliveSuccPopup>();
            mInstance.Open();
        }
        mInstance.Data = value;
        mInstance.ReliveType = type;
        mInstance.InvalidNow();
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }

    private static HeroReliveSuccPopup mInstance = null;
    #endregion
}
