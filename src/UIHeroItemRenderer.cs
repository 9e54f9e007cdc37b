/*
 * Draws one companion row and turns its clicks into named events for eventHandler. Head clicks
 * send ClickHero, the relive button sends HeroRelive, and the operate button sends either
 * HeroStrengthen or ClickDress. CommitData sets the operate label from the hero's is_on, and
 * OnClickOperate reads that label back to choose the event, so both must use the same text.
 */
using UnityEngine;

public class UIHeroItemRenderer : UIItemRenderer
{
    private UISprite mHeadColor;
    private UISprite mHeadFrame;
    private UISprite mHeadIcon;
    private GameObject mHeadNew;
    private GameObject mHeadGod;

    private UILabel mReliveLevel;

    private UISprite mRace;
    private UILabel mHeroName;
    private UILabel mQualification;

    private UISprite[] mStars;

    private UILabel mOperate;

    private GameObject mFlag;

    private UIButton mBtnRelive;

    private GameObject mLineupFlag;

    protected override void Start()
    {
        this.mHeadColor = UnityHelper.GetSprite(transform,"Head/Color");
        this.mHeadFrame = UnityHelper.GetSprite(transform,"Head/Border");
        this.mHeadIcon = UnityHelper.GetSprite(transform,"Head/Icon");
        this.mHeadNew = UnityHelper.GetObject(transform, "Head/New");
        this.mHeadGod = UnityHelper.GetObject(transform, "Head/God");

        this.mReliveLevel = UnityHelper.Get<UILabel>(transform,"Relive/Label");

        this.mRace = UnityHelper.GetSprite(transform,"Race");
        this.mHeroName = UnityHelper.Get<UILabel>(transform,"Name");
        this.mQualification = UnityHelper.Get<UILabel>(this.transform, "Qualification/Label");

        this.mLineupFlag = UnityHelper.GetObject(this.transform, "LineupFlag");

        this.mOperate = UnityHelper.GetLabel(transform,"ButtonOperate/Label");
        this.mFlag = UnityHelper.GetObject(transform, "Flag");

        GameObject go = UnityHelper.GetObject(transform,"Quality");
        this.mStars = go.GetComponentsInChildren<UISprite>();

        this.mBtnRelive = UnityHelper.Get<UIButton>(transform, "ButtonRelive");

        UIButton b = UnityHelper.Get<UIButton>(transform, "ButtonOperate");

        EventDelegate.Add(this.mBtnRelive.onClick, this.OnClickRelive);

        EventDelegate.Add(b.onClick, this.OnClickOperate);

        UIEventListener.Get(mHeadIcon.gameObject).onClick = this.OnClickHero;

        base.Start();
    }

    /// <summary>
    /// Clears isRevivable on the hero object and hides the flag before raising the event, so later
    /// CommitData calls keep the flag off for this hero.
    /// </summary>
    private void OnClickRelive()
    {
        HeroValue heroInfo = this.mData as HeroValue;
        heroInfo.isRevivable = false;
        mFlag.gameObject.SetActive(false);

        if (this.eventHandler != null)
        {
            this.eventHandler("HeroRelive", this.mData);
        }
    }

    private void OnClickOperate()
    {
        if (this.eventHandler != null)
        {
            // The choice follows the label CommitData wrote: heroes whose is_on is not 1 show 強化
            // and open strengthening, and the rest open the dress screen.
            if (this.mOperate.text == "強化")
                this.eventHandler("HeroStrengthen",this.mData);
            else
                this.eventHandler("ClickDress", this.mData);
        }
    }

	private void OnClickHero(GameObject go)
	{
		if (this.eventHandler != null)
		{
			this.eventHandler("ClickHero", this.mData);
		}
	}

    protected override void CommitData()
    {
        HeroValue value = this.mData as HeroValue;
        if (value != null)
        {
            XmlHero hero = XmlModel.Get<XmlHero>(value.hero_id);
            GameObject go = AssetManager.LoadAtCommon("HeadIcon");
            UIAtlas atlasHead = go.GetComponent<UIAtlas>();

            string name = hero.name;
            
            // A non-empty hero_name replaces the table name, and either name is then coloured by
            // quality.
            if (value.hero_name != null && value.hero_name != string.Empty)
            {
                name = value.hero_name;
            }

            name = ColorConfig.FormatText(name, ColorConfig.GetColorStr(hero.quality));

            //头像
            this.mHeadColor.spriteName = "frame_color_" + hero.quality;
            this.mHeadFrame.spriteName = "hero_frame_" + hero.quality;
            this.mHeadIcon.atlas = atlasHead;
            this.mHeadIcon.spriteName = hero.head_icon;
            //名字
            this.mHeroName.text = "[ffffff]Lv." + value.hero_level+"[-] " + name;
            
            // 資質
            this.mQualification.text = "資質: " + hero.qualifications;

            // +3
            this.mReliveLevel.text = "+" + value.relive_level;
            
            this.mOperate.text = value.is_on != 1? "強化" : "時裝";

            // The lineup mark shows for is_on 1 or 2, while only is_on 1 switches the operate
            // button to dress.
            this.mLineupFlag.SetActive(value.is_on == 1 || value.is_on == 2);
           
            this.mRace.spriteName = "race_" + hero.race.ToString();
            this.mHeadNew.SetActive(value.isNew);
            
            this.mHeadGod.SetActive(hero.if_god == 1);
            
            // The relive flag needs both isRevivable and the relive button being active on its own
            // object.
            this.mFlag.SetActive(value.isRevivable && this.mBtnRelive.gameObject.activeSelf == true);
          
            // Shows only the first quality stars, as in the fragment row.
            for(int i = 0;i < this.mStars.Length;i++)
            {
                this.mStars[i].gameObject.SetActive(i < hero.quality);
            }
        }
    }
}
