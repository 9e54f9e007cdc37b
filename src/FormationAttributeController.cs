/*
 * Fills a hero attribute panel in a formation screen: name, quality stars, levels, stats, bonds
 * and an optional emblem next to the player's own name. Callers push each value through its
 * setter, and several setters also place or show other widgets. Star layout takes two passes, one
 * now and one 0.1 seconds later. Attribute changes appear as a popup of stat differences or as a
 * floating label that rises, fades and resets.
 */
using System;
using UnityEngine;

public class FormationAttributeController : MonoBehaviour
{
    public UILabel heroName;
    public UILabel reliveLevel;
    public UILabel level;
    public UILabel qualifications;
    public UILabel damage;
    public UILabel hp;
    public UILabel phyDefend;
    public UILabel magDefend;
    public UILabel union;
    public UIGrid starGrid;
    public UILabel changeAttribute;
    public UISprite[] stars;
    public UISprite logoSprite;
    int mQuality;
    public UILabel awakeLevel;
    UIButton mDress;//装备按钮
    UIButton mIntensifyMaster;
    UIButton mOneKeyIntensify;
    UISprite mDressSprite;//装备按钮
    TweenPosition mTweenDress;//装备动画
    TweenPosition mTweenPosition;
    TweenAlpha mTweenAlpha;
    AnimationCurve mAnimationCurve;

    /// <summary>
    /// Copied onto the buttons in Start, so both must be set before Start runs; assigning them
    /// later does not rebind the buttons.
    /// </summary>
    public UIEventListener.VoidDelegate onClickIntensifyMaster;
    public UIEventListener.VoidDelegate onClickOneKeyIntensify;

    private void Start()
    {
        // Curve output runs from 0.5 to 1.5 rather than 0 to 1; it drives the rise of the floating
        // change label.
        mAnimationCurve = AnimationCurve.EaseInOut(0.0f, 0.5f, 1.0f, 1.5f);
        mDress = UnityHelper.GetButton(transform, "Attribute/Dress");
        mIntensifyMaster = UnityHelper.GetButton(transform, "IntensifyMaster");
        mOneKeyIntensify = UnityHelper.GetButton(transform, "OneKeyIntensify");
        mDressSprite = UnityHelper.GetSprite(transform, "Attribute/Dress");
        if (null != mDress)
        {
            mTweenDress = mDress.GetComponentInChildren<TweenPosition>();
            EventDelegate.Add(mDress.onClick, OnClickDress);
        }

        // Both click handlers are wired only when both buttons are found under this transform.
        if (mIntensifyMaster && mOneKeyIntensify)
        {
            UIEventListener.Get(mIntensifyMaster.gameObject).onClick = onClickIntensifyMaster;
            UIEventListener.Get(mOneKeyIntensify.gameObject).onClick = onClickOneKeyIntensify;
        }
    }
    void OnClickDress()
    {
        AudioManager.PlayButtonSound();
        ModuleManager.Show("Dress");
    }
    public void StopTimer()
    {

    }

    private void TimeHandler()
    {
    }

    /// <summary>
    /// The emblem is looked up by the user's huid only when the shown name equals the user's own
    /// nickname. Other names just clear its sprite name without hiding it.
    /// </summary>
    public void SetHeroName(string value, int quality)
    {
        if (value == GlobalModel.GetUser().nickname && GlobalModel.GetUser().huid != string.Empty && logoSprite != null)
        {
            XmlGVGZuHui data = XmlModel.Get<XmlGVGZuHui>(GlobalModel.GetUser().huid);
            if (data != null)
            {
                logoSprite.spriteName = data.logo_pic;
                logoSprite.gameObject.SetActive(true);
            }
            else 
            { 
                logoSprite.spriteName = string.Empty; 
            }
        }
        else if (logoSprite != null) 
        { 
            logoSprite.spriteName = string.Empty; 
        }         
        mQuality = quality;
        heroName.color = ColorConfig.GetColor(quality);
        heroName.text = value;
        // Hides every star, then shows the first quality stars at depth -1; for example, quality 3
        // shows stars 0 to 2.
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < quality; i++)
        {
            stars[i].depth = -1;
            stars[i].gameObject.SetActive(true);
        }
        // The grid is repositioned and depths restored after a 0.1 second delay.
        UIDelayCall.Begin(gameObject, 0.1f, SetStars);
    }

    /// <summary>
    /// Requests a grid reposition and raises the shown stars to depth 1. It toggles each one off
    /// and on so the widgets refresh.
    /// </summary>
    void SetStars()
    {
        starGrid.repositionNow = true;
        for (int i = 0; i < mQuality; i++)
        {
            stars[i].depth = 1;
            stars[i].gameObject.SetActive(false);
            stars[i].gameObject.SetActive(true);
        }
    }
    public void SetReliveLevel(int value)
    {
        // Zero or negative values hide the label; the text is still written, for example "+0".
        reliveLevel.gameObject.SetActive(value > 0);
        reliveLevel.text = "+" + value;
    }

    public void SetAwakeLevel(int value)
    {
        awakeLevel.gameObject.SetActive(value > 0);
        awakeLevel.text = "[FF0000]覺醒[-] [00FF00]+" + value;
        // The name moves left to x -75 to make room while the awake label is visible, and returns
        // to x 0 otherwise; y is kept.
        if (!awakeLevel.gameObject.activeSelf)
        {
            heroName.transform.localPosition = new Vector3(0, heroName.transform.localPosition.y, 0);
        }
        else
        {
            heroName.transform.localPosition = new Vector3(-75, heroName.transform.localPosition.y, 0);
        }
    }

    public void SetLevel(string value)
    {
        level.text = value;
    }

    public void SetQualifications(int value)
    {
        qualifications.text = value.ToString();
    }

    public void SetDamage(float value)
    {
        // The format "0" rounds to a whole number, so 1234.6 shows as 1235; the bracket tags are
        // NGUI colour codes. The three stat setters below use the same format.
        damage.text = "[00ff00]攻擊: [-][ffffff]" + value.ToString("0") + "[-]";
    }

    public void SetHP(float value)
    {
        hp.text = "[00ff00]生命: [-][ffffff]" + value.ToString("0") + "[-]";
    }

    public void SetPhyDefend(float value)
    {
        phyDefend.text = "[00ff00]物防: [-][ffffff]" + value.ToString("0") + "[-]";
    }

    public void SetMagDefend(float value)
    {
        magDefend.text = "[00ff00]法防: [-][ffffff]" + value.ToString("0") + "[-]";
    }

    public void SetUnion(string value)
    {
        // An empty bond string shows a fixed placeholder text instead of an empty label.
        if (value == string.Empty)
        {
            union.text = "[FFFFFF]該夥伴沒有緣分[-]";
        }
        else
        {
            union.text = value;
        }
    }

    /// <summary>
    /// Each stat is B minus A, so hp going from 1000 to 1200 pops up as 200. Only hp, damage and
    /// the two defences are compared.
    /// </summary>
    public void GetAttributeChange(AttributeByHtidValue valueA,AttributeByHtidValue valueB)
    {
        AttributeValue temp=new AttributeValue();
        temp.hp = valueB.hp - valueA.hp;
        temp.damage = valueB.damage - valueA.damage;
        temp.phyDefend = valueB.phyDefend - valueA.phyDefend;
        temp.magDefend = valueB.magDefend - valueA.magDefend;
        LabelPopup.Show(temp, null);
    }

    /// <summary>
    /// Sets the label back to y 90 at full alpha before each run, so a new call restarts the
    /// animation. OnFinishTweenPosition and then OnFinishTweenAlpha continue the sequence.
    /// </summary>
    public void ChangeAttribute(string value)
    {
        mTweenAlpha = null;
        mTweenPosition = null;
        changeAttribute.text = value;
        changeAttribute.MakePixelPerfect();
        changeAttribute.transform.localPosition=new Vector3(0, 90, 0);
        changeAttribute.alpha = 1;
        // Rises toward y 230 over 1.5 seconds, shaped by mAnimationCurve.
        mTweenPosition = TweenPosition.Begin(changeAttribute.gameObject, 1.5f, new Vector3(0, 230, 0));
        mTweenPosition.animationCurve = mAnimationCurve;
        mTweenPosition.AddOnFinished(OnFinishTweenPosition);
    }

    void OnFinishTweenPosition()
    {
        // After the rise, the label fades to alpha 0 over 0.5 seconds.
        mTweenAlpha = TweenAlpha.Begin(changeAttribute.gameObject, 0.5f, 0.0f);
        mTweenAlpha.AddOnFinished(OnFinishTweenAlpha);
    }

    void OnFinishTweenAlpha()
    {
        // Puts the faded label back at its start height for the next ChangeAttribute.
        changeAttribute.transform.localPosition = new Vector3(0, 90, 0);
    }

    /// <summary>
    /// Empties the listed labels and hides all stars; the awake label and emblem are left as they
    /// are.
    /// </summary>
    public void Clear()
    {
        heroName.text = string.Empty;
        level.text = string.Empty;
        qualifications.text = string.Empty;
        hp.text = string.Empty;
        damage.text = string.Empty;
        phyDefend.text = string.Empty;
        magDefend.text = string.Empty;
        union.text = string.Empty;
        reliveLevel.text = string.Empty;
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// These accessors expose the controls found in Start; a setter replaces what later calls use.
    /// </summary>
    public TweenPosition TweenDress
    {
        get { return mTweenDress; }
        set { mTweenDress = value; }
    }

    public UIButton Dress
    {
        get { return mDress; }
        set { mDress = value; }
    }

    public UISprite DressSprite
    {
        get { return mDressSprite; }
        set { mDressSprite = value; }
    }
    public UIButton IntensifyMaster
    {
        get { return mIntensifyMaster; }
        set { mIntensifyMaster = value; }
    }
    public UIButton OneKeyIntensify
    {
        get { return mOneKeyIntensify; }
        set { mOneKeyIntensify = value; }
    }
    
}
